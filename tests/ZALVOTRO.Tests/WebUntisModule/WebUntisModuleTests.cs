/*
 * Drives the module's view models inside the program's host, which is shared through
 * WebUntisFixture, against a PlatformServer that each test starts anew. The constructor points the
 * shared WebUntis URL at that server and clears the rules. Dispose stops the server and clears the
 * page's filters, so no state carries over into the next test. Restart imitates a program restart:
 * it saves the current store, loads a new one, and builds a new rule service, orchestrator, page
 * and rule editor on it. The _store field carries that store from one Restart to the next. The
 * tests cover loading, rule evaluation, exam conflicts, persistence of the rule editor, loading a
 * mapping file and a refused login.
 */
using System.Drawing;
using System.Text.Json.Nodes;
using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.Extensions.Storage;
using ZALVOTRO.School.Untis;
using ZALVOTRO.Stubs.WebUntisPlatform;
using ZALVOTRO.Tests.Host;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Effects;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;
using ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;
using ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels.Conditions;

namespace ZALVOTRO.Tests.WebUntisModule;

/// <summary>
/// Die Jobs des WebUntis-Moduls über seine ViewModels im Host des Programms gegen den
/// WebUntis-Stand-in (Schüler S1001–S1008) und den Beispielplan (Schuljahr 2024/25, Klassen 5a, 5b,
/// EF, Q1). Jeder Test beginnt ohne Regeln, mit eigenem Stand-in-Server.
/// </summary>
public sealed class WebUntisModuleTests : IClassFixture<WebUntisFixture>, IDisposable
{
    /// <summary>
    /// Shared by every test in the class, so settings, rules, plan and page changed here stay
    /// changed unless the test restores them.
    /// </summary>
    private readonly WebUntisFixture _host;
    /// <summary>
    /// A fresh server per test; disposing it in Dispose frees the port.
    /// </summary>
    private readonly PlatformServer _server = new();

    public WebUntisModuleTests(WebUntisFixture host)
    {
        _host = host;
        // Every service that reads the shared settings now connects to this test's server.
        host.Settings.URL = _server.Start(WebUntisFixture.SampleData, 0);
        // The host's rule service is shared, so each test starts with an empty rule list.
        host.Rules.SetRulesAsync([]);
    }

    public void Dispose()
    {
        _server.Dispose();
        // Resets the shared page's group selection and filters so they do not affect the next
        // test.
        _host.Page.ClearFiltersCommand.Execute(null);
    }

    /// <summary>
    /// Null until the first Restart; from then on each Restart saves this store instead of the
    /// host's.
    /// </summary>
    private StorageService? _store;

    /// <summary>
    /// Neustart: der Benutzerdatenspeicher wird beim Beenden gespeichert (App.OnExit) und beim Start
    /// neu geladen, mit dem Resolver der Regeln (App.OnLaunched); Regeldienst, Regeleditor und
    /// Schülerseite lesen ihn neu ein.
    /// </summary>
    private (RuleService Rules, WebUntisRuleEngineViewModel Editor, WebUntisStudentViewModel Page) Restart()
    {
        (_store ?? _host.Storage).Save();
        // A new store instance from the host's services, separate from the one the host
        // registered.
        _store = ActivatorUtilities.CreateInstance<StorageService>(_host.Services);
        // The resolver is set before Load, so stored conditions and effects come back as their
        // concrete types; RuleEditor_AddSaveReloadEditDelete checks those types after a restart.
        _store.DefaultJsonTypeInfoResolver = RuleService.GetTypeInfoResolver();
        _store.Load();
        // The rule service is handed the new store explicitly, so it reads rules from the reloaded
        // data and not from the host's store.
        var rules = ActivatorUtilities.CreateInstance<RuleService>(_host.Services, _store);
        // The orchestrator and its evaluation context factory share the new store and the new rule
        // service, so evaluation uses the reloaded rules.
        var orchestrator = ActivatorUtilities.CreateInstance<AbsenceEvaluationOrchestrator>(_host.Services, _store,
            ActivatorUtilities.CreateInstance<SchoolEvaluationContextFactory>(_host.Services, rules));
        // The page gets the same orchestrator and rule service and is therefore independent of the
        // host's page.
        var page = ActivatorUtilities.CreateInstance<WebUntisStudentViewModel>(_host.Services, orchestrator, rules);
        // Die Bindung der Seite aktiviert das ViewModel.
        page.PropertyChanged += (_, _) => { };
        // The editor works on the same rule service that the returned page evaluates with.
        return (rules, ActivatorUtilities.CreateInstance<WebUntisRuleEngineViewModel>(_host.Services, rules), page);
    }

    /// <summary>Verspätungen ab 10 Minuten werden markiert.</summary>
    private static ConfigurableRule WarningRule() => new("Verspätung", LogicalOperator.AND,
        [new MinMinutesCondition(10), new AbsenceTypeCondition(AbsenceType.Delay)], [new MarkAsWarningEffect()], Color.Orange);

    /// <summary>Fehlzeiten in der Fachgruppe SP sind entschuldigt.</summary>
    private static ConfigurableRule ExcuseRule() => new("Sport", LogicalOperator.AND,
        [new SubjectGroupCondition { SubjectGroups = [new SubjectGroup { Name = "SP" }] }], [new ExcuseAbsenceEffect()], Color.LightGreen);

    /// <summary>
    /// Single throws if no student or more than one student on the page has that last name.
    /// </summary>
    private static StudentEvaluationViewModel Student(WebUntisStudentViewModel page, string lastName)
        => page.AllStudents.Single(s => s.Student.LastName == lastName);

    [Fact]
    public async Task LoadStudents_ListsEveryStudentWithAbsencesRulesSubjectsAndDays()
    {
        // With both rules active, a delay of at least 10 minutes gets a warning and any SP absence
        // is excused.
        _host.Rules.SetRulesAsync([WarningRule(), ExcuseRule()]);
        var page = _host.Page;

        // Loads students and absences from the server and evaluates them against the plan and the
        // rules.
        await page.LoadStudentsCommand.ExecuteAsync(null);

        // Jeder Schüler, auch ohne Klassenzuordnung (Neumann) und in Klassen, die der Plan nicht kennt (10b).
        Assert.Equal(["Becker", "Fischer", "Müller", "Neumann", "Schmidt", "Wagner", "Weber", "Yilmaz"],
            page.FilteredStudents.Select(s => s.Student.LastName));
        var anna = Student(page, "Müller");
        // Fehlzeiten im Schuljahr 2024/25 (die vom Juli 2024 und August 2025 nicht).
        Assert.Equal(9, anna.Absences.Count);
        // The student's one delay meets both conditions of the warning rule.
        var delay = Assert.Single(anna.Absences, a => a.Type == "Verspätung");
        Assert.True(delay.HasWarning);
        Assert.Equal(["Verspätung"], delay.rules.Select(r => r.Name));
        // One warning in total, because the delay is the only absence the warning rule matches.
        Assert.Equal(1, anna.TotalWarnings);
        var sport = Assert.Single(anna.Absences, a => a.Subject == "SP");
        Assert.Equal(("Entschuldigt", "Sport"), (sport.Status, sport.rules.Single().Name));
        // One chip per rule, in rule order, each counting the absences that rule matched and
        // carrying the rule's colour.
        Assert.Equal([("Verspätung", 1, Color.Orange), ("Sport", 1, Color.LightGreen)], anna.RuleChips.Select(c => (c.Name, c.Count, c.Background)));
        // Die 5-Minuten-Verspätung von Clara bleibt ohne Warnung.
        Assert.Equal(0, Student(page, "Weber").TotalWarnings);

        // Fächer der Klasse 5a: gehaltene Stunden aus GPP002, Fehlstunden aus den Fehlzeiten.
        Assert.Equal([("D", 2, 2, 100d), ("M", 1, 2, 200d), ("SP", 0, 1, 0d)],
            anna.SubjectSummaries.OrderBy(s => s.SubjectName).Select(s => (s.SubjectName, s.TotalLessonsTeached!.Value, s.TotalAbsenceLessons!.Value, s.PercentageAbsenceLessons!.Value)));

        // Tagesübersicht: die gehaltenen Stunden der Klasse, die Fehlzeit in der Stunde, in der sie beginnt.
        var lina = Student(page, "Wagner");
        // Only the two days with an absence get an overview.
        Assert.Equal([new DateOnly(2024, 11, 4), new DateOnly(2024, 11, 5)], lina.DayOverviews.Select(d => d.Datum));
        // Slots are the periods of that day in order.
        var monday = lina.DayOverviews[0].Slots;
        Assert.Equal((AttendanceStatus.Absent, "D"), (monday[0].Status!.Value, monday[0].Subject));
        Assert.Equal((AttendanceStatus.Present, "D"), (monday[1].Status!.Value, monday[1].Subject));
        // The third period of that day has no held lesson, so its slot is empty.
        Assert.True(monday[2].IsEmpty);
    }

    [Fact]
    public async Task RefreshEvaluation_AfterRuleChange_EvaluatesAgainWithoutTheServer()
    {
        var rules = _host.Rules;
        var excuse = ExcuseRule();
        rules.SetRulesAsync([excuse]);
        var page = _host.Page;
        await page.LoadStudentsCommand.ExecuteAsync(null);
        // Once the server is stopped, any further request would fail, so the refresh has to work
        // on the data already loaded.
        _server.Stop();

        // Deactivates the same rule instance that was loaded; setting the list again also adds the
        // warning rule.
        excuse.isAktiv = false;
        rules.SetRulesAsync([excuse, WarningRule()]);
        await page.RefreshEvaluationCommand.ExecuteAsync(null);

        var anna = Student(page, "Müller");
        // With the excuse rule inactive, the SP absence falls back to unexcused.
        Assert.Equal("Unentschuldigt", anna.Absences.Single(a => a.Subject == "SP").Status);
        Assert.True(anna.Absences.Single(a => a.Type == "Verspätung").HasWarning);
        // Refreshing keeps all eight students without reloading them.
        Assert.Equal(8, page.AllStudents.Count);
    }

    [Fact]
    public async Task LoadStudents_Again_GroupFilterShowsTheNewlyLoadedStudents()
    {
        var page = _host.Page;
        await page.LoadStudentsCommand.ExecuteAsync(null);
        // The second load replaces the students, and the group filter must work on the new set,
        // not on the first one.
        await page.LoadStudentsCommand.ExecuteAsync(null);

        page.SelectedGroup = page.StudentGroups.Single(g => g.Name == "Klasse 5a");

        // FullName is "last name, first name"; only the three students of 5a remain.
        Assert.Equal(["Müller, Anna", "Schmidt, Ben", "Wagner, Lina"], page.FilteredStudents.Select(s => s.FullName));
    }

    [Fact]
    public async Task LoadStudents_AbsenceInAnExamOfTheClass_IsAConflict()
    {
        var page = _host.Page;

        await page.LoadStudentsCommand.ExecuteAsync(null);

        // Klausur der Q1 am 20.11.2024, 3.–4. Stunde; Jonas (Q1) fehlt in der 3. Stunde.
        var conflict = Assert.Single(Student(page, "Fischer").ExamConflicts);
        // The absence falls in the 3rd period, inside the Q1 exam's periods 3–4, so it conflicts
        // with that exam's date, teacher and subject.
        Assert.Equal((new DateOnly(2024, 11, 20), "MÜL", "D", "Unentschuldigt"), (conflict.Date, conflict.Teacher, conflict.Subjects, conflict.Status));
        // A student outside Q1 with no absence during the exam has no conflict.
        Assert.Empty(Student(page, "Müller").ExamConflicts);
    }

    [Fact]
    public async Task LoadStudents_AbsenceInAnExamThatListsTheStudentAlone_IsAConflict()
    {
        // Jonas is in EF here, so only the exam's own student list names him.
        var data = JsonNode.Parse(File.ReadAllText(WebUntisFixture.SampleData))!;
        // Rewrites the first class assignment of that student to EF, so the class no longer links
        // the student to the exam.
        data["students"]!.AsArray().Single(s => (string?)s!["lastName"] == "Fischer")!["classAssignments"]![0]!["className"] = "EF";
        // A unique temp file name per run, deleted in the finally block.
        var file = Path.Combine(Path.GetTempPath(), $"zalvotro-webuntis-{Guid.NewGuid():N}.json");
        File.WriteAllText(file, data.ToJsonString());
        // A second server on its own port; the shared URL now points at it, while the class's
        // server keeps running unused.
        using var server = new PlatformServer();
        _host.Settings.URL = server.Start(file, 0);
        var plan = _host.Services.GetRequiredService<Stundenplan>();
        // Single throws unless the plan holds exactly one exam.
        var klausur = plan.Klausuren.Single();
        // A plan student with the server student's key, added to the exam's own student list.
        var jonas = new ZALVOTRO.School.Untis.Student(plan, "FischerJonas");
        klausur.Studenten.Add(jonas);
        try
        {
            await _host.Page.LoadStudentsCommand.ExecuteAsync(null);

            Assert.Equal(new DateOnly(2024, 11, 20), Assert.Single(Student(_host.Page, "Fischer").ExamConflicts).Date);
        }
        finally
        {
            // The plan belongs to the shared host, so the added student must leave the exam even
            // when the test fails.
            klausur.Studenten.Remove(jonas);
            File.Delete(file);
        }
    }

    [Fact]
    public async Task LoadStudents_ExamListsAStudentWebUntisDoesNotKnow_EveryStudentIsStillEvaluated()
    {
        var plan = _host.Services.GetRequiredService<Stundenplan>();
        var klausur = plan.Klausuren.Single();
        // A plan student whose key does not appear in the server's data.
        var lena = plan.Studenten.Single(s => s.Key == "MeyerLen");
        klausur.Studenten.Add(lena);
        try
        {
            await _host.Page.LoadStudentsCommand.ExecuteAsync(null);

            // All eight server students are still evaluated despite the unknown student on the
            // exam list.
            Assert.Equal(8, _host.Page.AllStudents.Count);
        }
        finally
        {
            klausur.Studenten.Remove(lena);
        }
    }

    [Fact]
    public void RuleEditor_AddSaveReloadEditDelete()
    {
        // Der Regeleditor nach dem Programmstart, der Speicher ohne Regeln.
        var editor = Restart().Editor;

        // Adds one empty rule, which becomes the editor's only entry.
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
        // SaveRuleCommand applies the edited rule, and SaveAllRulesAsyncCommand writes all rules
        // into the store; Restart then saves that store.
        editor.SaveRuleCommand.Execute(rule);
        editor.SaveAllRulesAsyncCommand.Execute(null);

        // Neustart: die Regel kommt mit ihren Bedingungs- und Wirkungstypen aus dem Speicher.
        editor = Restart().Editor;
        rule = Assert.Single(editor.Rules);
        // Name, active flag and colour survive the restart; active and gray are what a new rule
        // had, since the test set neither.
        Assert.Equal(("Lange Fehlzeit", true, Color.Gray.ToArgb()), (rule.Name, rule.IsAktiv, rule.BackgroundColor.ToArgb()));
        var minutes = Assert.IsType<MinMinutesConditionViewModel>(rule.Conditions[0]);
        // 10 is the threshold of a newly added minimum-length condition, because the test never
        // changed it.
        Assert.Equal(10, minutes.Threshold);
        Assert.Equal(["D"], ((SubjectConditionViewModel)rule.Conditions[1]).SubjectItems.Where(i => i.IsSelected).Select(i => i.Name));
        // The effect comes back as MarkAsWarningEffect, which needs the resolver set in Restart.
        Assert.IsType<MarkAsWarningEffect>(Assert.Single(rule.Effects).Model);

        // Edit, change the threshold and save again; the next restart must show 20.
        editor.EditRuleCommand.Execute(rule);
        minutes.Threshold = 20;
        editor.SaveRuleCommand.Execute(rule);
        editor.SaveAllRulesAsyncCommand.Execute(null);

        editor = Restart().Editor;
        rule = Assert.Single(editor.Rules);
        // The changed threshold and the selected subject D both survive the second save.
        Assert.Equal(20, ((MinMinutesConditionViewModel)rule.Conditions[0]).Threshold);
        Assert.Equal("D", Assert.IsType<SubjectCondition>(rule.Conditions[1].Model).Subjects.Single().Name);

        // After deletion and saving, the store reloaded by the next Restart holds no rules.
        editor.DeleteRuleCommand.Execute(rule);
        editor.SaveAllRulesAsyncCommand.Execute(null);

        Assert.Empty(Restart().Rules.Rules);
    }

    [Fact]
    public async Task StoredRules_AfterRestart_StillMatchTheirStudentsAndSubjectGroups()
    {
        // The store is fresh at this point, so the page loads students before a rule can refer to
        // one of them.
        var first = Restart();
        await first.Page.LoadStudentsCommand.ExecuteAsync(null);
        // The Student object from this load goes into a StudentCondition and is saved with it.
        var anna = Student(first.Page, "Müller").Student;
        first.Rules.SetRulesAsync(
        [
            new("Anna", LogicalOperator.AND, [new StudentCondition { Students = [anna] }], [new MarkAsWarningEffect()], Color.Gold),
            ExcuseRule()
        ]);

        // After the restart the stored condition must still match the newly loaded student, and
        // the subject-group rule its SP absence.
        var page = Restart().Page;
        await page.LoadStudentsCommand.ExecuteAsync(null);

        // Every absence of that student gets a warning, because the condition has no other
        // criterion.
        Assert.All(Student(page, "Müller").Absences, a => Assert.True(a.HasWarning));
        // A different student is not matched by the student condition.
        Assert.Equal(0, Student(page, "Schmidt").TotalWarnings);
        Assert.Equal("Entschuldigt", Student(page, "Becker").Absences.Single(a => a.Subject == "SP").Status);
    }

    /// <summary>
    /// Der Fehlerweg im Programm selbst: der Fehler des Ladebefehls erreicht wie unter WPF
    /// <c>App.OnUnhandledException</c>, das ihn dem Benutzer zeigt.
    /// </summary>
    [Fact]
    public void MappingFileLoaded_RulesComeFromTheFile_AndLaterEditsAreSaved()
    {
        // Restart assigns _store, which the next lines rely on.
        var (rules, _, _) = Restart();
        rules.SetRulesAsync([WarningRule()]);
        var file = Path.Combine(Path.GetTempPath(), $"zalvotro-regeln-{Guid.NewGuid():N}.json");
        // Saves the store with the warning rule into a separate file, then clears the rules in
        // memory.
        _store!.Save(file);
        rules.SetRulesAsync([]);

        // Der Import einer Zuordnungsdatei lädt den Benutzerdatenspeicher aus ihr.
        _store.Load(file);
        // Loading that file into the store brings the warning rule back into the rule service.
        Assert.Equal("Verspätung", Assert.Single(rules.Rules).Name);

        rules.SetRulesAsync([ExcuseRule()]);
        // A later edit is saved by the next Restart into the default location and survives it.
        Assert.Equal("Sport", Assert.Single(Restart().Rules.Rules).Name);
        File.Delete(file);
    }

    [Fact]
    public async Task LoadStudents_ServerRefusesTheToken_UserSeesTheErrorAndNothingIsLoaded()
    {
        // Every request, the token request too, is refused with 401.
        using var refusing = new LocalHttpServer(context =>
        {
            // Answers every request with 401, the token request included.
            context.Response.StatusCode = 401;
            // An OAuth-style error body as the response content.
            return context.Response.OutputStream.WriteAsync("""{"error":"invalid_client"}"""u8.ToArray()).AsTask();
        });
        // Only the shared URL changes; the credentials stay as the fixture set them.
        _host.Settings.URL = refusing.Url;
        var page = _host.Page;
        // The load command is enabled, so the failure comes from the server, not from a disabled
        // command.
        Assert.True(_host.Services.GetRequiredService<WebUntisViewModel>().LoadStudentsCommand.CanExecute(null));
        // Counts existing warnings so the assertion below reads the one this test adds.
        int before = TestHost.MessageBox.Warnings.Count;

        // ThrowsAnyAsync accepts any exception type, including derived ones.
        var ex = await Assert.ThrowsAnyAsync<Exception>(() => page.LoadStudentsCommand.ExecuteAsync(null));
        // Passes the exception to the app's own handler, which shows it as a warning.
        TestHost.App.OnUnhandledException(ex);

        // The warning begins with the authentication failure and its HTTP status.
        Assert.StartsWith("Auth Failed (Unauthorized)", TestHost.MessageBox.Warnings[before], StringComparison.Ordinal);
        // A failed login leaves the page without students.
        Assert.Empty(page.AllStudents);
    }
}
