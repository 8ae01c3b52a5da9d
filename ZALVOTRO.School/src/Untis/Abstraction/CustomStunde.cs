/*
 * Abstract lesson slot. Subclasses supply day, period, length, value, teacher, classes, subject
 * and lesson, and the base owns a room collection created empty for the same plan. ToString shows
 * day and period, then the subject and teacher names, with "?" for either one that is missing.
 */
using ZALVOTRO.School.Untis.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ZALVOTRO.School.Untis.Abstraction;

[DebuggerDisplay("{ToString(),nq}")]
public abstract class CustomStunde : CustomPlanElement
{
    public abstract int Dauer { get; }
    public abstract int Stunde { get; }
    public abstract double Wert { get; }
    public abstract DayOfWeek Wochentag { get; }
    public abstract Lehrer? Lehrer { get; }
    public abstract KlassenCollection? Klassen { get; }
    public abstract Fach? Fach { get; }
    public abstract Unterricht Unterricht { get; }
    protected CustomStunde(Stundenplan plan) : base(plan)
    {
        Räume = new RaumCollection(plan);
    }
    public override string ToString() => $"{new DayAndHour(Wochentag, Stunde)}: {Fach?.Name ?? "?"} [{Lehrer?.Name ?? "?"}]";
    public RaumCollection Räume { get; }
}
