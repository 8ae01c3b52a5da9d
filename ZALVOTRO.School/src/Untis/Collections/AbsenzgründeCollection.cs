/*
 * Named collection of absence reasons, plus an extension that loads them from a DataTable. The
 * "name" and "Langname" columns are required and a missing one throws InvalidOperationException.
 * "Flags" and "Statistikkennzeichen" are read only when present. Rows with a null or empty name
 * are skipped, and null texts become empty strings.
 */
using ZALVOTRO.School.Untis.Abstraction;
using System;
using System.Data;
using System.Linq;

namespace ZALVOTRO.School.Untis.Collections;

public class AbsenzgründeCollection(Stundenplan plan)
    : NamedGlobalUntisElementCollection<Absenzgrund>(plan);

public static class AbsenzgründeExtender
{
    public static void ReadFromXML(this AbsenzgründeCollection absenzgründe, DataTable dataTable)
    {
        ArgumentNullException.ThrowIfNull(absenzgründe);
        ArgumentNullException.ThrowIfNull(dataTable);

        var plan = absenzgründe.Plan;
        var ciName = dataTable.Columns["name"]
            ?? throw new InvalidOperationException("Keine Spalte \"name\"!");
        var ciLangname = dataTable.Columns["Langname"]
            ?? throw new InvalidOperationException("Keine Spalte \"Langname\"!");
        var ciFlags = dataTable.Columns["Flags"];
        var ciStatistikkennzeichen = dataTable.Columns["Statistikkennzeichen"];

        foreach (DataRow dataRow in dataTable.AsEnumerable())
        {
            var name = dataRow.Field<string>(ciName);
            if (!string.IsNullOrEmpty(name))
            {
                Absenzgrund absenzgrund = new(plan, name)
                {
                    Langname = dataRow.Field<string>(ciLangname) ?? ""
                };

                if(ciFlags is not null)
                    absenzgrund.Kennzeichen = dataRow.Field<string>(ciFlags) ?? "";

                if(ciStatistikkennzeichen is not null)
                    absenzgrund.Statistikkennzeichen = (Statistikkennzeichen)(dataRow.Field<string>(ciStatistikkennzeichen) ?? "");

                // Add, unlike FindOrCreate, throws on a name already in the collection, so
                // duplicate rows or a second load fail.
                absenzgründe.Add(absenzgrund);
            }
        }
    }
}
