/*
 * Validates an allowance-reason mapping for ASD. Ignored mappings pass and a blank Grund yields
 * one error; otherwise Grund must be in the lookup service's NRW key set.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.DependencyInjection;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Services;

namespace ZALVOTRO.UntisTool.Modul.ASD.Models;

public static class AnrechnungsgrundExtender
{
	public static IEnumerable<ValidationResult> Validate(this AnrechnungsgrundMapping anrechnungsgrundMapping, ValidationContext validationContext)
	{
		// Because this is an iterator, these null checks throw only when enumeration starts, not
		// at the call.
		ArgumentNullException.ThrowIfNull(anrechnungsgrundMapping);
		ArgumentNullException.ThrowIfNull(validationContext);
		if (anrechnungsgrundMapping.IsIgnoredASD)
		{
			yield break;
		}
		if (string.IsNullOrWhiteSpace(anrechnungsgrundMapping.Grund))
		{
			yield return new ValidationResult("Grund (ASD) wird benötigt!");
			yield break;
		}
		// The service comes from the validation context, and its absence throws instead of letting
		// the check pass.
		LookupService service = validationContext.GetService<LookupService>()
			?? throw new InvalidOperationException("Der LookupService ist im DI-Container nicht verfügbar!");
		if (!service.AnrechnungsgründeNRW.Contains(anrechnungsgrundMapping.Grund))
		{
			yield return new ValidationResult("ungültiger amtlicher Schlüssel!");
		}
	}
}
