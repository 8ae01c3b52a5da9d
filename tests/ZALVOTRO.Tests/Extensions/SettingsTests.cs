using System.Reflection;
using System.Text.Json.Nodes;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using ZALVOTRO.Extensions.Settings;

namespace ZALVOTRO.Tests.Extensions;

public class SettingsTests
{
    public class MailSettings
    {
        public string? Server { get; set; }
        public int Port { get; set; }
        public List<string> Empfänger { get; set; } = [];
        public ServerOptions Optionen { get; set; } = new();
    }

    public class ServerOptions
    {
        public bool Ssl { get; set; }
        public int Timeout { get; set; }
    }

    /// <summary>
    /// Settings.Default is process-wide and a SettingBuilder builds once, so the whole
    /// load/merge/save path is one host, built the way ZALVOTRO.UntisTool App builds it, on a store of its own:
    /// the shared test host's store is set aside meanwhile (the tests run one at a time).
    /// </summary>
    [Fact]
    public void Settings_LoadMergeAndSave_AsTheAppRegistersThem()
    {
        var store = typeof(Settings).GetField("_settings", BindingFlags.NonPublic | BindingFlags.Static)!;
        var hostStore = store.GetValue(null);
        store.SetValue(null, null);
        try
        {
            LoadMergeAndSave();
        }
        finally
        {
            store.SetValue(null, hostStore);
        }
    }

    private static void LoadMergeAndSave()
    {
        var folder = Directory.CreateTempSubdirectory("zalvotro-settings").FullName;
        var defaults = Path.Combine(folder, "usersettings.default.json");
        var shared = Path.Combine(folder, "usersettings.json");
        var user = Path.Combine(folder, "user", "usersettings.json");
        File.WriteAllText(defaults, """
            {
              // Kommentare sind erlaubt
              "Mail": { "Server": "smtp.schule.de", "Port": 25, "Empfänger": ["a@schule.de", "b@schule.de"],
                        "Optionen": { "Ssl": false, "Timeout": 30 }, },
              "Untis": { "Program": "Untis.exe" }
            }
            """);
        Directory.CreateDirectory(Path.GetDirectoryName(user)!);
        File.WriteAllText(user, """{ "mail": { "Port": 587, "Empfänger": ["c@schule.de"], "Optionen": { "Ssl": true } } }""");

        using var host = Microsoft.Extensions.Hosting.Host.CreateDefaultBuilder()
            .ConfigureSettings((context, builder) => builder
                .AddJsonFile(defaults, optional: false, readOnly: true)
                .AddJsonFile(shared, optional: true, readOnly: true)
                .AddJsonFile(user, optional: true, readOnly: false)
                .AddCommandLine(["--Setting:Mail:Server=mail.example.org", "--Other=1"]))
            .ConfigureServices(services => services.AddSettings<MailSettings>("Mail"))
            .Build();

        var mail = host.Services.GetRequiredService<ISetting<MailSettings>>().Value!;

        // Later sources win per key, nested objects merge, arrays are replaced.
        Assert.Equal("mail.example.org", mail.Server);
        Assert.Equal(587, mail.Port);
        Assert.Equal(["c@schule.de"], mail.Empfänger);
        Assert.True(mail.Optionen.Ssl);
        Assert.Equal(30, mail.Optionen.Timeout);

        mail.Port = 465;
        host.Services.GetRequiredService<ISettings>().Save();

        // Saved into the last writable file only; the shared defaults stay as they were.
        var saved = JsonNode.Parse(File.ReadAllText(user))!;
        Assert.Equal(465, saved["Mail"]!["Port"]!.GetValue<int>());
        Assert.Equal("Untis.exe", saved["Untis"]!["Program"]!.GetValue<string>());
        Assert.Contains("\"Port\": 25", File.ReadAllText(defaults));
        Assert.False(File.Exists(shared));

        Directory.Delete(folder, recursive: true);
    }
}
