using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;
using System.Text;

using ZALVOTRO.Collections.ObjectModel;
using ZALVOTRO.Contact;
using ZALVOTRO.School.Untis.Abstraction;
using ZALVOTRO.Text.CSV;
using ZALVOTRO.School.WebUntis;

namespace ZALVOTRO.School.Untis;

/// <summary>
/// Schüler: GPU010.txt
/// </summary>
[Table(Student.FileName),DebuggerDisplay("{Name}: {Lastname}, {Forename}")]
public class Student : NamedGlobalUntisElement , IStudent, IContact
{
	public const string FileName = "GPU010.TXT";

	public string Lastname { get; set; } = string.Empty;
	public string Forename { get; set; } = string.Empty;

	public string EMail{ get; set; } = string.Empty;
	public string Text { get; set; } = string.Empty;
	public string Schülernummer { get; set; } = string.Empty;
	public string Fremdschlüssel { get; set; } = string.Empty;
	public Statistikkennzeichen Statistikkennzeichen { get; set; } = Statistikkennzeichen.Empty;
	public string Kennzeichen { get; set; } = string.Empty;
	public ObservableCollection<NotenEintrag> NotenEintragungen { get; } = [];
	public PeriodicData<ObservableCollection<Kurswahl>> Kurswahlen { get; }= new(()=>[]);

	/// <summary>
	/// Obsolet.  Right now there is no chosen way to handle insertion into the lists.  And the exact orger is also undefined but needed.
	/// </summary>
	[Obsolete("Name/key sollte angegeben werden!")]
	public Student(Stundenplan plan) : base(plan)
	{
	}
	public Student(Stundenplan plan, string name) : base(plan,name)
	{
	}

    string IContact.Lastname { get => Lastname; set => Lastname = value ?? string.Empty; }
    string IContact.Forename { get => Forename; set => Forename = value ?? string.Empty; }

    public string FullName => Lastname + ", " + Forename;
    public DateOnly? Birthday { get; set; }
	public Gender? Gender { get; set; }
	public Klasse? Klasse { get; set; }
	/// <summary>
	/// Each 'N' becomes the last name and each 'V' the first name; all other characters are copied,
	/// e.g. "N, V" gives "Doe, Jane".
	/// </summary>
	public string ToString(string format)
	{
		if (string.IsNullOrEmpty(format))
		{
			return Name;
		}

		StringBuilder stringBuilder = new(format.Length + Lastname.Length + Forename.Length);

		foreach(var chr in format)
		{
			switch (chr)
			{
				case 'N':
					stringBuilder.Append(Lastname);
					break;
				case 'V':
					stringBuilder.Append(Forename);
					break;
				default:
					stringBuilder.Append(chr);
					break;
			}
		}
		return stringBuilder.ToString();
	}
	public char? Optimierungskennzeichen { get; set; }

	/// <summary>
	/// Shortcut für <code>GetFlag('m')</code>
	/// </summary>
	public bool IsMarked => CustomPlanElement.HasFlag(Kennzeichen, 'm');

	#region import / export

	internal override void Import(ReadOnlySpan<string> cells)
	{
		// Fourteen cells are required; a fifteenth (foreign key) is optional and read only when
		// present.
		TestCellCount(cells, 14); //Wert kann größer sein [15] (kommt vor), nicht benötigt
		Lastname = cells[1];
		Text = cells[2];
		//3: Tarif (0,1,2,5; Human-Medizin-Expert); nicht sinvoll in CSV verwendbar
		Statistikkennzeichen = (Statistikkennzeichen)cells[4];
		// The second statistic character sits in its own cell, which can be empty, so it is
		// appended only when there is text to add.
		if (!string.IsNullOrEmpty(cells[5])) //6. Zeichen muss getestet werden, da String evtl. zu kurz; daher längencheck hier
		{
			Statistikkennzeichen += cells[5];
		}
		Kennzeichen = cells[6];
		Forename = cells[7];
		Schülernummer = cells[8];
		if (!string.IsNullOrEmpty(cells[9]))
		{
			// Classes are shared by name across the plan, so a student refers to the existing
			// class object or creates it once.
			Klasse = Plan.Klassen.GetOrAdd(cells[9], new Klasse(Plan, cells[9]));
		}
		// Codes 0 and 3 both map to notSpecified; any other value, including empty, leaves the gender
		// null.
		Gender = cells[10] switch
		{
			"1" => ZALVOTRO.Contact.Gender.Male,
			"2" => ZALVOTRO.Contact.Gender.Female,
			"3" or "0" => ZALVOTRO.Contact.Gender.notSpecified,
			_ => null,
		};
		if (cells[11].Length > 0)
		{
			Optimierungskennzeichen = cells[11][0];
		}
		// An unparsable or empty date leaves any earlier birthday unchanged instead of clearing
		// it.
		if (cells[12].ParseUntisDateOrNull() is { } iDate)
		{
			Birthday = iDate;
		}
		EMail = cells[13];

		// The foreign key keeps its previous value when the line has only fourteen cells.
		if(cells.Length>14)
			Fremdschlüssel = cells[14];
	}
	internal override IEnumerable<string> Export(CSVLineSettings exportSettings)
	{
		//Erlaubt wohl auch mehr Properties (bisher 15, kommen aber auch schon mal 16)
		CSVLine csvLine= new (exportSettings);
		// The statistic flag is split back into two cells: all but the last of several characters
		// go into the first cell, the last one into the second, so no character is lost.
		string statistik = Statistikkennzeichen;
		int ersteZelle = Math.Max(1, statistik.Length - 1);
		// Cell order must match Import: the empty cell is the tariff, which is not stored.
		_= csvLine.Append(Name)
					.Append(Lastname)
					.Append(Text)
					.Append()
					.Append(statistik.Length > 0 ? statistik[..ersteZelle] : null)
					.Append(Statistikkennzeichen.ElementAtOrNull(ersteZelle))
					.Append(Kennzeichen)
					.Append(Forename)
					.Append(Schülernummer)
					.Append(Klasse?.Name)
					.Append( Gender switch
					{
						ZALVOTRO.Contact.Gender.Male => "1",
						ZALVOTRO.Contact.Gender.Female => "2",
						ZALVOTRO.Contact.Gender.notSpecified => "3",
						_ => null
					})
					.Append(Optimierungskennzeichen)
					.Append(Birthday?.ToUntisString())
					.Append(EMail)
					.Append(Fremdschlüssel);
		yield return csvLine.ToString();
	}
	#endregion import / export
}
