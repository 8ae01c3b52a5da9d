/*
 * Maps rows of Schueler_IDs.dat onto a Schueler-derived record. Unlike the sibling tables, no
 * column sets an Order and none is Required. Every property is nullable, so an unset value is null
 * rather than an empty string.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZALVOTRO.Contact;
using ZALVOTRO.School.SchILD.Converter;

#pragma warning disable CS0169
#pragma warning disable CA1002

namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
///   Excel-Tabelle <c>Schueler_IDs.dat</c>
/// </summary>
[Table("Schueler_IDs.dat")]
public class SchuelerID : Schueler
{
    #region Generic Columns

    /// <summary>
    /// Gender comes through GenderTypeConverter, which reads the SchILD codes. A null means no
    /// value was given.
    /// </summary>
    [Column("Geschlecht")]
    [TypeConverter(typeof(GenderTypeConverter))]
    public Gender? Geschlecht { get; set; }

    /// <summary>
    /// SchildID is kept as text. It is a separate column from the Guid in ID below.
    /// </summary>
    [Column("SchILD-ID")]
    public string? SchildID { get; set; }

    /// <summary>
    /// ID holds the GUID column as a nullable Guid, distinct from the SchILD-ID text column.
    /// </summary>
    [Column("GUID")]
    public Guid? ID { get; set; }

    [Column("Klasse")]
    public string? Klasse { get; set; }

    [Column("BilingualerZweig")]
    public string? BilingualerZweig { get; set; }

    [Column("Prüfungsordnung")]
    public string? Prüfungsordnung { get; set; }

    [Column("EMail")]
    public string? EMail { get; set; }

    [Column("Schulgliederung")]
    public string? Schulgliederung { get; set; }

    /// <summary>
    /// The property name drops the "StatistikKrz" prefix of the column header, so searching by
    /// header text will not find Konfession.
    /// </summary>
    [Column("StatistikKrz Konfession")]
    public string? Konfession { get; set; }

    #endregion
}
