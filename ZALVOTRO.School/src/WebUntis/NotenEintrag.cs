using System.Diagnostics;

using ZALVOTRO.School.Untis;

namespace ZALVOTRO.School.WebUntis;

/// <summary>
/// Beschreibt einen Noteneintrag.
/// </summary>
[DebuggerDisplay("{GetDebuggerDisplay(),nq}")]
public class NotenEintrag
{

    /// <summary>
    /// Gibt das Fach an.
    /// </summary>
    public Fach Fach { get; set; }

    /// <summary>
    /// Gibt die Lehrkraft an.
    /// </summary>
    public Lehrer Lehrer { get; set; }

    /// <summary>
    /// Gibt die Note an.
    /// </summary>
    public string Note { get; set; }

    /// <inheritdoc />
    public override string ToString() => $"{Fach?.Name} - {Lehrer?.Name}: {Note}";

    /// <summary>
    /// Backs the DebuggerDisplay attribute so the debugger shows the same text as ToString.
    /// </summary>
    private string GetDebuggerDisplay() => ToString();
}
