/*
 * Holds one person's overtime billing for a single month as a read-only record, and collects such
 * records keyed by month. Abrechnung carries the counts and sums for that month.
 * AbrechnungsCollection looks records up by MonthYear, and its int indexer returns null for a
 * month that is not present.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZALVOTRO.Core;
using System.ComponentModel.DataAnnotations;

namespace ZALVOTRO.UntisTool.Modul.LBV.Models
{
    public sealed class Abrechnung
    {
        public char Merkmal { get; init; } = ' ';
        public string TextNRW { get; init; } = string.Empty;
        public required MonthYear Monat { get; init; }
        public required double Bagatellgrenze { get; init; }
        public required IEnumerable<Mehrarbeit> Mehrarbeiten { get; init; }
        [Display(Name = "Abrechnungsfähig")]
        public required bool IsAbrechnungsfähig { get; init; }

        public double Teilzeit { get; init; }
        public double Vollzeit { get; init; }
        public int Mehrarbeit { get; init; }
        public int MehrarbeitTeilzeit { get; init; }
        public int MehrarbeitVollzeit { get; init; }

        public int AnzahlBereitschaftenEntfallen { get; init; }
        public int AnzahlBereitschaftenVerplant { get; init; }
        public int AnzahlBereitschaftenGenutzt { get; init; }
        public int AnzahlBetreuungen { get; init; }
        public int AnzahlEntfälleNichtZählen { get; init; }
        public int AnzahlFreisetzungenNichtZählen { get; init; }
        public int AnzahlVertretungenNichtZählen { get; init; }
        public int AnzahlStattVertretungen { get; init; }

        public required double WochenSoll { get; init; }
        public double SummeEntfälle { get; init; }
        public double SummeFreisetzungen { get; init; }
        public double SummeVertretungen { get; init; }
        /// <summary>
        /// Net value of substitutions after deducting cancellations and releases, e.g. 10 - 3 - 2
        /// gives 5. It is computed on each read and never stored.
        /// </summary>
        public double SummeWert => SummeVertretungen - SummeEntfälle - SummeFreisetzungen;
        /// <summary>
        /// These ASCII spellings forward to the umlaut-named properties and hold no values of their
        /// own.
        /// </summary>
        public int AnzahlEntfaelleNichtZaehlen => AnzahlEntfälleNichtZählen;
        public int AnzahlFreisetzungenNichtZaehlen => AnzahlFreisetzungenNichtZählen;
        public int AnzahlVertretungenNichtZaehlen => AnzahlVertretungenNichtZählen;
        public double SummeEntfaelle => SummeEntfälle;
        public double Faktor { get; init; }
    }

    public class AbrechnungsCollection : KeyedCollection<MonthYear, Abrechnung>
    {
        /// <summary>
        /// A null item is keyed as MonthYear.Empty. As with any KeyedCollection, adding a second
        /// record for a month already present throws.
        /// </summary>
        protected override MonthYear GetKeyForItem(Abrechnung item)
            => item?.Monat ?? MonthYear.Empty;

        /// <summary>
        /// Hides the base positional indexer: the int is converted to a MonthYear key, and a month
        /// that is absent gives null instead of an exception.
        /// </summary>
        public new Abrechnung? this[int jahrMonatKey]
        {
            get
            {
                return base.TryGetValue((MonthYear)jahrMonatKey, out var item) ? item : null;
            }
        }
    }
}
