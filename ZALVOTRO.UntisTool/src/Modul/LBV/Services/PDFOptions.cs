using ZALVOTRO.Core;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.LBV.Services;

/// <summary>
/// Stellt erweiterte Optionen für <see cref="PDFService"/> zur Verfügung.
/// </summary>
public class PDFOptions
{
    /// <summary>
    /// Erstellt die Optionen anhand des Stundenplans.
    /// </summary>
    /// <param name="stundenplan">Der Stundenplan, aus dem Schulform und Schulnummer übernommen werden.</param>
    /// <exception cref="ArgumentNullException"><paramref name="stundenplan"/> ist null.</exception>
    public PDFOptions(Stundenplan stundenplan)
    {
        ArgumentNullException.ThrowIfNull(stundenplan);

        // A missing school number becomes 0.
        Schulnummer = stundenplan.Schulnummer.GetValueOrDefault();
        // Maps the school type from the timetable to the two-digit code used in reports. Several
        // special-school types share "08", and code 15 is never produced.
        Schulform = stundenplan.Schultyp switch
        {
            "GS" => "01",
            "H" => "02",
            "R" => "03",
            "GY" => "04",
            "xxx1" => "05",
            "xxx2" => "06",
            "GE" => "07",
            "SB" or "SR" or "SG" or "SO" or "S" => "08",
            "BK" => "09",
            "SK" => "10",
            "xxx3" => "11",
            "xxx4" => "12",
            "xxx5" => "13",
            "xxx6" => "14",
            "xxx7" => "16",
            _ => "00"
        };
    }

    /// <summary>
    /// Welche Schulform gehört zu dieser Datei?
    /// </summary>
    public string Schulform 
    { 
        get;
        init;
    }

    /// <summary>
    /// Wie lautet die (vierstellige) Schulnummer?
    /// </summary>
    public int Schulnummer 
    { 
        get; 
        init; 
    }

    /// <summary>
    /// Optionaler Range auf Monate, für den die Berichte erzeugt werden.
    /// Sind die Grenzen des Ranges leer, werden alle Monate des Lehrers ausgewertet.
    /// Sind die Grenzen identisch, wird nur ein Bericht für diesen Monat erstellt.
    /// </summary>
    public required Range<MonthYear> Range 
    { 
        get; 
        init; 
    }
}
