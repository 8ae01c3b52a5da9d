using System.Drawing;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Effects;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;
using ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;
using ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels.Conditions;

namespace ZALVOTRO.Tests.WebUntisModule;

/// <summary>
/// Die Jobs des WebUntis-Moduls über seine ViewModels gegen den WebUntis-Stand-in (Schüler S1001–S1008)
/// und den Beispielplan (Schuljahr 2024/25, Klassen 5a, 5b, EF, Q1).
/// </summary>
public sealed class WebUntisModuleTests : IDisposable
{
    private readonly List<IDisposable> _hosts = [];
    private readonly List<string> _files = [];

    public void Dispose()
    {
        _hosts.ForEach(h => h.Dispose());
        _files.ForEach(File.Delete);
    }

    private WebUntisHost Host(string? url = null, string? storageFile = null)
    {
        var host = new WebUntisHost(url, storageFile);
        _hosts.Add(host);
        _files.Add(host.StorageFile);
        return host;
    }

    /// <summary>Verspätungen ab 10 Minuten werden markiert.</summary>
    private static ConfigurableRule WarningRule() => new("Verspätung", LogicalOperator.AND,
        [new MinMinutesCondition(10), new AbsenceTypeCondition(AbsenceType.Delay)], [new MarkAsWarningEffect()], Color.Orange);

    /// <summary>Fehlzeiten in der Fachgruppe SP sind entschuldigt.</summary>
    private static ConfigurableRule ExcuseRule() => new("Sport", LogicalOperator.AND,
        [new SubjectGroupCondition { SubjectGroups = [new SubjectGroup { Name = "SP" }] }], [new ExcuseAbsenceEffect()], Color.LightGreen);

    private static StudentEvaluationViewModel Student(WebUntisStudentViewModel page, string lastName)
        => page.AllStudents.Single(s => s.Student.LastName == lastName);

    [Fact]
    public async Task LoadStudents_ListsEveryStudentWithAbsencesRulesSubjectsAndDays()
    {
        var host = Host();
        host.Get<RuleService>().SetRulesAsync([WarningRule(), ExcuseRule()]);
        var page = host.StudentPage();

        await page.LoadStudentsCommand.ExecuteAsync(null);

        // Jeder Schüler, auch ohne Klassenzuordnung (Neumann) und in Klassen, die der Plan nicht kennt (10b).
        Assert.Equal(["Becker", "Fischer", "Müller", "Neumann", "Schmidt", "Wagner", "Weber", "Yilmaz"],
            page.FilteredStudents.Select(s => s.Student.LastName));
        var anna = Student(page, "Müller");
        // Fehlzeiten im Schuljahr 2024/25 (die vom Juli 2024 und August 2025 nicht).
        Assert.Equal(9, anna.Absences.Count);
        var delay = Assert.Single(anna.Absences, a => a.Type == "Verspätung");
        Assert.True(delay.HasWarning);
        Assert.Equal(["Verspätung"], delay.rules.Select(r => r.Name));
        Assert.Equal(1, anna.TotalWarnings);
        var sport = Assert.Single(anna.Absences, a => a.Subject == "SP");
        Assert.Equal(("Entschuldigt", "Sport"), (sport.Status, sport.rules.Single().Name));
        Assert.Equal([("Verspätung", 1, Color.Orange), ("Sport", 1, Color.LightGreen)], anna.RuleChips.Select(c => (c.Name, c.Count, c.Background)));
        // Die 5-Minuten-Verspätung von Clara bleibt ohne Warnung.
        Assert.Equal(0, Student(page, "Weber").TotalWarnings);

        // Fächer der Klasse 5a: gehaltene Stunden aus GPP002, Fehlstunden aus den Fehlzeiten.
        Assert.Equal([("D", 2, 2, 100d), ("M", 1, 2, 200d), ("SP", 0, 1, 0d)],
            anna.SubjectSummaries.OrderBy(s => s.SubjectName).Select(s => (s.SubjectName, s.TotalLessonsTeached!.Value, s.TotalAbsenceLessons!.Value, s.PercentageAbsenceLessons!.Value)));

        // Tagesübersicht: die gehaltenen Stunden der Klasse, die Fehlzeit in der Stunde, in der sie beginnt.
        var lina = Student(page, "Wagner");
        Assert.Equal([new DateOnly(2024, 11, 4), new DateOnly(2024, 11, 5)], lina.DayOverviews.Select(d => d.Datum));
        var monday = lina.DayOverviews[0].Slots;
        Assert.Equal((AttendanceStatus.Absent, "D"), (monday[0].Status!.Value, monday[0].Subject));
        Assert.Equal((AttendanceStatus.Present, "D"), (monday[1].Status!.Value, monday[1].Subject));
        Assert.True(monday[2].IsEmpty);
    }

    [Fact]
    public async Task RefreshEvaluation_AfterRuleChange_EvaluatesAgainWithoutTheServer()
    {
        var host = Host();
        var rules = host.Get<RuleService>();
        var excuse = ExcuseRule();
        rules.SetRulesAsync([excuse]);
        var page = host.StudentPage();
        await page.LoadStudentsCommand.ExecuteAsync(null);
        host.Server.Stop();

        excuse.isAktiv = false;
        rules.SetRulesAsync([excuse, WarningRule()]);
        await page.RefreshEvaluationCommand.ExecuteAsync(null);

        var anna = Student(page, "Müller");
        Assert.Equal("Unentschuldigt", anna.Absences.Single(a => a.Subject == "SP").Status);
        Assert.True(anna.Absences.Single(a => a.Type == "Verspätung").HasWarning);
        Assert.Equal(8, page.AllStudents.Count);
    }

    [Fact]
    public async Task LoadStudents_Again_GroupFilterShowsTheNewlyLoadedStudents()
    {
        var page = Host().StudentPage();
        await page.LoadStudentsCommand.ExecuteAsync(null);
        await page.LoadStudentsCommand.ExecuteAsync(null);

        page.SelectedGroup = page.StudentGroups.Single(g => g.Name == "Klasse 5a");

        Assert.Equal(["Müller, Anna", "Schmidt, Ben", "Wagner, Lina"], page.FilteredStudents.Select(s => s.FullName));
    }

    [Fact]
    public async Task LoadStudents_AbsenceInAnExamOfTheClass_IsAConflict()
    {
        var page = Host().StudentPage();

        await page.LoadStudentsCommand.ExecuteAsync(null);

        // Klausur der Q1 am 20.11.2024, 3.–4. Stunde; Jonas (Q1) fehlt in der 3. Stunde.
        var conflict = Assert.Single(Student(page, "Fischer").ExamConflicts);
        Assert.Equal((new DateOnly(2024, 11, 20), "MÜL", "D", "Unentschuldigt"), (conflict.Date, conflict.Teacher, conflict.Subjects, conflict.Status));
        Assert.Empty(Student(page, "Müller").ExamConflicts);
    }

    [Fact]
    public void RuleEditor_AddSaveReloadEditDelete()
    {
        var host = Host();
        var editor = host.Get<WebUntisRuleEngineViewModel>();

        editor.AddRuleCommand.Execute(null);
        var rule = editor.Rules.Single();
        rule.Name = "Lange Fehlzeit";
        rule.SelectedCondition = rule.AvailableConditions.Single(c => c.Name == "Fehlzeit: Mindestlänge");
        rule.AddConditionCommand.Execute(null);
        rule.SelectedCondition = rule.AvailableConditions.Single(c => c.Name == "Fächer");
        rule.AddConditionCommand.Execute(null);
        ((SubjectConditionViewModel)rule.Conditions[1]).SubjectItems.Single(i => i.Name == "D").IsSelected = true;
        rule.SelectedEffect = rule.AvailableEffects.Single(e => e.Name == "Verwarnung");
        rule.AddEffectCommand.Execute(null);
        editor.SaveRuleCommand.Execute(rule);
        editor.SaveAllRulesAsyncCommand.Execute(null);

        // Neustart: die Regel kommt mit ihren Bedingungs- und Wirkungstypen aus dem Speicher.
        editor = Host(storageFile: host.StorageFile).Get<WebUntisRuleEngineViewModel>();
        rule = Assert.Single(editor.Rules);
        Assert.Equal(("Lange Fehlzeit", true, Color.Gray.ToArgb()), (rule.Name, rule.IsAktiv, rule.BackgroundColor.ToArgb()));
        var minutes = Assert.IsType<MinMinutesConditionViewModel>(rule.Conditions[0]);
        Assert.Equal(10, minutes.Threshold);
        Assert.Equal(["D"], ((SubjectConditionViewModel)rule.Conditions[1]).SubjectItems.Where(i => i.IsSelected).Select(i => i.Name));
        Assert.IsType<MarkAsWarningEffect>(Assert.Single(rule.Effects).Model);

        editor.EditRuleCommand.Execute(rule);
        minutes.Threshold = 20;
        editor.SaveRuleCommand.Execute(rule);
        editor.SaveAllRulesAsyncCommand.Execute(null);

        editor = Host(storageFile: host.StorageFile).Get<WebUntisRuleEngineViewModel>();
        rule = Assert.Single(editor.Rules);
        Assert.Equal(20, ((MinMinutesConditionViewModel)rule.Conditions[0]).Threshold);
        Assert.Equal("D", Assert.IsType<SubjectCondition>(rule.Conditions[1].Model).Subjects.Single().Name);

        editor.DeleteRuleCommand.Execute(rule);
        editor.SaveAllRulesAsyncCommand.Execute(null);

        Assert.Empty(Host(storageFile: host.StorageFile).Get<RuleService>().Rules);
    }

    [Fact]
    public async Task StoredRules_AfterRestart_StillMatchTheirStudentsAndSubjectGroups()
    {
        var first = Host();
        var page = first.StudentPage();
        await page.LoadStudentsCommand.ExecuteAsync(null);
        var anna = Student(page, "Müller").Student;
        first.Get<RuleService>().SetRulesAsync(
        [
            new("Anna", LogicalOperator.AND, [new StudentCondition { Students = [anna] }], [new MarkAsWarningEffect()], Color.Gold),
            ExcuseRule()
        ]);

        page = Host(storageFile: first.StorageFile).StudentPage();
        await page.LoadStudentsCommand.ExecuteAsync(null);

        Assert.All(Student(page, "Müller").Absences, a => Assert.True(a.HasWarning));
        Assert.Equal(0, Student(page, "Schmidt").TotalWarnings);
        Assert.Equal("Entschuldigt", Student(page, "Becker").Absences.Single(a => a.Subject == "SP").Status);
    }
}
