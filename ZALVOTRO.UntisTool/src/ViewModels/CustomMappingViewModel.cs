/*
 * Base for view models that wrap an INotifyPropertyChanged model. The constructor subscribes to
 * the model's PropertyChanged and re-raises each change on the view model under the name returned
 * by MapPropertyName, which passes names through unchanged unless overridden. Dispose removes that
 * subscription.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZALVOTRO.UntisTool.ViewModels;

public partial class CustomMappingViewModel<T> : ObservableObject, IDisposable where T : INotifyPropertyChanged
{
    private bool _disposedValue;

    protected virtual void Dispose(bool disposing)
    {
        if (!_disposedValue)
        {
            if (disposing)
            {
                Model!.PropertyChanged -= OnModelPropertyChanged;
            }
            // Set even when disposing is false, so later calls do nothing and the handler is never
            // removed twice.
            _disposedValue = true;
        }
    }

    public void Dispose()
    {
        // Dieser Code darf nicht ändern. Fügen Sie oben in der Methode "Dispose(bool disposing)" Bereinigungscode ein.
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    protected T Model { get; init; }

    [ObservableProperty]
    [property: Browsable(false)]
    bool _isExpanded;

    protected virtual void OnModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        ArgumentNullException.ThrowIfNull(e);
        OnPropertyChanged(MapPropertyName(e.PropertyName));
    }

    protected CustomMappingViewModel(T model)
    {
        Model = model;
        // While this subscription exists, the model's event holds a reference to this view model
        // until Dispose removes it.
        Model.PropertyChanged += OnModelPropertyChanged;
    }
    protected virtual string? MapPropertyName(string? modelPropertyName)
    {
        return modelPropertyName;
    }
}
