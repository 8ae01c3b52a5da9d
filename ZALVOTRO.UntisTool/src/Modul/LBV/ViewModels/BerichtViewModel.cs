/*
 * Shows one teacher's monthly report for one selected month and lets the user step through the
 * teachers, save the report as a PDF or send it by mail. After construction, InitializeData must
 * be called to supply the teacher list, the starting teacher and the month. Any change to Lehrer
 * or Monat runs UpdateAbrechnung, which reloads Abrechnung and refreshes every binding. Previous
 * and next navigation follows the list sorted by Kurzname. Services are taken from the service
 * provider when a command runs, not when the object is built.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Microsoft.Extensions.DependencyInjection;

using ZALVOTRO.Core;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UntisTool.Modul.LBV.Models;
using ZALVOTRO.UntisTool.Modul.LBV.Services;
using ZALVOTRO.UntisTool.Models;

namespace ZALVOTRO.UntisTool.Modul.LBV.ViewModels;

public sealed partial class BerichtViewModel : ObservableObject
{
    public BerichtViewModel(IServiceProvider serviceProvider, LBVSessionContext context)
    {
        this.serviceProvider = serviceProvider;
        this.context = context;
        MonthSource = this.context.StartMonatSource;
        LehrerSortedByKurzname = [];
        LehrerSortedByStandard = [];
    }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(TextNRW))]
    public partial ZALVOTRO.UntisTool.Modul.LBV.Models.Abrechnung Abrechnung { get; private set; }

    [ObservableProperty]
    public required partial MonthYear Monat { get; set; }

    /// <summary>
    /// Regenerated partial hook, so every month change recomputes the report.
    /// </summary>
    partial void OnMonatChanged(MonthYear value) => UpdateAbrechnung();

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(MailCommand))]
    [NotifyCanExecuteChangedFor(nameof(PreviousLehrerCommand))]
    [NotifyCanExecuteChangedFor(nameof(NextLehrerCommand))]
    public required partial ZALVOTRO.UntisTool.Modul.LBV.Models.LBVLehrer Lehrer { get; set; }

    partial void OnLehrerChanged(ZALVOTRO.UntisTool.Modul.LBV.Models.LBVLehrer value) => UpdateAbrechnung();

    /// <summary>
    /// Uses the report's own text when it is non-empty and otherwise builds a default text from the
    /// user setting AnzahlMinuten, so a null Abrechnung still gives a value.
    /// </summary>
    public string TextNRW =>
        (Abrechnung?.TextNRW is { Length: > 0 } textNRW) ?
        textNRW :
        LBVService.TextNRW(serviceProvider.GetRequiredService<ISetting<UserSettings>>().Value.AnzahlMinuten);

    /// <summary>
    /// A new list changes which neighbours exist, so both navigation commands re-query their
    /// CanExecute state.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(PreviousLehrerCommand))]
    [NotifyCanExecuteChangedFor(nameof(NextLehrerCommand))]
    public partial IReadOnlyList<LBVLehrer> LehrerSortedByKurzname { get; private set; }

    [ObservableProperty]
    public partial IReadOnlyList<LBVLehrer> LehrerSortedByStandard { get; private set; }

    [ObservableProperty]
    public partial ICollection<LBVLehrer> LehrerSource { get; private set; }

    public ICollection<MonthYear> MonthSource { get; }

    /// <summary>
    /// The sorted lists are copies made now, so later changes to lehrerSource do not reach them.
    /// Both lists are assigned before Lehrer, so the navigation commands see the new list when
    /// Lehrer changes. Setting Lehrer and then Monat can run UpdateAbrechnung twice.
    /// </summary>
    public void InitializeData(ICollection<LBVLehrer> lehrerSource, LBVLehrer lehrer)
    {
        ArgumentNullException.ThrowIfNull(lehrerSource);
        ArgumentNullException.ThrowIfNull(lehrer);

        LehrerSource = lehrerSource;

        var byKurzname = new List<LBVLehrer>();
        byKurzname.AddRange(lehrerSource.OrderBy(l => l.Kurzname, StringComparer.CurrentCulture));
        LehrerSortedByKurzname = new ReadOnlyCollection<LBVLehrer>(byKurzname);

        var byStandard = new List<LBVLehrer>();
        byStandard.AddRange(lehrerSource.OrderBy(l => l.Nachname, StringComparer.CurrentCulture));
        LehrerSortedByStandard = new ReadOnlyCollection<LBVLehrer>(byStandard);

        Lehrer = lehrer;
        Monat = context.StartMonat;
    }

    /// <summary>
    /// Linear search using ==, which gives -1 when Lehrer is not in the list, for example before
    /// InitializeData has run.
    /// </summary>
    private int LehrerIndex
    {
        get
        {
            int index = 0;
            while (index < LehrerSortedByKurzname.Count)
            {
                if (LehrerSortedByKurzname[index] == Lehrer)
                    return index;
                else
                    index++;
            }
            return -1;
        }
    }

    private bool CanPreviousLehrer() => LehrerIndex > 0;

    [RelayCommand(CanExecute = nameof(CanPreviousLehrer))]
    private void PreviousLehrer() => Lehrer = LehrerSortedByKurzname[LehrerIndex - 1];

    /// <summary>
    /// With three teachers and Lehrer at index 2, the test 2 &lt; 2 fails, so Next is disabled
    /// while Previous stays enabled.
    /// </summary>
    private bool CanNextLehrer() => (LehrerIndex >= 0) && (LehrerIndex < (LehrerSortedByKurzname.Count - 1));

    [RelayCommand(CanExecute = nameof(CanNextLehrer))]
    private void NextLehrer() => Lehrer = LehrerSortedByKurzname[LehrerIndex + 1];

    [RelayCommand]
    private async Task Print()
    {
        var dialogService = serviceProvider.GetRequiredService<IFileDialogService>();
        var printService = serviceProvider.GetRequiredService<BerichtDruckService>();

        // The report covers exactly one month, which is both the start and the end of the range.
        var range = new Range<MonthYear>(Monat, Monat);
        var options = new PickFileOptions(
            SuggestedFileName: ZALVOTRO.UntisTool.Modul.LBV.Services.BerichtDruckService.GetFilename(Lehrer, range),
            Title: "Bericht speichern",
            Filter: "PDF-Datei (.pdf)|*.pdf|Alle Dateien (*.*)|*.*",
            DefaultExt: ".pdf",
            InitialDirectory: Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
        // Continues on the captured context and prints only when the dialog returns a path, so a
        // cancelled dialog does nothing.
        if (await dialogService.PickSaveFileAsync(options).ConfigureAwait(true) is { } path)
            printService.Print(path, Lehrer, range);
    }

    private bool MailCanExecute() => !string.IsNullOrWhiteSpace(Lehrer?.EMail);
    [RelayCommand(CanExecute = nameof(MailCanExecute))]
    private void Mail()
    {
        var messageBoxService = serviceProvider.GetRequiredService<IMessageBoxService>();
        var mailService = serviceProvider.GetRequiredService<BerichtMailService>();
        try
        {
            var range = new Range<MonthYear>(Monat, Monat);
            mailService.Mail(Lehrer, range);
        }
        catch (Exception ex)
        {
            messageBoxService.Warning(ex.Message);
        }        
    }

    private void UpdateAbrechnung()
    {
        // Does nothing until both a teacher and a real month are set, which covers the partly
        // initialised state.
        if (Lehrer is not null && Monat != MonthYear.Empty)
        {
            Abrechnung = Lehrer.GetAbrechnung(Monat)!;
            // An empty property name tells bindings that every property may have changed,
            // including TextNRW and the command states.
            OnPropertyChanged(string.Empty);   // update all
        }
    }

    private readonly IServiceProvider serviceProvider;
    private readonly LBVSessionContext context;
}
