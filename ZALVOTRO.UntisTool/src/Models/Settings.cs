/*
 * Holds three groups of settings: user preferences, Untis connection settings with nested
 * multi-user data, and TeamViewer options. Only AnzahlMinuten and StundeNull are generated
 * observable properties. The other members are plain auto-properties and raise no change
 * notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.Crypt;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.Text.Json.Converter;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace ZALVOTRO.UntisTool.Models;

public partial class UserSettings : ObservableObject
{
    [Description("Startseite")]
    public int Startseite { get; set; } = 0;
    /// <summary>
    /// Starts as null despite the non-nullable type, so it has to be assigned before it is read.
    /// </summary>
    public Licence Licence { get; set; } = default!;
    [ObservableProperty]
    [property: Description("Minutenmodell")]
    private double anzahlMinuten = 45;
    [Description("Farbschema")]
    public int Farbschema { get; set; } = 0;
    [Description("Seitenleiste in der Akzentfarbe")]
    public bool AkzentSeitenleiste { get; set; } = false;
    public bool AutoUpdate { get; set; } = true;
    public ICollection<string> LastFileUsed { get; set; } = [];
    public bool UntisAutoSuche { get; set; } = true;
    [Description("Fensterhintergrund")]
    public int Fensterhintergrund { get; set; } = 1;
}

public partial class UntisSettings : ObservableObject
{
    /// <summary>
    /// Default false, and marked RestartRequired for whatever code inspects that attribute.
    /// </summary>
    [property: DefaultValue(false)]
    [property: RestartRequired]
    [ObservableProperty]
    private bool stundeNull = false;

    public string Program { get; set; } = "";
    public string ImportExportDirectory { get; set; } = "";

    public MultiUserSettings MultiUser { get; set; } = new();

    public class MultiUserSettings
    {
        public string Benutzer { get; set; } = "";

        /// <summary>
        /// JSON reading and writing of the password go through CryptStringJsonConverter, and the
        /// property also carries the Crypt attribute.
        /// </summary>
        [Crypt]
        [JsonConverter(typeof(CryptStringJsonConverter))]
        public string Password { get; set; } = "";

        public string Schulnummer { get; set; } = "";
        public string Schuljahr { get; set; } = "";
        public string Version { get; set; } = "";
    }
}

public class TeamViewerSettings
{
    [DefaultValue(true)]
    public bool Enabled { get; set; } = true;
    [DefaultValue(true)]
    public bool Visible { get; set; } = true;
}
