/*
 * Backs a form for one teacher's Nachweis in one month. InitializeData takes the teacher list and
 * a start teacher, builds two sorted copies, fills SchuleUndSchulform, then sets Monat and Lehrer.
 * Each change of Lehrer or Monat rebuilds Nachweis through NachweisService.Create and copies some
 * of its values into editable properties. Save merges the edited fields into a copy of Nachweis,
 * asks for a target file, writes it and opens it with the shell. Double wrapper properties expose
 * the nullable fields to controls, with NaN standing for no value.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UntisTool.Modul.LBV.Models;
using ZALVOTRO.UntisTool.Modul.LBV.Services;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;

namespace ZALVOTRO.UntisTool.Modul.LBV.ViewModels;

public sealed partial class NachweisViewModel(Stundenplan stundenplan, LBVSessionContext context,
    NachweisService nachweisService, IFileDialogService fileDialogService)
    : ObservableObject
{
    private readonly Stundenplan stundenplan = stundenplan;
    private readonly LBVSessionContext context = context;
    private readonly NachweisService nachweisService = nachweisService;
    private readonly IFileDialogService fileDialogService = fileDialogService;

    [ObservableProperty]
    public partial ICollection<LBVLehrer> LehrerSource { get; private set; } = [];

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(PreviousLehrerCommand),
        nameof(NextLehrerCommand))]
    public partial IReadOnlyList<LBVLehrer> LehrerSortedByKurzname { get; private set; } = [];

    [ObservableProperty]
    public partial IReadOnlyList<LBVLehrer> LehrerSortedByStandard { get; private set; } = [];

    public ICollection<MonthYear> MonthSource { get; } = context.StartMonatSource;

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(PreviousLehrerCommand),
        nameof(NextLehrerCommand))]
    public partial LBVLehrer Lehrer { get; set; }

    [ObservableProperty]
    public partial MonthYear Monat { get; set; }

    /// <summary>
    /// Searches by reference rather than equality, so a Lehrer instance that is not in
    /// LehrerSortedByKurzname gives -1. That disables both navigation commands.
    /// </summary>
    private int LehrerIndex
    {
        get
        {
            for (int i = 0; i < LehrerSortedByKurzname.Count; i++)
                if (ReferenceEquals(LehrerSortedByKurzname[i], Lehrer))
                    return i;

            return -1;
        }
    }

    private bool CanPreviousLehrer() => LehrerIndex > 0;

    /// <summary>
    /// Is false for -1 as well, so Next only runs when a following entry exists.
    /// </summary>
    private bool CanNextLehrer()
        => LehrerIndex >= 0 && LehrerIndex < LehrerSortedByKurzname.Count - 1;

    /// <summary>
    /// CanPreviousLehrer guarantees the index is at least 1, so the target index stays in range.
    /// Setting Lehrer rebuilds Nachweis and re-checks both commands.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanPreviousLehrer))]
    private void PreviousLehrer()
        => Lehrer = LehrerSortedByKurzname[LehrerIndex - 1];

    [RelayCommand(CanExecute = nameof(CanNextLehrer))]
    private void NextLehrer() => Lehrer = LehrerSortedByKurzname[LehrerIndex + 1];

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    public partial Nachweis? Nachweis { get; private set; }

    [ObservableProperty]
    public partial string? Dienstbezeichnung { get; set; }

    [ObservableProperty]
    public partial string? Besoldungsgruppe { get; set; }

    [ObservableProperty]
    public partial string? SchuleUndSchulform { get; set; }

    [ObservableProperty]
    public partial decimal? VergütungJeEinzelstunde { get; set; }

    [ObservableProperty]
    public partial bool? MehrarbeitAndereSchule { get; set; }

    [ObservableProperty]
    public partial int? AnzahlAndereSchulen { get; set; }

    [ObservableProperty]
    public partial bool? NebenamtlicherUnterricht { get; set; }

    [ObservableProperty]
    public partial int? AnzahlNebenamtSchulen { get; set; }

    /// <summary>
    /// Vergütung je Einzelstunde als <see cref="double"/>,
    /// ist kein Wert gesetzt, wird <see cref="double.NaN"/> übergeben.
    /// </summary>
    public double VerguetungJeEinzelstunde
    {
        get => VergütungJeEinzelstunde.HasValue
            ? (double)VergütungJeEinzelstunde.GetValueOrDefault()
            : double.NaN;
        // Converts to decimal and rounds to two places with the default midpoint-to-even rule, so
        // 12.345 becomes 12.34. Infinity or values beyond the decimal range make the cast throw
        // OverflowException.
        set => VergütungJeEinzelstunde = !double.IsNaN(value)
            ? Math.Round((decimal)value, 2)
            : default(decimal?);
    }

    public double AnzahlAndereSchulenWert
    {
        get => AnzahlAndereSchulen.HasValue
            ? AnzahlAndereSchulen.GetValueOrDefault() : double.NaN;
        // Rounds with the default midpoint-to-even rule, so 2.5 gives 2 and 3.5 gives 4. NaN
        // clears the value.
        set => AnzahlAndereSchulen = !double.IsNaN(value)
            ? (int)Math.Round(value) : default(int?);
    }

    public double AnzahlNebenamtSchulenWert
    {
        get => AnzahlNebenamtSchulen.HasValue
            ? AnzahlNebenamtSchulen.GetValueOrDefault() : double.NaN;
        set => AnzahlNebenamtSchulen = !double.IsNaN(value)
            ? (int)Math.Round(value) : default(int?);
    }

    /// <summary>
    /// Raises the change for the double wrapper too, so bindings to it refresh when the nullable
    /// value is set directly, as UpdateNachweis does.
    /// </summary>
    partial void OnVergütungJeEinzelstundeChanged(decimal? value)
        => OnPropertyChanged(nameof(VerguetungJeEinzelstunde));

    partial void OnAnzahlAndereSchulenChanged(int? value)
        => OnPropertyChanged(nameof(AnzahlAndereSchulenWert));

    partial void OnAnzahlNebenamtSchulenChanged(int? value)
        => OnPropertyChanged(nameof(AnzahlNebenamtSchulenWert));

    public void InitializeData(ICollection<LBVLehrer> lehrerSource, LBVLehrer lehrer)
    {
        ArgumentNullException.ThrowIfNull(lehrerSource, nameof(lehrerSource));
        ArgumentNullException.ThrowIfNull(lehrer, nameof(lehrer));

        LehrerSource = lehrerSource;

        // Kurzname order drives Previous/Next navigation, while Nachname order is a separate list
        // for display. OrderBy keeps equal keys in their source order.
        List<LBVLehrer> sortedByKurzname = [];
        sortedByKurzname.AddRange(lehrerSource.OrderBy(l => l.Kurzname, StringComparer.CurrentCulture));
        LehrerSortedByKurzname = sortedByKurzname.AsReadOnly();

        List<LBVLehrer> sortedByStandard = [];
        sortedByStandard.AddRange(lehrerSource.OrderBy(l => l.Nachname, StringComparer.CurrentCulture));
        LehrerSortedByStandard = sortedByStandard.AsReadOnly();

        // Skips blank parts. A name "A" with type "B" gives "A / B", and two blank parts give an
        // empty string.
        SchuleUndSchulform = string.Join(" / ", new[] { stundenplan.Schulname,
            stundenplan.Schultyp }.Where(text => !string.IsNullOrWhiteSpace(text)));

        // SchuleUndSchulform must be set before this, because it is passed to Create. Monat is set
        // before Lehrer, so the Lehrer change makes the final rebuild with both values in place.
        Monat = context.StartMonat;
        Lehrer = lehrer;
    }

    partial void OnLehrerChanged(LBVLehrer value) => UpdateNachweis();

    partial void OnMonatChanged(MonthYear value) => UpdateNachweis();

    private void UpdateNachweis()
    {
        // A null Nachweis also disables Save through NotifyCanExecuteChangedFor.
        if (Lehrer is null || Monat.IsEmpty)
        {
            Nachweis = null;
            return;
        }

        Nachweis result = NachweisService.Create(Lehrer, Monat, SchuleUndSchulform);
        // Only these three fields are overwritten from the generated result. Besoldungsgruppe, the
        // payment rate and the Nebenamt fields keep what the user entered before switching.
        Dienstbezeichnung = result.Dienstbezeichnung;
        MehrarbeitAndereSchule = result.MehrarbeitAndereSchule;
        AnzahlAndereSchulen = result.AnzahlAndereSchulen;
        // Assigned after the editable fields, so listeners to Nachweis see them already updated.
        Nachweis = result;
    }

    [RelayCommand(CanExecute = nameof(SaveCanExecute))]
    private async Task SaveAsync()
    {
        if (Nachweis is null)
            return;

        // The with expression builds a copy, so the stored Nachweis keeps its generated values.
        Nachweis result = Nachweis with
        {
            Dienstbezeichnung = Dienstbezeichnung,
            Besoldungsgruppe = Besoldungsgruppe,
            SchuleUndSchulform = SchuleUndSchulform,
            VergütungJeEinzelstunde = VergütungJeEinzelstunde,
            MehrarbeitAndereSchule = MehrarbeitAndereSchule,
            AnzahlAndereSchulen = AnzahlAndereSchulen,
            NebenamtlicherUnterricht = NebenamtlicherUnterricht,
            AnzahlNebenamtSchulen = AnzahlNebenamtSchulen,
        };

        PickFileOptions options = new(
            NachweisService.GetFilename(result),
            "Nachweis speichern",
            "PDF-Datei (.pdf)|*.pdf|Alle Dateien (*.*)|*.*",
            ".pdf",
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
        // ConfigureAwait(true) resumes on the captured context, so the following steps run back on
        // the UI thread. A null result means the dialog was cancelled.
        string? filename = await fileDialogService.PickSaveFileAsync(options).ConfigureAwait(true);
        if (filename is null)
            return;

        try
        {
            nachweisService.Save(filename, result);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            // Only IO and access errors are rewrapped as a warning that asks whether the file is
            // still open. Other exceptions propagate unchanged, and in both cases the file is not
            // opened.
            throw new WarningException("Der Nachweis konnte nicht gespeichert werden. Ist die Datei " +
                "noch geöffnet?", ex);
        }

        try
        {
            // Shell execution opens the PDF in the program associated with its file type.
            ProcessStartInfo info = new(filename) { UseShellExecute = true };
            Process.Start(info);
        }
        catch (Win32Exception ex)
        {
            // Raised only after a successful save. It includes the path so the user can find the
            // file.
            throw new WarningException("Der Nachweis wurde gespeichert, konnte aber nicht angezeigt " +
                "werden:\n" + filename, ex);
        }

    }

    /// <summary>
    /// Mirrors the guard in SaveAsync and is re-evaluated whenever Nachweis changes.
    /// </summary>
    private bool SaveCanExecute() => Nachweis is not null;
}
