/*
 * Holds a rule condition that is met when the absence's student is in an observable list of
 * selected students, and turns that selection into German display text, which Description exposes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.Collections;
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;
using System.Linq;
using System.Text.Json.Serialization;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions
{
    public partial class StudentCondition : ObservableObject, IRuleCondition
    {
        [ObservableProperty]
        private ObservableList<Student>? _students = new ObservableList<Student>();
        public StudentCondition() { }
        /// <summary>
        /// Matches by the Id of the absence's student, the key that is stored with the rule. A null
        /// list matches nothing.
        /// </summary>
        public bool IsMet(RuleContext context)
        {
            if (Students is null)
                return false;
            // Null entries are skipped, and a missing context, absence or student yields null
            // through the null-conditional chain rather than an exception.
            return Students.Any(s => s is not null &&
                   s.Id == context?.Absence?.Student?.Id);
        }
        public string GetDescription()
        {
            if(Students is null || Students.Count == 0)
                return "Kein Schüler ausgewählt";
            // Each student becomes "FirstName LastName ClassName", and the students are joined
            // with ", ".
            return string.Join(", ", Students.Select(s => $"{s.FirstName} {s.LastName} {s.ClassName}"));
        }
        /// <summary>
        /// The attribute keeps this computed text out of the JSON output.
        /// </summary>
        [JsonIgnore]
        public string Description => GetDescription() ?? string.Empty;
    }
}
