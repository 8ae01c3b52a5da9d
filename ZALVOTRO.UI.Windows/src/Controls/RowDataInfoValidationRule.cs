/*
 * Validates a DataGrid row group by joining the non-empty Error texts of its IDataErrorInfo items
 * into one failed result. Input that is not a BindingGroup, or a group with no such error, counts
 * as valid.
 */
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Windows.Controls;
using Data = System.Windows.Data;

namespace ZALVOTRO.UI.Windows.Controls;

/// <summary>
/// Validates an entire DataGrid row by collecting the errors reported by its <see cref="IDataErrorInfo"/> items.
/// </summary>
internal sealed class RowDataInfoValidationRule : ValidationRule
{
    ///<inheritdoc/>
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        if (value is Data::BindingGroup bindingGroup)
        {
            // Null until the first error, so null means valid.
            StringBuilder? validationError = default;

            foreach (var item in bindingGroup.Items)
            {
                if (item is IDataErrorInfo error && !string.IsNullOrEmpty(error.Error))
                {
                    validationError ??= new();

                    // The separator goes only between entries, e.g. "A" and "B" give "A, B".
                    if (validationError.Length > 0)
                        validationError.Append(", ");

                    validationError.Append(error.Error);
                }
            }

            if (validationError is not null)
                return new ValidationResult(false, validationError.ToString());
        }

        return ValidationResult.ValidResult;
    }
}
