/*
 * Runs against the shared TestHost, which is built from the files the app ships. The tests check
 * that every registration of the program's own types resolves and carries the shipped values, and
 * that slash-style command-line arguments reach AppSettings and UpdateOptions. They also check how
 * unhandled exceptions are handled. The tests share one host through HostCollection, so they read
 * counts before acting and compare only what they added.
 */
using System.ComponentModel;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UntisTool;
using ZALVOTRO.UntisTool.Contracts.Services;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Services;
using ZALVOTRO.UntisTool.Services.Update;

namespace ZALVOTRO.Tests.Host;

[Collection(HostCollection.Name)]
public sealed class HostTests
{
    [Fact]
    public void HostStarts_FromTheShippedFiles_AndEveryRegistrationResolves()
    {
        var services = TestHost.Services;
        // Failures are collected, not thrown, so one run lists every registration that cannot be
        // resolved.
        var failures = new List<string>();
        foreach (var type in TestHost.Registrations
            .Select(descriptor => descriptor.ServiceType)
            .Where(type => !type.IsGenericTypeDefinition && type.Assembly.GetName().Name!.StartsWith("ZALVOTRO", StringComparison.Ordinal))
            .Distinct())
        {
            try
            {
                Assert.NotNull(services.GetRequiredService(type));
            }
            catch (Exception ex)
            {
                failures.Add($"{type}: {ex.Message}");
            }
        }

        // The failure message lists each failing type on its own line.
        Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
        // Values only the shipped files carry.
        Assert.IsType<MsiUpdateService>(services.GetRequiredService<IUpdateService>());
        Assert.Equal(new Uri("http://127.0.0.1:8000/update.xml"), services.GetRequiredService<UpdateOptions>().UpdateUrl);
        Assert.EndsWith("usersettings.json", services.GetRequiredService<IOptions<AppSettings>>().Value.UserSettingsFile, StringComparison.Ordinal);
        Assert.Equal(45, services.GetRequiredService<ISetting<UserSettings>>().Value!.AnzahlMinuten);
        var lookup = services.GetRequiredService<LookupService>();
        Assert.Contains(lookup.FerienNRW, ferien => ferien.Langname == "Sommerferien");
        // The distinct description keys, sorted, must be exactly 65, 66 and 67.
        Assert.Equal(["65", "66", "67"], lookup.AnrechnungsgründeNRW.Select(grund => grund.Beschreibung!.Key).Distinct().Order());
        // Each mapping value, formatted as text, must be a key of the Bogen dictionary.
        Assert.All(lookup.UntStat_C_Mappings.Values, row => Assert.Contains($"{row}", lookup.UntStat_C_Bogen_Dictionary.Keys));
    }

    [Fact]
    public void SlashArgumentsFromTheCommandLine_ReachTheSettings()
    {
        var configuration = new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.default.json"), optional: false)
            .AddCommandLine(App.GetConfigurationArgs(["/TempDir=D:\\Export", "/DisableAutoUpdate=true\r\n/Update:UpdateUrl=http://127.0.0.1:9/u.xml"]))
            .Build();

        var settings = configuration.Get<AppSettings>()!;
        Assert.Equal("D:\\Export", settings.TempDir);
        Assert.True(settings.DisableAutoUpdate);
        // ClearTempBeforeImport is not given on the command line, so true comes from
        // appsettings.default.json.
        Assert.True(settings.ClearTempBeforeImport);
        Assert.Equal(new Uri("http://127.0.0.1:9/u.xml"), configuration.GetSection("Update").Get<UpdateOptions>()!.UpdateUrl);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void UnhandledException_WarningGoesOn_FaultEnds(bool warning)
    {
        Exception exception = warning
            ? new WarningException("Datei fehlt", new IOException("innen"))
            : new InvalidOperationException("Kaputt", new IOException("innen"));
        int before = TestHost.MessageBox.Warnings.Count;

        // OnUnhandledException returns true, meaning go on, only for WarningException. A fault of
        // any other type ends the run.
        Assert.Equal(warning, TestHost.App.OnUnhandledException(exception));
        // Both kinds show a warning: the message, an empty line, then the inner exception's
        // message.
        Assert.Equal($"{exception.Message}{Environment.NewLine}{Environment.NewLine}innen", TestHost.MessageBox.Warnings[before]);
    }
}
