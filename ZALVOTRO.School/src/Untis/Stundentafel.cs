/*
 * Models a lesson table read from GPU011.TXT: a named table with a long name and a list of
 * elements, each pairing an optional subject with a lesson count. Rows for one table are passed
 * one by one to the table's Import, which checks each row against the table's name and appends one
 * element per row, so a table with several subjects is built over several calls. Elements are
 * created only there, and their own Import throws.
 */
using ZALVOTRO.Collections;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.School.Untis.Collections;

using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;

namespace ZALVOTRO.School.Untis
{
    [Table(FileName)]
    [DebuggerDisplay("{Name} ({Langname})")]
    public class Stundentafel : NamedGlobalUntisElement
    {
        public const string FileName = "GPU011.TXT";

        public Stundentafel(Stundenplan plan, string name) : base(plan, name)
        {
            Langname = string.Empty;
            this.Elemente = new StundentafelElementCollection(plan);
        }

        public override string ToString()
        {
            return this.Langname;
        }

        public string Langname { get; set; }

        public StundentafelElementCollection Elemente { get; }

        internal override void Import(ReadOnlySpan<string> cells)
        {
            // The name match ignores case, so a row for "ma5" is accepted by table "MA5"; any
            // other name stops the import.
            if (!string.Equals(this.Name, cells[0], StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException($"Datenintegritätsfehler: Erwartet Stundentafel '{this.Name}', Zeile enthält '{cells[0]}'.");
            }

            // Each row overwrites the long name, so the last row for this table decides it.
            this.Langname = cells[1];

            var element = new StundentafelElement(this.Plan);
            this.Elemente.Add(element);
            if (!string.IsNullOrEmpty(cells[2]))
            {
                element.Fach = this.Plan.Fächer.FindOrCreate(cells[2]);
            }

            element.Stundenzahl = ((cells[3], cells[4])).TryParse<int>();
        }
    }

    public class StundentafelElement : CustomPlanElement
    {
        public StundentafelElement(Stundenplan plan) : base(plan)
        {
        }

        public Fach? Fach { get; set; }
        public NullableRange<int> Stundenzahl { get; set; }

        internal override void Import(ReadOnlySpan<string> cells)
        {
            throw new NotSupportedException("Stundentafel-Elemente werden über die Stundentafel importiert.");
        }
    }
}
