using System.ComponentModel;

namespace ZALVOTRO.ComponentModel.MVVM;

/// <summary>
/// Base-interface representing an Model-View-ViewModel viewmodel.
/// </summary>
/// <typeparam name="TModel"></typeparam>
public interface IViewModel<TModel> : INotifyPropertyChanged
{
    /// <summary>
    /// Gets the source model for this ViewModel as an instance of an object which inherits from <code>TModel</code>.
    /// </summary>
    [Browsable(false)]
    [Bindable(false)]
    TModel Model { get; }
}
