using CommunityToolkit.Mvvm.ComponentModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ZALVOTRO.ComponentModel.MVVM;

/// <summary>
/// Ein ViewModel für die MVVM-Architektur, das ein Modell kapselt.
/// </summary>
/// <typeparam name="TModel"></typeparam>
public abstract class ViewModel<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicProperties)] TModel>
    : ObservableObject, IViewModel<TModel>
{
    private TModel _model;  // Ausgangsmodell (Datenhaltung)
    /// <summary>
    /// Das modellierte Element
    /// </summary>
    [Browsable(false)]
    [Bindable(false)]
    public TModel Model
    {
        get => _model;
        // Marked obsolete so that any direct assignment produces a compiler warning.
        [Obsolete("Model nicht setzen!")]
        set
        {
            if (SetProperty(ref _model, value))
                OnPropertyChanged();
        }
    }

    /// <summary>
    /// Erstellung des ViewModels mit Modell-Verpflichtung
    /// </summary>
    /// <exception cref="ArgumentNullException"></exception>
    protected ViewModel(TModel model)
    {
        // Model must not be null. Equality and the hash code call into it, so two view models
        // wrapping equal models compare equal.
        _model = model ?? throw new ArgumentNullException(nameof(model));
    }

    /// <inheritdoc/>
    public override int GetHashCode() => Model.GetHashCode();
    /// <inheritdoc/>
    public override bool Equals(object? obj) => obj is IViewModel<TModel> other && Equals(other);
    /// <inheritdoc/>
    public bool Equals(IViewModel<TModel>? other) => other is not null && Model.Equals(other.Model);

    /// <summary>
    /// Direktes durchreichen von Modell-Feldern, wiederholt Werte im ViewModel ohne Kapselung
    /// </summary>
    /// <exception cref="ArgumentException"></exception>
    protected bool SetModelField<T>(T value
                                  , [CallerMemberName] string propertyName = default!
                                  , [CallerMemberName] string callMemberName = default!)
    {
        // Both names default to the calling property. Passing propertyName maps to a differently
        // named model property while the notification keeps the caller's name. For example,
        // SetModelField(v, "Name") inside Title writes Model.Name and raises PropertyChanged for
        // Title.
        PropertyInfo pi = typeof(TModel).GetProperty(propertyName)
            ?? throw new ArgumentException($"Feld \"{propertyName}\" nicht gefunden!", nameof(propertyName));
        // T must match the model property type, or the cast throws.
        T current = (T)pi.GetValue(Model)!;
        // For an unchanged value nothing is written, no notification is raised, and the method
        // returns false.
        if (!Equals(current, value))
        {
            pi.SetValue(Model, value);
            OnPropertyChanged(callMemberName);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Direktes durchreichen von Modell-Feldern, wiederholt Werte im ViewModel ohne Kapselung
    /// </summary>
    /// <exception cref="InvalidOperationException"></exception>
    /// <exception cref="ArgumentException"></exception>
    protected T GetModelField<T>([CallerMemberName] string propertyName = default!)
    {
        if (Model is null)
            throw new InvalidOperationException("Kein Model vorhanden!");
        // Only public properties are found, matching the DynamicallyAccessedMembers annotation on
        // TModel.
        PropertyInfo? pi = typeof(TModel).GetProperty(propertyName);
        if (pi is not null)
            return (T)pi.GetValue(Model)!;
        throw new ArgumentException($"Feld {propertyName} nicht gefunden!");
    }
}
