/*
 * Wraps one Student as a selectable list entry whose IsSelected changes are observable.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

public partial class StudentItemViewModel : ObservableObject 
{
	[ObservableProperty]
	private bool _isSelected;
	public Student Student { get; set; }
	/// <summary>
	/// Reads Student without a null check, so Student must be set before Name is read, or reading
	/// Name throws.
	/// </summary>
	public string Name => $"{Student.FirstName} {Student.LastName} {Student.ClassName}";
	public string ClassGroup => "muss noch gemacht werden ^^ ";
}
