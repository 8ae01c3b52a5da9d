using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using ZALVOTRO.Collections.ObjectModel;
using ZALVOTRO.Contact;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.School.Untis.Collections;
using ZALVOTRO.School.Untis.Contracts;

namespace ZALVOTRO.School.Untis;

/// <summary>
///     Repräsentiert einen Lehrer aus der GPU004 Datei.
/// </summary>
[Table(FileName)]
public sealed class Lehrer : NamedPeriocUntisElement, ISupportsAbsenzen, ITeacher, IContact
{
	#region Lehrbefähigungen

	/// <summary>Der Name der Datei.</summary>
	public const string FileName = "GPU004.TXT";

	#region Fields

	/// <summary>
	/// Created lazily by the Lehrbefähigungen property, so it stays null until first read.
	/// </summary>
	[MaybeNull]
	private PeriodicData<LehrbefähigungsCollection> _lehrbefähigungen;

	#endregion

	/// <summary>Erzeugt eine neue Instanz.</summary>
	public Lehrer(Stundenplan plan, string name)
		: base(plan: plan, name: name)
	{
		// Text values default to empty so that reading a period with no imported value yields ""
		// instead of null.
		this.Nachname = new(defaultValue: string.Empty);
		this.Vorname = new(defaultValue: string.Empty);
		this.Titel = new(defaultValue: string.Empty);
		this.Personalnummer = new(defaultValue: string.Empty);
		this.Alias = new(defaultValue: string.Empty);
		this.EMail = new(defaultValue: string.Empty);
		this.Text = new(defaultValue: string.Empty);
		// These have no default value, so an unset period reads as the type's default.
		this.Status = new();
		this.Geschlecht = new();
		this.Geburtstag = new();
		this.Statistikkennzeichen = new();
		this.Beschreibung = new();
		this.Kennzeichen = new(defaultValue: string.Empty);
		this.WochenSoll = new();
		this.Stundensatz = new();
		this.Zeitwunsch = new();
		this.Absenzen = [];
		this.Abteilungen = new(plan: plan);
		this.Anrechnungen = [];
		this.GehalteneStunden = [];
		// Starts as an empty lookup keyed by DateAndHour, so lookups before assignment return no
		// entries instead of failing.
		this.VerplanteStunden = Enumerable.Empty<VerplanteStunde>()
			.ToLookup(x => (DateAndHour)default);

		this.Wertkorrekturen = [];
	}

	/// <summary>
	/// Contact properties map onto the value of the plan's current period; setting null stores an
	/// empty string.
	/// </summary>
	string? IContact.Forename
	{
		get => this.Vorname[this.CurrentPeriod];
		set => this.Vorname[this.CurrentPeriod] = value ?? "";
	}

	string? IContact.Lastname
	{
		get => this.Nachname[this.CurrentPeriod];
		set => this.Nachname[this.CurrentPeriod] = value ?? "";
	}

	/// <summary>
	/// Setting null removes the stored value for the current period, because PeriodicData treats
	/// null as removal.
	/// </summary>
	Gender? IContact.Gender
	{
		get => this.Geschlecht[this.CurrentPeriod];
		set => this.Geschlecht[this.CurrentPeriod] = value;
	}

	DateOnly? IContact.Birthday
	{
		get => this.Geburtstag[this.CurrentPeriod];
		set => this.Geburtstag[this.CurrentPeriod] = value;
	}

	/// <summary>Der Nachname.</summary>
	public PeriodicData<string> Nachname { get; }

	/// <summary>Der Vorname.</summary>
	public PeriodicData<string> Vorname { get; }

	/// <summary>Der Titel.</summary>
	public PeriodicData<string> Titel { get; }

	/// <summary>Die Personalnummer.</summary>
	public PeriodicData<string> Personalnummer { get; }

	/// <summary>Der Alias.</summary>
	public PeriodicData<string> Alias { get; }

	/// <summary>Die E-Mail-Adresse.</summary>
	public PeriodicData<string> EMail { get; }

	/// <summary>Der Text.</summary>
	public PeriodicData<string> Text { get; }

	/// <summary>Der Dienstart des Lehrers.</summary>
	public PeriodicData<string> Status { get; }

	/// <summary>Das Geschlecht.</summary>
	public PeriodicData<Gender?> Geschlecht { get; }

	/// <summary>Der Geburtstag.</summary>
	public PeriodicData<DateOnly?> Geburtstag { get; }

	/// <summary>Die Liste der dem Lehrer zugewiesenen Statistik-Kennzeichen.</summary>
	public PeriodicData<Statistikkennzeichen> Statistikkennzeichen { get; }

	/// <summary>
	///     Die Beschreibung.
	/// </summary>
	public PeriodicData<Beschreibung> Beschreibung { get; }

	/// <summary>
	///     Die Kennzeichen des Lehrers.
	/// </summary>
	private PeriodicData<string> Kennzeichen { get; }

	/// <summary>
	///     Die Wochne-Sollstunden
	/// </summary>
	public PeriodicData<double> WochenSoll { get; }

	/// <summary>
	///     Der Stundensatz.
	/// </summary>
	public PeriodicData<double?> Stundensatz { get; }

	/// <summary>Die der Lehrkraft zugewiesenen Lehrbefähigungen.</summary>
	public PeriodicData<LehrbefähigungsCollection> Lehrbefähigungen
		=> this._lehrbefähigungen ??= new(valueFactory: () => new(plan: this.Plan));

	/// <summary>Der Stammraum.</summary>
	public Raum? Raum { get; private set; }

	/// <summary>Die Stammschule.</summary>
	public string? Stammschule { get; private set; }

	/// <summary>Der Unterrichtsfaktor.</summary>
	public double Faktor { get; set; }

	/// <summary>
	///     Der Wochenwert.
	/// </summary>
	public double WochenWert { get; private set; }

	/// <summary>
	///     Die Sperrzeiten des Lehrers.
	/// </summary>
	public Zeitwunsch Zeitwunsch { get; }

	/// <summary>
	///     Die Liste der fehlenden Stunden.
	/// </summary>
	public ICollection<Absenz> Absenzen { get; }

	/// <inheritdoc />
	public AbteilungsCollection Abteilungen { get; }

	/// <summary>
	///     Gibt die Anrechnungen.
	/// </summary>
	public ICollection<Anrechnung> Anrechnungen { get; }

	/// <summary>
	///     Gibt die Liste der gehaltenen Stunden.
	/// </summary>
	public ICollection<GehalteneStunde> GehalteneStunden { get; }

	/// <summary>
	///     Gibt die Liste der verplanten Stunden.
	/// </summary>
	public ILookup<DateAndHour, VerplanteStunde> VerplanteStunden { get; internal set; }

	/// <summary>
	///     Gibt die Liste der historischen Faktor-, Wochen-Soll-, Stundensatz- und Statistikkennzeichenkorrekturen.
	/// </summary>
	public ICollection<Wertkorrektur> Wertkorrekturen { get; }

	/// <summary>
	///     Gibt an ob der Lehrer Zeitwünsche hat.
	/// </summary>
	public PeriodicHandler<bool> HasZeitwünsche =>
		new(p => CustomPlanElement.HasFlag(flags: this.Kennzeichen[p], flag: 'Z'));

	/// <summary>
	///     Gibt an ob der Zeitwunsch gesperrt ist.
	/// </summary>
	public PeriodicHandler<bool> IsFixed =>
		new(p => CustomPlanElement.HasFlag(flags: this.Kennzeichen[p], flag: 'X'));

	/// <summary>
	///     Die Erklärung der Kennzeichen.
	/// </summary>
	/// <remarks>
	/// <list type="bullet">
	///	<item><description>N Lehrer/Klasse wird im Stundenplan nicht angedruckt</description></item>
	///	<item><description>X Lehrer/Raum wird in WEBUntis ausgeblendet (gesperrt)</description></item>
	///	<item><description>i Wird von geteilten Stunden mit anderen Lehrer ausgeschlossen</description></item>
	///	<item><description>m Wird von geteilten Stunden mit anderen Lehrern bevorzugt</description></item>
	///	<item><description>Z Hat einen genauen Zeitwunsch</description></item>
	/// </list>
	/// </remarks>
	public PeriodicHandler<bool> IsIgnored =>
		new(p => CustomPlanElement.HasFlag(flags: this.Kennzeichen[p], flag: 'i'));

	/// <summary>
	///     Die Erklärung der Kennzeichen.
	/// </summary>
	/// <remarks>
	/// <list type="bullet">
	///	<item><description>N Lehrer/Klasse wird im Stundenplan nicht angedruckt</description></item>
	///	<item><description>X Lehrer/Raum wird in WEBUntis ausgeblendet (gesperrt)</description></item>
	///	<item><description>i Wird von geteilten Stunden mit anderen Lehrer ausgeschlossen</description></item>
	///	<item><description>m Wird von geteilten Stunden mit anderen Lehrern bevorzugt</description></item>
	///	<item><description>Z Hat einen genauen Zeitwunsch</description></item>
	/// </list>
	/// </remarks>
	public PeriodicHandler<bool> IsMarked =>
		new(p => CustomPlanElement.HasFlag(flags: this.Kennzeichen[p], flag: 'm'));

	/// <summary>
	///     Die Erklärung der Kennzeichen.
	/// </summary>
	/// <remarks>
	/// <list type="bullet">
	///	<item><description>N Lehrer/Klasse wird im Stundenplan nicht angedruckt</description></item>
	///	<item><description>X Lehrer/Raum wird in WEBUntis ausgeblendet (gesperrt)</description></item>
	///	<item><description>i Wird von geteilten Stunden mit anderen Lehrer ausgeschlossen</description></item>
	///	<item><description>m Wird von geteilten Stunden mit anderen Lehrern bevorzugt</description></item>
	///	<item><description>Z Hat einen genauen Zeitwunsch</description></item>
	/// </list>
	/// </remarks>
	public PeriodicHandler<bool> IsNotPrintable =>
		new(p => CustomPlanElement.HasFlag(flags: this.Kennzeichen[p], flag: 'N'));
	
	/// <summary>
	///     Gibt das Kürzel des Lehrers.
	/// </summary>
	/// <param name="periode">Die gewünschte Periode.</param>
	/// <returns>Das Kürzel der Lehrkraft, falls eines vergeben wurde, ansonsten den Namen.</returns>
	public string? AliasOrName(Periode periode)
	{
		// Checked here because PeriodicData would throw the same exception, only with a less
		// direct stack.
		ArgumentNullException.ThrowIfNull(argument: periode);

		string? alias = this.Alias[periode];

		// Falls back to Name when the alias for that period is null or empty.
		return string.IsNullOrEmpty(value: alias) ? this.Name : alias;
	}

	#endregion

	/// <inheritdoc />
	public bool IsAbsent(DateAndHour position)
	{
		// Only checks whether any absence range contains the position; the period plays no part.
		return this.Absenzen.Any(absenz => absenz.Date.Contains(other: position));
	}

	/// <inheritdoc />
	internal override void Import(ReadOnlySpan<string> cells)
	{
		// Skips empty names and adds each department only once, even if the same name appears in
		// several cells.
		void AddAbteilungIfPresent(string abteilungName)
		{
			if (string.IsNullOrEmpty(value: abteilungName) == false)
			{
				Abteilung dept = this.Plan.Abteilungen.GetOrAdd(key: abteilungName,
					valueFactory: name => new(plan: this.Plan, name: name));

				if (this.Abteilungen.Contains(item: dept) == false)
				{
					this.Abteilungen.Add(item: dept);
				}
			}
		}

		// The file row must have 41 cells; the base import runs first so the name is set before
		// the per-period values.
		this.TestCellCount(cells: cells, expectedCount: 41);
		base.Import(cells: cells);
		Periode periode = this.CurrentPeriod;
		this.Nachname[periode] = cells[index: 1];

		// The statistic code from cell 2 is stored first; cell 26 is appended to it further down.
		this.Statistikkennzeichen[periode] = (Statistikkennzeichen)cells[index: 2];

		this.Personalnummer[periode] = cells[index: 3];

		if (string.IsNullOrEmpty(value: cells[index: 4]) == false)
		{
			// Only a non-empty cell replaces the home room, so an empty cell keeps the room from
			// an earlier row.
			this.Raum = this.Plan.Räume.FindOrCreate(key: cells[index: 4]);
		}

		this.Kennzeichen[periode] = cells[index: 5];
		this.WochenSoll[periode] = cells[index: 14]
			.ParseOrDefault(provider: NumberFormatInfo.InvariantInfo);

		// WochenWert, Faktor and Stammschule are not periodic; the last imported row wins.
		this.WochenWert = cells[index: 15]
			.ParseOrDefault(provider: NumberFormatInfo.InvariantInfo);

		// The departments are rebuilt from cells 16, 18 and 19 on every import; cell 17 is not
		// read.
		this.Abteilungen.Clear();
		AddAbteilungIfPresent(abteilungName: cells[index: 16]);
		AddAbteilungIfPresent(abteilungName: cells[index: 18]);
		AddAbteilungIfPresent(abteilungName: cells[index: 19]);

		this.Status[periode] = cells[index: 20];
		this.Text[periode] = cells[index: 22];

		if (string.IsNullOrEmpty(value: cells[index: 26]) == false)
		{
			this.Statistikkennzeichen[periode] += cells[index: 26];
		}

		this.Faktor = cells[index: 27]
			.ParseUntisWert();

		this.Vorname[periode] = cells[index: 28];
		this.Titel[periode] = cells[index: 29];
		// Any code other than "0", "1" or "2", including an empty cell, clears the gender for the
		// period.
		this.Geschlecht[periode] = cells[index: 30] switch
		{
			"0" => Gender.notSpecified,
			"1" => Gender.Male,
			"2" => Gender.Female,
			_ => null
		};

		this.Stammschule = cells[index: 31];
		this.EMail[periode] = cells[index: 32];
		this.Alias[periode] = cells[index: 35];

		if (string.IsNullOrEmpty(value: cells[index: 37]) == false)
		{
			// The cell holds the rate times 100, for example "2550" gives 25.5.
			this.Stundensatz[periode] = cells[index: 37]
				.ParseOrDefault(provider: NumberFormatInfo.InvariantInfo) / 100d;
		}

		// Only a readable date is stored; otherwise the earlier birthday stays.
		DateOnly? date = cells[index: 40].ParseUntisDateOrNull();

		if (date != null)
		{
			this.Geburtstag[periode] = date.Value;
		}
	}
}
