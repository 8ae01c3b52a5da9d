/*
 * Row of the UVD export for one lesson: number, class, course data, weekly amount, subject,
 * teacher, student counts, language and education track.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZALVOTRO.UntisTool.Modul.ASD.Models;

public sealed class UVDItem
{
	[Display(Name = "U-Nr.")]
	public required int Unterrichtsnummer { get; set; }

	public string? Klasse { get; set; }

	public string? TKM { get; set; }

	public string? Jahrg { get; set; }

	public string? Kursart { get; set; }

	/// <summary>
	/// Going by its display name, the value may be either hours or minutes.
	/// </summary>
	[Display(Name = "Wo Std/Min")]
	public double WoStd { get; set; }

	public string? Fach { get; set; }

	public string? Lehrer { get; set; }

	public int SchGes { get; set; }

	public int SchWeibl { get; set; }

	public string? Usprache { get; set; }

	public string? Fremde { get; set; }

	public string? Bildungsgang { get; set; }

	/// <summary>
	/// Hidden from property grids and excluded from data mapping; only code in the same assembly
	/// can set it.
	/// </summary>
	[Browsable(false)]
	[NotMapped]
	public bool AlternationIndex { get; internal set; }
}
