/*
 * Keeps the user's configurable rules in the storage service under the key "Rules", hands them out
 * as one shared observable list, and raises RulesChanged when they are replaced through
 * SetRulesAsync or reloaded from storage. It also supplies a JSON type resolver that reads and
 * writes rule conditions and effects polymorphically, with a fixed discriminator name per concrete
 * type.
 */
using System.Text.Json.Serialization.Metadata;
using ZALVOTRO.Collections;
using ZALVOTRO.UntisTool.Modul.WebUntis.Contracts.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Conditions;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models.Rules.Effects;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;

public class RuleService
{
    private const string RulesKey = "Rules";

    private readonly ZALVOTRO.Extensions.Storage.StorageService _storageService;

    /// <summary>
    /// Reassigned only when storage raises Loaded; otherwise the same instance stays in place and
    /// only its contents change.
    /// </summary>
    public ObservableList<ConfigurableRule> Rules { get; private set; }

    /// <summary>
    /// Raised after SetRulesAsync saves and after storage reloads; handlers should read Rules
    /// again, since the reference may have changed.
    /// </summary>
    public event Action? RulesChanged;

    public RuleService(ZALVOTRO.Extensions.Storage.StorageService storageService)
    {
        _storageService = storageService;

        // Edits replace the list's contents instead of the reference. Loading another user data file
        // (the mapping import) replaces the stored list, so it is fetched again then.
        Rules = _storageService.GetOrCreate<ObservableList<ConfigurableRule>>(RulesKey);
        _storageService.Loaded += (_, _) =>
        {
            Rules = _storageService.GetOrCreate<ObservableList<ConfigurableRule>>(RulesKey);
            RulesChanged?.Invoke();
        };
    }

    /// <summary>
    /// Setzt die aktuell vom User angepassten Regeln.
    /// </summary>
    public void SetRulesAsync(ICollection<ConfigurableRule> rules)
    {
        // ToList takes a snapshot before Assign touches Rules, so passing Rules itself still hands
        // Assign a separate list.
        Rules.Assign(rules.ToList());
        _storageService.Save();
        RulesChanged?.Invoke();
    }

    /// <summary>
    /// Holt die vom User angepassten Regeln.
    /// </summary>
    internal async Task<ICollection<ConfigurableRule>> GetAllRulesAsync()
    {
        // Returns the live list, not a copy, so changes a caller makes to it change Rules
        // directly.
        return Rules;
    }

    /// <summary>
    /// Returns a new resolver on each call, usable as the TypeInfoResolver of
    /// JsonSerializerOptions.
    /// </summary>
    public static DefaultJsonTypeInfoResolver GetTypeInfoResolver() => new Resolver();
    private class Resolver : DefaultJsonTypeInfoResolver
    {
        public override JsonTypeInfo GetTypeInfo(Type type, System.Text.Json.JsonSerializerOptions options)
        {
            var jsonTypeInfo = base.GetTypeInfo(type, options);

            // Only the two rule interfaces get polymorphism options; every other type keeps its
            // default contract.
            if (jsonTypeInfo.Type == typeof(IRuleCondition))
            {
                // The discriminator strings are what stored JSON carries, so renaming one makes
                // saved rules of that type unreadable. An unknown discriminator reverts to the
                // base contract instead of failing, while serializing a type not listed here
                // throws.
                jsonTypeInfo.PolymorphismOptions = new()
                {
                    TypeDiscriminatorPropertyName = "$rulecondition-type",
                    IgnoreUnrecognizedTypeDiscriminators = true,
                    UnknownDerivedTypeHandling = System.Text.Json.Serialization.JsonUnknownDerivedTypeHandling.FailSerialization,
                    DerivedTypes =
                    {
                        new JsonDerivedType(typeof(AbsenceTypeCondition), "AbsenceType"),
                        new JsonDerivedType(typeof(AbsenceStatusCondition), "AbsenceStatus"),
                        new JsonDerivedType(typeof(AbsenceInDateRangeCondition), "AbsenceInDateRange"),
                        new JsonDerivedType(typeof(AttestationRequirementCondiditon), "AttestationRequirement"),
                        new JsonDerivedType(typeof(MinMinutesCondition), "MinMinutes"),
                        new JsonDerivedType(typeof(StudentAgeCondition), "StudentAge"),
                        new JsonDerivedType(typeof(StudentCondition), "Student"),
                        new JsonDerivedType(typeof(SubjectCondition), "Subject"),
                        new JsonDerivedType(typeof(SubjectGroupCondition), "SubjectGroup")
                    }
                };
            }
            else if (jsonTypeInfo.Type == typeof(IRuleEffect))
            {
                // Same scheme as for conditions, with its own discriminator property, so a new
                // effect type must be listed here before it can be saved.
                jsonTypeInfo.PolymorphismOptions = new()
                {
                    TypeDiscriminatorPropertyName = "$ruleeffect-type",
                    IgnoreUnrecognizedTypeDiscriminators = true,
                    UnknownDerivedTypeHandling = System.Text.Json.Serialization.JsonUnknownDerivedTypeHandling.FailSerialization,
                    DerivedTypes =
                    {
                        new JsonDerivedType(typeof(ExcuseAbsenceEffect), "ExcuseAbsence"),
                        new JsonDerivedType(typeof(MarkAsWarningEffect), "MarkAsWarning"),
                        new JsonDerivedType(typeof(ReportToTeacherEffect), "ReportToTeacher"),
                        new JsonDerivedType(typeof(SetAbsenceStatusEffect), "SetAbsenceStatus"),
                        new JsonDerivedType(typeof(SetRelevantTimeToEffect), "SetRelevantTimeTo"),
                    }
                };
            }

            return jsonTypeInfo;
        }
    }
}
