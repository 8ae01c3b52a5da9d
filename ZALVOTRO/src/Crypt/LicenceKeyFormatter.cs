using ZALVOTRO.Core;

namespace ZALVOTRO.Crypt;

/// <summary>
/// Formats keys as they are typed, matching the Licence key layout of six groups of four separated
/// by dashes.
/// </summary>
public static class LicenceKeyFormatter
{
    public const int KeyLength = 24;
    public const int GroupLength = 4;
    public const int FormattedLength = 29; // 24 chars + 5 dashes

    /// <summary>
    /// Formats a licence key by inserting dashes every 4 characters
    /// </summary>
    /// <param name="text">The input text</param>
    /// <param name="isAddition">True if adding text, false if removing</param>
    /// <returns>Formatted string with dashes</returns>
    public static string Format(string text, bool isAddition)
    {
        // Keep only letters and digits, up to the key length
        var cleanString = new string((text ?? string.Empty)
            .Where(char.IsLetterOrDigit)
            .Take(KeyLength)
            .ToArray());

        var result = new System.Text.StringBuilder();
        
        // Example: "ABCD" gives "ABCD-" while adding, so the cursor lands after the dash. While
        // deleting it stays "ABCD", so backspace can remove the dash. No dash ever follows the
        // 24th character.
        for (int i = 0; i < cleanString.Length; i++)
        {
            result.Append(cleanString[i]);
            
            // Add dash every 4 characters; a trailing dash only while adding
            if ((i + 1) % GroupLength == 0 && 
                (i + 1) < KeyLength && 
                ((i + 1) < cleanString.Length || isAddition))
            {
                result.Append('-');
            }
        }

        return result.ToString();
    }

    /// <summary>
    /// Calculates the new cursor position after formatting
    /// </summary>
    /// <param name="selectionStart">Original cursor position</param>
    /// <param name="oldLength">Original text length</param>
    /// <param name="newLength">Formatted text length</param>
    /// <param name="isAddition">True if adding, false if removing</param>
    /// <returns>New cursor position</returns>
    public static int GetSelectionStart(int selectionStart, int oldLength, int newLength, bool isAddition)
    {
        if (isAddition)
        {
            // Handle cursor positioning for addition
            if (selectionStart >= oldLength)
            {
                // Typing at the end puts the cursor at the end, past any dash just added.
                return newLength;
            }
            
            // Shifts the cursor by the length change caused by formatting, clamped to
            // 0..newLength.
            return Math.Max(Math.Min(selectionStart + (newLength - oldLength), newLength), 0);
        }
        else
        {
            // Handle cursor positioning for deletion
            return Math.Min(selectionStart, newLength);
        }
    }
}
