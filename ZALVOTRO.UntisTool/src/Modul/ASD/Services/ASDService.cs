/*
 * Builds the records of a school statistics export from the loaded timetable and writes them to
 * files. GetUnterrichtsItems turns the lessons active on a date into UVD items, and GetLehrerItems
 * turns teachers and their credited hours into teacher records. Both look entries up in the
 * mappings from MappingService, skip entries flagged as ignored for ASD, and report most problems
 * into the caller's ResultCollection instead of throwing. ExportUVDAsync writes UVD items as a
 * quoted, semicolon-separated Latin1 file, and ExportLehrerTxt writes teacher records as
 * fixed-width Latin1 lines. Alternation flags on the items flip whenever the lesson number or
 * teacher abbreviation changes, so consecutive records of one group share a value.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Logging;
using ZALVOTRO.Core;
using ZALVOTRO.Extensions.Logging;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UntisTool.Messages;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.Contracts.ComponentModel.MVVM.Services;
using System.Runtime.Versioning;
using ZALVOTRO.UntisTool.Services;
using System.Diagnostics.CodeAnalysis;
using ZALVOTRO.Collections;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Modul.ASD.Models;
using ZALVOTRO.ComponentModel.MVVM.Services;
using System.Globalization;
using System.Text;

namespace ZALVOTRO.UntisTool.Modul.ASD.Services;

public sealed class ASDService
{
	/// <summary>
	/// Dependencies come in through the constructor and are not reassigned afterwards.
	/// </summary>
	private MappingService mappingService;
	private Stundenplan plan;
	private ISetting<ASDSettings> settings;
	private LookupService lookUpService;
	private ILogger<ASDService> logger;
	private IApplicationInfoService applicationInfoService;

	/// <summary>
	/// Used so that WoStd is written with a decimal comma, for example 1.5 becomes "1,5".
	/// </summary>
	private static readonly CultureInfo s_germanCulture = CultureInfo.GetCultureInfo("de-DE");

	public ASDService(MappingService mappingService, Stundenplan plan, ISetting<ASDSettings> settings, LookupService lookUpService, ILogger<ASDService> logger, IApplicationInfoService applicationInfoService)
	{
		this.mappingService = mappingService;
		this.plan = plan;
		this.settings = settings;
		this.lookUpService = lookUpService;
		this.logger = logger;
		this.applicationInfoService = applicationInfoService;
	}

	/// <summary>
	/// Returns one item per class for the first row of each row group and one teacher-only item for
	/// each further row in that group. Problems are added to resultCollection, and processing goes
	/// on past them.
	/// </summary>
	public IEnumerable<UVDItem> GetUnterrichtsItems(DateOnly date, ResultCollection resultCollection)
	{
		ArgumentNullException.ThrowIfNull(resultCollection);
		logger.LogMethodStart(new { date, resultCollection.Count });

        // Without an active plan there is no period to read, so an empty result is returned.
        if (!plan.IsActive)
		{
			logger.LogError("{C}.{M}(..): Kein Stundenplan geladen!", "ASDService", nameof(GetAltIndex));
			return [];
		}
		Periode periode = plan.FindPeriode(date);
		// The collection is cleared only once a plan is active, so the early return above leaves
		// earlier messages in place.
		resultCollection.Clear();

        IDictionary<string, string> bilingualitäten = lookUpService.Bilingualitäten;
		// A missing or unknown school type is reported but does not stop the build; the flags
		// below are then all false.
		if (string.IsNullOrEmpty(plan.Schultyp))
		{
			resultCollection.AddError("Keine Schulart eingetragen!");
        }
		else if (!lookUpService.SchulformenDictionary.ContainsKey(plan.Schultyp))
        {
			resultCollection.AddError("Unbekannte Schulart \"" + plan.Schultyp + "\"!");
        }
		bool isBerufskolleg = string.Equals(plan.Schultyp, "BK", StringComparison.OrdinalIgnoreCase);
        bool isBK9 = string.Equals(plan.Schultyp, "GY", StringComparison.OrdinalIgnoreCase);
        bool isGesamtschule = string.Equals(plan.Schultyp, "GE", StringComparison.OrdinalIgnoreCase);
        // Only lessons active on the date take part.
        IEnumerable<Unterricht> second = periode.Unterrichte.Where(u => u.IsActive(date));
		// OrderOfUVD 0 sorts by lesson number and 1 sorts by first class; any other value keeps
		// the period's order.
		second = settings.Value.OrderOfUVD switch
		{
			0 => second.OrderBy(u => u.Number),
			1 => second.OrderBy(u => u.Klassen.FirstOrDefault()),
			_ => second,
		};
		List<UVDItem> list = [];
		// Shared across all lessons so that a row already emitted as part of a group is never
		// emitted again.
		HashSet<UnterrichtsZeile> processedRows = [];
		int lastAltNumber = 0;
		bool currentAltIndex = false;
		// Starts at false with last number 0, so lesson numbers 5, 5, 7 give true, true, false. A
		// first lesson numbered 0 leaves the flag false.
		bool GetAltIndex(int uNum)
		{
			if (lastAltNumber != uNum)
			{
				currentAltIndex = !currentAltIndex;
				lastAltNumber = uNum;
			}
			return currentAltIndex;
		}
		KlassenMappingCollection kLassenMappings = mappingService.GetKlassenMappings();
        FachMappingCollection fächerMappings = mappingService.GetFächerMappings();
        LehrerMappingCollection lehrerMappings = mappingService.GetLehrerMappings();
        foreach (Unterricht item in second)
        {
			// Reported, but the lesson is still processed; rows without a subject are dropped by
			// the filter below.
			if (item.Rows.Any(r => r.Fach is null))
			{
				resultCollection.AddError($"Unterricht \"{item.Number}\" ohne Fach!");
            }
			// A row is kept only if it has subject and teacher, is active on the date, and both
			// its subject and teacher mappings exist and are not ignored for ASD.
			List<UnterrichtsZeile> rows = [.. item.Rows.Where(unterrichtsZeile =>
			
			{
				if (unterrichtsZeile.Fach is null||unterrichtsZeile.Lehrer is null)
					return false;
                if (!unterrichtsZeile.IsActive(date))
					return false;
                FachMapping fachMapping=fächerMappings.FindOrDefault(unterrichtsZeile.Fach);
                if (fachMapping is null || fachMapping.IsIgnoredASD)
					return false;
				LehrerMapping lehrerMapping=lehrerMappings.FindOrDefault(unterrichtsZeile.Lehrer);
				return lehrerMapping is not null && lehrerMapping.IsIgnoredASD is false;
            })];
            foreach (UnterrichtsZeile row in rows)
            {
				if (processedRows.Contains(row))
				{
					continue;
				}
				// Unprocessed rows with the same subject and matching rooms and classes form one
				// group. The first of them yields per-class items, and the rest are treated as
				// co-teachers.
				List<UnterrichtsZeile> gruppe = rows.FindAll((UnterrichtsZeile r) => !processedRows.Contains(r) && r.Fach == row.Fach && r.Fachräume.Match(row.Fachräume) && r.Klassen.Match(row.Klassen));
				bool ersteZeile = true;
				foreach (UnterrichtsZeile zeile in gruppe)
				{
					FachMapping fachMapping = fächerMappings.FindOrDefault(zeile.Fach);
                    if (string.IsNullOrEmpty(fachMapping.Fach))
                    {
						resultCollection.AddError("Keine Zuordnung zum amtlichen Fach für das Fach \"" + zeile.Fach + "\"!");
                    }
					else if (zeile.Lehrer is null)
                    {
						resultCollection.AddError($"Unterricht \"{item.Number}\" ohne Lehrer!");
					}
					else if (zeile.Klassen.Count == 0)
					{
						resultCollection.AddError($"Unterricht \"{item.Number}\" ohne Klassen!");
                    }
					else
					{
						// Only the group's first valid row reaches this branch, because ersteZeile
						// is cleared after the first item is added.
						if (ersteZeile)
						{
							foreach (Klasse klasse in zeile.Klassen)
							{
								if (string.IsNullOrWhiteSpace(klasse.Name))
                                {
                                    resultCollection.AddError("Klasse ohne Namen!");
                                    continue;
                                }
                                // A class without a name or a mapping is reported and skipped, and
                                // so is an ignored class, without producing an item.
                                KlassenMapping KlasseMapping = kLassenMappings.FindOrDefault(klasse);
                                if (KlasseMapping is null)
                                {
                                    resultCollection.AddError($"Keine Klassenzuordnung für die Klasse \"{klasse}\"!");
                                    continue;
                                }
                                if (KlasseMapping.IsIgnoredASD)
                                {
                                    continue;
                                }
                                UVDItem uVDItem = new UVDItem
                                    {
                                        Unterrichtsnummer = item.Number,
                                            AlternationIndex = GetAltIndex(item.Number),
                                        };
                                        if (isBK9) {
                                        uVDItem.Bildungsgang = "GY9";
                                    }
                                        if (isBerufskolleg) {
                                        // TKM is "A" at a Berufskolleg when the class occurs more
                                        // than once in the lesson or the row covers several
                                        // classes.
                                        if (item.Count(klasse) > 1 || zeile.Klassen.Count > 1) {
                                        uVDItem.TKM = "A";
                                    }
                                    }
                                        // ersteZeile turns false after the first class's item is
                                        // added. Later classes of the same row get a teacher only
                                        // when the row belongs to a lesson group.
                                        if (ersteZeile || zeile.UnterrichtsGruppe is not null) {
                                        uVDItem.Lehrer = zeile.Lehrer.AliasOrName(periode);
                                        }
										uVDItem.Klasse = klasse.AliasOrName;
                            // Subject, year and weekly value are set only on the first class's
                            // item; later classes of the row carry class and the optional fields
                            // below.
                            if (ersteZeile) {
                                        // The conditional binds first, so only the mapped Fach is
                                        // upper-cased. The two-letter cut of Name is used as is
                                        // when Fach is whitespace only.
                                        uVDItem.Fach = string.IsNullOrWhiteSpace(fachMapping.Fach) ? fachMapping.Name.Left(2) :
                                            fachMapping.Fach
                                        .ToUpper(CultureInfo.CurrentCulture);
                                        // Only a one-character bilingual code that is listed in
                                        // the lookup is written as teaching language.
                                        if (fachMapping.Bilingual?.Length == 1 && bilingualitäten.ContainsKey(fachMapping.Bilingual)) {
                                            uVDItem.Usprache = fachMapping.Bilingual![0].ToString(CultureInfo.InvariantCulture);
                                        }
                                        // This continue skips the class without adding an item and
                                        // leaves ersteZeile true, so the next class still receives
                                        // the first-row fields.
                                        if (KlasseMapping.IsValidJahrgangASD && string.IsNullOrWhiteSpace(KlasseMapping.JahrgangASD)) {
                                        resultCollection.AddError($"Klasse \"{klasse}\" ohne Jahrgang!");
                                        continue;
                                    }
                                    uVDItem.Jahrg = KlasseMapping.JahrgangASD;
                                        uVDItem.WoStd = CalculateWochenWert( zeile,settings.Value.IsMinutenModell);
                                        }
                                        // Without a mapped course type, a non-Berufskolleg class
                                        // gets "00" when more than one kept row of this lesson
                                        // includes that class.
                                        if (!string.IsNullOrEmpty(fachMapping.Kursart)) {
                                        uVDItem.Kursart = fachMapping.Kursart;
                                    } else {
                                        if (!isBerufskolleg &&
                                            rows.Count((UnterrichtsZeile u) => u.Klassen.Contains(klasse)) > 1) {
                                            uVDItem.Kursart = "00";
                                        }
                                    }
                                        // && binds before ||, so student counts are considered for
                                        // shared classes, multi-class rows, or GE/GY schools whose
                                        // item has a course type.
                                        if (item.Count(klasse) > 1 || zeile.Klassen.Count > 1 || (isGesamtschule || isBK9) && uVDItem.Kursart != null) {
                                            if (ersteZeile || item.IsKurs) {
                                                Klassenteil klassenteil = zeile.KlassenTeile[klasse];
                                                // Total is male plus female; SchWeibl stays unset
                                                // when no girls are recorded, and with zero pupils
                                                // only non-team-teaching rows raise a warning.
                                                int num = klassenteil.SchülerMännlich + klassenteil.SchülerWeiblich;
                                                if (num > 0) {
                                                uVDItem.SchGes = num;
                                                if (klassenteil.SchülerWeiblich > 0) {
                                                    uVDItem.SchWeibl = klassenteil.SchülerWeiblich;
                                                }
                                            } else if (!zeile.IsTeamteaching) {
                                                resultCollection.AddWarning($"Keine Schüler im Kurs. Unterricht {item.Number}!");
                                            }
                                    }
                                }
								list.Add(uVDItem);
                                ersteZeile = false;
                            } 
						}
						else
						{
							// Co-teacher rows produce an item without class, subject or year,
							// carrying teacher and weekly value under the same lesson number.
							UVDItem uVDItem2 = new UVDItem
                                {
                                Unterrichtsnummer = item.Number,
                                    AlternationIndex = GetAltIndex(item.Number),
                                    // Co-teachers carry the same key as the first teacher and Lehrer.txt: the
                                    // abbreviation (alias) where one is set.
                                    Lehrer = zeile.Lehrer.AliasOrName(periode),
                                    WoStd = CalculateWochenWert( zeile,settings.Value.IsMinutenModell)};
                            if (isBK9) {
                                uVDItem2.Bildungsgang = "GY9";
                            }
                            list.Add(uVDItem2);
                        } 
						// Marking each handled row keeps later iterations from rebuilding the same
						// group.
						processedRows.Add(zeile);
						ersteZeile = false;
					}
				}
				// The starting row is marked too, even when it was skipped for a missing mapping
				// or missing classes.
				processedRows.Add(row);
			}
		}
		logger.LogMethodEnd(new { date, resultCollection.Count });
		return list;
		
	}

	/// <summary>
	/// Returns one "LS" record per teacher with the weekly target, followed by one record per
	/// distinct reason for credited hours, with hours summed when reasons repeat.
	/// </summary>
	public IEnumerable<LehrerItem> GetLehrerItems(DateOnly date, ResultCollection resultCollection)
	{
		
		ArgumentNullException.ThrowIfNull(resultCollection);
		
		// Unlike GetUnterrichtsItems, the collection is cleared before the plan checks.
		resultCollection.Clear();
        if (!plan.IsActive)
        {
            return [];
        }
        // Every record needs a school number, so a missing one stops the whole build.
        if (!plan.Schulnummer.HasValue)
        {
            resultCollection.AddError("Schulnummer in Untis nicht eingetragen!");
            return [];
        }
        Periode periode = plan.FindPeriode(date);
        string lastAltLehrer = "";
        bool altIndex = false;
        // Flips whenever the abbreviation changes; teachers are sorted by that name, so all
        // records of one teacher share a flag.
        bool GetAltIndex(string Lehrer)
        {
            if (lastAltLehrer != Lehrer)
            {
                altIndex = !altIndex;
                lastAltLehrer = Lehrer;
            }
            return altIndex;
        }
        LehrerMappingCollection lehrerMappings = mappingService.GetLehrerMappings();
        AnrechnungsgründeMappingCollection anrechnungsgründeMappings = mappingService.GetAnrechnungsgründeMappings();
        List<LehrerItem> list = [];
        foreach (Lehrer lehrer in plan.Lehrer.OrderBy(l => l.AliasOrName(periode)))
        {
            // Every teacher must have a mapping; a missing one aborts with an exception rather
            // than a message.
            LehrerMapping lehrerMapping = lehrerMappings.FindOrDefault(lehrer) ?? throw new InvalidOperationException("Kein Mapping für Lehrer gefunden");
            if (lehrerMapping.IsIgnoredASD)
            {
                continue;
            }
            // A numeric home school overrides the plan's school number, for example Stammschule
            // "123456" gives 123456.
            if (!int.TryParse(lehrer.Stammschule, out var schulnummer))
            {
                schulnummer = plan.Schulnummer.Value;
            }
            // The abbreviation field is exactly 4 characters: "AB" becomes "AB  " and "MEIER"
            // becomes "MEIE". Teachers whose abbreviations share the first four letters therefore
            // merge when records are matched below. The abbreviation is the one the UVD writes.
            string satzLehrerabkürzung = lehrer.AliasOrName(periode)!.PadRight(4).Substring(0, 4);
            list.Add(new LehrerItem
                {
                Satzart = "LS",
                    Schulnummer = schulnummer,
                    Lehrerabkuerzung = satzLehrerabkürzung,
                    Stunden= lehrer.WochenSoll[periode],
                    Grund = "".PadLeft(5),
                    Hinweis="Wochenstundensoll",
                    AlternationIndex = GetAltIndex(satzLehrerabkürzung),
                    });
            foreach (Anrechnung anrechnung in lehrer.Anrechnungen)
            {
                string name = lehrer.Nachname[periode] + ", " + lehrer.Vorname[periode];
                // Values under 0.001 in magnitude count as zero and are rejected.
                if (Math.Abs(anrechnung.Wochenwert) < 0.001)
                {
                    resultCollection.AddError($"Lehrkraft \"{name}\": Anrechnung Nr. {anrechnung.Number} hat Wert 0!");
                    continue;
                }
                if (anrechnung.Grund is null)
                {
                    resultCollection.AddError($"Lehrkraft \"{name}\": Anrechnung Nr. {anrechnung.Number} ohne Grund!");
                    continue;
                }
                // The chain below reports and skips a credit when it has no mapping, has no ASD
                // key, has a key missing from the official list, or has an official reason without
                // a record type; ignored reasons are skipped silently.
                AnrechnungsgrundMapping anrechnungsMapping = anrechnungsgründeMappings.FindOrDefault(anrechnung.Grund);
                if (anrechnungsMapping is null)
                {
                    resultCollection.AddError("Zuordnung zum Anrechnungsgrund \"" + anrechnung.Grund.Name + "\" fehlt!");
                    continue;
                }
                if (anrechnungsMapping.IsIgnoredASD)
                {
                    continue;
                }
                if (string.IsNullOrEmpty(anrechnungsMapping.Grund))
                {
                    resultCollection.AddError("Anrechnungsgrund \"" + anrechnung.Grund.Name + "\" hat keinen ASD-Schlüssel!");
                    continue;
                }
                if (!lookUpService.AnrechnungsgründeNRW.TryGetValue(anrechnungsMapping.Grund, out var value))
                {
                    resultCollection.AddError("Amtlichen Grund \"" + anrechnungsMapping.Grund + "\" nicht gefunden!");
                    continue;
                }
                if (value.Beschreibung is null)
                {
                    resultCollection.AddError("Amtlicher Grund \"" + value.Name + "\" ohne Satzart!");
                    continue;
                }
                string satzArt = value.Beschreibung.Key;
                double stunden;
                double wochenwert = anrechnung.Wochenwert;
                // Record types 65 and 67 need a non-negative value. Type 66 needs a non-positive
                // value and stores its magnitude, so -2 becomes 2 hours.
                switch (satzArt)
                {
                    case "65":
                    case "67":
                        if (wochenwert < 0.0)
                        {
                            resultCollection.AddError($"Lehrkraft \"{name}\": Anrechnung ({value.Name}) darf nicht negativ sein!");
                            continue;
                        }
                        stunden = wochenwert;
                        break;
                    case "66":
                        if (!(wochenwert > 0.0))
                        {
                            stunden = -wochenwert;
                            break;
                        }
                        resultCollection.AddError($"Lehrkraft \"{name}\": Entlastung ({value.Name}) darf nicht positiv sein!");
                        continue;
                    default:
                        resultCollection.AddError("Amtlicher Grund \"" + value.Name + "\" hat unbekannte Satzart!");
                        continue;
                }
                // The reason key is right-aligned in three characters plus two spaces, for example
                // "7" becomes "  7  ", giving the same 5-character width as the blank reason of
                // the LS record.
                string satzGrund = value.Key.PadLeft(3).Substring(0, 3) + "  ";
                // Credits with the same abbreviation, reason and record type are merged, for
                // example 1.0 and 0.5 become one record of 1.5.
                LehrerItem lehrerItem = list.FirstOrDefault((LehrerItem i) => i.Lehrerabkuerzung == satzLehrerabkürzung && i.Grund == satzGrund && i.Satzart == satzArt);
                if (lehrerItem == null)
                {
                    lehrerItem = new LehrerItem
                        {
                        Satzart = value.Beschreibung.Key,
                            Schulnummer = schulnummer,
                            Lehrerabkuerzung = satzLehrerabkürzung,
                            Grund = satzGrund,
                            Hinweis = value.Langname,
                            AlternationIndex = GetAltIndex(satzLehrerabkürzung),
                        };
                    list.Add(lehrerItem);
                }
                // New records start at zero hours, so the first credit sets the value and later
                // ones add to it.
                lehrerItem.Stunden += stunden;
            }
        }
        return list;
    }

	/// <summary>
	/// Berechnet den Wochenstundenwert einer Unterrichtszeile:
	/// Faktor des Fachs * Wochenstunden, ggf. über den Zeilen- oder Unterrichtswert umgerechnet,
	/// auf 3 Stellen gerundet; im Minutenmodell in Minuten (x 45) ganzzahlig gerundet.
	/// </summary>
	public static double CalculateWochenWert(UnterrichtsZeile row, bool isMinutenModell)
	{
		ArgumentNullException.ThrowIfNull(row);
		// Without lesson, subject or weekly hours the value is 0.
		if (row.Unterricht is null || row.Fach is null)
			return 0;
		if (row.Unterricht.Wochenstunden == 0)
			return 0;

		var value = row.Fach.Faktor * row.Unterricht.Wochenstunden;
		
		if(row.Zeilenwert is not null) 
			value=row.Zeilenwert.Value.Calculate(value);
		else if(row.Unterricht.Wert is not null)
			value=row.Unterricht.Wert.Value.Calculate(value);
		value = Math.Round(value, 3, MidpointRounding.AwayFromZero);
		if (isMinutenModell)
			value = Math.Round(value * 45, MidpointRounding.AwayFromZero);

		return value;
	}

	/// <summary>
	///   Export als ASD-PC (obsolete)
	/// </summary>
	[Obsolete("ExportUVDAsync nutzen", true)]
	public void ExportUVD(string filePath, ICollection<UVDItem> uvd, IProgress<ProgressData>? progress = null, CancellationToken ct = default)
	{
		
		ArgumentNullException.ThrowIfNull(filePath);
		ArgumentNullException.ThrowIfNull(uvd);
        logger.LogDebug("Starte UVD-Export nach {FilePath}", filePath);
		string text = "Exportiere ASDPC-Datei \"" + Path.GetFileNameWithoutExtension(filePath) + "\"";
		progress?.Report(new ProgressData(0.0, uvd.Count, null, text));
		using StreamWriter streamWriter = new StreamWriter(filePath, append: false, System.Text.Encoding.Latin1);
		streamWriter.WriteLine("\"Klasse\";\"TKM\";\"Jahrg\";\"Kursart\";\"WoStd\";\"Fach\";\"Lehrer\";\"SchGes\";\"SchWeibl\";\"Usprache\";\"Fremde\";\"Bildungsgang\";\"Produktname\";\"Produktversion\"");
		double currentProgress = 0.0;
		foreach (UVDItem item in uvd)
		{
			ct.ThrowIfCancellationRequested();
			streamWriter.Write(SaveQuote(item.Klasse) + ";");
			streamWriter.Write(SaveQuote(item.TKM) + ";");
			streamWriter.Write(SaveQuote(item.Jahrg) + ";");
			streamWriter.Write(SaveQuote(item.Kursart) + ";");
			// Only the weekly value uses the German culture; the pupil counts use invariant
			// formatting.
			streamWriter.Write(item.WoStd.ToString(s_germanCulture) + ";");
			streamWriter.Write(SaveQuote(item.Fach) + ";");
			streamWriter.Write(SaveQuote(item.Lehrer) + ";");
			streamWriter.Write(item.SchGes.ToString(CultureInfo.InvariantCulture) + ";");
			streamWriter.Write(item.SchWeibl.ToString(CultureInfo.InvariantCulture) + ";");
			streamWriter.Write(SaveQuote(item.Usprache) + ";");
			streamWriter.Write(SaveQuote(item.Fremde) + ";");
			streamWriter.Write(SaveQuote(item.Bildungsgang) + ";");
			streamWriter.Write("\"" + applicationInfoService.Title + "\";");
			streamWriter.WriteLine("\"" + applicationInfoService.Version.ToString() + "\"");
			// Progress is reported as items written out of uvd.Count, starting with 0 before the
			// header.
			currentProgress++;
			progress?.Report(new ProgressData(currentProgress, uvd.Count, null, text));
		}


	}

	/// <summary>
	///  Export der Unterrichtsverteilung als ASDPC-Datei (asynchron)
	/// </summary>
	public async Task ExportUVDAsync(string filePath, ICollection<UVDItem> uvd, IProgress<ProgressData>? progress = null, CancellationToken ct = default)
	{
		ArgumentNullException.ThrowIfNull(filePath);
		ArgumentNullException.ThrowIfNull(uvd);

		logger.LogDebug("Starte asynchronen UVD-Export nach {FilePath}", filePath);
		string caption = "Exportiere ASDPC-Datei \"" + Path.GetFileNameWithoutExtension(filePath) + "\"";
		progress?.Report(new ProgressData(0.0, uvd.Count, null, caption));

		using var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None, 4096, useAsync: true);
		using StreamWriter writer = new StreamWriter(stream, System.Text.Encoding.Latin1);

		// Header schreiben
		await writer.WriteLineAsync("\"Klasse\";\"TKM\";\"Jahrg\";\"Kursart\";\"WoStd\";\"Fach\";\"Lehrer\";\"SchGes\";\"SchWeibl\";\"Usprache\";\"Fremde\";\"Bildungsgang\";\"Produktname\";\"Produktversion\"").ConfigureAwait(false);
		double currentProgress = 0.0;

		foreach (UVDItem item in uvd)
		{
			// Cancellation is checked before each line and also passed to the write itself; lines
			// already written stay in the file.
			ct.ThrowIfCancellationRequested();
			// Product name and version are quoted directly, while the item fields go through
			// SaveQuote.
			string line = $"{SaveQuote(item.Klasse)};" +
						   $"{SaveQuote(item.TKM)};" +
						   $"{SaveQuote(item.Jahrg)};" +
						   $"{SaveQuote(item.Kursart)};" +
						   $"{item.WoStd.ToString(s_germanCulture)};" +
						   $"{SaveQuote(item.Fach)};" +
						   $"{SaveQuote(item.Lehrer)};" +
						   $"{item.SchGes.ToString(CultureInfo.InvariantCulture)};" +
						   $"{item.SchWeibl.ToString(CultureInfo.InvariantCulture)};" +
						   $"{SaveQuote(item.Usprache)};" +
						   $"{SaveQuote(item.Fremde)};" +
						   $"{SaveQuote(item.Bildungsgang)};" +
						   $"\"{applicationInfoService.Title}\";" +
						   $"\"{applicationInfoService.Version.ToString()}\"";

			await writer.WriteLineAsync(line.AsMemory(), ct).ConfigureAwait(false);

			currentProgress++;
			progress?.Report(new ProgressData(currentProgress, uvd.Count, null, caption));
		}
	}
	/// <summary>
	/// Each line is record type, six-digit school number, 4-character abbreviation, hours and
	/// 5-character reason. For example 24 hours in the minute model gives "01080", otherwise
	/// "24.00".
	/// </summary>
	public void ExportLehrerTxt(string fileName, ICollection<LehrerItem> lehrerItems)
	{
		IEnumerable<string> arr = lehrerItems.Select((LehrerItem lehrerItem) => "" + $"{lehrerItem.Satzart}{lehrerItem.Schulnummer:D6}{lehrerItem.Lehrerabkuerzung}" 
		+ (settings.Value.IsMinutenModell ? (lehrerItem.Stunden * 45.0).ToString("00000", NumberFormatInfo.InvariantInfo) 
		: lehrerItem.Stunden.ToString("00.00", NumberFormatInfo.InvariantInfo)) 
		+ lehrerItem.Grund);
		File.WriteAllLines(fileName, arr, Encoding.Latin1);
	}

	/// <summary>
	/// Null and empty both become an empty quoted field; other values are wrapped in quotes after
	/// Escape is applied with backslash and the double quote.
	/// </summary>
	private static string SaveQuote(string value)
	{
		if (!string.IsNullOrEmpty(value))
		{
			return "\"" + value.Escape('\\',['"']) + "\"";
		}
		return "\"\"";
	}
}
