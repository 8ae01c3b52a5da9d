using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

/// <summary>
/// Wrapper for a <see cref="Lehrbefähigung"/> (teaching qualification). Exposes the name of the
/// subject a teacher is qualified for and the relevant <see cref="Stufe"/> (year-level range).
/// </summary>
public class LehrbefähigungViewModel(Lehrbefähigung model) : ViewModel<Lehrbefähigung>(model)
{
    public string FachName => Model.FachName;
    /// <summary>
    /// Either end of the year-level range may be open.
    /// </summary>
    public NullableRange<int> Stufe => Model.Stufe;
}
