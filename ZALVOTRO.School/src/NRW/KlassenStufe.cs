/*
 * Defines the enums for grade levels, school stages and school forms. KlassenStufe converts to and
 * from text through KlassenStufeConverter. Its first member, keine, has value 0, so
 * default(KlassenStufe) means no grade.
 */
using ZALVOTRO.ComponentModel;
using System.ComponentModel;

namespace ZALVOTRO.School.NRW;

[TypeConverter(typeof(KlassenStufeConverter))]
public enum KlassenStufe
{
    keine,
    JG1,
    JG2,
    JG3,
    JG4,
    JG5,
    JG6,
    JG7,
    JG8,
    JG9,
    JG10,
    EF,
    Q1,
    Q2,
}

/// <summary>
/// Stufe einer Schule.
/// </summary>
public enum SchulStufe
{
    /// <summary>Unterricht von 1 - 4</summary>
    Primarstufe,

    /// <summary>Unterricht von 5 - 10</summary>
    Sekundarstufe1,

    /// <summary>Unterricht von 11 - 13</summary>
    Sekundarstufe2,
}

public enum Schulform
{
    Grundschule,
    Hauptschule,
    Realschule,
    Sekundarschule,
    Gemeinschaftsschule,
    Gesamtschule,
    Gymnasium,
    Berufskolleg,
    Primusschule,
    Förderschule,
}
