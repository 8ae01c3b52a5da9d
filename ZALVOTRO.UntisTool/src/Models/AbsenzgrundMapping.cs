/*
 * Maps an Untis absence reason, keyed by its short name, to a statistics code that JSON stores
 * under "UntStat_Name". Two flags mark the reason as ignored for the statistics or as long-term.
 * TryAssign first runs the base assignment. It then fills the code from a fixed table of short
 * names when the code is empty or an override is requested.
 */
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Models;

public partial class AbsenzgrundMapping : UntisMapping<ZALVOTRO.School.Untis.Absenzgrund, string>
{
	private string? _UntStatName;

	public string Name
	{
		get
		{
			return base.Key;
		}
		set
		{
			base.Key = value;
		}
	}

	[JsonIgnore]
	public string? Langname => base.UntisElement?.Langname;

	[JsonPropertyName("UntStat_Name")]
	public string? UntStatName
	{
		get
		{
			return _UntStatName;
		}
		set
		{
			// Every incoming "B2_9", including one read back from JSON, is stored as "B2_8", so
			// the backing field never holds "B2_9".
			SetProperty(ref _UntStatName, (value == "B2_9") ? "B2_8" : value, "UntStatName");
		}
	}

	[ObservableProperty]
	public partial bool IsIgnoredUntStat { get; set; }

	[ObservableProperty]
	public partial bool IsGrundLangfristig { get; set; }

	public override void TryAssign(bool overrideExisting)
	{
		base.TryAssign(overrideExisting);
		// With overrideExisting false, a code already set is kept; with true, it is replaced even
		// when the table returns null.
		if (string.IsNullOrEmpty(UntStatName) || overrideExisting)
		{
			UntStatName = GetDefaultUntStatName(Name);
		}
	}

	private static string? GetDefaultUntStatName(string untisName)
	{
		// Matching is exact and case-sensitive, so "kf" gives "B2_1" but "KF" gives null.
		return untisName switch
		{
			"kf" => "B2_1",
			"ex" => "B2_2",
			"proj" => "B2_3",
			"berat" => "B2_4",
			"prak" => "B2_5",
			"wl" => "B2_6",
			"fest" => "B2_7",
			"Arzt" => "C1",
			"Reha" => "C1",
			"KmA" => "C1",
			"KoA" => "C1",
			"Kur" => "C1",
			"K" => "C1",
			"MSZ" => "C2",
			"Elternzeit" => "C2",
			"VaaS" => "C4",
			"Austritt" => "C5",
			"SU" => "C6",
			"P" => "C6",
			"Schilf / Kif" => "C8",
			"Konf" => "C9",
			"D" => "C10",
			"F" => "C11",
			"Rat" => "C14",
			"Sprechtag" => "C15",
			"GemVer" => "C16",
			"SZB" => "C17",
			"AO-SF" => "C18",
			"gefahrenvermeidung" => "C20",
			_ => null,
		};
	}
}
