using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

using CommunityToolkit.Mvvm.ComponentModel;

using ZALVOTRO.Collections;

using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions
{
	/// <summary>
	/// Rule condition that evaluates absence entries against a list of subjects.
	/// </summary>
	public partial class SubjectCondition : ObservableObject, IRuleCondition
	{
		/// <summary>
		/// Gets or sets the list of subjects that the absence condition evaluates against.
		/// An absence matches when its subject has the same <c>Name</c> as one of these subjects.
		/// </summary>
		[ObservableProperty]
		public partial ObservableList<Subject> Subjects { get; set; } = [];

		/// <summary>
		/// Determines whether the condition is met based on the subject of the absence in the provided context.
		/// </summary>
		/// <param name="context">The context holding the absence used to evaluate the rule.</param>
		/// <returns>True if the rule conditions are satisfied; otherwise, false.</returns>
		public bool IsMet(RuleContext context)
			=> Subjects?.Any(s => s?.Name is not null && s.Name == context?.Absence?.Subject?.Name) == true;

		/// <summary>
		/// Gets a human-readable description of the condition.
		/// </summary>
		/// <returns>A string describing the condition.</returns>
		public string GetDescription()
			=> Subjects.Count == 0 ? "Kein Fach ausgewählt" : string.Join(", ", Subjects.Select(s => s.Name));

		/// <summary>
		/// Gets a human-readable description of this condition.
		/// </summary>
		[JsonIgnore]
		public string Description => GetDescription() ?? string.Empty;
	}
}
