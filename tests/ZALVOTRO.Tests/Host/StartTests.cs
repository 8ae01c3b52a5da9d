using System.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.Crypt;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UntisTool.Messages;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.LBV.ViewModels;
using ZALVOTRO.UntisTool.Services;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.Tests.Host;

/// <summary>
/// The main window's start: licence gate and start page; the Untis MultiUser login.
/// </summary>
[Collection(HostCollection.Name)]
public sealed class StartTests
{
    private static UserSettings UserSettings => TestHost.Services.GetRequiredService<ISetting<UserSettings>>().Value!;

    [Theory]
    [InlineData(false, 1)]
    [InlineData(true, 3)]
    public async Task WithoutValidLicence_TheProgramShutsDown(bool enterWrongKey, int dialogs)
    {
        UserSettings.Licence = new Licence { Customer = "Musterschule", Key = "ABCDE-FGHIJ-KLMNO" };
        TestHost.Application.ExitCode = null;
        TestHost.LicenceDialog.Calls = 0;
        // Cancel, or OK with a well-formed key that is not this customer's.
        TestHost.LicenceDialog.OnExecute = licence => { licence.Key = "12345-67890-ABCDE"; return enterWrongKey; };
        int navigations = TestHost.Navigation.Targets.Count;

        await TestHost.Services.GetRequiredService<MainViewModel>().InitializeLoadedAsync();

        Assert.Equal(0, TestHost.Application.ExitCode);
        Assert.Equal(dialogs, TestHost.LicenceDialog.Calls);
        Assert.Equal(navigations, TestHost.Navigation.Targets.Count);
        Assert.Equal("ABCDE-FGHIJ-KLMNO", UserSettings.Licence.Key);
    }

    [Fact]
    public async Task ChangeLicence_WrongKey_IsRefused()
    {
        UserSettings.Licence = new Licence { Customer = "Musterschule", Key = "ABCDE-FGHIJ-KLMNO" };
        TestHost.LicenceDialog.OnExecute = licence => { licence.Key = "12345-67890-ABCDE"; return true; };
        int warnings = TestHost.MessageBox.Warnings.Count;

        await TestHost.Services.GetRequiredService<MainViewModel>().ChangeLicenceCommand.ExecuteAsync(null);

        Assert.Equal("Die eingegebene Lizenz ist nicht gültig!", TestHost.MessageBox.Warnings[warnings]);
        Assert.Equal("ABCDE-FGHIJ-KLMNO", UserSettings.Licence.Key);
    }

    [Theory]
    [InlineData(2, typeof(LBVViewModel))]
    [InlineData(99, typeof(MappingViewModel))]
    public void NavigateToStartseite_GoesToTheChosenPage_AndTellsThePages(int startseite, Type page)
    {
        UserSettings.Startseite = startseite;
        var empfänger = new object();
        int meldungen = 0;
        WeakReferenceMessenger.Default.Register<object, CurrentViewModelChangedMessage>(empfänger, (_, _) => meldungen++);
        try
        {
            TestHost.Services.GetRequiredService<MainViewModel>().NavigateToStartseite();
        }
        finally
        {
            WeakReferenceMessenger.Default.Unregister<CurrentViewModelChangedMessage>(empfänger);
            UserSettings.Startseite = 0;
        }

        Assert.Equal(page, TestHost.Navigation.Targets[^1]);
        Assert.Equal(1, meldungen);
    }

    [Fact]
    public async Task MultiUserLogin_RunsUntisWithTheDatabasePathAndCredentials()
    {
        var untis = TestHost.Services.GetRequiredService<ISetting<UntisSettings>>().Value!;
        untis.MultiUser.Schulnummer = "123456";
        untis.MultiUser.Schuljahr = "2024-2025";
        untis.MultiUser.Benutzer = "lehrer";
        untis.MultiUser.Password = "geheim";
        // A program in Untis's place that notes its arguments and, like Untis without access,
        // exports nothing.
        string arguments = Path.Combine(TestHost.Directory, "untis-args.txt");
        untis.Program = Path.Combine(TestHost.Directory, "untis.sh");
        File.WriteAllText(untis.Program, $"#!/bin/sh\nprintf '%s\\n' \"$@\" >> '{arguments}'\nexit 1\n");
        File.SetUnixFileMode(untis.Program, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        var start = TestHost.Services.GetRequiredService<StartViewModel>();

        Assert.Equal("DB~123456~2024-2025", TestHost.Services.GetRequiredService<UntisService>().BuildLogInFileName());
        var warning = await Assert.ThrowsAsync<WarningException>(() => start.LogInCommand.ExecuteAsync(null));

        Assert.Contains("master.txt", warning.Message, StringComparison.Ordinal);
        string[] args = File.ReadAllLines(arguments);
        Assert.Equal(["DB~123456~2024-2025", "/user=lehrer", "/pw=geheim"], args[..3]);
        Assert.StartsWith("/zalvotro=", args[3], StringComparison.Ordinal);
        Assert.DoesNotContain("DB~123456~2024-2025", start.LastFiles);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task RecentFile_Missing_IsDroppedOnlyIfTheUserAgrees(bool answer)
    {
        string missing = Path.Combine(TestHost.Directory, "weg.gpn");
        UserSettings.LastFileUsed = ["C:\\Untis\\da.gpn", missing];
        TestHost.MessageBox.Answer = answer;
        var start = TestHost.Services.GetRequiredService<StartViewModel>();
        start.OnNavigatedTo(null!);

        await start.OpenLastFileCommand.ExecuteAsync(missing);

        Assert.Equal(answer ? ["C:\\Untis\\da.gpn"] : ["C:\\Untis\\da.gpn", missing], start.LastFileItems.Select(item => item.Path));
    }
}
