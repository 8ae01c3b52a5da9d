/*
 * Validation hook for teachers that currently yields no results for any teacher.
 */
using System.ComponentModel.DataAnnotations;
using ZALVOTRO.School.Untis;

namespace ZALVOTRO.UntisTool.Modul.ASD.Models;

public static class LehrerExtender
{
	public static IEnumerable<ValidationResult> Validate(this Lehrer lehrer)
	{
		_ = lehrer;
		yield break;
	}
}
