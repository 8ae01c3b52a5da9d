/*
 * Bindable progress state for a progress dialog, with a cancel command backed by its own token
 * source. UpdateFromData copies a ProgressData snapshot into the observable properties.
 */
using System.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALVOTRO.ComponentModel.MVVM.Services;

namespace ZALVOTRO.UI.ViewModels;

public partial class ProgressViewModel : ObservableObject {
    public CancellationTokenSource CancellationTokenSource { get; } = new();

    [ObservableProperty]
    public partial string? Caption { get; set; }

    [ObservableProperty]
    public partial string? Message { get; set; }

    [ObservableProperty]
    public partial double Value { get; set; }

    [ObservableProperty]
    public partial double Minimum { get; set; }

    /// <summary>
    /// Maximum starts at 100, while Minimum and Value start at 0.
    /// </summary>
    [ObservableProperty]
    private double maximum = 100;

    [ObservableProperty]
    public partial bool IsIndeterminate { get; set; }

    [RelayCommand]
    private void Cancel() {
        // Skips the call once cancellation has already been requested.
        if(!CancellationTokenSource.IsCancellationRequested)
            CancellationTokenSource.Cancel();
    }

    public void UpdateFromData(ProgressData data) {
        ArgumentNullException.ThrowIfNull(data);
        // Null Value, Message and Caption leave the current values unchanged, while Maximum and
        // IsIndeterminate are always overwritten. For example, data with a null Value and a
        // Maximum of 50 keeps the old Value but sets Maximum to 50.
        if(data.Value is not null)
            Value = data.Value.Value;
        Maximum = data.Maximum;
        IsIndeterminate = data.IsIndeterminate;
        if(data.Message is not null)
            Message = data.Message;
        if(data.Caption is not null) {
            Caption = data.Caption;
        }
    }
}
