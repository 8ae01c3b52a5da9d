using System.Text.Json.Serialization;

using ZALVOTRO.Extensions;
using ZALVOTRO.Linq;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Models;

/// <summary>
/// Maps a timetable room to this tool's settings, keyed by the room name.
/// </summary>
public class RaumMapping : UntisMapping<Raum, string>
{
    #region Raumname

    /// <summary>
    /// Liefert bzw. legt den Raumnamen im Format 'DFG(123)' bzw. 'DFG'
    /// fest.
    /// </summary>
    public string Name
    {
        get
        {
            return Key;
        }

        // Setting the name changes the key, which a keyed collection holding this mapping does not
        // pick up.
        set
        {
            Key = value;
        }
    }

    #endregion Raumname

    #region Alias

    /// <summary>
    /// Liefert den Alias des zugrundeliegenden Raums.
    /// </summary>
    [JsonIgnore]
    public string? Alias
    {
        get
        {
            return UntisElement?.Alias;
        }
    }

    #endregion Alias

    #region Langname

    /// <summary>
    /// Liefert den periodenbezogenen Langnamen des zugrundeliegenden Raums.
    /// </summary>
    [JsonIgnore]
    public string? Langname
    {
        get
        {
            // Null when no room is assigned.
            return PeriodicValue(UntisElement?.Langname);
        }
    }

    #endregion Langname

    #region Statistikkennzeichen

    [JsonIgnore]
    public Statistikkennzeichen? Statistikkennzeichen
    {
        get
        {
            return PeriodicValue(UntisElement?.StatistikKennzeichen);
        }
    }

    /// <summary>
    /// True when the statistics code contains an upper or lower case X; null when there is no code.
    /// </summary>
    [JsonIgnore]
    public bool? IsDistanzRaum
    {
        get
        {
            return Statistikkennzeichen?.ContainsAny("Xx");
        }
    }

    #endregion Statistikkennzeichen
}
