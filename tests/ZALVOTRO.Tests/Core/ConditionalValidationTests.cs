/*
 * Checks the conditional validation attributes through the standard DataAnnotations Validator:
 * each one checks its property only while a named condition property has the given value. Row
 * keeps its conditions in private properties, one of them declared in RowBase, so the tests show
 * that conditions are found on the base class as well. Misnamed names a property that does not
 * exist. Validate keeps only the error messages, in the order the Validator reports them.
 */
using System.ComponentModel.DataAnnotations;
using ZALVOTRO.ComponentModel.DataAnnotations;

namespace ZALVOTRO.Tests.Core;

public class ConditionalValidationTests
{
    /// <summary>Like ZALVOTRO.UntisTool's teacher rows: the conditions are private properties, one of them in a base class.</summary>
    private class RowBase
    {
        public bool IsIgnored { get; set; }
        /// <summary>
        /// Private and declared in the base class, so Row's EMail attribute names it by a string
        /// literal; the tests expect it to be found anyway.
        /// </summary>
        private bool IsValidatingEMail => !IsIgnored;
    }

    private sealed class Row : RowBase
    {
        /// <summary>
        /// False while Beamter keeps its default, so the first test sees no Schlüssel error.
        /// </summary>
        private bool IsValidatingSchlüssel => !IsIgnored && Beamter;

        public bool Beamter { get; set; }

        [RequiredIf(nameof(IsIgnored), false, ErrorMessage = "Nachname wird benötigt!")]
        public string? Nachname { get; set; }

        [RequiredIf(nameof(IsValidatingSchlüssel), true, ErrorMessage = "Schlüssel wird benötigt!")]
        [RangeIf(1, 4, nameof(IsValidatingSchlüssel), true)]
        public int? Schlüssel { get; set; }

        [EmailAddressIf("IsValidatingEMail", true, ErrorMessage = "E-Mail ist ungültig!")]
        public string? EMail { get; set; }

        /// <summary>
        /// The default "L" passes, so an ignored or a new row gets no Kennzeichen error.
        /// </summary>
        [MustContainsIf(nameof(IsIgnored), false, 'L', 'P', 'A', ErrorMessage = "Kennzeichen ist ungültig!")]
        public string Kennzeichen { get; set; } = "L";
    }

    private sealed class Misnamed
    {
        [RequiredIf("Fehlt", true)]
        public string? Name { get; set; }
    }

    private static List<string?> Validate(object instance)
    {
        var results = new List<ValidationResult>();
        // Without validateAllProperties the Validator checks only attributes deriving from
        // RequiredAttribute, so the range, e-mail and contains checks might never run.
        Validator.TryValidateObject(instance, new ValidationContext(instance), results, validateAllProperties: true);
        return results.Select(r => r.ErrorMessage).ToList();
    }

    [Theory]
    [InlineData(false, new[] { "Nachname wird benötigt!" })]
    [InlineData(true, new string[0])]
    public void RequiredIf_ValidatesOnlyWhenConditionHolds(bool ignored, string[] expected)
    {
        // With ignored false, only Nachname fails: Schlüssel is skipped because Beamter is false,
        // a null EMail counts as valid, and Kennzeichen is "L".
        var row = new Row { IsIgnored = ignored };

        Assert.Equal(expected, Validate(row));
    }

    [Fact]
    public void PrivateConditions_AreRead_AlsoFromTheBaseClass()
    {
        var row = new Row { Nachname = "Muster", Beamter = true, EMail = "kein-mail", Kennzeichen = "Z" };

        // Schlüssel is missing while its condition holds, "kein-mail" has no @, and "Z" is not one
        // of L, P or A; Nachname is set, so it gives no error.
        Assert.Equal(new[] { "Schlüssel wird benötigt!", "E-Mail ist ungültig!", "Kennzeichen ist ungültig!" }, Validate(row));

        // All four conditions depend on IsIgnored, so setting it switches every check off.
        row.IsIgnored = true;
        Assert.Empty(Validate(row));
    }

    [Fact]
    public void WithoutOwnErrorMessage_TheInnerMessageIsUsed()
    {
        // 7 lies outside 1 to 4, and Nachname is set, so the range check is the only error.
        var row = new Row { Nachname = "Muster", Beamter = true, Schlüssel = 7 };

        var result = new List<ValidationResult>();
        Validator.TryValidateObject(row, new ValidationContext(row), result, validateAllProperties: true);

        var error = Assert.Single(result);
        // RangeIf sets no ErrorMessage, so the message is RangeAttribute's own text, formatted
        // with the property name.
        Assert.Equal(new RangeAttribute(1, 4).FormatErrorMessage(nameof(Row.Schlüssel)), error.ErrorMessage);
        Assert.Equal([nameof(Row.Schlüssel)], error.MemberNames);
    }

    [Fact]
    public void UnknownDependentProperty_Throws()
    {
        // The unknown name is only noticed when validation runs, not when the object is created.
        Assert.Throws<MissingMemberException>(() => Validate(new Misnamed()));
    }
}
