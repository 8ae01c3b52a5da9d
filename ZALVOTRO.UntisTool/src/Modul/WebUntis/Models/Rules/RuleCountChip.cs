/*
 * Holds a label, a count and a background color, which defaults to gray.
 */
using System.Drawing;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules
{
    public class RuleCountChip
    {
        public string Name { get; set; } = string.Empty;
        public int Count { get; set; }
        public Color Background { get; set; } = Color.Gray;
    }
}
