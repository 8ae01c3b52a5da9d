/*
 * Abstract base that stores a Periode for subclasses and rejects null with ArgumentNullException
 * at construction. The property is protected and hidden from property browsers.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

/// <summary>
/// Basisklasse für ViewModels von <see cref="ZALVOTRO.School.Untis.Abstraction.CustomPeriodicElement"/>
/// </summary>
public abstract class CustomUntisPeriodicElementViewModel : ObservableObject
{
    protected CustomUntisPeriodicElementViewModel(Periode periode)
    {
        Periode = periode ?? throw new ArgumentNullException(nameof(periode));
    }

    [Browsable(false)]
    protected Periode Periode { get; }
}
