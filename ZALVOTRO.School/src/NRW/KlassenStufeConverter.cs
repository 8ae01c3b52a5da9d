/*
 * Maps each KlassenStufe to a German display label and groups grade levels into school stages. The
 * converter passes one static label table to DictionaryConverter with reverse set to true. A C#
 * extension block adds a SchulStufe property to every KlassenStufe value, and callers read it like
 * an instance member.
 */
#region using
using ZALVOTRO.ComponentModel;
using System.Collections.Generic;
#endregion
namespace ZALVOTRO.School.NRW
{
    /// <summary>
    /// Der Wandler zwischen <see cref="string"/> und <see cref="KlassenStufe"/>.
    /// </summary>
    public class KlassenStufeConverter : DictionaryConverter<KlassenStufe, string>
    {
        #region Initialisierung

        /// <summary>
        /// The table covers all fourteen KlassenStufe members and gives each a distinct label, so
        /// no two grades share text. This single static table is handed to every converter
        /// instance.
        /// </summary>
        private static readonly Dictionary<KlassenStufe, string> s_values = new Dictionary<KlassenStufe, string>{
            { KlassenStufe.keine, "Keine" },
            { KlassenStufe.JG1, "Jahrgang 1" },
            { KlassenStufe.JG2, "Jahrgang 2" },
            { KlassenStufe.JG3, "Jahrgang 3" },
            { KlassenStufe.JG4, "Jahrgang 4" },
            { KlassenStufe.JG5, "Jahrgang 5" },
            { KlassenStufe.JG6, "Jahrgang 6" },
            { KlassenStufe.JG7, "Jahrgang 7" },
            { KlassenStufe.JG8, "Jahrgang 8" },
            { KlassenStufe.JG9, "Jahrgang 9" },
            { KlassenStufe.JG10, "Jahrgang 10" },
            { KlassenStufe.EF, "Einführungsphase" },
            { KlassenStufe.Q1, "Qualifikationsphase 1" },
            { KlassenStufe.Q2, "Qualifikationsphase 2" },
        };

        /// <summary>
        /// Erstellt eine neue Instanz.
        /// </summary>
        public KlassenStufeConverter()
            : base(s_values, reverse: true)
        {
        }

        #endregion
    }
    
    public static class KlassenStufeExtensions
    {
        extension(KlassenStufe klassenStufe)
        {
            // JG1 to JG4 give Primarstufe, JG5 to JG10 give Sekundarstufe1, and EF, Q1 and Q2 give
            // Sekundarstufe2; for example, JG7 yields Sekundarstufe1. Both keine and any undefined
            // cast value, such as (KlassenStufe)99, give null. The results are written as
            // NRW.SchulStufe because the property name SchulStufe hides the enum type inside this
            // block.
            public SchulStufe? SchulStufe => klassenStufe switch
            {
                KlassenStufe.keine => null,
                KlassenStufe.JG1 or
                KlassenStufe.JG2 or
                KlassenStufe.JG3 or
                KlassenStufe.JG4 => NRW.SchulStufe.Primarstufe,
                KlassenStufe.JG5 or
                KlassenStufe.JG6 or
                KlassenStufe.JG7 or
                KlassenStufe.JG8 or
                KlassenStufe.JG9 or
                KlassenStufe.JG10 => NRW.SchulStufe.Sekundarstufe1,
                KlassenStufe.EF or
                KlassenStufe.Q1 or
                KlassenStufe.Q2 => NRW.SchulStufe.Sekundarstufe2,
                _ => null,
            };
        }
    }
}
