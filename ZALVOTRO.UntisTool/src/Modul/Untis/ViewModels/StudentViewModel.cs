/*
 * Wraps a Student in read-only properties for display, each reading the wrapped model on every
 * access instead of storing values, with attributes that set captions, hide columns and validate
 * the e-mail address.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.Contact;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.WebUntis;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;


public class StudentViewModel(Student student) : ViewModel<Student>(student)
{
	public override string ToString() => Model.Name + " - " + Model.Lastname;

	public string Name => Model.Name;

	public string Nachname => Model.Lastname;

	public string Vorname => Model.Forename;

	/// <summary>
	/// A missing class is converted from an empty string instead of from null.
	/// </summary>
	public AlphaNumString Klasse => (AlphaNumString)(Model.Klasse?.Name ?? "");

	public DateOnly? Geburtstatum => Model.Birthday;

	[Browsable(false)]
	public Gender? Geschlecht => Model.Gender;

	public char? Optimierungskennzeichen => Model.Optimierungskennzeichen;

	public string Schülernummer => Model.Schülernummer;

	public Statistikkennzeichen? Statistikkennzeichen => Model.Statistikkennzeichen;

	[EmailAddress(ErrorMessage = "E-Mail ist keine gültige E-Mail-Adresse.")]
	[Display(ShortName = "E-Mail")]
	public string EMail => Model.EMail;

	public string Fremdschlüssel => Model.Fremdschlüssel;

	public string Text => Model.Text;

	[Browsable(false)]
	public ICollection<NotenEintrag> Noten => Model.NotenEintragungen;

	/// <summary>
	/// Null when the plan or its period is missing; otherwise the course choices stored in
	/// Kurswahlen for the plan's current period.
	/// </summary>
	[Browsable(false)]
	public ICollection<Kurswahl> Kurswahlen => Model.Plan?.Periode != null
		? Model.Kurswahlen[Model.Plan.Periode]
		: null;

	/// <summary>
	/// Short date pattern "d" of the current culture; no birthday gives an empty string.
	/// </summary>
	[Browsable(false)]
	public string GeburtstagText => Geburtstatum?.ToString("d") ?? string.Empty;

	[Display(Name = "Markiert (m)")]
	public bool IsMarked => Model.IsMarked;

	/// <summary>
	/// The three gender flags all compare Geschlecht, so a null gender makes all three false.
	/// </summary>
	[Display(Name = "männl.")]
	public bool IsMännlich => Geschlecht == Gender.Male;

	[Display(Name = "weibl.")]
	public bool IsWeiblich => Geschlecht == Gender.Female;

	[Display(Name = "x (inter)")]
	public bool IsDivers => Geschlecht == Gender.Diverse;
}
