/*
 * Drives the mapping editor's view model on the shared test host through the stubbed file dialog.
 * Student groups are imported from a tab-separated CSV and the mapping file is exported. A second
 * CSV then replaces the groups, and importing the mapping file brings the first groups and
 * students back. CSV dates are in dd.MM.yyyy, and an empty start or end date leaves membership
 * open on that side.
 */
using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.UntisTool.Services;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.Tests.Host;

/// <summary>
/// The mapping editor's file jobs: student groups from a WebUntis CSV (tab-separated), the mapping
/// file exported and imported again.
/// </summary>
[Collection(HostCollection.Name)]
public sealed class MappingFileTests
{
    /// <summary>
    /// These are the column names and the order the import reads.
    /// </summary>
    private const string Header = "studentId\tname\tforename\tstudentgroup.name\tsubject\tstartDate\tendDate";

    private static string WriteCsv(string name, params string[] rows)
    {
        string path = Path.Combine(TestHost.Directory, name);
        // The header goes first, followed by the given rows.
        File.WriteAllLines(path, [Header, .. rows]);
        return path;
    }

    [Fact]
    public async Task StudentGroups_AreSavedWithTheMappingFile_AndComeBackWithIt()
    {
        var mapping = TestHost.Services.GetRequiredService<MappingViewModel>();
        var groups = TestHost.Services.GetRequiredService<StudentGroupService>();

        TestHost.FileDialog.OpenPath = WriteCsv("gruppen1.csv",
            "101\tAdler\tAnna\t5a_Fr\tF\t01.08.2024\t31.01.2025",
            "102\tBär\tBen\t5a_Fr\tF\t01.08.2024\t",
            "101\tAdler\tAnna\t5a_La\tL\t\t");
        await mapping.ImportSchuelergruppenCommand.ExecuteAsync(null);

        Assert.Equal(["5a_Fr", "5a_La"], groups.GetGroups().Select(group => group.Name));
        // On 2 September 2024 both students belong to 5a_Fr.
        Assert.Equal(["Adler", "Bär"], groups.GetGroupStudents("5a_Fr", new DateOnly(2024, 9, 2)).Select(student => student.Name));
        // Adler's membership ended on 31 January 2025, and Bär's has no end date, so only Bär
        // remains in March.
        Assert.Equal(["Bär"], groups.GetGroupStudents("5a_Fr", new DateOnly(2025, 3, 3)).Select(student => student.Name));

        TestHost.FileDialog.SavePath = Path.Combine(TestHost.Directory, "zuordnung.put");
        await mapping.ExportMappingCommand.ExecuteAsync(null);

        TestHost.FileDialog.OpenPath = WriteCsv("gruppen2.csv", "103\tCaspar\tCarl\t6b_Sp\tS\t\t");
        await mapping.ImportSchuelergruppenCommand.ExecuteAsync(null);
        // The second import replaces the earlier groups instead of adding to them.
        Assert.Equal(["6b_Sp"], groups.GetGroups().Select(group => group.Name));

        TestHost.FileDialog.OpenPath = TestHost.FileDialog.SavePath;
        await mapping.ImportMappingCommand.ExecuteAsync(null);

        Assert.Equal(["5a_Fr", "5a_La"], groups.GetGroups().Select(group => group.Name));
        // Student 103 from the second CSV is gone, and students 101 and 102 come back from the
        // mapping file.
        Assert.Equal([101, 102], groups.GetStudents().Select(student => student.StudentId));
    }
}
