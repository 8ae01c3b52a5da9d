/*
 * Row of the teacher export: record type, school number, teacher abbreviation, hours, reason and
 * an optional note.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace ZALVOTRO.UntisTool.Modul.ASD.Models;

public sealed class LehrerItem
{
	public required string Satzart { get; set; }

	public required int Schulnummer { get; set; }

	[Display(Name = "Lehrerabkürzung")]
	public required string Lehrerabkuerzung { get; set; }

	public double Stunden { get; set; }

	public required string Grund { get; set; }

	public string? Hinweis { get; set; }

	/// <summary>
	/// Hidden from property grids; only code in the same assembly can set it.
	/// </summary>
	[Browsable(false)]
	public bool AlternationIndex { get; internal set; }
}
