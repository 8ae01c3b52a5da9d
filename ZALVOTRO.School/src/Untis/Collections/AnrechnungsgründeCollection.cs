/*
 * Reads crediting reasons from a data table into the plan's collection. Each row with both a name
 * and a description becomes one item, whose description is a new object bound to the same plan,
 * and is then added to the collection.
 */
using ZALVOTRO.School.Untis.Abstraction;
using System.Data;

namespace ZALVOTRO.School.Untis.Collections;

public class AnrechnungsgründeCollection(Stundenplan plan)
    : NamedGlobalUntisElementCollection<Anrechnungsgrund>(plan);

public static class AnrechnungsgründeCollectionExtensions
{
    /// <summary>
    /// A row is taken only when both "Name" and "Beschreibung" are non-null; the column lookups
    /// throw if either column is missing.
    /// </summary>
    public static void ReadFromXML(this AnrechnungsgründeCollection anrechnungsgründe, DataTable dataTable)
    {
        ArgumentNullException.ThrowIfNull(anrechnungsgründe);
        ArgumentNullException.ThrowIfNull(dataTable);

        var plan = anrechnungsgründe.Plan;

        foreach (var row in dataTable.AsEnumerable())
        {
            var name = row.Field<string>("Name");
            // Only null is filtered here, so an empty name still passes, unlike the absence-reason
            // reader.
            if (name is not null)
            {
                var beschreibung = row.Field<string>("Beschreibung");
                if (beschreibung is not null)
                {
                    // The "Langname" column is read only for rows that pass both checks, and its
                    // lookup throws if that column is missing.
                    Anrechnungsgrund anrechnungsgrund = new(plan, name)
                    {
                        Langname = row.Field<string>("Langname") ?? "",
                        Beschreibung = new(plan, beschreibung)
                    };
                    anrechnungsgründe.Add(anrechnungsgrund);
                }
            }
        }
    }
}
