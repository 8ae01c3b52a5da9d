using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.DependencyInjection;
using Data = System.Windows.Data;
using ValidationResult = System.Windows.Controls.ValidationResult;

namespace ZALVOTRO.UI.Windows.Controls;

/// <summary>
/// Provides access to the IDataErrorInfo interface on DataGrid cell edits.
/// </summary>
/// <param name="propertyDescriptor">The descriptor of the property validated on the underlying row object.</param>
internal sealed class CellDataInfoValidationRule(PropertyDescriptor propertyDescriptor) : ValidationRule
{
    ///<inheritdoc/>
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        if (value is Data::BindingExpression bindingExpression)
        {
            var rowItem = bindingExpression.DataItem;
            // The new-item placeholder row of a DataGrid is matched by its ToString text and never
            // validated.
            if (rowItem is null || rowItem.ToString() == "{DataGrid.NewItemPlaceholder}")
                return ValidationResult.ValidResult;
            // Rows whose type has no real CLR property of that name but supply a custom type
            // descriptor are skipped.
            if (rowItem.GetType().GetProperty(propertyDescriptor.Name) is null && rowItem is ICustomTypeDescriptor)
            {
                // Es handelt sich um einen dynamischen Typ ...
                return ValidationResult.ValidResult;
            }
            // Validierung auf der DTO Eigenschaft ...
            var context = new ValidationContext(rowItem, Ioc.Default, default)
            {
                MemberName = propertyDescriptor.Name,
                DisplayName = propertyDescriptor.DisplayName,
            };
            // The value is read from the row object, not from the edited binding value.
            var cellValue = propertyDescriptor.GetValue(rowItem);
            var validationResults = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
            var isValid = Validator.TryValidateProperty(cellValue, context, validationResults);
            // Only the first failing attribute message is reported for the cell.
            if (!isValid)
                return new ValidationResult(false, validationResults[0].ErrorMessage);
        }
        return ValidationResult.ValidResult;
    }
}
