/*
 * Wraps one lesson row for display, reading almost every value live from the row model or from the
 * lesson it belongs to. The planned hours are built once into an observable collection of hour
 * view models. The ASD value is recalculated through ASDService on each read. IsAlternate is the
 * only state held here besides that collection.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using CommunityToolkit.Mvvm.ComponentModel;

using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.Linq;
using ZALVOTRO.School.Untis;
using ZALVOTRO.UntisTool.Modul.ASD.Services;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;


/// <summary>
/// Grid row for one lesson row. The columns without Browsable(false) are the ones shown in the
/// grid; the rest are for detail views.
/// </summary>
public class UnterrichtsZeileViewModel(UnterrichtsZeile zeile) : ViewModel<UnterrichtsZeile>(zeile)
{
	/// <summary>
	/// The planned hours are wrapped once on first access and then kept, so later edits to the
	/// model's list do not show up here.
	/// </summary>
	private readonly Lazy<ObservableCollection<GeplanteStundeViewModel>> _geplanteStunde = new(() =>
	{
		var result = new ObservableCollection<GeplanteStundeViewModel>();
		// Select is deferred, so one wrapper per planned hour is created only while the loop
		// enumerates, in the model's order.
		var stunden = zeile.GeplanteStunden.Select(s => new GeplanteStundeViewModel(s));
		foreach (var geplanteStunde in stunden)
		{
			result.Add(geplanteStunde);
		}
		return result;
	});

	[Browsable(false)]
	public int Nummer => Model.Unterricht.Number;

	public double Wochenstunden => Model.Unterricht.Wochenstunden;

	public string Klassen => string.Join(", ", Model.Klassen);

	/// <summary>
	/// A row without a teacher yields null here, not an empty string; the same holds for Fach.
	/// </summary>
	public string Lehrer => Model.Lehrer?.ToString();

	public string Fach => Model.Fach?.ToString();

	public string Räume => string.Join(", ", Model.Fachräume);

	public double WochenstundenKlasse => Model.WochenstundenKlasse;

	public double WochenstundenLehrer => Model.WochenstundenLehrer;

	public double? Wochenwert => Model.Wochenwert;

	/// <summary>
	/// Nothing is stored: every read runs the ASD calculation on the model again, passing false as
	/// its flag.
	/// </summary>
	[Display(Name = "ASD-Wert")]
	public double ASDWert => ASDService.CalculateWochenWert(Model, false);

	public UnterrichtsGruppe UnterrichtsGruppe => Model.UnterrichtsGruppe;

	public Schülergruppe Schülergruppe => Model.Schülergruppe;

	public UntisWert? Zeilenwert => Model.Zeilenwert;

	[Display(ShortName = "Wert =")]
	public double Werteinheiten => Model.Werteinheiten;

	//--------------------------- Viewmodel only ---------------------------

	[Browsable(false)]
	public ObservableCollection<GeplanteStundeViewModel> GeplanteStunden => _geplanteStunde.Value;

	/// <summary>
	/// Set only inside the assembly, by the element view model's alternating shading.
	/// </summary>
	[Browsable(false)]
	public bool IsAlternate { get; internal set; }

	//--------------------------- nur im Model -----------------

	[Browsable(false)]
	public double? Jahreswert => Model.Jahreswert;

	[Browsable(false)]
	public string Fachgruppe => Model.Fach?.Fachgruppe?.Name;

	[Browsable(false)]
	public double? FaktorFach => Model.Fach?.Faktor;

	[Browsable(false)]
	public double? FaktorLehrer => Model.Lehrer?.Faktor;

	/// <summary>
	/// A class factor exists only when the row has exactly one class and the plan has a period.
	/// With two classes or no period, the result is null.
	/// </summary>
	[Browsable(false)]
	public double? FaktorKlasse => Model.Klassen.Count == 1 && Model.Unterricht.Plan.Periode is { } periode
		? Model.Klassen.First().Faktor[periode]
		: null;

	[Browsable(false)]
	public string Kennzeichen => Model.Unterricht.Kennzeichen;

	[Display(Name = "Text")]
	public string UnterrichtText => Model.Unterricht.Text;

	[Display(Name = "Stammraum")]
	public string Stammräume => string.Join(", ", Model.Stammräume);

	[Display(Name = "Dopp.Std.")]
	public string Doppelstunden => Model.Unterricht.Doppelstunden.ToString();

	/// <summary>
	/// Null when the lesson has no description, since the null-conditional stops before Langname.
	/// </summary>
	[Browsable(false)]
	public string Beschreibung => Model.Unterricht.Beschreibung?.Langname;

	[Browsable(false)]
	public Statistikkennzeichen? UnterrichtStatistik => Model.Unterricht.Statistikkennzeichen;

	[Browsable(false)]
	public Statistikkennzeichen? ZeilenStatistik => Model.Statistikkennzeichen;

	[Browsable(false)]
	public string UnterrichtGruppe => Model.Unterricht.UnterrichtsGruppe?.Name;

	[Browsable(false)]
	public string ZeilenGruppe => Model.UnterrichtsGruppe?.Name;

	[Browsable(false)]
	public string SchülergruppeName => Model.Schülergruppe?.Name;

	[Browsable(false)]
	public string Zeilentext1 => Model.Zeilentext1;

	[Browsable(false)]
	public string Zeilentext2 => Model.Zeilentext2;

	[Browsable(false)]
	public int SchülerMännlich => Model.StudentsMale;

	[Browsable(false)]
	public int SchülerWeiblich => Model.StudentsFemale;

	/// <summary>
	/// Counts students who are neither male nor female, clamped at zero. For example, 20 total with
	/// 9 male and 12 female gives -1, which shows as 0.
	/// </summary>
	[Browsable(false)]
	public int SchülerDivers => Math.Max(0, Model.StudentsCount - Model.StudentsMale - Model.StudentsFemale);

	[Browsable(false)]
	public int SchülerGesamt => Model.StudentsCount;

	/// <summary>
	/// Joins each block size by index with "-", and a null entry becomes an empty piece. For
	/// example, entries 2, null and 3 give "2--3".
	/// </summary>
	[Browsable(false)]
	public string BlockgrößeText => string.Join("-", Enumerable.Range(0, Model.Unterricht.Blockgröße.Count)
		.Select(i => Model.Unterricht.Blockgröße[i]?.ToString() ?? string.Empty));

	/// <summary>
	/// Uses the current culture's short date format; an open start shows as an empty string, and
	/// DatumBis does the same for the end.
	/// </summary>
	[Browsable(false)]
	public string DatumVon => Model.Unterricht.DateRange.Start?.ToString("d") ?? string.Empty;

	[Browsable(false)]
	public string DatumBis => Model.Unterricht.DateRange.End?.ToString("d") ?? string.Empty;

	[Browsable(false)]
	public double Eigenwert => Model.Unterricht.Eigenwert;

	/// <summary>
	/// Null, not empty, when the lesson has no value.
	/// </summary>
	[Browsable(false)]
	public string UnterrichtWert => Model.Unterricht.Wert?.ToString();
}
