/*
 * Keeps the stored mapping collections for classes, subjects, teachers, absence reasons, credit
 * reasons and exams, plus an in-memory room mapping collection, in step with the shared timetable.
 * The constructor loads the stored collections and fills them from the timetable. A reload of the
 * store loads and fills them again, and a plan status message fills them again. Period messages
 * push the new period into the class, teacher, subject and room collections. RenewMapping lets a
 * caller reassign entries on demand, controlled by RenewMappingOptions.
 */
using CommunityToolkit.Mvvm.Messaging;
using ZALVOTRO.Extensions.Storage;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Messages;
using ZALVOTRO.UntisTool.Models;
using System.Diagnostics.CodeAnalysis;

namespace ZALVOTRO.UntisTool.Services;

/// <summary>
/// Trimming analysis warns every caller of this type, because the storage lookups resolve the
/// collection types by reflection.
/// </summary>
[RequiresUnreferencedCode("Calls ZALVOTRO.Extensions.Storage.StorageService.GetOrCreate<T>(String)")]
public sealed class MappingService : IRecipient<PlanStatusChangedMessage>, IRecipient<PlanPeriodeChangedMessage>
{
    private readonly StorageService _storageService;
    private readonly Stundenplan _stundenplan;
    /// <summary>
    /// The six collection fields below stay null until UpdateReferences runs and are replaced each
    /// time the store reloads.
    /// </summary>
    private KlassenMappingCollection _klassenMappings;
    private FachMappingCollection _fächerMappings;
    private LehrerMappingCollection _lehrerMappings;
    private AbsenzgrundMappingCollection _absenzgründeMappings;
    private AnrechnungsgründeMappingCollection _anrechnungsgründeMappings;
    private KlausurMappingCollection _klausurenMappings;
    /// <summary>
    /// Created once here and never taken from the store, so room mappings last only for the life of
    /// this service and survive store reloads untouched.
    /// </summary>
    private readonly RaumMappingCollection _räumeMappings = [];

    public void Receive(PlanStatusChangedMessage message) => UpdateCollections();

    /// <summary>
    /// A null message sets each of the four periods to null. The exam collection is not touched
    /// here; it takes its period from the timetable in UpdateCollections.
    /// </summary>
    public void Receive(PlanPeriodeChangedMessage message)
    {
        _klassenMappings.Periode = message?.NewPeriode;
        _lehrerMappings.Periode = message?.NewPeriode;
        _fächerMappings.Periode = message?.NewPeriode;
        _räumeMappings.Periode = message?.NewPeriode;
    }

    [RequiresDynamicCode("WeakReferenceMessenger.Default.RegisterAll")]
    public MappingService(LookupService lookUpService, Stundenplan stundenplan, StorageService storageService)
    {
        ArgumentNullException.ThrowIfNull(lookUpService);

        // These are static, so the lookup dictionaries apply to every class and subject mapping in
        // the process, and the last service constructed decides them.
        KlassenMapping.JahrgängeDictionary = lookUpService.Jahrgänge;
        FachMapping.FächerDictionary = lookUpService.Fächer;

        _stundenplan = stundenplan;
        WeakReferenceMessenger.Default.RegisterAll(this);
        _storageService = storageService;
        // Subscribing before the first load means any later reload repoints the fields at the
        // store's current collections.
        _storageService.Loaded += StorageService_Loaded;
        UpdateReferences();
    }

    private void StorageService_Loaded(object sender, EventArgs e) => UpdateReferences();

    private void UpdateReferences()
    {
        // Each key names the slot in the store, so changing a key string loses access to
        // previously saved mappings under the old name.
        _klassenMappings = _storageService.GetOrCreate<KlassenMappingCollection>("KlassenMappings");
        _fächerMappings = _storageService.GetOrCreate<FachMappingCollection>("FachMappings");
        _lehrerMappings = _storageService.GetOrCreate<LehrerMappingCollection>("LehrerMappings");
        _absenzgründeMappings = _storageService.GetOrCreate<AbsenzgrundMappingCollection>("UntStat_AbsenzGrundMappings");
        _anrechnungsgründeMappings = _storageService.GetOrCreate<AnrechnungsgründeMappingCollection>("AnrechungsgrundMappings");
        _klausurenMappings = _storageService.GetOrCreate<KlausurMappingCollection>("KlausurMappings");

        // Filling right after fetching ensures collections obtained from a fresh or reloaded store
        // reflect the current timetable entries.
        UpdateCollections();
    }

    private void UpdateCollections()
    {
        _fächerMappings.UpdateCollection(_stundenplan.Fächer);
        _klassenMappings.UpdateCollection(_stundenplan.Klassen);
        _lehrerMappings.UpdateCollection(_stundenplan.Lehrer);
        _absenzgründeMappings.UpdateCollection(_stundenplan.Absenzgründe);
        _anrechnungsgründeMappings.UpdateCollection(_stundenplan.Anrechnungsgründe);
        _klausurenMappings.UpdateCollection(_stundenplan.Klausuren);
        // The exam period follows the timetable's own period, set on every refresh.
        _klausurenMappings.Periode = _stundenplan.Periode;
        _räumeMappings.UpdateCollection(_stundenplan.Räume);
    }

    /// <summary>
    /// The getters return whichever instance the field holds now; a reference kept by a caller
    /// still points at the old instance after a store reload.
    /// </summary>
    public FachMappingCollection GetFächerMappings() => _fächerMappings;
    public KlassenMappingCollection GetKlassenMappings() => _klassenMappings;
    public LehrerMappingCollection GetLehrerMappings() => _lehrerMappings;
    public AbsenzgrundMappingCollection GetAbsenzgründeMappings() => _absenzgründeMappings;
    public AnrechnungsgründeMappingCollection GetAnrechnungsgründeMappings() => _anrechnungsgründeMappings;
    public KlausurMappingCollection GetKlausurenMappings() => _klausurenMappings;
    public RaumMappingCollection GetRaumMappings() => _räumeMappings;

    public void RenewMapping(RenewMappingOptions options)
    {
        ArgumentNullException.ThrowIfNull(options);

        // Both flags are passed unchanged to each collection; with the defaults this clears unused
        // entries but keeps existing assignments.
        _lehrerMappings.ReAssignMapping(_stundenplan.Lehrer, options.ClearUnused, options.OverrideExisting);
        _klassenMappings.ReAssignMapping(_stundenplan.Klassen, options.ClearUnused, options.OverrideExisting);
        _fächerMappings.ReAssignMapping(_stundenplan.Fächer, options.ClearUnused, options.OverrideExisting);
        _absenzgründeMappings.ReAssignMapping(_stundenplan.Absenzgründe, options.ClearUnused, options.OverrideExisting);
        _anrechnungsgründeMappings.ReAssignMapping(_stundenplan.Anrechnungsgründe, options.ClearUnused, options.OverrideExisting);
        _räumeMappings.ReAssignMapping(_stundenplan.Räume, options.ClearUnused, options.OverrideExisting);
    }
}
