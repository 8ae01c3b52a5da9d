/*
 * Holiday entries keyed by name, with date checks and a loader from a DataTable. IsFeiertag and
 * IsFerientag divide the covering entries by their IsFeiertag flag, and IsFrei accepts either
 * kind. Each check scans every entry.
 */
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Abstraction;
using System.Data;

namespace ZALVOTRO.School.Untis.Collections;

public class FerienCollection(Stundenplan plan)
    : NamedGlobalUntisElementCollection<Ferien>(plan)
{
    #region Methoden

    public bool IsFeiertag(DateOnly date) => this.Any(ferien => ferien.Date.Contains(date) && ferien.IsFeiertag);

    public bool IsFerientag(DateOnly date) => this.Any(ferien => ferien.Date.Contains(date) && !ferien.IsFeiertag);

    public bool IsFrei(DateOnly date) => this.Any(ferien => ferien.Date.Contains(date));

    public void ReadFromXML(DataTable dataTable)
    {
        ArgumentNullException.ThrowIfNull(dataTable);

        foreach (var row in dataTable.AsEnumerable())
        {
            // Needs the columns Name, Langname, IsFeiertag and Date, with Date already holding a
            // Range<DateOnly>; a duplicate name makes Add throw.
            Ferien ferien = new(Plan, row.Field<string>("Name") ?? "")
            {
                Langname = row.Field<string>("Langname") ?? "",
                IsFeiertag = row.Field<bool>("IsFeiertag"),
                Date = row.Field<Range<DateOnly>>("Date")
            };
            Add(ferien);
        }
    }
    
    #endregion
}
