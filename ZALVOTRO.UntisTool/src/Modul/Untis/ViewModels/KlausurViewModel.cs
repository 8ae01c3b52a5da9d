using ZALVOTRO.ComponentModel;
using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.School.Untis;
using System.ComponentModel.DataAnnotations;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

/// <summary>
/// View model wrapper for <see cref="Klausur"/>, providing observable properties for XAML data-binding.
/// Specialized for exam-specific information.
/// </summary>
public sealed class KlausurViewModel : ViewModel<Klausur>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="KlausurViewModel"/> class.
    /// </summary>
    /// <param name="klausur">The model to wrap.</param>
    public KlausurViewModel(Klausur klausur) : base(klausur) { }

    /// <summary>
    /// Returns the display name of the wrapped model.
    /// </summary>
    /// <returns>The name of the model, or an empty string if none.</returns>
    public override string ToString()
    {
        // A null name becomes an empty string, so bound text never shows null.
        return Model.Name ?? "";
    }

    /// <summary>Gets the name of the exam.</summary>
    public string Name => Model.Name;
    /// <summary>Gets the date of the exam.</summary>
    [Display(Name = "Tag")] public DateOnly? Datum => Model.Datum;
    /// <summary>Gets the start hour of the exam.</summary>
    public int Von => Model.Hours.Start;
    /// <summary>Gets the end hour of the exam.</summary>
    public int Bis => Model.Hours.End;
    /// <summary>Gets the exam text or description.</summary>
    public string Text => Model.Text;
    /// <summary>Gets the combined list of courses.</summary>
    public string Kurse => Model.Kurse.ToString();
    /// <summary>Gets the number of students in the exam group.</summary>
    [Display(Name = "Stud")] public int Studenten => Model.Studenten.Count;
    /// <summary>Gets the combined list of teachers.</summary>
    public string Lehrer => string.Join(", ", Model.Lehrer);
    /// <summary>Gets the combined list of rooms.</summary>
    public string Räume => string.Join(", ", Model.Räume);
    /// <summary>Gets the combined list of classes.</summary>
    [Display(Name = "Klasse(n)")] public string Klassen => string.Join(", ", Model.Klassen);
    /// <summary>Gets whether this element is active for substitution planning.</summary>
    [Display(Name = "Vertretungsplanung")] public bool IsActive => Model.IsActive;
}
