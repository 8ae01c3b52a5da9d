using ZALVOTRO.ComponentModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace ZALVOTRO.School.Untis;

/// <summary>
/// Art der Vertretung.
/// </summary>
[TypeConverter(typeof(VertretungsTypeConverter))]
public enum VertretungsTyp
{
    /// <summary>RP Bereitschaft + Entfall</summary>
    BereitschaftEntfällt = 0,

    /// <summary>RP Bereitschaftsvertretung</summary>
    Bereitschaftsvertretung = 1,

    /// <summary>RP Betreuung</summary>
    Betreuung = 2,

    /// <summary>RP Eigenverantwortliches Arbeiten</summary>
    EigenverantwortlichesArbeiten = 3,

    /// <summary>RP Entfall</summary>
    Entfall = 4,

    /// <summary>RP Freisetzung</summary>
    Freisetzung = 5,

    /// <summary>RP Klausur</summary>
    Klausur = 6,

    /// <summary>RP Lehrertausch</summary>
    Lehrertausch = 7,

    /// <summary>RP Pausenaufsicht</summary>
    Pausenaufsicht = 8,

    /// <summary>RP OffeneVertretung</summary>
    OffeneVertretung = 9,

    /// <summary>RP Raumvertretung</summary>
    Raumvertretung = 10,

    /// <summary>RP Sondereinsatz</summary>
    Sondereinsatz = 11,

    /// <summary>RP Sondereinsatz</summary>
    SondereinsatzZuVormerkung = 12,

    /// <summary>RP Statt-Vertretung</summary>
    [Display(Name = "Statt-Vertretung")]
    StattVertretung = 13,

    /// <summary>RP Tausch</summary>
    Tausch = 14,

    /// <summary>RP TeilVertretung</summary>
    TeilVertretung = 15,

    /// <summary>RP TrotzAbsenz</summary>
    TrotzAbsenz = 16,

    /// <summary>RP Unterricht</summary>
    Unterricht = 17,

    /// <summary>RP Unterrichtsfrei</summary>
    Unterrichtsfrei = 18,

    /// <summary>RP UnterrichtGeändert</summary>
    UnterrichtGeändert = 19,

    /// <summary>RP Veranstaltung</summary>
    Veranstaltung = 20,

    /// <summary>RP verlegt</summary>
    verlegt = 21,

    /// <summary>RP Verlegung</summary>
    Verlegung = 22,

    /// <summary>RP Vertretung</summary>
    Vertretung = 23,

    /// <summary>RP VertretungOhneLehrer</summary>
    VertretungOhneLehrer = 24,

    /// <summary>RP Vormerkung</summary>
    Vormerkung = 25,
}
