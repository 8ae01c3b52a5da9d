
namespace ZALVOTRO.School.Untis;

/// <summary>
/// Zeitwunsch für den optimalen nichtvorhandenen Unterricht.
/// </summary>
public class Zeitwunsch
{
    /// <summary>
    /// Only non-zero preferences are stored; a missing key reads as 0.
    /// </summary>
    private readonly Dictionary<DayAndHour, sbyte> _innerData = [];

    /// <summary>
    /// Gibt den von -3 bis +3 ranggegebenen Zeitwunsch pro Stunde und Tag zurück.
    /// </summary>
    public sbyte this[DayAndHour position]
    {
        get => _innerData.TryGetValue(position, out var value) ? value : (sbyte)0;
        set
        {
            // Values outside -3 to +3 throw and leave the stored value unchanged.
            if (value < -3 || value > 3)
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }
            // Setting 0 removes the entry, so the dictionary never holds neutral values.
            if (value == 0)
            {
                _innerData.Remove(position);
                return;
            }
            _innerData[position] = value;
        }
    }
}
