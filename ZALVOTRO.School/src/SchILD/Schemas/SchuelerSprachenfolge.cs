/*
 * Maps SchuelerSprachenfolgen.dat rows onto a Schueler-derived record. Fach sits at Order 3 and
 * Reihenfolge at 4, the reverse of their declaration order. The from/to Jahrgang and Abschnitt
 * range follows, then the Statistik-Fach and GeR-Niveau columns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#pragma warning disable CS0169
#pragma warning disable CA1002

namespace ZALVOTRO.School.SchILD.Schemas;

/// <summary>
///   Excel-Tabelle <c>SchuelerSprachenfolgen.dat</c>
/// </summary>
[Table("SchuelerSprachenfolgen.dat")]
public class SchuelerSprachenfolge : Schueler
{
    #region Generic Columns

    /// <summary>
    /// Declared first, but its Order of 4 places it after Fach.
    /// </summary>
    [Required]
    [Column("Reihenfolge", Order = 4)]
    public int Reihenfolge { get; set; }

    [Required]
    [Column("Fach", Order = 3)]
    public string Fach { get; set; } = "";

    [Required]
    [Column("Jahrgang von", Order = 5)]
    public string JahrgangVon { get; set; } = "";

    /// <summary>
    /// The Abschnitt bounds are nullable ints, while the Jahrgang bounds are strings. So only the
    /// Abschnitt parts can be null.
    /// </summary>
    [Column("Abschnitt von", Order = 6)]
    public int? AbschnittVon { get; set; }

    [Column("Jahrgang bis", Order = 7)]
    public string JahrgangBis { get; set; } = "";

    [Column("Abschnitt bis", Order = 8)]
    public int? AbschnittBis { get; set; }

    [Column("Statistik-Fach", Order = 9)]
    public string StatistikFach { get; set; } = "";

    [Column("GeR-Niveau", Order = 10)]
    public string GerNiveau { get; set; } = "";

    #endregion
}
