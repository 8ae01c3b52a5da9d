/*
 * Validation hook for classes that currently yields no results for any class.
 */
using System.ComponentModel.DataAnnotations;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.ASD.Models;

public static class KlasseExtender
{
	public static IEnumerable<ValidationResult> Validate(this Klasse klasse)
	{
		_ = klasse;
		yield break;
	}
}
