/*
 * Holds application settings: switches for loading, updates, Untis search and temp clearing, file
 * paths and TeamViewer settings, with defaults from initializers.
 */
using System.ComponentModel;

namespace ZALVOTRO.UntisTool.Models;

public class AppSettings
{
	[DefaultValue(false)]
	public bool NoLoad { get; set; }

	/// <summary>
	/// The paths keep %...% environment-variable placeholders as literal text.
	/// </summary>
	public string TempDir { get; set; } = "%Temp%\\GPU";

	public string UserDataFile { get; set; } = "%AppData%\\ZALVOTRO\\ZALVOTRO_Untis_Tool\\ZALVOTRO-Untis-Tool.put";

	public string UserSettingsFile { get; set; } = "%AppData%\\ZALVOTRO\\ZALVOTRO_Untis_Tool\\usersettings.json";

	public TeamViewerSettings TeamViewer { get; set; } = new TeamViewerSettings();

	[DefaultValue(false)]
	public bool DisableAutoUpdate { get; set; }

	[DefaultValue(false)]
	public bool DisableUntisAutoSuche { get; set; }

	/// <summary>
	/// DefaultValue only describes the default; the initializer is what actually sets true.
	/// </summary>
	[DefaultValue(true)]
	public bool ClearTempBeforeImport { get; set; } = true;
}
