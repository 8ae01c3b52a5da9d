using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using CommunityToolkit.Mvvm.DependencyInjection;
using ZALVOTRO.ComponentModel;
using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.ComponentModel.MVVM.Services;

namespace ZALVOTRO.UI.Windows.Controls;

/// <summary>
/// An enhanced DataGrid control with automatic column generation based on data annotations,
/// custom cell templates for specific types (like Hinweisliste), and auto-commit functionality.
/// </summary>
public class DataGrid : System.Windows.Controls.DataGrid
{

    /// <summary>
    /// DependencyProperty for AutoCommit property.
    /// </summary>
    public static readonly DependencyProperty AutoCommitProperty =
        DependencyProperty.Register(nameof(AutoCommit), typeof(bool), typeof(DataGrid), new PropertyMetadata(true));

    /// <summary>
    /// Gets or sets a value indicating whether edits are committed as soon as a cell edit ends.
    /// </summary>
    [DefaultValue(true)]
    public bool AutoCommit
    {
        get => (bool)GetValue(AutoCommitProperty);
        set => SetValue(AutoCommitProperty, value);
    }

    /// <inheritdoc/>
    public DataGrid()
    {
        // UpdatedValue runs the row rule after the edited values have been written to the item, so
        // it checks the item's new state.
        RowValidationRules.Add(new RowDataInfoValidationRule() { ValidationStep = ValidationStep.UpdatedValue });

        Columns.CollectionChanged += OnColumnsCollectionChanged;

        // register event to style selected cell
        AddHandler(DataGridCell.SelectedEvent, new RoutedEventHandler(OnCellSelectionChanged));
        AddHandler(DataGridCell.UnselectedEvent, new RoutedEventHandler(OnCellSelectionChanged));       
    }

    /// <summary>
    /// Handles cell selection changes to apply/remove selected cell resources.
    /// </summary>
    private void OnCellSelectionChanged(object sender, RoutedEventArgs e)
    {
        // obtain cell instance
        if (e.OriginalSource is not DataGridCell cell)
            return;

        // get selected cell resources
        var selectedCellResources = GetSelectedCellResources();
        var mergedDictionaries = cell.Resources.MergedDictionaries;
        // The same dictionary instance is shared by all cells. Contains prevents a second merge
        // when Selected is raised for a cell that is already selected, and Remove simply does
        // nothing if the dictionary was never merged.
        if (cell.IsSelected)
        {
            // set selected cell resources
            if (!mergedDictionaries.Contains(selectedCellResources)) mergedDictionaries.Add(selectedCellResources);
        }
        else
        {
            // clear selected cell resources
            mergedDictionaries.Remove(selectedCellResources);
        }
    }

    /// <summary>Lazily created selected-cell resource dictionary.</summary>
    private ResourceDictionary? _selectedCellResources;

    /// <summary>CheckBox states for which to override the check background brushes.</summary>
    private static readonly string[] s_checkBoxStates =
    [
        "Unchecked", "UncheckedPointerOver", "UncheckedPressed",
        "Checked", "CheckedPointerOver", "CheckedPressed",
        "Indeterminate", "IndeterminatePointerOver", "IndeterminatePressed"
    ];

    /// <summary>Creates a selected-cell resource dictionary that draws check boxes in the selected row foreground.</summary>
    private ResourceDictionary GetSelectedCellResources()
    {
        // Created once per grid. The brushes are looked up when the first cell is selected and
        // then reused for every cell.
        if (_selectedCellResources != null) return _selectedCellResources;

        // check glyph should match the selected row's text
        var rowSelectedForeground = TryFindResource("DataGridRowSelectedForegroundThemeBrush") as Brush ?? Brushes.White;

        var resources = new ResourceDictionary
        {
            ["CheckBoxCheckGlyphForeground"] = rowSelectedForeground,
            ["CheckBoxCheckGlyphForegroundPressed"] = rowSelectedForeground
        };

        // box stroke in the selected row foreground, transparent fill
        foreach (var state in s_checkBoxStates)
        {
            resources[$"CheckBoxCheckBackgroundStroke{state}"] = rowSelectedForeground;
            resources[$"CheckBoxCheckBackgroundFill{state}"] = Brushes.Transparent;
        }

        return _selectedCellResources = resources;
    }

    /// <summary>
    /// Handles changes to the Columns collection when new columns are added.
    /// </summary>
    private void OnColumnsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Remove, Move and Reset notifications carry no new items.
        if (e.NewItems is null) return;

        foreach (var column in e.NewItems.OfType<DataGridColumn>())
        {
            ApplyCellLayout(column);
        }
    }

    /// <summary>
    /// Overrides the base method to handle automatic column generation with data annotation support.
    /// </summary>
    /// <param name="e">Event arguments containing information about the property and generated column.</param>
    protected override void OnAutoGeneratingColumn(DataGridAutoGeneratingColumnEventArgs e)
    {
        ArgumentNullException.ThrowIfNull(e);

        base.OnAutoGeneratingColumn(e);

        // The base raises the AutoGeneratingColumn event, so a handler may already have cancelled
        // the column. Columns without a property descriptor keep the base behaviour.
        if (e.Cancel || e.PropertyDescriptor is not PropertyDescriptor pd)
            return;

        if (!ShouldGenerateColumn(pd))
        {
            e.Cancel = true;
            return;
        }

        // Get attribute information
        var displayAttr = pd.Attributes.OfType<DisplayAttribute>().FirstOrDefault();
        var alignAttr = pd.Attributes.OfType<AlignAttribute>().FirstOrDefault();
        var formatAttr = pd.Attributes.OfType<DisplayFormatAttribute>().FirstOrDefault();
        var lookUpKeyAttr = pd.Attributes.OfType<LookupKeyAttribute>().FirstOrDefault();

        // Determine property type
        var propertyType = e.PropertyType;
        // For example, int? gives int, so nullable types are checked by their value type. Types
        // that are not nullable stay unchanged.
        var underlyingType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;

        // An empty string is used when there is no format attribute or it defines no null text. It
        // becomes the label of the null entry in combo boxes.
        var nullDisplayText = formatAttr?.NullDisplayText ?? "";

        var column = CreateColumn(e.PropertyName, propertyType, underlyingType, pd, lookUpKeyAttr, nullDisplayText);
        e.Column = column;

        ConfigureHeader(column, pd, displayAttr);

        var binding = new Binding(e.PropertyName);
        ConfigureBinding(binding, pd, formatAttr);

        // Combo box columns bind the selected value rather than a displayed text. They skip the
        // validation tooltip style and alignment, which target TextBlock and TextBox.
        if (column is DataGridComboBoxColumn comboCol)
        {
            comboCol.SelectedValueBinding = binding;
            comboCol.SortMemberPath = e.PropertyName;
        }
        else if (column is DataGridBoundColumn boundCol)
        {
            boundCol.Binding = binding;
            ApplyValidationStyle(boundCol);
            ApplyAlignment(boundCol, alignAttr, underlyingType);
        }
    
        // The binding has already been given to the column, but no cell has used it yet, so its
        // Mode can still be changed here. Once a Binding is in use it can no longer be modified,
        // so this must stay before any cell is generated.
        if (pd.IsReadOnly)
        {
            binding.Mode = BindingMode.OneWay;
            column.IsReadOnly = true;
        }

        // Enable sorting for comparable and nullable comparable types
        EnableNullableSorting(column, propertyType);
    }

    /// <summary>
    /// Determines whether the data grid should generate a column for the specified property descriptor.
    /// </summary>
    /// <remarks>This method checks attributes of the property descriptor to decide if a column should be
    /// generated. A column will not be generated if the property is explicitly marked as not browsable or if its
    /// display attribute disables auto generation.</remarks>
    /// <param name="pd">The property descriptor to evaluate. This parameter cannot be null.</param>
    /// <returns>true if a column should be generated for the property; otherwise, false.</returns>
    private static bool ShouldGenerateColumn(PropertyDescriptor pd)
    {
        var browsableAttr = pd.Attributes.OfType<BrowsableAttribute>().FirstOrDefault();
        if (browsableAttr is { Browsable: false })
            return false;

        var displayAttr = pd.Attributes.OfType<DisplayAttribute>().FirstOrDefault();
        if (displayAttr?.GetAutoGenerateField() == false)
            return false;

        return true;
    }

    /// <summary>
    /// Creates the appropriate column type based on property type and attributes.
    /// </summary>
    private DataGridColumn CreateColumn(string propertyName, Type propertyType, Type underlyingType, 
        PropertyDescriptor pd, LookupKeyAttribute? lookUpKeyAttr, string nullDisplayText)
    {
        // Hinweisliste - use template column
        if (underlyingType == typeof(HinweisListe))
        {
            return CreateHinweisColumn(propertyName);
        }

        // Boolean - use template column (to avoid the tri-state display)
        if (underlyingType == typeof(bool))
        {
            // This matches both bool and bool?, because the type was unwrapped from Nullable
            // before this check.
            return CreateCheckBoxColumn(propertyName, pd);
        }

        // Enum or LookupKey or has converter - use combo box        
        if (lookUpKeyAttr != null || propertyType.IsEnum || 
            (pd.Converter != null && pd.Converter.GetStandardValuesSupported()))
        {
            var comboBoxColumn = new DataGridComboBoxColumn();
            SetupComboBoxSource(comboBoxColumn, lookUpKeyAttr, propertyType, pd.Converter, nullDisplayText);
            return comboBoxColumn;
        }

        // URI - use hyperlink column
        if (typeof(Uri).IsAssignableFrom(propertyType))
        {
            return new DataGridHyperlinkColumn();
        }

        // Default - text column
        return new DataGridTextColumn();
    }

    /// <summary>
    /// Applies default vertical alignment, margins and padding to the element styles of a column.
    /// </summary>
     private void ApplyCellLayout(DataGridColumn column)
    {
        var centered = (FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
        var contentMargin = (FrameworkElement.MarginProperty, s_cellContentMargin);

        switch (column)
        {
            case DataGridCheckBoxColumn checkBoxColumn:
                checkBoxColumn.ElementStyle = WithDefaults(checkBoxColumn.ElementStyle, typeof(CheckBox), centered);
                checkBoxColumn.EditingElementStyle = WithDefaults(checkBoxColumn.EditingElementStyle, typeof(CheckBox), centered);
                break;

            case DataGridComboBoxColumn comboBoxColumn:
                comboBoxColumn.ElementStyle = WithDefaults(comboBoxColumn.ElementStyle, typeof(ComboBox), centered, contentMargin);
                comboBoxColumn.EditingElementStyle = CreateComboBoxEditingStyle(comboBoxColumn.EditingElementStyle);
                break;

            case DataGridTextColumn textColumn:
                textColumn.ElementStyle = WithDefaults(textColumn.ElementStyle, typeof(TextBlock), centered, contentMargin);
                textColumn.EditingElementStyle = WithDefaults(textColumn.EditingElementStyle, typeof(TextBox),
                    (Control.PaddingProperty, s_cellEditPadding), (Control.VerticalContentAlignmentProperty, VerticalAlignment.Center));
                break;

            case DataGridHyperlinkColumn hyperlinkColumn:
                hyperlinkColumn.ElementStyle = WithDefaults(hyperlinkColumn.ElementStyle, typeof(TextBlock), centered, contentMargin);
                break;
        }
    }

    /// <summary>
    /// Builds the editing style for a combo box column, based on the theme's combo box style when the
    /// column has no custom editing style.
    /// </summary>
    private Style CreateComboBoxEditingStyle(Style? editingStyle)
    {
        // A custom editing style is kept as the base. A built-in column default is replaced by the
        // theme's ComboBox style, and if none is found the given style is kept.
        var basedOn = editingStyle is not null && !s_columnDefaultStyles.Contains(editingStyle)
            ? editingStyle
            : TryFindResource(typeof(ComboBox)) as Style ?? editingStyle;

        var style = new Style(typeof(ComboBox), basedOn);
        // The selection setter is added only when the theme style was substituted, so a custom
        // style keeps its own choice.
        if (basedOn != editingStyle)
        {
            // do not synchronize the selection with the current item of the items source
            style.Setters.Add(new Setter(Selector.IsSynchronizedWithCurrentItemProperty, false));
        }
        style.Setters.Add(new Setter(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center));
        style.Setters.Add(new Setter(FrameworkElement.MarginProperty, new Thickness(4, 0, 4, 0)));
        // Removes any theme minimum height, so the combo box can fit the row height.
        style.Setters.Add(new Setter(FrameworkElement.MinHeightProperty, 0.0));
        return style;
    }

    // built-in column styles, whose setters do not count as explicitly set
    private static readonly HashSet<Style> s_columnDefaultStyles = new()
    {
        DataGridTextColumn.DefaultElementStyle, DataGridTextColumn.DefaultEditingElementStyle,
        DataGridCheckBoxColumn.DefaultElementStyle, DataGridCheckBoxColumn.DefaultEditingElementStyle,
        DataGridHyperlinkColumn.DefaultElementStyle, DataGridHyperlinkColumn.DefaultEditingElementStyle,
        DataGridComboBoxColumn.DefaultElementStyle, DataGridComboBoxColumn.DefaultEditingElementStyle,
    };

    private static readonly Thickness s_cellContentMargin = new(12, 0, 12, 0);
    private static readonly Thickness s_cellEditPadding = new(10, 0, 10, 0);

    /// <summary>
    /// Extends a style with default setters. Setters set by other styles take precedence and no derived
    /// style will be created if all passed setters are already specified in <paramref name="baseStyle"/>.
    /// </summary>
    private static Style? WithDefaults(Style? baseStyle, Type targetType, params (DependencyProperty Property, object Value)[] values)
    {
        // Only properties that no style in the chain sets explicitly get a default. If none are
        // missing, the same style instance is returned and nothing new is created.
        var missingValues = values.Where(v => !IsSetExplicitly(baseStyle, v.Property)).ToList();
        if (missingValues.Count == 0) return baseStyle;

        // The target type is taken from the base style so the derived style stays compatible with
        // it. targetType is used only when there is no base.
        Style derived = new(baseStyle?.TargetType ?? targetType, baseStyle);
        foreach (var (property, value) in missingValues) derived.Setters.Add(new Setter(property, value));
        return derived;
    }

    /// <summary>
    /// Determines whether a style chain (excluding inherited WPF column defaults) explicitly sets a property.
    /// </summary>
    private static bool IsSetExplicitly(Style? style, DependencyProperty property)
    {
        // The walk stops at WPF's built-in column styles, so their setters never count as set and
        // the layout defaults still apply on top of them.
        for (var current = style; current is not null && !s_columnDefaultStyles.Contains(current); current = current.BasedOn)
        {
            if (current.Setters.OfType<Setter>().Any(s => s.Property == property)) return true;
        }
        return false;
    }

    /// <summary>
    /// Creates a read-only template column for Hinweisliste values.
    /// </summary>
    private DataGridTemplateColumn CreateHinweisColumn(string propertyName)
    {
        var content = new FrameworkElementFactory(typeof(ContentPresenter));
        content.SetBinding(ContentPresenter.ContentProperty, new Binding(propertyName) { Mode = BindingMode.OneWay });

        if (TryFindResource("ZALVOTRO.HinweisListeTemplate") is DataTemplate hinweisListeTemplate)
        {
            content.SetValue(ContentPresenter.ContentTemplateProperty, hinweisListeTemplate);
        }

        return new DataGridTemplateColumn
        {
            CellTemplate = new DataTemplate { VisualTree = content },
            SortMemberPath = propertyName,
            IsReadOnly = true // notes are not edited in the grid
        };
    }

    /// <summary>
    /// Creates a check box column that displays True/False as checked/unchecked (hides the tri-state display).
    /// </summary>
    private static DataGridTemplateColumn CreateCheckBoxColumn(string propertyName, PropertyDescriptor pd)
    {
        var column = new DataGridTemplateColumn();
        var checkBox = new FrameworkElementFactory(typeof(CheckBox));
        checkBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding(propertyName)
        {
            Mode = pd.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        checkBox.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
        checkBox.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);

        if (pd.IsReadOnly)
        {
            column.IsReadOnly = true;
            // This blocks clicks as well, so a read-only value cannot be toggled even visually.
            checkBox.SetValue(UIElement.IsHitTestVisibleProperty, false);
        }

        column.CellTemplate = new DataTemplate { VisualTree = checkBox };
        return column;
    }

    /// <summary>
    /// Sets up header text and tooltip based on attributes.
    /// </summary>
    private void ConfigureHeader(DataGridColumn column, PropertyDescriptor pd, DisplayAttribute? displayAttr)
    {
        // Default from PropertyDescriptor
        if (pd.DisplayName is not null)
        {
            column.Header = pd.DisplayName;
        }

        // Override from DisplayAttribute
        if (displayAttr is not null)
        {
            var shortName = displayAttr.GetShortName();
            if (!string.IsNullOrEmpty(shortName))
            {
                column.Header = shortName;
            }

            // This only applies when the descriptor gave no display name and there is no short
            // name.
            column.Header ??= displayAttr.GetName();

            // Set tooltip from description
            SetDescriptionTooltip(column, displayAttr.GetDescription());
        }
    }

    /// <summary>
    /// Binds a combo box column to lookup values, enum values or converter-provided standard values.
    /// </summary>
    /// <remarks>LookupKey values are resolved through <see cref="ILookupRepository"/>. Standard values are
    /// materialized as an array that always contains a null entry.</remarks>
    private static void SetupComboBoxSource(DataGridComboBoxColumn column, LookupKeyAttribute? lookUpAttr, Type propertyType, TypeConverter? converter, string nullDisplayText)
    {
        // Without an Ioc provider, a repository or a dictionary for the key, the column gets no
        // items source. The enum and converter branches are not tried in that case.
        if (lookUpAttr is not null && Ioc.Default is not null)
        {
            var repository = Ioc.Default.GetService<ILookupRepository>();
            if (repository is not null && repository.TryGetDictionary(lookUpAttr.Key, out var dictionary))
            {
                var binding = new Binding()
                {
                    Source = dictionary,
                    Mode = BindingMode.OneWay,
                    Converter = new KeyListConverter(),
                    ConverterParameter = nullDisplayText
                };

                BindingOperations.SetBinding(column, DataGridComboBoxColumn.ItemsSourceProperty, binding);
                // Items are shown by their Value and stored by their Key.
                column.DisplayMemberPath = nameof(KeyValuePair<object, object>.Value);
                column.SelectedValuePath = nameof(KeyValuePair<object, object>.Key);
                return;
            }
        }
        else if (propertyType.IsEnum)
        {
            // This branch is reached only for a non-nullable enum, so no null entry is offered.
            column.ItemsSource = Enum.GetValues(propertyType);
            return;
        }
        else if (converter != null && converter.GetStandardValuesSupported())
        {
            var converterValues = converter.GetStandardValues();
            if (converterValues != null)
            {
                // null is always offered as an entry, shown with the null display text
                var baseValues = (from object value in converterValues where value != null select value)
                        .Union([null]);

                var binding = new Binding()
                {
                    Source = baseValues.ToArray(),
                    Mode = BindingMode.OneWay,
                    Converter = new EnumerableNullReplaceConverter(),
                    ConverterParameter = nullDisplayText
                };
                BindingOperations.SetBinding(column, DataGridComboBoxColumn.ItemsSourceProperty, binding);
            }
        }
    }

    /// <summary>
    /// Configures binding for the column with format strings and validation.
    /// </summary>
    private void ConfigureBinding(Binding binding, PropertyDescriptor pd, DisplayFormatAttribute? formatAttr)
    {
        // Converter culture must have IETF language tag, do not use CultureInfo.InvariantCulture.
        binding.ConverterCulture ??= CultureInfo.CurrentUICulture;

        // Set UpdateSourceTrigger based on AutoCommit
        if (AutoCommit)
        {
            // Without AutoCommit the binding keeps its default trigger, which for text boxes means
            // the value is written when focus is lost.
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
        }

        // Apply format string
        if (formatAttr is not null && !string.IsNullOrEmpty(formatAttr?.DataFormatString))
        {
            binding.StringFormat = formatAttr.DataFormatString;
        }

        // Report data errors of the bound item
        binding.ValidatesOnDataErrors = true;
        // These report errors from IDataErrorInfo on the item in addition to the rule below.
        binding.NotifyOnValidationError = true;

        // Add cell validation rule
        binding.ValidationRules.Add(new CellDataInfoValidationRule(pd)
        {
            ValidationStep = ValidationStep.UpdatedValue,
            ValidatesOnTargetUpdated = true
        });
    }

    /// <summary>
    /// Applies alignment based on alignment attribute and numeric type.
    /// </summary>
    private void ApplyAlignment(DataGridBoundColumn column, AlignAttribute? alignAttr, Type type)
    {
        // The type passed in is already unwrapped, so this repeat has no effect on it.
        var underlyingType = Nullable.GetUnderlyingType(type) ?? type;

        // Without an attribute, numbers are right-aligned and everything else is left-aligned. An
        // undefined attribute value also falls back to left.
        var alignment = System.Windows.TextAlignment.Left;
        if (alignAttr is not null)
        {
            alignment = alignAttr.Align switch
            {
                ZALVOTRO.ComponentModel.TextAlignment.Right => System.Windows.TextAlignment.Right,
                ZALVOTRO.ComponentModel.TextAlignment.Center => System.Windows.TextAlignment.Center,
                ZALVOTRO.ComponentModel.TextAlignment.Justify => System.Windows.TextAlignment.Justify,
                _ => System.Windows.TextAlignment.Left,
            };
        }
        else if (IsNumericType(underlyingType))
        {
            alignment = System.Windows.TextAlignment.Right;
        }

        // Apply alignment to cell style        
        column.ElementStyle = FrameworkElementExtender.DeriveStyle<TextBlock>(this, column.ElementStyle);
        column.ElementStyle.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, alignment));

        // Apply alignment to editing style if TextBox
        if (column is DataGridTextColumn textColumn)
        {
            // Each call wraps the current editing style. Setting the alignment here makes it win
            // over the same setter in any base style.
            var textBoxStyle = new Style(typeof(TextBox), textColumn.EditingElementStyle);
            textBoxStyle.Setters.Add(new Setter(TextBox.TextAlignmentProperty, alignment));
            textColumn.EditingElementStyle = textBoxStyle;
        }
    }

    /// <summary>
    /// Determines if a type is numeric.
    /// </summary>
    private static bool IsNumericType(Type type)
    {
        return type == typeof(int) || type == typeof(double) ||
               type == typeof(decimal) || type == typeof(long) ||
               type == typeof(float) || type == typeof(short) ||
               type == typeof(byte) || type == typeof(sbyte) ||
               type == typeof(uint) || type == typeof(ulong) ||
               type == typeof(ushort);
    }

    /// <summary>
    /// Applies validation style trigger to show error tooltips.
    /// </summary>
    private static void ApplyValidationStyle(DataGridBoundColumn column)
    {
        // The trigger is added to a new derived style rather than to the existing one, so a style
        // shared with other columns is not changed.
        var elementStyle = column.ElementStyle != null 
            ? new Style(column.ElementStyle.TargetType, column.ElementStyle)
            : new Style(typeof(TextBlock));

        var trigger = new Trigger
        {
            Property = Validation.HasErrorProperty,
            Value = true
        };

        var setter = new Setter
        {
            Property = FrameworkElement.ToolTipProperty,
            Value = new Binding("(Validation.Errors)/ErrorContent")
            {
                RelativeSource = RelativeSource.Self
            }
        };

        trigger.Setters.Add(setter);
        elementStyle.Triggers.Add(trigger);

        column.ElementStyle = elementStyle;
    }

    /// <summary>
    /// Sets a tooltip on the column header when a description is available.
    /// </summary>
    private void SetDescriptionTooltip(DataGridColumn column, string? description)
    {
        // Without a description the header style is left untouched.
        if (string.IsNullOrEmpty(description)) return;

        // show the description while the mouse is over the header
        column.HeaderStyle = FrameworkElementExtender.DeriveStyle<DataGridColumnHeader>(this, column.HeaderStyle);

        // The tooltip is set only while the mouse is over the header.
        var trigger = new Trigger { Property = IsMouseOverProperty, Value = true };
        trigger.Setters.Add(new Setter(ToolTipProperty, description));
        column.HeaderStyle.Triggers.Add(trigger);
    }

    /// <summary>
    /// Makes columns sortable when the property type or its generic value type argument is IComparable.
    /// </summary>
    private static void EnableNullableSorting(DataGridColumn column, Type propertyType)
    {
        // Nullable<T> does not implement IComparable itself, so int matches here while int? only
        // matches the generic-argument test below.
        if (typeof(IComparable).IsAssignableFrom(propertyType))
        {
            column.CanUserSort = true;
        }
        else if (propertyType.IsGenericType && 
                 propertyType.IsValueType && 
                 typeof(IComparable).IsAssignableFrom(propertyType.GetGenericArguments()[0]))
        {
            column.CanUserSort = true;
        }
    }

    /// <summary>
    /// Handles cell edit ending events to manage auto-commit functionality.
    /// </summary>
    protected override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
    {
        // Pass to base first, so handlers can cancel the edit before it is committed
        base.OnCellEditEnding(e);

        // Guard against reentrant calls; cancelled edits are not committed
        if (AutoCommit && !_isManualEditCommit && !e.Cancel && e.EditAction == DataGridEditAction.Commit)
        {
            _isManualEditCommit = true;
            try
            {
                // Commit the row edit
                CommitEdit(DataGridEditingUnit.Row, exitEditingMode: true);
            }
            finally
            {
                // Reset the reentrancy guard
                _isManualEditCommit = false;
            }
        }
    }
    private bool _isManualEditCommit;
}

/// <summary>
/// Internal converter that replaces null entries of a sequence with the converter parameter.
/// </summary>
internal sealed class EnumerableNullReplaceConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is IEnumerable row)
        {
            // Each null becomes the parameter, or "" when there is no parameter. For example, [A,
            // null] with "(none)" gives [A, "(none)"].
            return row.Cast<object>().Select(x => x ?? parameter ?? "").ToArray();
        }

        // DoNothing leaves the target's current value unchanged instead of clearing it.
        return Binding.DoNothing;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // The items source is bound one way, so converting back is never needed.
        throw new NotSupportedException();
    }
}
