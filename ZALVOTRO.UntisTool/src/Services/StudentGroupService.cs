/*
 * Imports student-group memberships from a tab-separated export and keeps them in the store as
 * groups, each listing students with the dates they belong to it. ImportCsv reads flat rows, one
 * per student and group. BuildHierarchy folds those rows into groups whose assignments share one
 * student object per student ID. The query methods read the stored list on every call and filter
 * it by group name, by date, or by distinct student.
 */
using ZALVOTRO.Collections;
using ZALVOTRO.Core;
using ZALVOTRO.Extensions.Storage;
using ZALVOTRO.Text.CSV;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;

namespace ZALVOTRO.UntisTool.Services;

public class StudentDto
{
    public int StudentId { get; init; }
    public required string Name { get; init; }
    public string? Forename { get; init; }
}

public class StudentGroupAssignmentDto
{
    public required StudentDto Student { get; init; }
    public NullableRange<DateOnly> ValidityPeriod { get; set; }
}

public class StudentGroupDto
{
    public required string Name { get; init; }
    public string? Subject { get; set; }
    public List<StudentGroupAssignmentDto> Assignments { get; init; } = [];
}

public class StudentGroupService
{
    /// <summary>
    /// The store key for the group list; ImportCsv writes under it, and every query reads from it.
    /// </summary>
    internal static string StudentGroupsStorageKey = "StudentGroups";

    private readonly StorageService _storageService;

    public StudentGroupService(StorageService storageService)
        => _storageService = storageService;

    /// <summary>
    /// Fetched from the storage on each use, so a store reloaded by a mapping import is seen.
    /// </summary>
    private List<StudentGroupDto> _studentGroups => _storageService.GetOrCreate<List<StudentGroupDto>>(StudentGroupsStorageKey);

    /// <summary>
    /// Throws FileNotFoundException when the path does not exist, before any parsing starts.
    /// </summary>
    public void ImportCsv(string filePath)
    {
        var file = new FileInfo(filePath);
        if (!file.Exists)
        {
            throw new FileNotFoundException("Die Import-Datei wurde nicht gefunden.", filePath);
        }

        // Header row required and tabs as delimiter; numbers and dates are parsed with the current
        // user culture.
        var settings = new CSVFileSettings()
        {
            CultureInfo = CultureInfo.CurrentCulture,
            Encoding = System.Text.Encoding.UTF8,
            HasHeader = true,
            LineSettings = new() { Delimiter = '\t' }
        };

        using var stream = File.OpenRead(file.FullName);
        using var importer = new CSVReader<StudentGroupStudentDto>(stream, settings);
        var flats = importer.ReadRecords();
        // BuildHierarchy runs before the reader and stream are disposed at method end, so the rows
        // are read while the file is still open. The stored list object itself is kept and its
        // content set through Assign.
        _studentGroups.Assign(BuildHierarchy(flats));
    }

    /// <summary>
    /// Groups keep the order in which their names first appear, and each row becomes one
    /// assignment, so duplicate rows give duplicate assignments. A student's name and forename come
    /// from the first row with that ID in the file. Example: rows (7, "Meier", G1) then (7,
    /// "Maier", G2) give one StudentDto named "Meier", shared by G1 and G2.
    /// </summary>
    private static List<StudentGroupDto> BuildHierarchy(IEnumerable<StudentGroupStudentDto> flatRows)
    {
        var studentLookup = new Dictionary<int, StudentDto>();
        var studientGroups = new List<StudentGroupDto>();

        foreach (var group in flatRows.GroupBy(row => row.StudentGroupName))
        {
            // The subject of a group comes only from its first row; differing subjects on later
            // rows are ignored.
            var firstRow = group.First();
            var gruppe = new StudentGroupDto
            {
                Name = firstRow.StudentGroupName,
                Subject = firstRow.Subject
            };

            foreach (var row in group)
            {
                if (!studentLookup.TryGetValue(row.StudentId, out var student))
                {
                    student = new StudentDto
                    {
                        StudentId = row.StudentId,
                        Name = row.Name,
                        Forename = row.Forename
                    };
                    studentLookup[row.StudentId] = student;
                }

                var assignment = new StudentGroupAssignmentDto
                {
                    Student = student,
                    ValidityPeriod = (row.StartDate, row.EndDate)
                };

                gruppe.Assignments.Add(assignment);
            }

            studientGroups.Add(gruppe);
        }

        return studientGroups;
    }

    public IEnumerable<StudentGroupDto> GetGroups() => _studentGroups;

    /// <summary>
    /// Returns an empty sequence when no group has that exact, case-sensitive name. The date filter
    /// runs lazily when the result is enumerated, and a student with several matching assignments
    /// appears once per match.
    /// </summary>
    public IEnumerable<StudentDto> GetGroupStudents(string groupName, DateOnly date)
    {
        ArgumentNullException.ThrowIfNull(groupName);

        var group = _studentGroups.FirstOrDefault(g => g.Name == groupName);
        if (group is not null)
        {
            var studentsInGroup = group
                .Assignments
                .Where(a => a.ValidityPeriod.Contains(date))
                .Select(a => a.Student);

            return studentsInGroup;
        }

        return [];
    }

    /// <summary>
    /// DistinctBy keeps the first occurrence per ID; because imported students are shared objects,
    /// every occurrence is the same instance.
    /// </summary>
    public IEnumerable<StudentDto> GetStudents()
        => _studentGroups
            .SelectMany(group => group.Assignments)
            .Select(assignment => assignment.Student)
            .DistinctBy(student => student.StudentId);

    /// <summary>
    /// The Column names must match the header texts of the export; each row carries one student in
    /// one group.
    /// </summary>
    private class StudentGroupStudentDto
    {
        [Column("studentId")]
        public int StudentId { get; set; }

        [Column("name")]
        public required string Name { get; set; }

        [Column("forename")]
        public string? Forename { get; set; }

        [Column("studentgroup.name")]
        public required string StudentGroupName { get; set; }

        [Column("subject")]
        public string? Subject { get; set; }

        [Column("startDate")]
        [TypeConverter(typeof(DateOnlyConverter))]
        public DateOnly? StartDate { get; set; }

        [Column("endDate")]
        [TypeConverter(typeof(DateOnlyConverter))]
        public DateOnly? EndDate { get; set; }
    }
}
