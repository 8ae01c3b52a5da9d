/*
 * Represents a weekly planned lesson at a day and hour. It takes subject, classes, teacher and
 * Unterricht from the Unterricht row it was created with. IsActive decides whether this slot
 * applies on a given calendar date.
 */
using ZALVOTRO.Collections;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.School.Untis.Collections;
using System.Diagnostics.CodeAnalysis;

namespace ZALVOTRO.School.Untis;

public class GeplanteStunde : CustomStunde
{
	private int _dauer;
	private readonly UnterrichtsZeile _zeile;

	public GeplanteStunde(Stundenplan plan, UnterrichtsZeile zeile, int dauer) : base(plan)
	{
		_dauer = dauer;
		_zeile = zeile ?? throw new ArgumentNullException(nameof(zeile));
	}

	public override string ToString() => $"{Position}: {Fach?.Name ?? "?"} ({Klassen}) [{Lehrer?.Name ?? "?"}] {{{Räume}}}";

	internal override void Import(ReadOnlySpan<string> cells)
	{
		throw new NotImplementedException();
	}

	public override int Dauer => _dauer;

	public override Fach Fach => _zeile.Fach;

	public override KlassenCollection Klassen => _zeile.Klassen;

	public override Lehrer Lehrer => _zeile.Lehrer;

	public override Unterricht Unterricht => _zeile.Unterricht!;

	public override int Stunde => Position.Hour;

	public override DayOfWeek Wochentag => Position.Day;

	/// <summary>
	/// Lessons of an Unterricht with 0.5 weekly hours (within 0.001) count half the row's
	/// Stundenwert, so a Stundenwert of 1 gives 0.5.
	/// </summary>
	public override double Wert => double.Abs(_zeile.Unterricht.Wochenstunden - 0.5) < 0.001 ? _zeile.Stundenwert / 2 : _zeile.Stundenwert;

	public Schülergruppe Schülergruppe => _zeile.Schülergruppe!;

	public DayAndHour Position { get; set; }

	/// <summary>
	/// A date counts only when it falls on the planned weekday and the Unterricht is active then.
	/// If the row has an Unterrichtsgruppe, that group must also be active in the date's week.
	/// </summary>
	public bool IsActive(DateOnly date)
	{
		// Wochentag wie in der Woche geplant kann sich nicht ändern
		if (date.DayOfWeek != Wochentag)
			return false;
		// Wochenstunden dürfen sich nicht ändern (aber wahrscheinlich nicht mehr relevant im Hinblick auf 50 Minuten-Unterricht)
		if (!_zeile.Unterricht.IsActive(date))
			return false;
		// Ebenfalls sollte sich die Unterrichtsgruppe nicht ändern
		if (_zeile.UnterrichtsGruppe is not null && !_zeile.UnterrichtsGruppe.IsActiveInWeek(date))
			return false;
		return true;
	}
}
