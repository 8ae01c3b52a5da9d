/*
 * Presents one FachMapping row for editing: the Untis name and long name are read-only, while the
 * UntStat subject group and the ignore flag write straight through to the model. Hinweise turns
 * the row's validation results into a hint list and is recomputed on every read.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool.Modul.UntStat.ViewModels
{
	public class UntStatFachMappingViewModel(FachMapping model) : CustomMappingViewModel<FachMapping>(model), IValidatableObject, IHasHinweise
	{
		/// <summary>
		/// Hinweise holds no cached value, so it is announced as changed after every model change;
		/// without this, bound hint displays would keep showing outdated hints.
		/// </summary>
		protected override void OnModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
		{
			base.OnModelPropertyChanged(sender, e);
			OnPropertyChanged(nameof(Hinweise));
		}

		[Display(Name = "Name (Untis)", ShortName = "Name\n(Untis)")]
		public string Name => Model.Name;

		[Display(Name = "Langname (Untis)", ShortName = "Langname\n(Untis)")]
		public string Langname => Model.Langname;

		/// <summary>
		/// The subject group is required only while IsIgnoredUntStat is false. For example, an
		/// ignored subject with no group yields no error.
		/// </summary>
		[Display(Name = "Fachgruppe (UntStat)", ShortName = "Fachgruppe\n(UntStat)")]
		[LookupKey("UntStat_Fachgruppe")]
		[RequiredIf(nameof(IsIgnoredUntStat), false, ErrorMessage = "Fachgruppe (UntStat) wird benötigt!")]
		public int? UntStatFachgruppe { get => Model.UntStatFachgruppe; set => Model.UntStatFachgruppe = value; }

		[Display(Name = "Ignorieren (UntStat)", ShortName = "Ignorieren\n(UntStat)")]
		public bool IsIgnoredUntStat { get => Model.IsIgnoredUntStat; set => Model.IsIgnoredUntStat = value; }

		public HinweisListe Hinweise => this.ValidationResults().ToHinweisListe();
		/// <summary>
		/// Adds no rules of its own, so the hints come only from the property attributes.
		/// </summary>
		public IEnumerable<ValidationResult> Validate(ValidationContext validationContext) => [];
	}
}
