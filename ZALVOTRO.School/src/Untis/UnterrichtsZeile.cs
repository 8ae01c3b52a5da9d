/*
 * Represents one row of a lesson: a teacher, a subject, rooms and classes, plus counts and values
 * attached to the parent Unterricht. The row exposes itself through ILesson by mapping its own
 * properties, and takes the date range from the parent. It derives value units from the subject
 * factor and the lesson's weekly hours, adjusted by the row value or else the lesson value. It
 * finds sibling rows through Unterricht.Rows and exports itself as one CSV line per class.
 */
using System.Collections.Immutable;
using System.Diagnostics;
using System.Globalization;
using ZALVOTRO.Collections;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Collections;
using ZALVOTRO.Text.CSV;

namespace ZALVOTRO.School.Untis
{
	[DebuggerDisplay("{Lehrer?.Name} {Fach?.Name} ({Klassen.Count} Klassen)")]
	public sealed class UnterrichtsZeile : ILesson
	{
		IStudentGroup? ILesson.StudentGroup => Schülergruppe;
		ISubject? ILesson.Subject => Fach;
		ISchedulePattern? ILesson.SchedulePattern => UnterrichtsGruppe;
		NullableRange<DateOnly> ILesson.DateRange => Unterricht.DateRange;
		/// <summary>
		/// Yields at most one teacher, and an empty sequence when Lehrer is null.
		/// </summary>
		IEnumerable<ITeacher> ILesson.Teachers { get { if (Lehrer is { }) yield return Lehrer; } }
		/// <summary>
		/// Union drops rooms that appear in both collections, using their default equality.
		/// </summary>
		IEnumerable<IRoom> ILesson.Rooms => Fachräume.Union(Stammräume);

		/// <summary>
		/// Two slots back Zeilentext1 and Zeilentext2. The getters turn null into an empty string,
		/// but Export reads the slots directly and so bypasses that fallback.
		/// </summary>
		private readonly string?[] _zeilentext = new string?[2];
		public ICollection<GeplanteStunde> GeplanteStunden { get; } = [];
		public KlassenteilCollection KlassenTeile { get; } = [];

		public UnterrichtsZeile(Unterricht unterricht)
		{
			Unterricht = unterricht ?? throw new ArgumentNullException(nameof(unterricht));
			// The collections are bound to the parent's Plan, so Unterricht must be assigned
			// before they are created.
			Fachräume = new(Unterricht.Plan);
			Klassen = new(Unterricht.Plan);
			Stammräume = new(Unterricht.Plan);
		}

		public Lehrer? Lehrer { get; set; }
		public Fach? Fach { get; set; }
		public UnterrichtsGruppe? UnterrichtsGruppe { get; set; }
		public double? Jahreswert { get; set; }

		public Schülergruppe? Schülergruppe { get; set; }
		public Statistikkennzeichen? Statistikkennzeichen { get; set; }
		public int StudentsCount { get; set; }
		public int StudentsMale { get; set; }
		public int StudentsFemale { get; set; }

		public Unterricht Unterricht { get; }
		public double WochenstundenKlasse { get; set; }
		public double WochenstundenLehrer { get; set; }
		public double? Wochenwert { get; set; }
		public UntisWert? Zeilenwert { get; set; }

		public string Zeilentext1 { get => _zeilentext[0] ?? string.Empty; set => _zeilentext[0] = value; }
		public string Zeilentext2 { get => _zeilentext[1] ?? string.Empty; set => _zeilentext[1] = value; }

		public RaumCollection Fachräume { get; }
		public RaumCollection Stammräume { get; }
		public KlassenCollection Klassen { get; }

		/// <summary>
		/// Returns 0 without a subject or with zero weekly hours. A row value replaces the lesson
		/// value, and only one of them is applied. For example, a factor of 1.5 and 2 weekly hours
		/// give 3 before any value is applied.
		/// </summary>
		private double CalculateWerteinheitenBase()
		{
			if (Fach is null || Unterricht.Wochenstunden == 0)
				return 0;
			var result = Fach.Faktor * Unterricht.Wochenstunden;
			if (Zeilenwert.HasValue)
				result = Zeilenwert.Value.Calculate(result);
			else if (Unterricht.Wert.HasValue)
				result = Unterricht.Wert.Value.Calculate(result);
			return result;
		}
		public double Werteinheiten => CalculateWerteinheitenBase();
		/// <summary>
		/// The zero check avoids dividing by zero. For example, 3 value units over 2 weekly hours
		/// give 1.5.
		/// </summary>
		public double Stundenwert => Unterricht.Wochenstunden == 0 ? 0 : (CalculateWerteinheitenBase() / Unterricht.Wochenstunden);
		/// <summary>
		/// Rows are compared by reference, so this row is excluded. A match needs the same subject,
		/// and Match must report true for both the classes and the specialist rooms.
		/// </summary>
		public Boolean IsTeamteaching => Unterricht.Rows.Any(row
			=> row != this && row.Fach == Fach && row.Klassen.Match(Klassen) && row.Fachräume.Match(Fachräume));
		/// <summary>
		/// With a student group, matching is by that group alone. Without one, a row with no
		/// specialist rooms has no team rows.
		/// </summary>
		public IEnumerable<UnterrichtsZeile> TeamZeilen => Unterricht.Rows.Where(row
			=> row != this && (Schülergruppe is null ? Fachräume.Any() && row.Fachräume.Match(Fachräume) : row.Schülergruppe == Schülergruppe));

		/// <summary>
		/// When no UnterrichtsGruppe is set, only the lesson's own activity counts.
		/// </summary>
		public bool IsActive(DateOnly date)
			=> Unterricht.IsActive(date)
			&& (UnterrichtsGruppe == null || UnterrichtsGruppe.IsActive(date));

		/// <summary>
		/// The fixed column order is kept by the empty Append() calls, which write placeholder
		/// columns. Numbers use invariant formatting. Teacher hours appear only on the first
		/// class's line, so summing over all lines counts them once. Eigenwert is written twice:
		/// scaled by 100000 with no decimals, and with five decimals.
		/// </summary>
		private string Export(Klasse? klasse, CSVLineSettings exportSettings, Boolean ersteKlasseImUnterricht)
		{
			var csv
				= new CSVLine(exportSettings)
					.Append(Unterricht.Number).Append(Unterricht.Wochenstunden, null, NumberFormatInfo.InvariantInfo).Append(WochenstundenKlasse, null, NumberFormatInfo.InvariantInfo).Append(ersteKlasseImUnterricht ? WochenstundenLehrer : 0, null, NumberFormatInfo.InvariantInfo).Append(klasse?.Name)
					.Append(Lehrer?.Name).Append(Fach?.Name).Append(String.Join("~", Fachräume))
					.Append(Statistikkennzeichen?.ElementAtOrNull(0)?.ToString()).Append(StudentsCount).Append(Wochenwert, "F5", NumberFormatInfo.InvariantInfo).Append(Unterricht.UnterrichtsGruppe?.Name).Append(_zeilentext[0])
					.Append(Zeilenwert?.Export).Append(Unterricht.DateRange.Start?.ToUntisString()).Append(Unterricht.DateRange.End?.ToUntisString()).Append(Jahreswert, "F5", NumberFormatInfo.InvariantInfo).Append(Unterricht.Text).Append()
					.Append(String.Join("~", Stammräume)).Append(Unterricht.Beschreibung?.Name).Append().Append().Append(Unterricht.Kennzeichen).Append().Append()
					.Append().Append(Unterricht.Doppelstunden.Start).Append(Unterricht.Doppelstunden.End).Append(Unterricht.Blockgröße[0]).Append().Append().Append(Statistikkennzeichen)
					.Append(StudentsMale).Append(StudentsFemale).Append().Append(Unterricht.Blockgröße[1]).Append(Unterricht.Blockgröße[2]).Append(_zeilentext[1])
					.Append((this.Unterricht.Eigenwert * 100_000), "F0", NumberFormatInfo.InvariantInfo).Append(Unterricht.Eigenwert, "F5", NumberFormatInfo.InvariantInfo).Append(Schülergruppe?.Name).Append().Append().Append(UnterrichtsGruppe?.Name);
			return csv.ToString();
		}
		/// <summary>
		/// A row without classes still yields exactly one line, with a null class. Every further
		/// class adds a line whose teacher hours are 0.
		/// </summary>
		internal IEnumerable<string> Export(CSVLineSettings exportSettings)
		{
			var ersteKlasse = Klassen.FirstOrDefault();
			yield return Export(ersteKlasse, exportSettings, ersteKlasseImUnterricht: true);
			if (ersteKlasse is not null)
				foreach (var klasse in Klassen.Skip(1))
					yield return Export(klasse, exportSettings, ersteKlasseImUnterricht: false);
		}
	}
}
