/*
 * Holds one six-cell Wertkorrektur row with teacher, date, Art, Wert and text, links itself to its
 * teacher, and exposes the date to IMehrarbeitsItem consumers with -1 as the hour.
 */
using ZALVOTRO.School.Untis.Abstraction;

namespace ZALVOTRO.School.Untis
{
    public sealed class Wertkorrektur : CustomPlanElement, IMehrarbeitsItem
    {
        DateAndHour IMehrarbeitsItem.Position => new DateAndHour(Datum, -1);

        public override string ToString() => $"{Datum} {Art} {Wert} {Lehrer}";

        /// <inheritdoc />
        public Wertkorrektur(Stundenplan plan)
            : base(plan)
        {
        }

        public Lehrer Lehrer { get; set; }

        public DateOnly Datum
        {
            get; set;
        }

        public WertkorrekturenArt Art
        {
            get;set;
        }

        public double Wert
        {
            get; set;
        }

        public string? Text
        {
            get; set;
        }

        internal override void Import(ReadOnlySpan<string> cells)
        {
            TestCellCount(cells, 6);

            this.Datum = cells[2].ParseUntisDate();

            if (!String.IsNullOrEmpty(cells[1]))
            {
                this.Lehrer = this.Plan.Lehrer.FindOrCreate(cells[1]);
                // The teacher keeps a list of these objects, so each import of a row adds this
                // object to that teacher's Wertkorrekturen.
                this.Lehrer.Wertkorrekturen.Add(this);
            }

            if (!String.IsNullOrEmpty(cells[3]))
            {
                // Art becomes the enum value whose number equals the character code of the first
                // character of cell 3.
                this.Art = (WertkorrekturenArt)cells[3][0];
            }

            // Empty cells leave the defaults in place: Wert 0, Art 0, and Text and Lehrer null.
            // Cell 0 is not read.
            if (!String.IsNullOrEmpty(cells[4]))
            {
                this.Wert = cells[4].ParseUntisWert();
            }

            if (!String.IsNullOrEmpty(cells[5]))
            {
                this.Text = cells[5];
            }
        }
    }
}
