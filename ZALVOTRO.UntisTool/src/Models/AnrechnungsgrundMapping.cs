/*
 * Maps an Untis allowance reason, keyed by its short name, to a reason code and an ASD ignore
 * flag; TryAssign copies the short name into Grund when the lookup service knows it.
 */
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Services;

namespace ZALVOTRO.UntisTool.Models;

public partial class AnrechnungsgrundMapping : UntisMapping<Anrechnungsgrund, string>
{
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

    [ObservableProperty]
    public partial string? Grund { get; set; }

    [ObservableProperty]
    public partial bool IsIgnoredASD { get; set; }

    public override void TryAssign(bool overrideExisting)
	{
		base.TryAssign(overrideExisting);
		// The name is copied only if LookupService.Anrechnungsgründe contains it; otherwise Grund
		// keeps its value even with overrideExisting true, and a missing service registration
		// throws.
		if ((string.IsNullOrEmpty(Grund) || overrideExisting) && Ioc.Default.GetRequiredService<LookupService>().Anrechnungsgründe.ContainsKey(Name))
		{
			Grund = Name;
		}
	}
}
