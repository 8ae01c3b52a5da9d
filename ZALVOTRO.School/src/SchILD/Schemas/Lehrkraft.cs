/*
 * Maps one row of Lehrkraefte.dat with 23 columns at Order 0 to 22. Most columns are strings
 * defaulting to empty text. Two need conversion from their cell text, so they carry a
 * TypeConverter attribute: GenderTypeConverter for the Contact.Gender value and DateOnlyConverter
 * for the nullable birth date. PflichtstundenSoll is a nullable double, so a missing value stays
 * null instead of 0.
 */
using ZALVOTRO.School.SchILD.Converter;
using ZALVOTRO.Text.CSV;
using System.ComponentModel;

namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
/// Lehrkraft-Liste für SchILD-SharePoint-Tabelle (Lehrkraefte.dat)
/// </summary>
[System.ComponentModel.DataAnnotations.Schema.Table("Lehrkraefte.dat")]
public class Lehrkraft
{
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "InternKrz", Order = 0)]
    public string InternKrz { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "StatistikKrz", Order = 1)]
    public string StatistikKrz { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Anrede", Order = 2)]
    public string Anrede { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Titel", Order = 3)]
    public string Titel { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Nachname", Order = 4)]
    public string Nachname { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Vorname", Order = 5)]
    public string Vorname { get; set; } = "";

    /// <summary>
    /// The standard TypeConverter attribute makes TypeDescriptor hand out GenderTypeConverter for
    /// this property instead of the converter of its type, so code that converts through the
    /// property descriptor uses it. Geschlecht is not nullable, so an unset value is the type's
    /// default.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Geschlecht", Order = 6)]
    [TypeConverter(typeof(GenderTypeConverter))]
    public Contact.Gender Geschlecht { get; set; }

    /// <summary>
    /// DateOnlyConverter is attached the same way. Because the property is DateOnly?, a record may
    /// carry no birth date at all.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Geburtsdatum", Order = 7)]
    [TypeConverter(typeof(DateOnlyConverter))]
    public DateOnly? Geburtsdatum { get; set; }

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Staatsang", Order = 8)]
    public string Staatsang { get; set; } = "";

    /// <summary>
    /// Plz stays a string, so leading zeros in postal codes are kept.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "PLZ", Order = 9)]
    public string Plz { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Ort", Order = 10)]
    public string Ort { get; set; } = "";

    /// <summary>
    /// The header is "Straße" with ß while the property is spelled Strasse; the attribute text is
    /// what names the column.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Straße", Order = 11)]
    public string Strasse { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Tel. Festnetz", Order = 12)]
    public string TelFestnetz { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Tel. mobil", Order = 13)]
    public string TelMobil { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "E-Mail", Order = 14)]
    public string EMail { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Rechtsverhältnis", Order = 15)]
    public string Rechtsverhaeltnis { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Beschäftigungsart", Order = 16)]
    public string Beschaeftigungsart { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Einsatzstatus", Order = 17)]
    public string Einsatzstatus { get; set; } = "";

    /// <summary>
    /// A nullable double allows fractional values and an absent one, which stays distinct from 0.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Pflichtstunden-Soll", Order = 18)]
    public double? PflichtstundenSoll { get; set; }

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Schulleitung", Order = 19)]
    public string Schulleitung { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Statistik-relevant", Order = 20)]
    public string StatistikRelevant { get; set; } = "";

    [System.ComponentModel.DataAnnotations.Schema.Column(
        "Stammschulnr.", Order = 21)]
    public string Stammschulnr { get; set; } = "";

    /// <summary>
    /// Distinct from EMail at Order 14: this column is read under its own header "dienstl. E-Mail".
    /// </summary>
    [System.ComponentModel.DataAnnotations.Schema.Column(
        "dienstl. E-Mail", Order = 22)]
    public string DienstlEMail { get; set; } = "";
}
