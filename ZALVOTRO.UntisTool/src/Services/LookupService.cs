/*
 * Reads reference data from a JSON file next to the application and turns it into two kinds of
 * lookup data. Absence reasons, credit reasons and holidays become objects in a private plan. The
 * named dictionaries are registered with the repository. Most dictionaries are copied straight
 * from the file through MapDictionary. "Fach", "Kursart", "Bilingual" and "ZulJahrgänge" start
 * empty and are refilled by UpdateKeyList from the stored allowed-item lists, filtered by the
 * injected plan's Schultyp. UpdateKeyList runs at the end of the constructor and again on every
 * PlanStatusChangedMessage. It clears and refills the dictionary objects the repository handed
 * out, so it never replaces them.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

using CommunityToolkit.Mvvm.Messaging;

using Microsoft.Extensions.Logging;

using ZALVOTRO.Collections;
using ZALVOTRO.Collections.ObjectModel;
using ZALVOTRO.ComponentModel.MVVM.Services;
using ZALVOTRO.Extensions.Logging;
using ZALVOTRO.School.Untis;
using ZALVOTRO.Text.Json.Converter;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UntisTool.Messages;
using ZALVOTRO.UntisTool.Models;

namespace ZALVOTRO.UntisTool.Services;

public sealed class LookupService : IRecipient<PlanStatusChangedMessage>
{
    private readonly ILogger _logger;
    private readonly ILookupRepository _repository;
    /// <summary>
    /// Plan owned by this service alone and kept apart from the injected one; it holds only the
    /// objects built from the JSON file.
    /// </summary>
    private readonly Stundenplan _planNRW = new();
    /// <summary>
    /// Injected plan whose IsActive and Schultyp decide what UpdateKeyList puts into the filtered
    /// dictionaries.
    /// </summary>
    private readonly Stundenplan _stundenplan;
    private readonly List<ZulFaecherItem> _zulässigeFächer;
    private readonly List<ZulKuArtItem> _zulässigeKursarten;
    private readonly List<ZulJahrgaengeItem> _zulässigeJahrgänge;
    private readonly List<BilingualItem> _bilingualItems;

    /// <summary>
    /// Each of these stays null until its property is first read; after that it holds the
    /// repository's instance for the lifetime of the service.
    /// </summary>
    private IDictionary<string, string>? _anrechnungsgründe;
    private IDictionary<string, string>? _bilingualitäten;
    private IDictionary<string, string>? _fächer;
    private IDictionary<string, string>? _jahrgänge;
    private IDictionary<string, string>? _kursarten;
    private IDictionary<string, string>? _lehrerRechtsverhältnisse;
    private IDictionary<string, double>? _wochensollItems;
    private IDictionary<string, string>? _schulformen;
    private IDictionary<string, string>? _untStat_A;
    private IDictionary<string, string>? _untStat_B1;
    private IDictionary<string, string>? _untStat_B2;
    private IDictionary<string, string>? _untStat_CBogen;
    private IDictionary<string, int>? _untStat_CMappings;

    public LookupService(Stundenplan stundenplan, ILookupRepository repository, IApplicationService applicationService,
        ILogger<LookupService> logger)
    {
        // applicationService is only needed here to locate the file, so it is checked but not
        // stored.
        ArgumentNullException.ThrowIfNull(applicationService);
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _repository = repository ?? throw new ArgumentNullException(nameof(repository));
        _stundenplan = stundenplan ?? throw new ArgumentNullException(nameof(stundenplan));

        _logger.LogConstructor();

        string lookupFile = applicationService.GetApplicationFile("ZALVOTRO_Untis_Tool.json");
        // A missing file stops construction before any dictionary is registered with the
        // repository.
        if (!File.Exists(lookupFile))
        {
            throw new FileNotFoundException("Die JSON-Datei wurde nicht gefunden.", lookupFile);
        }

        using FileStream fs = File.OpenRead(lookupFile);

        // Deserialize yields null when the file's content is the JSON literal null, which is
        // reported as a load failure.
        LookupData data = JsonSerializer.Deserialize<LookupData>(fs, s_options)
            ?? throw new FileNotFoundException("Die JSON-Datei wurde nicht geladen werden.", lookupFile);

        #region Ferien

        // Optional texts that are null are stored as empty strings, so consumers never see null
        // here.
        foreach (Gpu012Item item in data.GPU012)
        {
            Absenzgrund absenzgrund = new(_planNRW, item.Name)
            {
                Langname = item.Langname ?? string.Empty,
                Kennzeichen = item.Kennzeichen ?? string.Empty,
                Statistikkennzeichen = item.Statistikkennzeichen ?? string.Empty
            };
            AbsenzgründeZALVOTRO.Add(absenzgrund);
        }

        foreach (Gpu021Item item in data.GPU021)
        {
            Anrechnungsgrund anrechnungsgrund = new(_planNRW, item.Name)
            {
                Langname = item.Langname ?? string.Empty
            };
            // A description is attached only when it has visible text; it is looked up by that
            // text in the private plan's description collection, with the factory creating one
            // when needed.
            if (!string.IsNullOrWhiteSpace(item.Beschreibung))
            {
                anrechnungsgrund.Beschreibung = _planNRW.Beschreibungen
                    .GetOrAdd(item.Beschreibung, name => new Beschreibung(_planNRW, name));
            }
            AnrechnungsgründeNRW.Add(anrechnungsgrund);
        }

        foreach (Gpu018Item item in data.GPU018)
        {
            Ferien ferien = new(_planNRW, item.Name)
            {
                Langname = item.Langname ?? string.Empty,
                Date = item.Date,
                IsFeiertag = item.IsFeiertag ?? false
            };
            FerienNRW.Add(ferien);
        }

        #endregion Ferien

        #region GPU003

        // The spread creates a new list, so the filtering in UpdateKeyList reads this copy and not
        // the deserialized data.
        _zulässigeFächer = [.. data.ZulFaecher];

        #endregion GPU003

        #region GPU008

        _zulässigeJahrgänge = [.. data.ZulJahrgaenge];

        #endregion GPU008

        #region GPU009

        _zulässigeKursarten = [.. data.ZulKuArt];

        #endregion GPU009

        _bilingualItems = [.. data.Bilingual];


        #region Dictionaries

        // UntStat-Dictionaries
        repository.AddDictionary("UntStat_A", MapDictionary<string, string>("UntStat_A", data.Dictionaries));
        // MapDictionary returns an empty dictionary for an absent section, so every name is
        // registered even when the file lacks it.
        repository.AddDictionary("UntStat_B1", MapDictionary<string, string>("UntStat_B1", data.Dictionaries));
        repository.AddDictionary("UntStat_B2", MapDictionary<string, string>("UntStat_B2", data.Dictionaries));
        repository.AddDictionary("UntStat_C", MapDictionary<string, string>("UntStat_C", data.Dictionaries));
        repository.AddDictionary("UntStat_C_Bogen", MapDictionary<string, string>("UntStat_C_Bogen", data.Dictionaries));
        // This dictionary is converted to int values; C_Bogen and C_Mapping are separate sections
        // read independently.
        repository.AddDictionary("UntStat_C_Mapping", MapDictionary<string, int>("UntStat_C_Mapping", data.Dictionaries));
        repository.AddDictionary("UntStat_Fachgruppe", MapDictionary<string, string>("UntStat_Fachgruppe", data.Dictionaries));
        repository.AddDictionary("UntStat_Stufe", MapDictionary<string, string>("UntStat_Stufe", data.Dictionaries));

        // Kategorisierung
        repository.AddDictionary("Lehrer_Wochensoll", MapDictionary<string, double>("Lehrer_Wochensoll", data.Dictionaries));
        repository.AddDictionary("Schulform", MapDictionary<string, string>("Schulform", data.Dictionaries));
        repository.AddDictionary("LehrerRechtsverhältnis", MapDictionary<string, string>("LehrerRechtsverhältnis", data.Dictionaries));

        // Anrechnungsgründe
        repository.AddDictionary<string, string>("Anrechnungsgrund", data.GPU021
            .Select(grund => new KeyValuePair<string, string>(grund.Name, $"{grund.Name} - {grund.Langname}")));

        // Fach nicht aktiv
        repository.AddDictionary<string, string>("Fach", new Dictionary<string, string>());

        // Kursart nicht aktiv
        repository.AddDictionary<string, string>("Kursart", new Dictionary<string, string>());

        // Bilingual nicht aktiv
        repository.AddDictionary<string, string>("Bilingual", new Dictionary<string, string>());

        // zulässige Jahrgänge nicht aktiv
        repository.AddDictionary<string, string>("ZulJahrgänge", new Dictionary<string, string>());

        // AbsenzGrund

        Dictionary<string, string> pairs = [];
        // Dictionary.Add throws on a duplicate, so keys must not appear in both UntStat_B2 and
        // UntStat_C.
        foreach (var it in repository.GetDictionary<string, string>("UntStat_B2"))
        {
            pairs.Add(it.Key, $"Besondere Form - {it.Value}");
        }
        foreach (var it in repository.GetDictionary<string, string>("UntStat_C"))
        {
            pairs.Add(it.Key, $"Vertretung und Unterrichtsausfall - {it.Value}");
        }
        repository.AddDictionary("UntStatAbsenzGrund", pairs);

        #endregion Dictionaries

        // Must come after the four empty dictionaries are registered, because UpdateKeyList
        // reaches them through the lazy properties and clears them.
        UpdateKeyList();

        // Subscribes to every message type this class receives; the weak-reference messenger does
        // not keep the service alive through this registration.
        WeakReferenceMessenger.Default.RegisterAll(this);
    }
    public void Receive(PlanStatusChangedMessage message)
    {
        UpdateKeyList();
    }

    /// <summary>
    /// Filled once in the constructor from the JSON file and not changed by UpdateKeyList.
    /// </summary>
    public School.Untis.Collections.AbsenzgründeCollection AbsenzgründeZALVOTRO
    {
        get { return _planNRW.Absenzgründe; }
    }
    public School.Untis.Collections.AnrechnungsgründeCollection AnrechnungsgründeNRW
    {
        get { return _planNRW.Anrechnungsgründe; }
    }
    public School.Untis.Collections.FerienCollection FerienNRW
    {
        get { return _planNRW.Ferien; }
    }

    // UntStat-Dictionaries
    public IDictionary<string, string> Anrechnungsgründe
    {
        // ??= caches the first result, so later reads return the same object even if the
        // repository registers another one under this name.
        get { return _anrechnungsgründe ??= _repository.GetDictionary<string, string>("Anrechnungsgrund"); }
    }
    public IDictionary<string, string> Bilingualitäten
    {
        get { return _bilingualitäten ??= _repository.GetDictionary<string, string>("Bilingual"); }
    }
    public IDictionary<string, string> Fächer
    {
        get { return _fächer ??= _repository.GetDictionary<string, string>("Fach"); }
    }
    public IDictionary<string, string> Jahrgänge
    {
        get { return _jahrgänge ??= _repository.GetDictionary<string, string>("ZulJahrgänge"); }
    }
    public IDictionary<string, string> KursartDictionary
    {
        get { return _kursarten ??= _repository.GetDictionary<string, string>("Kursart"); }
    }
    public IDictionary<string, string> LehrerRechtsverhältnisDictionary
    {
        get { return _lehrerRechtsverhältnisse ??= _repository.GetDictionary<string, string>("LehrerRechtsverhältnis"); }
    }
    public IDictionary<string, double> LehrerWochensollDictionary
    {
        get { return _wochensollItems ??= _repository.GetDictionary<string, double>("Lehrer_Wochensoll"); }
    }
    public IDictionary<string, string> SchulformenDictionary
    {
        get { return _schulformen ??= _repository.GetDictionary<string, string>("Schulform"); }
    }
    public IDictionary<string, string> UntStat_A_Dictionary
    {
        get { return _untStat_A ??= _repository.GetDictionary<string, string>("UntStat_A"); }
    }
    public IDictionary<string, string> UntStat_B1_Dictionary
    {
        get { return _untStat_B1 ??= _repository.GetDictionary<string, string>("UntStat_B1"); }
    }
    public IDictionary<string, string> UntStat_B2_Dictionary
    {
        get { return _untStat_B2 ??= _repository.GetDictionary<string, string>("UntStat_B2"); }
    }
    public IDictionary<string, string> UntStat_C_Bogen_Dictionary
    {
        get { return _untStat_CBogen ??= _repository.GetDictionary<string, string>("UntStat_C_Bogen"); }
    }
    public IDictionary<string, int> UntStat_C_Mappings
    {
        get { return _untStat_CMappings ??= _repository.GetDictionary<string, int>("UntStat_C_Mapping"); }
    }
    /// <summary>
    /// Unfiltered lists as loaded from the file; filtering by school form happens only inside
    /// UpdateKeyList.
    /// </summary>
    public IEnumerable<ZulFaecherItem> ZulässigeFächer
    {
        get { return _zulässigeFächer; }
    }
    public IEnumerable<ZulKuArtItem> ZulässigeKursarten
    {
        get { return _zulässigeKursarten; }
    }

    /// <summary>
    /// Each block clears its dictionary first and refills it only while the plan is active, so an
    /// inactive plan leaves all four dictionaries empty.
    /// </summary>
    private void UpdateKeyList()
    {
        _logger.LogMethod();

        #region Fächer

        Fächer.Clear();

        if (_stundenplan.IsActive)
        {
            // Keeps entries for the plan's school form with a subject and Flag "1". DistinctBy
            // keeps only the first entry per subject, so (D, "Deutsch") followed by (D, "Deutsch
            // LK") yields just "D" → "D - Deutsch".
            Fächer.AddRange(_zulässigeFächer
                .Where(zf => zf.Schulform == _stundenplan.Schultyp)
                .Where(zf => zf.Fach != null)
                .Where(zf => zf.Flag == "1")
                .DistinctBy(zf => zf.Fach)
                .OrderBy(zf => zf.Fach)
                .Select(zf => new KeyValuePair<string, string>(zf.Fach, $"{zf.Fach} - {zf.Bezeichnung}")));
        }

        #endregion Fächer

        #region Kursarten

        KursartDictionary.Clear();
        if (_stundenplan.IsActive)
        {
            // Unlike subjects, every designation of a course type is kept. GK with "Grundkurs" and
            // "Kurs" becomes "GK - Grundkurs / Kurs". Keys are written through the indexer in
            // order of first appearance, with no sorting.
            foreach (IGrouping<string, ZulKuArtItem> group in _zulässigeKursarten
                .Where((item) => item.SF == _stundenplan.Schultyp && item.Flag == "1" && item.Kursart is not null)
                .GroupBy(item => item.Kursart))
            {
                var zeile = group
                    .Select(item => item.Bezeichnung);

                KursartDictionary[group.Key] = $"{group.Key} - " + string.Join(" / ", zeile);
            }
        }

        #endregion Kursarten

        #region Bilingualitäten

        // No Flag filter applies here, unlike the subject, course-type and year-group lists.
        Bilingualitäten.Clear();
        if (_stundenplan.IsActive)
        {
            // Entries sharing a subject are merged into one key, and their descriptions are joined
            // with " / ".
            Bilingualitäten.AddRange(_bilingualItems
                .Where(item => item.SF == _stundenplan.Schultyp)
                .Where(item => item.Fach is not null)
                .GroupBy(item => item.Fach)
                .OrderBy(group => group.Key)
                .Select(group => new KeyValuePair<string, string>(group.Key, $"{group.Key} - " + string.Join(" / ", group.Select(item => item.Beschreibung)))));
        }

        #endregion Bilingualitäten

        #region ZulJahrgänge

        Jahrgänge.Clear();
        if (_stundenplan.IsActive)
        {
            // Only rows with no SNR are taken, together with a non-empty Jahrgang and Flag "1".
            // E.g. Jahrgang "05" with Beschreibung "Klasse 5" gives "05" → "05 - Klasse 5".
            Jahrgänge.Assign([.. _zulässigeJahrgänge
                .Where(item => item.Schulform == _stundenplan.Schultyp)
                .Where(item => !string.IsNullOrEmpty(item.Jahrgang))
                .Where(item => item.Flag == "1")
                .Where(item => item.SNR == null)
                .OrderBy(item => item.Jahrgang)
                .Select(item => new KeyValuePair<string, string>(item.Jahrgang, $"{item.Jahrgang} - {item.Beschreibung}"))
            ]);
        }

        #endregion ZulJahrgänge
    }

    /// <summary>
    /// Converts one untyped section of the file into a typed dictionary. An absent or null section
    /// gives an empty result. Null keys are skipped, and keys that cannot be converted are logged
    /// and skipped. A later entry with an equal converted key overwrites the earlier one.
    /// </summary>
    private Dictionary<TKey, TValue> MapDictionary<TKey, TValue>(string name, Dictionary<string, IDictionary> dictionaries)
        where TKey : notnull
    {
        if (!dictionaries.TryGetValue(name, out var dictionary) || dictionary is null)
        {
            return [];
        }

        Dictionary<TKey, TValue> result = [];

        foreach (DictionaryEntry entry in dictionary)
        {
            if (entry.Key is null)
            {
                continue;
            }

            TKey key;
            try
            {
                // Invariant culture makes the conversion independent of the machine's regional
                // settings, e.g. for decimal separators.
                key = (TKey)Convert.ChangeType(entry.Key, typeof(TKey), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Konnte den Key '{Key}' im Dictionary '{Name}' nicht in den Typ '{Type}' konvertieren.", entry.Key, name, typeof(TKey).Name);
                continue;
            }

            // For value types such as int or double, a null entry keeps default 0, which passes
            // the null check below and is stored as 0.
            TValue? value = default;
            if (entry.Value is JsonElement element)
            {
                // Values that the serializer left as raw JSON are deserialized with default
                // options, e.g. the number 12.5 becomes the double 12.5 for Lehrer_Wochensoll.
                value = JsonSerializer.Deserialize<TValue>(element, options: null);
            }
            else if (entry.Value is not null)
            {
                value = (TValue?)Convert.ChangeType(entry.Value, typeof(TValue), System.Globalization.CultureInfo.InvariantCulture);
            }

            if (value is not null)
            {
                result[key] = value;
            }
        }

        return result;
    }

    /// <summary>
    /// Case-insensitive matching lets JSON property names differ in case from the model's;
    /// WriteIndented only affects writing, and reading here ignores it.
    /// </summary>
    private static readonly JsonSerializerOptions s_options = new()
    {
        PropertyNameCaseInsensitive = true,
        WriteIndented = true,
        PropertyNamingPolicy = null,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        Converters = { new RangeJsonConverter<DateOnly>() }
    };
}
