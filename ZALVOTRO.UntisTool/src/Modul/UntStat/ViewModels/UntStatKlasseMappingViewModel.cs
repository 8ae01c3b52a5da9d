/*
 * Presents one KlassenMapping row for editing: the Untis name, long name and Untis grade level are
 * read-only, while the UntStat grade level and the ignore flag write straight through to the
 * model. Hinweise turns the row's validation results into a hint list and is recomputed on every
 * read.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.Core;
using ZALVOTRO.School.NRW;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.ViewModels;

namespace ZALVOTRO.UntisTool.Modul.UntStat.ViewModels
{
	public sealed class UntStatKlasseMappingViewModel(KlassenMapping model) : CustomMappingViewModel<KlassenMapping>(model), IValidatableObject, IHasHinweise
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
		public AlphaNumString Name => Model.Name;

		[Display(Name = "Langname (Untis)", ShortName = "Langname\n(Untis)")]
		public string Langname => Model.Langname;

		[Display(Name = "Stufe (Untis)", ShortName = "Stufe\n(Untis)")]
		public AlphaNumString Stufe => Model.Stufe;

		/// <summary>
		/// The UntStat grade level is required only while IsIgnoredUntStat is false. For example,
		/// an ignored class with no level yields no error.
		/// </summary>
		[Display(Name = "Stufe (UntStat)", ShortName = "Stufe\n(UntStat)")]
		[RequiredIf(nameof(IsIgnoredUntStat), false, ErrorMessage = "Stufe (UntStat) wird benötigt!")]
		public KlassenStufe? KlassenStufe { get => Model.KlassenStufe; set => Model.KlassenStufe = value; }

		[Display(Name = "Ignorieren (UntStat)", ShortName = "Ignorieren\n(UntStat)")]
		public bool IsIgnoredUntStat { get => Model.IsIgnoredUntStat; set => Model.IsIgnoredUntStat = value; }

		public HinweisListe Hinweise => this.ValidationResults().ToHinweisListe();
		/// <summary>
		/// Adds no rules of its own, so the hints come only from the property attributes.
		/// </summary>
		public IEnumerable<ValidationResult> Validate(ValidationContext validationContext) => [];
	}
}
