using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using Student = ZALVOTRO.UntisTool.Modul.WebUntis.Models.Student;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;

/// <summary>
/// Service zum Erstellen und Verwalten von Schülergruppen.
/// </summary>
public class StudentGroupService
{
    private readonly Stundenplan _plan;

    private IEnumerable<StudentGroup>? _groups;

    /// <summary>
    /// Initialisiert eine neue Instanz des <see cref="StudentGroupService"/>-Klasse.
    /// </summary>
    /// <param name="plan">Der zugrundeliegende Stundenplan (Untis).</param>
    public StudentGroupService(Stundenplan plan)
    {
        _plan = plan;
    }

    /// <summary>
    /// Lädt alle verfügbaren Schülergruppen basierend auf Schülern, Klassen und benutzerdefinierten Metadaten.
    /// Die Ergebnisse werden für <see cref="GetLoadedGroups"/> gespeichert.
    /// </summary>
    /// <param name="students">Sammlung aller Schüler.</param>
    /// <returns>Eine Aufzählung von <see cref="StudentGroup"/>-Objekten.</returns>
    public async Task<IEnumerable<StudentGroup>> GetAllGroupsAsync(IEnumerable<Student> students)
    {
        // The groups are built anew for every load, so they hold the student objects just
        // loaded.
        // The "Alle Schüler" group is always the first element of the result, followed by class
        // groups and then year-level groups.
        var groups = new List<StudentGroup>
        {
            BuildAllStudentsGroup(students)
        };

        groups.AddRange(BuildClassGroups(students));
        groups.AddRange(BuildClassLevelGroups(students));

        var customGroups = await LoadCustomGroupsAsync();
        if (customGroups != null)
            groups.AddRange(customGroups);

        // This runs after the list is assembled and takes no arguments, so it cannot add anything
        // to the result.
        BuildWebUntisStudentGroups();

        // The groups are kept only after every step has finished; if one throws, the groups of
        // the previous load stay.
        _groups = groups;
        return _groups;
    }

    private void BuildWebUntisStudentGroups()
    {
    }

    /// <summary>
    /// Erstellt Gruppen mit allen Schülern der jeweiligen Klasse.
    /// </summary>
    private IEnumerable<StudentGroup> BuildClassGroups(IEnumerable<Student> students)
    {
        // Runs lazily via yield: a fresh Guid is drawn per enumeration, and AddRange enumerates it
        // exactly once here.
        foreach (var klasse in _plan.Klassen)
        {
            var group = new StudentGroup(Guid.NewGuid(), $"Klasse {klasse.Name}", GroupType.Class);
            group.Alias = klasse.Alias;

            // Matches assignments against klasse.Name, as the year-level groups do.
            foreach (var student in students.Where(s => s.ClassAssignments.Any(ca => ca.ClassName == klasse.Name)))
                group.AddStudent(student);

            yield return group;
        }
    }

    /// <summary>
    /// Erstellt die zentrale Gruppe "Alle Schüler", die jeden Schüler des Systems enthält.
    /// </summary>
    private StudentGroup BuildAllStudentsGroup(IEnumerable<Student> students)
    {
        var group = new StudentGroup(Guid.NewGuid(), "Alle Schüler", GroupType.All);

        foreach (var student in students)
            group.AddStudent(student);

        return group;
    }

    /// <summary>
    /// Lädt benutzerdefinierte Gruppen aus einer Datenbank oder Konfigurationsdatei.
    /// </summary>
    /// <returns>Eine Aufzählung von benutzerdefinierten <see cref="StudentGroup"/>-Objekten.</returns>
    /// <remarks>Die aktuelle Implementierung ist ein Platzhalter und gibt null zurück.</remarks>
    private Task<IEnumerable<StudentGroup>> LoadCustomGroupsAsync()
        => Task.FromResult<IEnumerable<StudentGroup>?>(null);

    /// <summary>
    /// Holt die bereits geladenen Gruppen aus dem Cache.
    /// </summary>
    /// <returns>Die geladenen <see cref="StudentGroup"/>-Objekte.</returns>
    /// <exception cref="InvalidOperationException">Wird geworfen, wenn die Gruppen noch nicht geladen wurden.</exception>
    public IEnumerable<StudentGroup> GetLoadedGroups()
    {
        // Callers must await GetAllGroupsAsync first; this accessor never builds the groups
        // itself.
        if (_groups == null)
            throw new InvalidOperationException("Gruppen wurden noch nicht geladen.");

        return _groups;
    }

    private IEnumerable<StudentGroup> BuildClassLevelGroups(IEnumerable<Student> students)
    {
        var groups = new List<StudentGroup>();

        // Classes sharing the same Stufe value end up in one year-level group.
        foreach (var level in _plan.Klassen.GroupBy(k => k.Stufe))
        {
            var group = new StudentGroup(
                            Guid.NewGuid(),
                            $"Jahrgang {level.Key}",
                            GroupType.ClassLevel);

            foreach (var klasse in level)
            {
                // A student assigned to several classes in the same level is passed to AddStudent
                // once per matching class.
                foreach (var student in students.Where(s =>
                    s.ClassAssignments.Any(ca => ca.ClassName == klasse.Name)))
                {
                    group.AddStudent(student);
                }
            }

            groups.Add(group);
        }

        return groups;
    }
}
