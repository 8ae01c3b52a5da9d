/*
 * Root of all plan elements: each belongs to one non-null Stundenplan and must implement Import
 * from a row of already split cells. Helpers support that parsing. TestCellCount throws an
 * ArgumentOutOfRangeException that shows the row and the needed count when too few cells arrive.
 * CurrentPeriod fails when the plan has no active period, and HasFlag looks for one character in a
 * flag string by ordinal comparison. Both Export overloads throw NotSupportedException unless a
 * subclass overrides them.
 */
using ZALVOTRO.Core;
using ZALVOTRO.Text.CSV;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace ZALVOTRO.School.Untis.Abstraction;

public abstract class CustomPlanElement
{
    #region Konstruktoren

    protected CustomPlanElement(Stundenplan plan)
    {
        Plan = plan ?? throw new ArgumentNullException(nameof(plan));
    }

    #endregion

    #region Eigenshcaften

    public Stundenplan Plan { get; }
    #endregion

    #region Methoden
    internal abstract void Import(ReadOnlySpan<string> cells);
    /// <summary>
    /// Only a short row fails and extra cells are allowed: 5 cells with expectedCount 4 pass, and 3
    /// throw.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected void TestCellCount(ReadOnlySpan<string> cells, int expectedCount)
    {
        if (cells.Length < expectedCount)
            ThrowInvalidCellCount(cells, expectedCount);
    }

    [DoesNotReturn]
    private void ThrowInvalidCellCount(ReadOnlySpan<string> cells, int expectedCount)
    {
        var typeName = GetType().Name;
        throw new ArgumentOutOfRangeException(
            nameof(cells),
            $"Import {typeName}: Zu wenig Elemente in der Zeile." +
            $"\nZeile: \"{string.Join(';', cells.ToArray())}\"" +
            $"\nVorhanden: {cells.Length}, Benötigt: {expectedCount}.\n");
    }
    protected Periode CurrentPeriod => Plan.Periode
        ?? throw new InvalidOperationException("Der Stundenplan hat keine aktive Periode gesetzt!");

    /// <summary>
    /// A null flag string counts as having no flags set.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected static bool HasFlag(string? flags, char flag) => flags is not null && flags.Contains(flag, StringComparison.Ordinal);
    
    #endregion

    internal virtual IEnumerable<string> Export(CSVLineSettings exportSettings)
    {
        throw new NotSupportedException($"Der Export ist für den Typ \"{GetType().Name}\" nicht implementiert.");
    }

    internal virtual IEnumerable<string> Export(Periode periode, CSVLineSettings exportSettings)
    {
        throw new NotSupportedException($"Der periodenspezifische Export ist für den Typ \"{GetType().Name}\" nicht implementiert.");
    }
}
