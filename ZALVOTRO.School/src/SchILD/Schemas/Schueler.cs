/*
 * Holds the three columns that each record type below inherits: surname, first name and birth
 * date, at column Orders 0 to 2. That is why every subclass here numbers its own columns from
 * Order 3.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZALVOTRO.School.SchILD.Schemas
{
    public abstract class Schueler
    {
        [Required, Column("Nachname", Order = 0)]
        [Description("Nachname des Schülers")]
        public string Nachname { get; set; }

        [Required, Column("Vorname", Order = 1)]
        [Description("Vorname des Schülers")]
        public string Vorname { get; set; }

        /// <summary>
        /// DateOnly is not a primitive, so the attached DateOnlyConverter converts between the cell
        /// text and the DateOnly value.
        /// </summary>
        [Required, Column("Geburtsdatum", Order = 2)]
        [Description("Geburtsdatum des Schülers")]
        [TypeConverter(typeof(DateOnlyConverter))]
        public DateOnly Geburtsdatum { get; set; }
    }
}
