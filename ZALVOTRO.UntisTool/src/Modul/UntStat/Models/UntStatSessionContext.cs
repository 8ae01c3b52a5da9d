/*
 * Holds the date range the statistics cover, tied to the timetable's school year. StartDate,
 * EndDate, Kalenderwoche and Weekly are all views onto the single Zeitraum property, whose change
 * notification is also raised for the first three. On activation and on each
 * PlanStatusChangedMessage, UpdateZeitraum runs before UpdateKalenderWochen. When the plan is
 * active, the week selection in the second call therefore overwrites the period-based range set by
 * the first. When it is not active, the range stays default and the week list stays empty.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using ZALVOTRO.Core;
using ZALVOTRO.Extensions.Logging;
using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Messages;

namespace ZALVOTRO.UntisTool.Modul.UntStat.Models;

public partial class UntStatSessionContext
    : ObservableActiveRecipient, IRecipient<PlanStatusChangedMessage>
{
    public UntStatSessionContext(Stundenplan stundenplan, ILogger<UntStatSessionContext> logger)
    {
        _stundenplan = stundenplan;
        this._logger = logger;
        _weekly = true;
        // Observable, so bound lists see the Clear and Add calls made in UpdateKalenderWochen.
        KalenderWochen = new ObservableCollection<DateOnly>();
    }

    private Stundenplan _stundenplan;
    private readonly ILogger<UntStatSessionContext> _logger;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(StartDate))]
    [NotifyPropertyChangedFor(nameof(EndDate))]
    [NotifyPropertyChangedFor(nameof(Kalenderwoche))]
    private Range<DateOnly> zeitraum;

    private bool _weekly;

    public Range<DateOnly> Schuljahr => _stundenplan.Schuljahr;

    /// <summary>
    /// Gibt an, ob der Zeitbereich eine volle Kalenderwoche ist.
    /// </summary>
    public bool Weekly
    {
        get => _weekly;
        set
        {
            // SetProperty returns false when the value is unchanged, which skips any range
            // adjustment.
            if (!SetProperty(ref _weekly, value, nameof(Weekly)))
                return;

            if (!value)
                // Gib dem Benutzer die Zeit, zweites Datum einzustellen.
                return;

            // A full week spans Start plus six days, e.g. from the 2nd to the 8th.
            if (Zeitraum.End == Zeitraum.Start.AddDays(6))
                // Zeitraum ist bereits 1 Woche lang.
                return;

            Zeitraum = new(Zeitraum.Start, Zeitraum.Start.AddDays(6));
        }
    }

    public DateOnly StartDate
    {
        get => Zeitraum.Start;
        set
        {
            DateOnly start = Schuljahr.Force(value);

            // A start later than the current end collapses the range to that single day, so Start
            // never exceeds End.
            if (start.CompareTo(Zeitraum.End) > 0)
                Zeitraum = new(start, start);
            else
                Zeitraum = new(start, Zeitraum.End);
        }
    }

    public DateOnly EndDate
    {
        get => Zeitraum.End;
        set
        {
            DateOnly end = Schuljahr.Force(value);

            // Mirrors StartDate: an end before the current start collapses the range to that day.
            if (end.CompareTo(Zeitraum.Start) < 0)
                Zeitraum = new(end, end);
            else
                Zeitraum = new(Zeitraum.Start, end);
        }
    }

    /// <summary>
    /// Gibt die Kalenderwoche an, in der der aktuelle Zeitbereich liegt.
    /// </summary>
    public DateOnly Kalenderwoche
    {
        // The getter reports the LastMonday of Start, but the setter uses the value exactly as
        // given, so a date that is not a week start produces a range that does not begin on that
        // Monday.
        get => Zeitraum.Start.LastMonday;

        set => Zeitraum = new(value, value.AddDays(6));
    }

    public ICollection<DateOnly> KalenderWochen { get; }

    private void UpdateZeitraum()
    {
        // The range is only taken from the period when the plan is active and has a period;
        // otherwise it resets to default.
        if (_stundenplan.IsActive && _stundenplan.Periode is not null)
        {
            var s = _stundenplan
                .Periode
                .Date
                .Start
            ;
            Zeitraum = new(s, s.AddDays(6));
        }
        else
        {
            Zeitraum = default;
        }
    }

    private void UpdateKalenderWochen()
    {
        KalenderWochen.Clear();

        if (!_stundenplan.IsActive)
            return;

        // Fülle Kalenderwochen auf
        var date = _stundenplan.Schuljahr.Start.LastMonday;
        // Steps in 7-day jumps from the LastMonday of the school year's start, adding each date
        // that still lies before the year's end.
        while (date < _stundenplan.Schuljahr.End)
        {
            KalenderWochen.Add(date);
            date = date.AddDays(7);
        }

        // Wähle letzte abgeschlossene Kalenderwoche aus
        var aktuell = KalenderWochen
            .FirstOrDefault(date => date.WeekOfYear == DateOnly.Today.WeekOfYear - 1);

        // If no listed week matches the previous week number, the first listed week is used; an
        // empty list leaves default, giving a range from default to six days later.
        if (aktuell == default)
            aktuell = KalenderWochen.FirstOrDefault();

        Kalenderwoche = aktuell;
    }

    protected override void OnActivated()
    {
        _logger.LogMethod();

        base.OnActivated();
        UpdateZeitraum();
        UpdateKalenderWochen();
    }

    public void Receive(PlanStatusChangedMessage message)
    {
        _logger.LogMethod(message);

        // The null check runs after logging, so a null message is still logged before the
        // exception.
        ArgumentNullException.ThrowIfNull(message);
        UpdateZeitraum();
        UpdateKalenderWochen();
    }
}
