/*
 * Represents a subject row. Import first checks that the row belongs to this subject's key,
 * ignoring case. It then fills the long name, statistics code, room, flag letters, subject group,
 * factor and alias, resolving room and group through the plan's collections. Single letters in
 * Kennzeichen are exposed as boolean properties. The ISubject name and the "L" format both rely on
 * Langname.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

using ZALVOTRO.Collections.ObjectModel;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.School.Untis.Collections;

namespace ZALVOTRO.School.Untis;

/// <summary>
/// Beschreibt ein Fach.
/// </summary>
[Table(FileName)]
public class Fach
: NamedGlobalUntisElement, ISubject
{
    /// <summary>
    /// Dateiname in WebUntis.
    /// </summary>
    public const string FileName = "GPU006.TXT";

    public string Kennzeichen { get; private set; } = "";

    /// <summary>
    /// Gets the Langname, access it through <see cref="ISubject.Name"/>.
    /// </summary>
    [Column(Order = 2)]
    public string Langname { get; private set; } = string.Empty;

    /// <summary>
    /// Stays 1 until Import overwrites it from cell 14.
    /// </summary>
    public double Faktor { get; private set; } = 1;
    public Fach(Stundenplan plan, string name)
        : base(plan, name)
    {
        this.Abteilungen = new AbteilungsCollection(Plan);
    }

    /// <summary>
    /// Through ISubject the name is Langname, and a null assignment is stored as an empty string,
    /// so Langname never becomes null this way.
    /// </summary>
    string ISubject.Name
    {
        get => Langname;
        set => Langname = value ?? string.Empty;
    }

    /// <inheritdoc/>
    public override string ToString(string format, System.IFormatProvider formatProvider)
    {
        // For "L" or "l" an empty Langname falls back to the short Name; every other format goes
        // to the base formatting.
        return format switch
        {
            "L" or "l" => string.IsNullOrEmpty(Langname) ? base.Name : Langname,
            _ => base.ToString(format, formatProvider),
        };
    }

    [Column(Order = 20)]
    public string Alias { get; internal set; }
    /// <summary>
    /// An empty or null Alias falls back to the short Name.
    /// </summary>
    public string AliasOrName => string.IsNullOrEmpty(this.Alias) ? base.Name : this.Alias;
    public Raum Raum { get; private set; }
    [Column(Order = 12)]
    public FachGruppe Fachgruppe { get; private set; }
    public ICollection<Abteilung> Abteilungen { get; }
    public string Abteilung => Abteilungen.ToString() ?? "";
    public Statistikkennzeichen StatistikKennzeichen { get; private set; }
    public string Text { get; private set; }

    /// <summary>
    /// Each property tests a single letter of Kennzeichen through HasFlag; upper and lower case
    /// letters such as 'Z' and 'z' are passed for different properties.
    /// </summary>
    public bool HasZeitwünsche => HasFlag(this.Kennzeichen, 'Z');
    public bool IsMarked => HasFlag(this.Kennzeichen, 'm');
    public bool IsFixed => HasFlag(this.Kennzeichen, 'X');
    public bool IsNotPrintable => HasFlag(this.Kennzeichen, 'N');
    public bool IsBereitschaft => HasFlag(this.Kennzeichen, 'b');         // WebUntis
    public bool IsBereitschaftImDeputat => HasFlag(this.Kennzeichen, 'd'); // WebUntis
    public bool IsKeineVertretung => HasFlag(this.Kennzeichen, 'n');      // WebUntis
    public bool IsEntfallNichtZählen => HasFlag(this.Kennzeichen, 'z'); // WebUntis

    internal override void Import(System.ReadOnlySpan<string> cells)
    {
        base.TestCellCount(cells, 21);

        // A row for another subject throws InvalidOperationException before any property is
        // changed.
        if (!string.Equals(Name, cells[0], System.StringComparison.OrdinalIgnoreCase))
        {
            throw new System.InvalidOperationException($"Datenintegritätsfehler: Erwartet Fach '{Name}', Zeile enthält '{cells[0]}'.");
        }

        this.Langname = cells[1];
        // The statistics code built from cell 2 is later combined with cell 19 through the +=
        // operator of Statistikkennzeichen.
        this.StatistikKennzeichen = (Statistikkennzeichen)cells[2];
        // An empty room cell leaves any earlier Raum in place, unlike Fachgruppe below, which is
        // reset to null.
        if (!string.IsNullOrEmpty(cells[3]))
        {
            this.Raum = Plan.Räume.GetOrAdd(cells[3], name => new Raum(this.Plan, name));
        }
        this.Kennzeichen = cells[4];
        // A non-empty group cell is looked up by name in the plan's Fachgruppen and created there
        // when missing.
        this.Fachgruppe = string.IsNullOrEmpty(cells[12]) ? null : Plan.Fachgruppen.GetOrAdd(cells[12], name => new FachGruppe(this.Plan, name));
        // Cells 5 to 11, 13 and 15 to 18 are not read by this import.
        this.Faktor = cells[14].ParseUntisWert();
        this.StatistikKennzeichen += cells[19];
        this.Alias = cells[20];
    }

}
/// <summary>
/// Beschreibt eine Fachgruppe.
/// </summary>
public class FachGruppe(Stundenplan plan, string name) : NamedGlobalUntisElement(plan, name)
{
    /// <summary>
    /// Satz der master.txt: nur der Name (Zelle 0), der schon der Schlüssel ist.
    /// </summary>
    internal override void Import(ReadOnlySpan<string> cells)
    {
        TestCellCount(cells, 1);
    }
}
