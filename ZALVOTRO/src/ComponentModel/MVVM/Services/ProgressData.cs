namespace ZALVOTRO.ComponentModel.MVVM.Services;

/// <summary>
/// Bundle of progress bar and state 
/// </summary>
public record ProgressData(double? Value = default, double Maximum = 100, string? Message = default, string? Caption = default, bool IsIndeterminate = false);
