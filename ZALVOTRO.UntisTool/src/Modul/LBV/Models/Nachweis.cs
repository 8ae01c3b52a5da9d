namespace ZALVOTRO.UntisTool.Modul.LBV.Models;

/// <summary>
/// Ein Nachweis der Stunden einer Lehrkraft für einen Monat.
/// </summary>
public sealed record Nachweis {
    #region Nachweisdaten

    /// <summary>
    /// Der Monat (und das Jahr), auf den sich dieser Nachweis bezieht.
    /// </summary>
    public required Core.MonthYear Monat { get; init; }

    /// <summary>
    /// Das Kürzel der Lehrkraft laut Stundenplanprogramm UNTIS.
    /// </summary>
    public string Kurzname { get; init; }

    /// <summary>
    /// Der Nachname der Lehrkraft laut Nachweis.
    /// </summary>
    public string Nachname { get; init; }

    /// <summary>
    /// Der Vorname der Lehrkraft laut Nachweis.
    /// </summary>
    public string Vorname { get; init; }

    /// <summary>
    /// Der Name der Lehrkraft kombiniert aus Nachname und Vorname.
    /// </summary>
    public string NameUndVorname
        => string.IsNullOrWhiteSpace(Vorname) ? Nachname : $"{Nachname}, {Vorname}";

    #endregion Nachweisdaten

    /// <summary>
    /// Die Dienstbezeichnung der Lehrkraft.
    /// </summary>
    public string Dienstbezeichnung { get; init; }

    /// <summary>
    /// Die Besoldungsgruppe der Lehrkraft.
    /// </summary>
    public string Besoldungsgruppe { get; init; }

    /// <summary>
    /// Die Personalnummer der Lehrkraft beim LBV.
    /// </summary>
    public string LBVNummer { get; init; }

    /// <summary>
    /// Bezeichnung der Schule und Schulform der Lehrkraft.
    /// </summary>
    public string SchuleUndSchulform { get; init; }

    /// <summary>
    /// Die Vergütung je Einzelstunde, falls angegeben.
    /// </summary>
    public decimal? VergütungJeEinzelstunde { get; init; }

    /// <summary>
    /// Die Liste der Tage des Nachweis.
    /// </summary>
    public IReadOnlyList<NachweisTag> Tage { get; init; } = [];

    /// <summary>Summe der im Nachweis geleisteten Stunden.</summary>
    public double IstStundenSumme => Tage.Sum(tag => tag.IstStunden);

    /// <summary>Summe der Sollstunden im Nachweis.</summary>
    public double SollStundenSumme => Tage.Sum(tag => tag.SollStunden);

    /// <summary>Summe der im Nachweiszeitraum ausgefallenen Stunden.</summary>
    public double AusfallStundenSumme => Tage.Sum(tag => tag.AusfallStunden);

    /// <summary>
    /// Differenz aus geleisteten Stunden und Sollstunden.
    /// </summary>
    public double GeleisteteMehrarbeit => IstStundenSumme - SollStundenSumme;

    /// <summary>
    /// Gibt an, ob Mehrarbeit an einer anderen Schule geleistet wurde; <c>null</c>,
    /// wenn keine Angabe vorliegt.
    /// </summary>
    public bool? MehrarbeitAndereSchule { get; init; }

    /// <summary>
    /// Anzahl der anderen Schulen; <c>null</c>, wenn keine Angabe vorliegt.
    /// </summary>
    public int? AnzahlAndereSchulen { get; init; }

    /// <summary>
    /// Gibt an, ob nebenamtlicher Unterricht erteilt wird; <c>null</c>, wenn keine
    /// Angabe vorliegt.
    /// </summary>
    public bool? NebenamtlicherUnterricht { get; init; }

    /// <summary>
    /// Anzahl der Schulen, an denen nebenamtlich unterrichtet wird; <c>null</c>,
    /// wenn keine Angabe vorliegt.
    /// </summary>
    public int? AnzahlNebenamtSchulen { get; init; }
}
