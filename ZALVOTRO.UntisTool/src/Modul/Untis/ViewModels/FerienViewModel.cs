using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.Extensions;
using ZALVOTRO.School.Untis;
using System.ComponentModel.DataAnnotations;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

/// <summary>
/// View model wrapper for <see cref="Ferien"/>, providing observable properties for XAML data-binding.
/// </summary>
public class FerienViewModel : ObservableObject
{
    private Ferien _ferien;

    /// <summary>
    /// Initializes a new instance of the <see cref="FerienViewModel"/> class.
    /// </summary>
    /// <param name="ferien">The Ferien model to wrap.</param>
    public FerienViewModel(Ferien ferien)
    {
        _ferien = ferien;
    }

    /// <summary>
    /// Returns the display name of the wrapped Ferien model.
    /// </summary>
    /// <returns>The long name of the Ferien.</returns>
    public override string ToString()
    {
        // List controls show the long name, not the short Name.
        return this.Langname;
    }

    public string Name => _ferien.Name;
    public string Langname => _ferien.Langname;
    /// <summary>
    /// Von and Bis are null when the holiday range leaves that end open.
    /// </summary>
    public DateOnly? Von => _ferien.Date.Start;
    public DateOnly? Bis => _ferien.Date.End;
    /// <summary>
    /// The display name is the property name itself, so grid columns show "IsFeiertag".
    /// </summary>
    [Display(Name = nameof(IsFeiertag))] public bool IsFeiertag => _ferien.IsFeiertag;
}
