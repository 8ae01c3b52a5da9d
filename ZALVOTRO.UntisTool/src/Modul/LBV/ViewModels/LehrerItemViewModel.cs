/*
 * Wraps one LBVLehrer as a selectable list row, exposing read-only display columns and an
 * observable selection flag.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.UntisTool.Modul.LBV.Models;
using System.ComponentModel.DataAnnotations;

namespace ZALVOTRO.UntisTool.Modul.LBV.ViewModels
{
	public sealed partial class LehrerItemViewModel(LBVLehrer lehrkraft) : ObservableObject
	{
		[ObservableProperty]
		private bool _isSelected;

		public string Kürzel => lehrkraft.Kurzname;
		[Display(AutoGenerateField = false)]
		public string Kuerzel => lehrkraft.Kurzname;

		public string Name => lehrkraft.Nachname + ", " + lehrkraft.Vorname;

		[Display(Name = "E-Mail")]
		public string EMail => lehrkraft.EMail;

		[Display(AutoGenerateField = false)]
		public LBVLehrer Lehrkraft => lehrkraft;
	}
}
