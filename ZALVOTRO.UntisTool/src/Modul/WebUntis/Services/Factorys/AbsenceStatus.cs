using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;


namespace ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;

/// <summary>
/// Beschreibt den Absenzen Status
/// </summary>
public enum AbsenceStatus
{
    /// <summary>
    /// Offen
    /// </summary>
    Offen,

    /// <summary>
    /// Entschuldigt
    /// </summary>
    Entschuldigt,

    /// <summary>
    /// Unentschuldigt
    /// </summary>
    Unentschuldigt
}
