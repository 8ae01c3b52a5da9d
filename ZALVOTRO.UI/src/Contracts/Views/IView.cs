namespace ZALVOTRO.UI.Contracts.Views;

/// <summary>
/// Kennzeichnet eine View, die ein ViewModel vom Typ <typeparamref name="TViewModel"/> anzeigt.
/// Die Registrierung im DI-Container (z. B. <c>AddTransient&lt;IView&lt;TViewModel&gt;, TView&gt;()</c>)
/// lässt den ViewDialogService die View zum ViewModel finden.
/// </summary>
/// <typeparam name="TViewModel">Typ des angezeigten ViewModels.</typeparam>
public interface IView<TViewModel>
{
}
