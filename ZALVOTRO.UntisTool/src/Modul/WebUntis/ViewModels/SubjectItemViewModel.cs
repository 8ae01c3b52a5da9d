/*
 * Wraps one Subject as a selectable list entry; Name throws if Subject is unset.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

public partial class SubjectItemViewmodel : ObservableObject
{
	[ObservableProperty]
	private bool _isSelected;
	public Subject Subject { get; set; }
	public string Name => Subject.Name;
}
