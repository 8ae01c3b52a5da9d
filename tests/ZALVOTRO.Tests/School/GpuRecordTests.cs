/*
 * Imports single GPU005 room and GPU017 exam lines from an in-memory reader into a new plan and
 * checks that each field lands on the right record. The constructor sets German culture for number
 * and date parsing and does not restore it.
 */
using System.Globalization;
using System.Text;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.Tests.School;

public class GpuRecordTests
{
    public GpuRecordTests()
    {
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
    }

    /// <summary>
    /// Wraps one line as a UTF-8 stream so ImportGPU can read it without a file.
    /// </summary>
    private static StreamReader Reader(string line) => new(new MemoryStream(Encoding.UTF8.GetBytes(line)));

    [Fact]
    public void Gpu005_RoomRecord_FillsTheRoomOfThePeriod()
    {
        var plan = new Stundenplan();
        // Room fields are stored per period, so a current period is set before importing.
        var periode = new Periode(plan, "P1");
        plan.Perioden.Add(periode);
        plan.Periode = periode;

        // The quoted "Abt1;Abt2" keeps its semicolon inside one field; the test expects it split
        // into two departments, G1 and G2 as two corridors and the trailing A and B joined into
        // the statistics code "AB".
        plan.Räume.ImportGPU(
            Reader("R101;\"Raum 101\";R102;X;;;5;30;\"Abt1;Abt2\";G1;G2;;;;;A;B"),
            plan.GPUImportSettings.LineSettings);

        Raum raum = plan.Räume["R101"];
        Assert.Empty(plan.ImportIssues);
        Assert.Equal("Raum 101", raum.Langname[periode]);
        // The alternative room is created from its name when it is not yet known.
        Assert.Same(plan.Räume["R102"], raum.Ausweichraum[periode]);
        Assert.Equal((5, 30), (raum.Raumgewicht[periode], raum.Kapazität[periode]));
        Assert.True(raum.IsFixed(periode));
        Assert.Equal(["Abt1", "Abt2"], raum.Abteilungen.Select(a => a.Name));
        Assert.Equal(["G1", "G2"], raum.Gänge[periode].Select(g => g.Name));
        Assert.Equal("AB", (string)raum.StatistikKennzeichen[periode]);
    }

    [Fact]
    public void Gpu017_ExamRecord_IsKeyedByItsNumber()
    {
        var plan = new Stundenplan();

        // The record's key is the third field, 7, not the leading 0; the name is the second field.
        plan.Klausuren.ImportGPU(
            Reader("0;\"D-LK\";7;Vorabi;20250312;3;4;D;;;MEI;R101;1"),
            plan.GPUImportSettings.LineSettings);

        Klausur klausur = Assert.Single(plan.Klausuren);
        Assert.Equal((7, "D-LK"), (klausur.Number, klausur.Name));
        Assert.Same(klausur, plan.Klausuren[7]);
        Assert.Equal(["MEI"], klausur.Lehrer.Select(l => l.Name));
    }
}
