using ZALVOTRO.ComponentModel.MVVM.Services;
using ZALVOTRO.UI.ViewModels;

namespace ZALVOTRO.Tests.UI;

public class ProgressViewModelTests
{
    [Fact]
    public void UpdateFromData_PartialReportKeepsEarlierTextAndValue()
    {
        var viewModel = new ProgressViewModel();
        viewModel.UpdateFromData(new ProgressData(Value: 10, Maximum: 50, Message: "Lade Lehrer", Caption: "Import"));

        // A later report without value and text, as jobs send when only the mode changes.
        viewModel.UpdateFromData(new ProgressData(IsIndeterminate: true));

        Assert.Equal(10, viewModel.Value);
        Assert.Equal("Lade Lehrer", viewModel.Message);
        Assert.Equal("Import", viewModel.Caption);
        Assert.Equal(100, viewModel.Maximum);
        Assert.True(viewModel.IsIndeterminate);
    }

    [Fact]
    public void CancelCommand_CancelsTheTokenTheJobReceived()
    {
        var viewModel = new ProgressViewModel();
        var token = viewModel.CancellationTokenSource.Token;

        // The progress dialog turns every close attempt into this command; a second one must not fail.
        viewModel.CancelCommand.Execute(null);
        viewModel.CancelCommand.Execute(null);

        Assert.True(token.IsCancellationRequested);
    }
}
