/*
 * Checks LookupRepository, the InRange extension and LogListener. The repository stores named
 * dictionaries and always hands back the stored instance. A typed lookup succeeds only with the
 * key and value types the dictionary was stored with. InRange includes both bounds. LogListener
 * writes trace events in a fixed "source type: id : message" form, and plain lines through its
 * Template.
 */
using System.Collections;
using System.Diagnostics;
using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.ComponentModel.MVVM.Services;
using ZALVOTRO.Contracts;
using ZALVOTRO.Diagnostic;

namespace ZALVOTRO.Tests.Core;

public class LookupAndDiagnosticTests
{
    [Fact]
    public void LookupRepository_HandsOutTheStoredDictionary()
    {
        ILookupRepository repository = new LookupRepository();
        repository.AddDictionary<string, string>("Fach", new Dictionary<string, string>());

        // LookupService refills the list it got; a grid that looks it up later sees the entries.
        repository.GetDictionary<string, string>("Fach").Add("M", "M - Mathematik");

        Assert.True(repository.TryGetDictionary("Fach", out IDictionary? untyped));
        Assert.Equal("M - Mathematik", untyped["M"]);
        // The untyped and typed lookups return the same instance, so an entry added through one
        // shows in the other.
        Assert.Same(untyped, repository.GetDictionary("Fach"));
    }

    [Fact]
    public void LookupRepository_TryGetFailsForUnknownNameOrOtherTypes()
    {
        var repository = new LookupRepository();
        repository.AddDictionary("Wochensoll", new Dictionary<string, double> { ["A"] = 25.5 });

        Assert.False(repository.TryGetDictionary("Fach", out IDictionary? _));
        // A dictionary stored as string to double is not converted for a string to string request;
        // the lookup simply fails.
        Assert.False(repository.TryGetDictionary<string, string>("Wochensoll", out _));
        Assert.True(repository.TryGetDictionary<string, double>("Wochensoll", out var typed));
        Assert.Equal(25.5, typed["A"]);
        // Unlike TryGetDictionary, GetDictionary throws for an unknown name.
        Assert.Throws<KeyNotFoundException>(() => repository.GetDictionary<string, string>("Fach"));
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    [InlineData(9, true)]
    [InlineData(10, false)]
    public void InRange_IncludesBothBounds(int value, bool expected)
    {
        // Both bounds count as inside: 0 and 10 fall outside 1 to 9, while 1 and 9 fall inside.
        Assert.Equal(expected, value.InRange(1, 9));
        Assert.Equal(expected, new TimeOnly(value, 0).InRange(new TimeOnly(1, 0), new TimeOnly(9, 0)));
    }

    [Fact]
    public void LogListener_WritesEventsThroughTheTemplate()
    {
        var path = Path.GetTempFileName();
        try
        {
            using (var listener = new LogListener(path))
            {
                listener.TraceEvent(null, "Quelle", TraceEventType.Warning, 7, "Achtung");
                // Data items are joined with ", ", and null becomes empty text, giving "a, , 3".
                listener.TraceData(null, "Quelle", TraceEventType.Error, 8, "a", null, 3);
                // Only output written after this line uses the template. A plain line reports as
                // Verbose, and an unknown placeholder is written out unchanged.
                listener.Template = "[{EventType}] {Message} {Unbekannt}";
                listener.WriteLine("Zeile");
                listener.Flush();
            }

            // The file is read only after the using block has disposed the listener.
            Assert.Equal(
                ["Quelle Warning: 7 : Achtung", "Quelle Error: 8 : a, , 3", "[Verbose] Zeile {Unbekannt}"],
                File.ReadAllLines(path));
        }
        finally
        {
            File.Delete(path);
        }
    }
}
