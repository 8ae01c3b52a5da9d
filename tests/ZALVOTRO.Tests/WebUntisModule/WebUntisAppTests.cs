using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.Tests.Host;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

namespace ZALVOTRO.Tests.WebUntisModule;

/// <summary>
/// Der Fehlerweg im Programm selbst (<see cref="TestHost"/>, der Host wie 013 App ihn baut): der
/// Fehler des Ladebefehls erreicht wie unter WPF <c>App.OnUnhandledException</c>, das ihn dem
/// Benutzer zeigt.
/// </summary>
public sealed class WebUntisAppTests
{
    [Fact]
    public async Task LoadStudents_ServerRefusesTheToken_UserSeesTheErrorAndNothingIsLoaded()
    {
        using var refusing = new RefusingServer();
        var settings = TestHost.Services.GetRequiredService<ISetting<WebUntisSettings>>().Value!;
        (settings.URL, settings.TenantID) = (refusing.Url, "4711");
        var page = TestHost.Services.GetRequiredService<WebUntisStudentViewModel>();
        // Die Bindung der Seite aktiviert das ViewModel; erst dann lässt das Modul laden.
        page.PropertyChanged += (_, _) => { };
        Assert.True(TestHost.Services.GetRequiredService<WebUntisViewModel>().LoadStudentsCommand.CanExecute(null));
        int before = TestHost.MessageBox.Warnings.Count;

        var ex = await Assert.ThrowsAnyAsync<Exception>(() => page.LoadStudentsCommand.ExecuteAsync(null));
        TestHost.App.OnUnhandledException(ex);

        Assert.StartsWith("Auth Failed (Unauthorized)", TestHost.MessageBox.Warnings[before], StringComparison.Ordinal);
        Assert.Empty(page.AllStudents);
    }
}
