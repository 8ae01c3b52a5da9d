/*
 * Models an exam read from a 13-column row, with one KlausurStunde for each lesson hour it spans,
 * each holding its own teachers and rooms. Import parses the date and the first and last hour,
 * creates the hour entries, then assigns the per-hour teacher and room lists to them by position.
 * Teachers, rooms and classes are derived on demand, and the clock time range comes from the
 * plan's hour times.
 */
using ZALVOTRO.Collections;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.School.Untis.Collections;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZALVOTRO.School.Untis;

[Table(FileName)]
public class Klausur : NumberedGlobalUntisElement
{
	public const string FileName = "GPU017.txt";

	public Klausur(Stundenplan plan, int number) : base(plan, number)
	{
		Name = "";
		Text = "";
		Stunden = [];
		Unterrichte = new UnterrichtsCollection(plan);
		Kurse = new FachCollection(plan);
		Studenten = new StudentenCollection(plan);
	}

	public Klausur(Stundenplan plan) : this(plan, 0)
	{
	}

	public string Name { get; private set; }

	public string Text { get; private set; }

	public DateOnly Datum { get; private set; }

	public Range<int> Hours { get; private set; }

	public Range<TimeOnly> Time { get; private set; }

	public bool IsActive { get; private set; }

	public KlausurstundenCollection Stunden { get; }

	public UnterrichtsCollection Unterrichte { get; }

	public FachCollection Kurse { get; }

	public StudentenCollection Studenten { get; }

	public IEnumerable<Lehrer> Lehrer => Stunden.SelectMany(stunde => stunde.Lehrer).Distinct();

	public IEnumerable<Raum> Räume => Stunden.SelectMany(stunde => stunde.Räume).Distinct();

	public IEnumerable<Klasse> Klassen => Unterrichte.SelectMany(unterricht => unterricht.Klassen).Distinct();

	internal override void Import(ReadOnlySpan<string> cells)
	{
		TestCellCount(cells, 13);
		// 01     " Klausurname (Kürzel)
		Name = cells[1].Trim('"');
		// 02     Nummer
		Number = cells[2].ParseOrDefault(0, null);
		// 03     Bemerkung
		Text = cells[3].Trim(Stundenplan.TrimChars);
		// 04     Datum
		Datum = UntisExtenstions.ParseUntisDate(cells[4]);
		// 05     erste Stunde
		int firststunde = cells[5].ParseOrDefault(0, null);
		// 06     letzte Stunde
		int laststunde = cells[6].ParseOrDefault(0, null);
		// When the plan has a zeroth lesson, hours from 1 up move down by one, so 3 to 5 becomes 2
		// to 4; 0 stays 0.
		if (Plan.NullteStunde)
		{
			if (firststunde > 0)
				firststunde--;
			if (laststunde > 0)
				laststunde--;
		}
		Hours = new Range<int>(firststunde, laststunde);
		// Creates the hour entries in order; the teacher and room lists below are matched to them
		// by position.
		Hours.ForEach(i => Stunden.Add(new KlausurStunde(Plan, i)));
		// 07     Fächer (erfordert Aufteilung gem. Stunden)
		if (!string.IsNullOrEmpty(cells[7]))
			Kurse.ParseTildeSeperated(cells[7], Plan.Fächer);
		// 08     Unterrichte
		Periode? datumsperiode = Plan.Perioden.FindOrDefault(Datum);
		// Unterricht numbers resolve only against the period containing the exam date; without
		// such a period the list stays empty.
		if (datumsperiode is not null)
			Unterrichte.ParseTildeSeperated(cells[8], datumsperiode.Unterrichte);
		// 09     Schüler
		if (!string.IsNullOrEmpty(cells[9]))
			Studenten.ParseTildeSeperated(cells[9], Plan.Studenten);
		// 10     Lehrer (pro Stunde)
		string rawlehrerliste = cells[10];
		// Teacher groups are split on " - ". The prefix turns a leading gap into its own entry for
		// the first hour, so later groups stay aligned with their hours.
		if (rawlehrerliste.StartsWith("- ", StringComparison.Ordinal))
			rawlehrerliste = "? " + rawlehrerliste; // vorher "?" ausgelassen
		string[] aufgeteilteLehrer = rawlehrerliste.Split(s_separator, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
		int i1 = 0;
		// Hours beyond the list get no teachers, and surplus list entries are ignored.
		foreach (KlausurStunde stunde in Stunden)
		{
			if (i1 < aufgeteilteLehrer.Length)
			{
				stunde.Lehrer.ParseTildeSeperated(aufgeteilteLehrer[i1], Plan.Lehrer);
				i1++;
			}
		}
		// 11     Raum (pro Stunde)
		if (!string.IsNullOrEmpty(cells[11]))
		{
			// Rooms are split on a plain '-' and each part is trimmed, then matched to the hour at
			// the same position.
			string[] aufgeteilteRäume = cells[11].Split('-');
			i1 = 0;
			foreach (KlausurStunde stunde in Stunden)
			{
				if (i1 < aufgeteilteRäume.Length)
				{
					stunde.Räume.ParseTildeSeperated(aufgeteilteRäume[i1].Trim(), Plan.Räume);
					i1++;
				}
			}
		}
		// 12     Statusflag
		if (cells.Length > 12)
			IsActive = cells[12].Trim() == "1";
		// Zeit ermitteln
		var time1 = Plan.StundeToTime(new(Datum, firststunde), null);
		var time2 = Plan.StundeToTime(new(Datum, laststunde), null);
		// If building the range throws ArgumentException, Time falls back to midnight to midnight.
		try
		{
			Time = new(time1.Start, time2.End);
		}
		catch (ArgumentException)
		{
			Time = new(TimeOnly.MinValue, TimeOnly.MinValue);
		}
	}

	private static readonly string[] s_separator = [" - "];
}

public sealed class KlausurStunde : IKeyed<int>
{
	public KlausurStunde(Stundenplan plan, int stunde)
	{
		Stunde = stunde;
		Lehrer = new LehrerCollection(plan);
		Räume = new RaumCollection(plan);
	}

	int IKeyed<int>.Key => Stunde;

	public int Stunde { get; }

	public LehrerCollection Lehrer { get; }

	public RaumCollection Räume { get; }
}
