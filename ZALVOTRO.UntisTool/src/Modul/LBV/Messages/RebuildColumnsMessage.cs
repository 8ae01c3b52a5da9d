namespace ZALVOTRO.UntisTool.Modul.LBV.Messages;

/// <summary>
/// Nachricht, um die Spalten für die Monats-Auswahl in den
/// Nachweisvorlagen neu zu berechnen.
/// </summary>
/// <param name="Range">Range vom ersten bis zum letzten nachweispflichtigen Monat</param>
public record RebuildColumnsMessage(Core.Range<Core.MonthYear> Range);
