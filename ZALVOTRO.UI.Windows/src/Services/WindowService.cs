/*
 * Opens or reactivates windows by view-model type, using a map from view-model types to window
 * types. The map is filled from injected WindowMapping entries and from Register calls. View
 * models and windows are both resolved from the service provider. The setup callback runs before a
 * new view model is assigned to a window's DataContext.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

using Microsoft.Extensions.DependencyInjection;

using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UI.Windows.Extensions;

namespace ZALVOTRO.UI.Windows.Services;

public class WindowService : IWindowService
{
    private readonly Dictionary<Type, Type> _mappings;
    private readonly IServiceProvider _provider;

    public WindowService(IServiceProvider serviceProvider, IEnumerable<WindowMapping> mappings)
	{
		_provider = serviceProvider;
		// ToDictionary throws if two mappings share a ViewModelType, whereas Register overwrites
		// an existing entry.
		_mappings = mappings
			.ToDictionary(m => m.ViewModelType, m => m.WindowType);
	}

	public WindowService Register<TViewModel, TWindow>()
		where TWindow : Window
	{
		// AOT-freundlich: Typen statt Strings, keine Reflection-Auflösung
		_mappings[typeof(TViewModel)] = typeof(TWindow);
		return this;
	}

	public void ShowWindow<TViewModel>(Action<TViewModel>? setup = null, bool forceNew = false)
		where TViewModel : class
	{
		if (!_mappings.TryGetValue(typeof(TViewModel), out var windowType))
			throw new InvalidOperationException($"Kein Fenster für {typeof(TViewModel).Name} registriert!");

		Window? win = null;

		if (!forceNew)
		{
			// Matches the exact type, so a subclass of the mapped window is not reused; the first
			// open match wins.
			win = Application.Current.Windows
				.OfType<Window>()
				.FirstOrDefault(w => w.GetType() == windowType);
		}

		if (win != null)
		{
			// Vorhandenes Fenster wiederverwenden
			if (win.DataContext is TViewModel vmExisting)
			{
				// bestehendes VM verwenden
				setup?.Invoke(vmExisting);
			}
			else
			{
				// hat kein ViewModel zugewiesen, VM erzeugen und dann an das Setup übergeben
				var vmNew = _provider.GetRequiredService<TViewModel>();
				setup?.Invoke(vmNew);
				win.DataContext = vmNew;
			}

			if (win.WindowState == WindowState.Minimized)
				win.WindowState = WindowState.Normal;

			win.Activate();
		}
		else
		{
			var vmNew = _provider.GetRequiredService<TViewModel>();
			setup?.Invoke(vmNew);

			// Über den Service-Provider auflösen, falls Abhängigkeiten im XAML gewünscht sind:
			win = (Window)_provider.GetRequiredService(windowType);
			win.DataContext = vmNew;

			win.Show();
		}
	}
}
