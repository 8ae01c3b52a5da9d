#nullable enable
using System.Collections;
using System.Globalization;
using System.Numerics;

namespace ZALVOTRO.Collections.Generic;

/// <summary>
/// Comparer implements sorting in which any sequence of decimal digit characters
/// is treated as a single number. This is useful, for example, for filenames that contain
/// digits.
/// </summary>
public class AlphaNumComparer : IComparer, IComparer<string>
{
    /// <summary>
    /// Return StringComparer in CurrentCulture.
    /// </summary>
    public static AlphaNumComparer CurrentCulture
        => new(StringComparer.CurrentCulture);
    /// <summary>
    /// Return StringComparer in CurrentCultureIgnoreCase.
    /// </summary>
    public static AlphaNumComparer CurrentCultureIgnoreCase
        => new(StringComparer.CurrentCultureIgnoreCase);

    /// <inheritdoc/>
    public StringComparer Comparer { get; }

    /// <summary>
    /// Constructor in which any implementation of StringComparer may be specified.
    /// </summary>
    /// <param name="comparer">Any StringComparer.</param>
    /// <exception cref="ArgumentNullException"></exception>
    public AlphaNumComparer(StringComparer comparer)
        => Comparer = comparer ?? throw new ArgumentNullException(nameof(comparer));

    /// <inheritdoc/>
    public int Compare(object? x, object? y)
    {
        // Null sorts before any non-null value, and two nulls are equal.
        if (ReferenceEquals(x, y))
            return 0;
        if (x is null)
            return -1;

        if (y is null)
            return 1;

        if (x is string stringX && y is string stringY)
            return Compare(stringX, stringY);

        // Non-string values fall back to their own IComparable, so mixed types compare as the left
        // operand decides.
        if (x is IComparable comparableX)
            return comparableX.CompareTo(y);
        else
            throw new ArgumentException("Das Objekt muss IComparable implementieren.");
    }

    /// <inheritdoc/>
    public int Compare(string? x, string? y)
    {
        if (ReferenceEquals(x, y))
            return 0;

        if (x is null)
            return -1;

        if (y is null)
            return 1;

        int lengthX = x.Length;
        int lengthY = y.Length;
        int indexX = 0;
        int indexY = 0;

        // Each pass takes one run of digits or one run of non-digits from each string and compares
        // the two runs.
        while (indexX < lengthX && indexY < lengthY)
        {
            // Fetch characters
            char charX = x[indexX];
            char charY = y[indexY];

            // Fetch consecutive characters
            Span<char> sequenceX = new char[lengthX];
            int sequenceIndexX = 0;
            Span<char> sequenceY = new char[lengthY];
            int sequenceIndexY = 0;

            do
            {
                sequenceX[sequenceIndexX++] = charX;
                indexX++;
                if (indexX >= lengthX) break;
                charX = x[indexX];
            }
            while (char.IsDigit(charX) == char.IsDigit(sequenceX[0]));

            do
            {
                sequenceY[sequenceIndexY++] = charY;
                indexY++;
                if (indexY >= lengthY) break;
                charY = y[indexY];
            }
            while (char.IsDigit(charY) == char.IsDigit(sequenceY[0]));

            var sequenceStringX = new string(sequenceX.Slice(0, sequenceIndexX));
            var sequenceStringY = new string(sequenceY.Slice(0, sequenceIndexY));

            int result;
            // Runs are compared as numbers only when both are digits, for example "file9" <
            // "file10" because 9 < 10.
            if (char.IsDigit(sequenceX[0]) && char.IsDigit(sequenceY[0]))
            {
                // Number comparison
                BigInteger numericValueX = BigInteger.Parse(sequenceStringX, CultureInfo.CurrentCulture);
                BigInteger numericValueY = BigInteger.Parse(sequenceStringY, CultureInfo.CurrentCulture);
                result = numericValueX.CompareTo(numericValueY);
            }
            else
            {
                // String comparison
                result = Comparer.Compare(sequenceStringX, sequenceStringY);
            }

            if (result != 0) return result;
        }

        // If every compared run is equal, the shorter string sorts first.
        return lengthX - lengthY;
    }
}
