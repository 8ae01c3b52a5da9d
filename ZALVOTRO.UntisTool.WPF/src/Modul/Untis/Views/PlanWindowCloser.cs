using System.Windows;
using ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

namespace ZALVOTRO.UntisTool.WPF.Modul.Untis.Views;

/// <summary>
/// Schließt ein Fenster, sobald sein <see cref="UntisPlanWindowViewModel"/> das Schließen anfordert
/// (Wechsel des Stundenplans).
/// </summary>
internal static class PlanWindowCloser
{
    /// <summary>
    /// Verbindet das Fenster mit dem jeweils gesetzten ViewModel; der WindowService setzt den
    /// DataContext erst nach dem Konstruktor und tauscht ihn beim Wiederverwenden aus.
    /// </summary>
    public static void Attach(Window window)
    {
        ArgumentNullException.ThrowIfNull(window);

        void OnCloseRequested(object? sender, EventArgs e) => window.Close();

        window.DataContextChanged += (_, e) =>
        {
            if (e.OldValue is UntisPlanWindowViewModel alt)
                alt.CloseRequested -= OnCloseRequested;
            if (e.NewValue is UntisPlanWindowViewModel neu)
                neu.CloseRequested += OnCloseRequested;
        };

        // Nach dem Schließen hält das ViewModel das Fenster nicht mehr fest.
        window.Closed += (_, _) =>
        {
            if (window.DataContext is UntisPlanWindowViewModel viewModel)
                viewModel.CloseRequested -= OnCloseRequested;
        };
    }
}
