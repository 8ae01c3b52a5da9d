/*
 * Checks two pieces of the SchILD support: reading a pipe-separated export whose columns are found
 * through its header row, and the converter between gender codes and the Gender enum. The
 * constructor sets both the current culture and the UI culture to de-DE, so any culture-dependent
 * parsing in the code under test, such as the day.month.year birth dates, runs the same way
 * whatever the machine's settings are. Each test uses its own temporary file or its own converter,
 * so the tests share no state.
 */
using System.Globalization;
using System.Text;
using ZALVOTRO.Contact;
using ZALVOTRO.School.SchILD;
using ZALVOTRO.School.SchILD.Converter;

namespace ZALVOTRO.Tests.School;

public class SchildToolsTests
{
    public SchildToolsTests()
    {
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
    }

    [Fact]
    public void LoadSchuelerIDs_ReadsTheLuPOExportByItsHeader()
    {
        // A GUID in the file name keeps repeated or parallel runs from sharing one file, and the
        // finally block deletes the file even when an assertion fails.
        string path = Path.Combine(Path.GetTempPath(), $"Schueler_IDs_{Guid.NewGuid():N}.dat");
        File.WriteAllLines(path,
        [
            "Nachname|Vorname|Geburtsdatum|Geschlecht|SchILD-ID|GUID|Klasse|BilingualerZweig|Prüfungsordnung|EMail|Schulgliederung|StatistikKrz Konfession",
            "Muster|Anna|03.02.2009|w|4711|3f2504e0-4f89-11d3-9a0c-0305e82c3301|10a||APO-SI|anna@schule.de|GY|RK",
            "Beispiel|Ben|17.11.2008|m|4712||10b||APO-SI||GY|",
        ], Encoding.UTF8);
        try
        {
            var schueler = SchildTools.LoadSchuelerIDs(path);

            // The records are read before the file is closed, so the result can be walked after
            // the call.
            Assert.Collection(schueler,
                anna =>
                {
                    Assert.Equal(("Muster", "Anna", new DateOnly(2009, 2, 3)), (anna.Nachname, anna.Vorname, anna.Geburtsdatum));
                    Assert.Equal(Gender.Female, anna.Geschlecht);
                    Assert.Equal(("4711", "10a", "anna@schule.de"), (anna.SchildID, anna.Klasse, anna.EMail));
                    Assert.Equal(Guid.Parse("3f2504e0-4f89-11d3-9a0c-0305e82c3301"), anna.ID);
                },
                ben =>
                {
                    Assert.Equal(Gender.Male, ben.Geschlecht);
                    // The second record leaves the GUID cell empty, and that reads back as null
                    // rather than as a parsed value.
                    Assert.Null(ben.ID);
                });
        }
        finally
        {
            File.Delete(path);
        }
    }

    /// <summary>
    /// An upper-case letter is accepted as well as a lower-case one, the digit 5 reads as Diverse,
    /// and a padded unknown code falls back to notSpecified. In each case writing gives the digit
    /// form shown in the third column.
    /// </summary>
    [Theory]
    [InlineData("m", Gender.Male, "3")]
    [InlineData("W", Gender.Female, "4")]
    [InlineData("5", Gender.Diverse, "5")]
    [InlineData(" x ", Gender.notSpecified, "6")]
    public void GenderCodes_ReadLetterOrDigitAndWriteTheDigit(string code, Gender gender, string written)
    {
        var converter = new GenderTypeConverter();

        Assert.Equal(gender, converter.ConvertFromString(code));
        Assert.Equal(written, converter.ConvertToString(gender));
    }
}
