/*
 * Wraps one teacher mapping as a grid row. The row shows the Untis short name, surname and first
 * name, lets the user mark the teacher as ignored for UntStat, and turns validation of the linked
 * Untis element into a hint list.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.ViewModels;
using System.Collections.Generic;

namespace ZALVOTRO.UntisTool.Modul.UntStat.ViewModels;

public sealed class UntStatLehrerMappingViewModel(LehrerMapping model) : CustomMappingViewModel<LehrerMapping>(model), IValidatableObject, IHasHinweise
{

	public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
	{
		// An ignored teacher, or one with no linked Untis element, yields no results, so its hint
		// list stays empty.
		if (!IsIgnoredUntStat && Model.UntisElement != null)
			return Model.UntisElement.Validate();

		return [];
	}
	protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		base.OnModelPropertyChanged(sender, e);
		// Hinweise is computed on each read and raises no change event of its own, so every model
		// change announces it again for bindings.
		OnPropertyChanged(nameof(Hinweise));
	}

	[Display(Name = "Kürzel (Untis)", ShortName = "Kürzel\n(Untis)")]
	public string Name => Model.Name;

	[Display(Name = "Nachname (Untis)", ShortName = "Nachname\n(Untis)")]
	public string Nachname => Model.Nachname;

	[Display(Name = "Vorname (Untis)", ShortName = "Vorname\n(Untis)")]
	public string Vorname => Model.Vorname;

	[Display(Name = "Ignorieren (UntStat)", ShortName = "Ignorieren\n(UntStat)")]
	public bool IsIgnoredUntStat
	{
		get => Model.IsIgnoredUntStat;
		// Writes straight to the model, which changes what Validate returns on its next call.
		set => Model.IsIgnoredUntStat = value;
	}

	public HinweisListe Hinweise => this.ValidationResults()
		.ToHinweisListe();
}
