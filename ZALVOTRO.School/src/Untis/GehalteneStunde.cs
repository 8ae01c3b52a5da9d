/*
 * Models one lesson actually held on a given date, built from a 13-column row. Import resolves
 * teacher, subject, classes, rooms and the Unterricht of the period containing the date against
 * the shared Stundenplan collections, and registers the lesson with its teacher.
 * GehaltenWieGeplantUntStat compares such a held lesson with a GeplanteStunde to decide whether it
 * took place as planned.
 */
using ZALVOTRO.Collections;
using ZALVOTRO.Collections.ObjectModel;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.School.Untis.Collections;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;

namespace ZALVOTRO.School.Untis;

[Table(FileName)]
public class GehalteneStunde : CustomStunde
{
	public const string FileName = "GPP002.txt";

	private Unterricht _unterricht;
	private Fach _fach;
	private Lehrer _lehrer;
	private int _dauer;

	public GehalteneStunde(Stundenplan plan) : base(plan)
	{
		Klassen = new KlassenCollection(plan);
	}

	public override string ToString() => $"{Position} / {Klassen} / {Lehrer} / {Fach}";

	public override int Dauer => _dauer;

	public override Fach Fach => _fach;

	public override Lehrer Lehrer => _lehrer;

	public override KlassenCollection Klassen { get; }

	public override int Stunde => Position.Hour;

	public override Unterricht Unterricht => _unterricht;

	/// <summary>
	/// Each held lesson counts as one, unlike a planned lesson, whose value comes from its
	/// Unterricht row.
	/// </summary>
	public override double Wert => 1;

	public override DayOfWeek Wochentag => Position.Date.DayOfWeek;

	public bool BezahlteVertretung { get; private set; }

	public DateAndHour Position { get; private set; }

	public TimeOnly Zeit { get; private set; }

	/// <summary>
	/// Zeit stays at 00:00 when the row had no positive time, so the range then starts at midnight.
	/// </summary>
	public Range<TimeOnly> Time => new(Zeit, Zeit.AddMinutes(Dauer));

	public bool GehaltenWieGeplantUntStat(GeplanteStunde geplanteStunde)
	{
		ArgumentNullException.ThrowIfNull(geplanteStunde, nameof(geplanteStunde));
		// A different Unterricht rules out a match before any other field is compared.
		if (!IKeyedExtender.Match(geplanteStunde.Unterricht, Unterricht))
			return false;
		bool flag = Position.Match(geplanteStunde.Position) && IKeyedExtender.Match(Lehrer, geplanteStunde.Lehrer) && IKeyedExtender.Match(Fach, geplanteStunde.Fach);
		if (flag)
		{
			if (Klassen == null)
				flag = geplanteStunde.Klassen == null;
			else if (geplanteStunde.Klassen == null)
				flag = false;
			else
			{
				int gemeinsameKlassen = Klassen.Intersect(geplanteStunde.Klassen).Count();
				int count = geplanteStunde.Klassen.Count;
				// Classes match when more than half of the planned classes also appear here: 2
				// shared of 3 planned gives 4 > 3, true, while 1 shared of 2 planned gives 2 > 2,
				// false.
				flag = gemeinsameKlassen * 2 > count;
			}
		}
		return flag;
	}

	internal override void Import(ReadOnlySpan<string> cells)
	{
		TestCellCount(cells, 13);
		// 0
		string lehrer = cells[0];
		if (!string.IsNullOrEmpty(lehrer))
		{
			// Unknown teachers are created in the plan on the fly, and this lesson is added to the
			// teacher's held lessons.
			_lehrer = Plan.Lehrer.GetOrAdd(lehrer, name => new Lehrer(Plan, name));
			_lehrer?.GehalteneStunden.Add(this);
		}
		// 1 - 4 Datum und Stunde
		Position = new DateAndHour(
			new(
				int.Parse(cells[1], NumberStyles.Integer, NumberFormatInfo.InvariantInfo),
				int.Parse(cells[2], NumberStyles.Integer, NumberFormatInfo.InvariantInfo),
				int.Parse(cells[3], NumberStyles.Integer, NumberFormatInfo.InvariantInfo)
				),
			int.Parse(cells[4], NumberStyles.Integer, NumberFormatInfo.InvariantInfo)
		);
		// 5 Fach
		_fach = Plan.Fächer.FindOrCreateOrDefault(cells[5]);
		// 6 Klassen
		Klassen.ParseTildeSeperated(cells[6], Plan.Klassen);
		// 7 Raum
		Räume.ParseTildeSeperated(cells[7], Plan.Räume);
		BezahlteVertretung = cells[8] == "1";
		// 10 Unterrichtsnummer
		Periode? periode = Plan.Perioden.FindOrDefault(Position.Date);
		// Without a period covering the date, the Unterricht stays unset, which also skips the
		// class fallback at the end.
		if (periode != null)
			_unterricht = periode.Unterrichte.FindOrCreateOrDefault(int.Parse(cells[10], NumberStyles.Integer, NumberFormatInfo.InvariantInfo));
		// 11 Uhrzeit (HHMM)
		if (int.TryParse(cells[11], out var uhrzeitInteger) && uhrzeitInteger > 0)
		{
			// The time is stored as HHMM; 745 splits into 7 hours and 45 minutes.
			var stunden = Math.DivRem(uhrzeitInteger, 100, out var minuten);
			Zeit = new TimeOnly(stunden, minuten);
		}
		// 12 Dauer in Min
		_dauer = int.Parse(cells[12], NumberStyles.Integer, NumberFormatInfo.InvariantInfo);

		// Check für fehlende Klassenzuweisung bzw. unregelmäßige Anmerkungen zu den Klassen
		if (!Klassen.Any() && Unterricht is not null && Lehrer is not null)
		{
			// If the row lists no classes, the classes of the first Unterricht row with the same
			// teacher and subject are taken over.
			UnterrichtsZeile? uunterricht = Unterricht.Rows.FirstOrDefault(row => row.Lehrer == Lehrer && row.Fach == Fach);
			if (uunterricht is not null)
				Klassen.Assign(uunterricht.Klassen);
		}
	}
}
