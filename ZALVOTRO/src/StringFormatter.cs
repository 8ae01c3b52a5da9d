using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ZALVOTRO
{
    /// <summary>
    /// Provides a flexible string formatter that uses variable names in format strings instead of indices.
    /// </summary>
    public partial class StringFormatter
    {
        /// <summary>
        /// Delegate to retrieve variable values by name.
        /// </summary>
        /// <param name="name">The variable name.</param>
        /// <param name="value">The output value associated with the variable name.</param>
        /// <returns>True if the variable was found; otherwise, false.</returns>
        public delegate bool GetValue(string name, out object value);

        static readonly Regex s_formatRegex = FormatRegex();

        /// <summary>
        /// Group 1 is the name, which may contain dots, dashes and @. Group 2 is everything up to
        /// the first closing brace, such as ":N2" or ",8", and is copied unchanged.
        /// </summary>
        [GeneratedRegex(@"\{([a-zA-Z_@][a-zA-Z0-9_@.-]*)(.*?)\}", RegexOptions.Compiled)]
        private static partial Regex FormatRegex();

        private readonly GetValue _getValue;
        private readonly IFormatProvider? _provider;
        private readonly string _formatString;
        private readonly List<string> _argumentNames;

        /// <summary>
        /// Initializes a new instance of the <see cref="StringFormatter"/> class.
        /// </summary>
        /// <param name="format">The place-holder-based format string containing variable names in braces (e.g., "{Variable}{:N2}").</param>
        /// <param name="getValue">The delegate used to retrieve variable values by name.</param>
        /// <param name="provider">An optional format provider to use during formatting.</param>
        public StringFormatter(string format, GetValue getValue, IFormatProvider? provider = null)
        {
            _getValue = getValue ?? throw new ArgumentNullException(nameof(getValue));
            _provider = provider;
            // This list must exist before the Replace call below, because MatchEvaluator fills it
            // while the format is rewritten.
            _argumentNames = new List<string>();

            // Each name becomes a position, so "{a:N2} {b} {a}" becomes "{0:N2} {1} {0}" with the
            // names a and b.
            _formatString = s_formatRegex.Replace(
                format ?? throw new ArgumentNullException(nameof(format)),
                MatchEvaluator);
        }

        private string MatchEvaluator(Match m)
        {
            string name = m.Groups[1].Value;
            string format = m.Groups[2].Value;

            // A repeated name reuses its first index, so each name is looked up only once per
            // ToString call.
            int index = _argumentNames.IndexOf(name);

            if (index == -1)
            {
                index = _argumentNames.Count;
                _argumentNames.Add(name);
            }

            return $"{{{index}{format}}}";
        }

        /// <summary>
        /// Returns a string representation of the formatter with the current variable values.
        /// </summary>
        /// <returns>The formatted string.</returns>
        public override string ToString()
        {
            var values = new object[_argumentNames.Count];

            for (int i = 0; i < _argumentNames.Count; i++)
            {
                // The found flag is ignored. Whatever the delegate writes to value is formatted,
                // and null prints as empty text.
                _getValue(_argumentNames[i], out values[i]);
            }

            return string.Format(_provider, _formatString, values);
        }
    }
}
