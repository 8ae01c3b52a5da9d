/*
 * Holds the current view model and runs the switch sequence when it changes. Setting
 * CurrentViewModel raises CurrentViewModelChanging and calls OnNavigatedFrom on an outgoing
 * INavigationAware. It then stores the new value and calls OnNavigatedTo on an incoming one.
 * Finally it raises CurrentViewModelChanged and PropertyChanged, and both navigation events
 * receive the same args instance.
 */
using System.ComponentModel;
using ZALVOTRO.UI.Contracts.Navigation;

namespace ZALVOTRO.UI.Stores;

public sealed class NavigationEventArgs : EventArgs {
    public object? OldViewModel { get; }
    public object? NewViewModel { get; }
    public NavigationEventArgs(object? oldViewModel, object? newViewModel) {
        OldViewModel = oldViewModel;
        NewViewModel = newViewModel;
    }
}

public sealed class NavigationStore : INotifyPropertyChanged {
    private object? currentViewModel;

    public event EventHandler<NavigationEventArgs>? CurrentViewModelChanged;
    public event EventHandler<NavigationEventArgs>? CurrentViewModelChanging;
    public event PropertyChangedEventHandler? PropertyChanged;

    public object? CurrentViewModel {
        get { return currentViewModel; }
        set {
            // Comparison is by reference, so assigning the same instance again fires no events and
            // no callbacks.
            if(currentViewModel != value) {
                var oldViewModel = currentViewModel;
                var newViewModel = value;
                var args = new NavigationEventArgs(oldViewModel, newViewModel);
                // Changing handlers run while currentViewModel still holds the old value.
                CurrentViewModelChanging?.Invoke(this, args);
                if(oldViewModel is INavigationAware oldNavigationAware)
                    oldNavigationAware.OnNavigatedFrom();
                currentViewModel = value;
                if(newViewModel is INavigationAware newNavigationAware)
                    newNavigationAware.OnNavigatedTo(null!);
                this.CurrentViewModelChanged?.Invoke(this, args);
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentViewModel)));
            }
        }
    }
}
