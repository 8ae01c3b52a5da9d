// Stand-in for the Untis program (Untis.exe): takes the plan file, here an archive (zip) of an
// export folder, and writes what it holds to the paths of /zalvotro= and /xml=, as Untis exports.
// Aufruf (wie ZALVOTRO.School UntisProgram): Untis "<Plandatei>" [/Key="Value" ...] /zalvotro="<Ordner>/master.txt"
//                                Untis "<Plandatei>" [/Key="Value" ...] /xml="<Ordner>/master.xml"
namespace ZALVOTRO.Stubs.Untis;

/// <summary>
/// Einstieg des Untis-Ersatzes. Exitcode 0: exportiert; 1: falscher Aufruf; 2: Plandatei fehlt,
/// ist nicht lesbar oder die Anmeldung an der Datenbank schlug fehl (dann wird nichts geschrieben).
/// </summary>
internal static class Program
{
    private static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("Aufruf: Untis \"<Plandatei>\" [/Key=\"Value\" ...] /zalvotro=\"<master.txt>\" | /xml=\"<master.xml>\"");
            return 1;
        }

        // Die Plandatei steht immer vorn (unter Linux beginnt auch sie mit '/').
        string planFile = args[0];
        var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (string arg in args.Skip(1))
        {
            int equals = arg.IndexOf('=');
            if (!arg.StartsWith('/') || equals < 2)
            {
                Console.Error.WriteLine($"Unbekannter Parameter: {arg}");
                return 1;
            }

            options[arg[1..equals]] = arg[(equals + 1)..];
        }

        options.TryGetValue("zalvotro", out string? zalvotroPath);
        options.TryGetValue("xml", out string? xmlPath);
        if (zalvotroPath is null && xmlPath is null)
        {
            Console.Error.WriteLine("Es fehlt /zalvotro= oder /xml=.");
            return 1;
        }

        try
        {
            var archive = PlanArchive.Open(planFile, options);
            if (zalvotroPath is not null)
                archive.WriteZalvotro(zalvotroPath);
            if (xmlPath is not null)
                archive.WriteXml(xmlPath);
            return 0;
        }
        catch (Exception ex) when (ex is IOException or InvalidDataException or UnauthorizedAccessException)
        {
            Console.Error.WriteLine($"Untis: {ex.Message}");
            return 2;
        }
    }
}
