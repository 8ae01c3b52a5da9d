/*
 * Presents one Veranstaltung on a given date as an IMehrarbeitsItem. It forwards plan, value,
 * reason and text to the Veranstaltung and builds Position from the stored date, using -1 as the
 * hour.
 */
using System.Diagnostics;

namespace ZALVOTRO.School.Untis
{
    [DebuggerDisplay("{Position}: {Text} ({Wert})")]
    public sealed class VeranstaltungsItem : IMehrarbeitsItem
    {
        private readonly DateOnly _datum;

        /// <inheritdoc />
        public VeranstaltungsItem(Veranstaltung veranstaltung, DateOnly date)
        {
            this._datum = date;
            // A null Veranstaltung is rejected here, since every forwarding property dereferences
            // it.
            this.Veranstaltung = veranstaltung ?? throw new ArgumentNullException(nameof(veranstaltung));
        }

        public Stundenplan Plan => Veranstaltung.Plan;
        public Veranstaltung Veranstaltung { get; }

        public DateAndHour Position => new DateAndHour(_datum, -1);

        public double Wert => Veranstaltung.Wert;

        public Absenzgrund? Grund => Veranstaltung.Grund;

        public string? Text => Veranstaltung.Text;
    }
}
