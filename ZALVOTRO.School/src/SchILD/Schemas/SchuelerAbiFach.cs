/*
 * Maps one subject row of SchuelerAbiFaecher.dat onto the inherited student columns plus 36
 * further columns, numbered without gaps from Order 3 to 38. Every added property is a string that
 * defaults to empty, and none of them is marked required. Each column name equals its property
 * name, so an instance whose property is never set holds "" rather than null.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZALVOTRO.School.SchILD.Schemas
{
    [Table("SchuelerAbiFaecher.dat")]
    public class SchuelerAbiFach : Schueler
    {
        /// <summary>
        /// Fach takes Order 3, directly after the inherited Geburtsdatum at Order 2.
        /// </summary>
        [Column("Fach", Order = 3)]
        public string Fach { get; set; } = "";

        [Column("Kursart", Order = 4)]
        public string Kursart { get; set; } = "";

        [Column("Abifach", Order = 5)]
        public string Abifach { get; set; } = "";

        /// <summary>
        /// With suffix 11 the P and S columns come in pairs only. From suffix 12 on, an R column
        /// sits between each P and S, so the Orders run P, R, S for 12_1, 12_2, 13_1 and 13_2.
        /// </summary>
        [Column("P11_1", Order = 6)]
        public string P11_1 { get; set; } = "";

        [Column("S11_1", Order = 7)]
        public string S11_1 { get; set; } = "";

        [Column("P11_2", Order = 8)]
        public string P11_2 { get; set; } = "";

        [Column("S11_2", Order = 9)]
        public string S11_2 { get; set; } = "";

        [Column("P12_1", Order = 10)]
        public string P12_1 { get; set; } = "";

        [Column("R12_1", Order = 11)]
        public string R12_1 { get; set; } = "";

        [Column("S12_1", Order = 12)]
        public string S12_1 { get; set; } = "";

        [Column("P12_2", Order = 13)]
        public string P12_2 { get; set; } = "";

        [Column("R12_2", Order = 14)]
        public string R12_2 { get; set; } = "";

        [Column("S12_2", Order = 15)]
        public string S12_2 { get; set; } = "";

        [Column("P13_1", Order = 16)]
        public string P13_1 { get; set; } = "";

        [Column("R13_1", Order = 17)]
        public string R13_1 { get; set; } = "";

        [Column("S13_1", Order = 18)]
        public string S13_1 { get; set; } = "";

        [Column("P13_2", Order = 19)]
        public string P13_2 { get; set; } = "";

        [Column("R13_2", Order = 20)]
        public string R13_2 { get; set; } = "";

        [Column("S13_2", Order = 21)]
        public string S13_2 { get; set; } = "";

        [Column("Zulassung", Order = 22)]
        public string Zulassung { get; set; } = "";

        /// <summary>
        /// Durchschnitt is a string like every other column here, so any numeric reading of it is
        /// left to whoever consumes the record.
        /// </summary>
        [Column("Durchschnitt", Order = 23)]
        public string Durchschnitt { get; set; } = "";

        [Column("AbiPruefErgebnis", Order = 24)]
        public string AbiPruefErgebnis { get; set; } = "";

        [Column("Zwischenstand", Order = 25)]
        public string Zwischenstand { get; set; } = "";

        [Column("MdlPflichtPruefung", Order = 26)]
        public string MdlPflichtPruefung { get; set; } = "";

        [Column("MdlFreiwPruefung", Order = 27)]
        public string MdlFreiwPruefung { get; set; } = "";

        [Column("MdlPruefErgebnis", Order = 28)]
        public string MdlPruefErgebnis { get; set; } = "";

        [Column("MdlPruefFolge", Order = 29)]
        public string MdlPruefFolge { get; set; } = "";

        [Column("AbiErgebnis", Order = 30)]
        public string AbiErgebnis { get; set; } = "";

        [Column("MdlBestPruefung", Order = 31)]
        public string MdlBestPruefung { get; set; } = "";

        /// <summary>
        /// The four W columns follow MdlBestPruefung at Orders 32 to 35 and exist only for suffixes
        /// 12 and 13, not 11.
        /// </summary>
        [Column("W12_1", Order = 32)]
        public string W12_1 { get; set; } = "";

        [Column("W12_2", Order = 33)]
        public string W12_2 { get; set; } = "";

        [Column("W13_1", Order = 34)]
        public string W13_1 { get; set; } = "";

        [Column("W13_2", Order = 35)]
        public string W13_2 { get; set; } = "";

        [Column("Sortierung", Order = 36)]
        public string Sortierung { get; set; } = "";

        /// <summary>
        /// P_FA and R_FA close the row at Orders 37 and 38, after Sortierung at 36.
        /// </summary>
        [Column("P_FA", Order = 37)]
        public string P_FA { get; set; } = "";

        [Column("R_FA", Order = 38)]
        public string R_FA { get; set; } = "";
    }
}
