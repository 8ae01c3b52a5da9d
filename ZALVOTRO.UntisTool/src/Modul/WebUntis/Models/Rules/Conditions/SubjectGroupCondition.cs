using System.Text.Json.Serialization;

using CommunityToolkit.Mvvm.ComponentModel;

using ZALVOTRO.Collections;

using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions
{
	/// <summary>
	/// Rule condition that evaluates absence entries against a list of subject groups.
	/// </summary>
	public partial class SubjectGroupCondition : ObservableObject, IRuleCondition
	{
		/// <summary>
		/// Gets or sets the list of subject groups that the absence condition evaluates against.
		/// An absence matches when the subject group key of its subject equals the <c>Name</c> of one of these subject groups.
		/// </summary>
		[ObservableProperty]
		public partial ObservableList<SubjectGroup> SubjectGroups { get; set; } = [];

		/// <summary>
		/// Determines whether the condition is met based on the subject group of the absence in the provided context.
		/// </summary>
		/// <param name="context">The context holding the absence used to evaluate the rule.</param>
		/// <returns>True if the rule conditions are satisfied; otherwise, false.</returns>
		public bool IsMet(RuleContext context)
		{
			// The subject group is matched through the absence's subject key, so a missing
			// context, absence, subject or key all end in the same null.
			string? subjectGroupName = context?.Absence?.Subject?.SubjectGroupKey;
			// Without this guard an absence with no group key would not match, but a selected
			// group whose Name is null would; returning early keeps null from matching anything.
			if(subjectGroupName == null)
				return false;
			// The comparison is ordinal and case-sensitive, and an empty list never matches.
			return SubjectGroups.Any(g => g.Name == subjectGroupName);
		}

		/// <summary>
		/// Gets a human-readable description of the condition.
		/// </summary>
		/// <returns>A string describing the condition.</returns>
		public string GetDescription()
			=> SubjectGroups.Count == 0 ? "Keine Fachgruppe ausgewählt" : string.Join(", ", SubjectGroups.Select(g => g.Name));

		/// <summary>
		/// Gets a human-readable description of this condition.
		/// </summary>
		[JsonIgnore]
		public string Description => GetDescription() ?? string.Empty;
	}
}
