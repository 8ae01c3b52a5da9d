using ZALVOTRO.School.Untis;

namespace ZALVOTRO.Tests.Host;

/// <summary>What the tests on the host share: the sample plan, its import and do-nothing programs.</summary>
public static class TestFiles
{
    /// <summary>The sample export folder of Untis (tests/data/untis).</summary>
    public static string SampleDir { get; } = Path.Combine(AppContext.BaseDirectory, "data", "untis");

    /// <summary>Copies the sample export folder to <paramref name="target"/>, so a test can change its files.</summary>
    public static string CopySample(string target)
    {
        foreach (var file in Directory.GetFiles(SampleDir, "*", SearchOption.AllDirectories))
        {
            var copy = Path.Combine(target, Path.GetRelativePath(SampleDir, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy)!);
            File.Copy(file, copy);
        }
        return target;
    }

    /// <summary>
    /// Imports the export folder (the sample unless another is given) into the plan and activates
    /// it, as the program does when a plan file is opened.
    /// </summary>
    public static void Import(Stundenplan plan, string? folder = null)
    {
        plan.Import(folder ?? SampleDir, UntisProgram.MasterFileName);
        if (plan.IsImportPending)
            plan.Activate();
    }

    /// <summary>
    /// A program <paramref name="name"/> in <paramref name="directory"/>/bin, first on PATH, that does
    /// nothing: opening a file or folder in the shell (xdg-open, explorer.exe) is answered by it.
    /// </summary>
    public static void UseNoOpProgram(string directory, string name)
    {
        var bin = Directory.CreateDirectory(Path.Combine(directory, "bin")).FullName;
        var script = Path.Combine(bin, name);
        File.WriteAllText(script, "#!/bin/sh\nexit 0\n");
        File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
    }
}
