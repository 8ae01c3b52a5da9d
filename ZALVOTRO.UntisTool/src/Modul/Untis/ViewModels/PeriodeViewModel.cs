using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Messages;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Input;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

/// <summary>
/// View model wrapper for <see cref="Periode"/>, providing observable properties for XAML data-binding.
/// </summary>
public class PeriodeViewModel : ObservableObject, IRecipient<PlanPeriodeChangedMessage>
{
    private readonly Periode _periode;

    /// <summary>
    /// Initializes a new instance of the <see cref="PeriodeViewModel"/> class.
    /// </summary>
    /// <param name="periode">The period to wrap.</param>
    public PeriodeViewModel(Periode periode)
    {
        _periode = periode;
        // RegisterAll subscribes this instance to PlanPeriodeChangedMessage. The messenger holds
        // it weakly, so registering does not keep it alive.
        WeakReferenceMessenger.Default.RegisterAll(this);
    }

    /// <summary>
    /// Returns the display caption of the wrapped period.
    /// </summary>
    /// <returns>The period caption.</returns>
    public override string ToString()
    {
        // The caption uses Langname, or Name when Langname is empty, followed by the date range as
        // "dd.MM".
        return this.Caption;
    }

    public void Receive(PlanPeriodeChangedMessage message)
    {
        // IsSelected is computed, so without this notification the views would keep showing the
        // old selection after the plan's period changes.
        OnPropertyChanged(nameof(IsSelected));
    }

    /// <summary>
    /// Gets the display caption of the wrapped period (name + date range).
    /// </summary>
    [Browsable(false)]
    public string Caption => (string.IsNullOrEmpty(_periode.Langname) ? _periode.Name : _periode.Langname) + " (" + _periode.Date.ToString("dd.MM") + ")";
    /// <summary>Gets the unique name of the period (e.g., "X1").</summary>
    public string Name => _periode.Name;
    /// <summary>Gets the localized name (display name) of the period.</summary>
    public string Langname => _periode.Langname;
    /// <summary>Gets the first date asociated with this period.</summary>
    public DateOnly Von => _periode.Date.Start;
    /// <summary>Gets the last date asociated with this period.</summary>
    public DateOnly Bis => _periode.Date.End;
    /// <summary>Gets whether the period is fixed and cannot be changed.</summary>
    public bool Fixiert => _periode.IsFixed;
    /// <summary>Gets the parent period (Mutterperiode) of this period, or null if none.</summary>
    [Display(Name = "Mutter-Per.")] public string Mutterperiode => _periode.MutterPeriode?.Name;
    /// <summary>Gets an ICommand to select this Periode for the containing plan.</summary>
    [Browsable(false)]
    public ICommand PeriodeCommand => new RelayCommand(() => this._periode.Plan.Periode = _periode);
    /// <summary>
    /// Selection is true for exactly the period the plan currently holds. PeriodeCommand sets it,
    /// and the message above refreshes it.
    /// </summary>
    [Browsable(false)]
    public bool IsSelected => this._periode.Plan.Periode == _periode;
}
