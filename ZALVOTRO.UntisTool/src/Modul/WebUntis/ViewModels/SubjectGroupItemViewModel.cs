/*
 * Wraps one SubjectGroup as a selectable list entry; Name is null, not an exception, while no
 * Group is set.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

public partial class SubjectGroupItemViewModel : ObservableObject
{
	[ObservableProperty]
	private bool _isSelected;
	public SubjectGroup Group { get; set; }
	public string Name => Group?.Name;
}
