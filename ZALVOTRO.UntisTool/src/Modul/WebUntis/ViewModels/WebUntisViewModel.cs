/*
 * Module entry for WebUntis. It decides from app switches and the licence whether the module is
 * enabled and visible, and it always sends navigation on to the student page. Its load command is
 * forwarded to the student view model and can run only while that view model is active.
 */
using System.Threading.Tasks;

using CommunityToolkit.Mvvm.Input;

using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UI.Contracts.Navigation;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;
using ZALVOTRO.UntisTool.ViewModels;

using System;

using Microsoft.Extensions.Logging;


namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

public partial class WebUntisViewModel : ModulViewModel
{
    private readonly WebUntisStudentViewModel studentVM;
    private readonly ISetting<UserSettings> _userSettings;
    private readonly INavigationService _navigationService;

    public WebUntisViewModel(WebUntisStudentViewModel studentVM, ISetting<UserSettings> userSettings, INavigationService navigationService, ILogger<WebUntisViewModel> logger) : base(logger)
    {
        this.studentVM = studentVM;
        _userSettings = userSettings;

        _navigationService = navigationService;
    }

    public override bool IsEnabled
    {
        get
        {
            // The module is enabled when the BETA or DEBUG app switch is set to true, or when the
            // licence's Modules value has bit 1 set. Modules = 5 (binary 101) gives 5 & 1 = 1 and
            // enables it; Modules = 4 does not. A null licence or a null Modules value fails the
            // is int test.
            bool beta = AppContext.TryGetSwitch("BETA", out var b) && b;
            bool debug = AppContext.TryGetSwitch("DEBUG", out var d) && d;

            return beta || debug ||
                   _userSettings.Value.Licence?.Modules is int
                   && (_userSettings.Value.Licence.Modules & 1) == 1;
        }
    }

    public override bool IsVisible => IsEnabled;

    public override void OnNavigatedTo(object extraData)
    {

        // extraData is not used; navigation always goes to the student view model.
        _navigationService.NavigateTo<WebUntisStudentViewModel>();
    }

    [RelayCommand(CanExecute = nameof(LoadStudentsCanExecute))]
    public async Task LoadStudentsAsync(object parameter)
    {
        // Execute starts the student command without awaiting it, so this method returns before
        // loading finishes.
        studentVM.LoadStudentsCommand.Execute(parameter);
    }

    private bool LoadStudentsCanExecute(object parameter)
    {
        // The command can run only after the student view model has been activated.
        return studentVM.IsActive;
    }

}
