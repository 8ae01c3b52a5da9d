/*
 * Describes one dynamic MetaObject property: its type, whether it accepts null, its read-only flag
 * from ReadOnlyAttribute and an effective default. The default is computed once, in the
 * constructor. GetValue, SetValue and ResetValue hand off to the MetaObject passed as the
 * component, which holds the actual values. CanResetValue and ShouldSerializeValue return true
 * only while that object stores a non-default value. A non-empty DisplayAttribute overrides the
 * display name, description and category.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace ZALVOTRO.ComponentModel.MetaBase
{
    public sealed class MetaPropertyDescriptor : PropertyDescriptor
    {
        private readonly bool _allowsNull;
        private readonly bool _isReadOnly;

        public MetaPropertyDescriptor(string name,
            [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicParameterlessConstructor)]
            Type type,
            params Attribute[] attributes)
            : base(name, attributes)
        {
            ArgumentNullException.ThrowIfNull(type);
            // Must be assigned before _allowsNull and CoerceDefault, both of which read the type.
            PropertyType = type;
            // Reference types and Nullable<T> accept null. For example, int gives false, while
            // int? and string give true.
            _allowsNull = !type.IsValueType || Nullable.GetUnderlyingType(type) is not null;
            _isReadOnly = Attributes[typeof(ReadOnlyAttribute)] is ReadOnlyAttribute ro && ro.IsReadOnly;

            // Coerced Default, konkreter Instanz-Fallback
            if (Attributes[typeof(DefaultValueAttribute)] is DefaultValueAttribute dv)
                EffectiveDefaultValue = CoerceDefault(dv.Value);
            else
                EffectiveDefaultValue = _allowsNull ? null : Activator.CreateInstance(type);
        }

        public object? EffectiveDefaultValue { get; }

        /// <summary>
        /// Only MetaObject components are accepted; Cast rejects anything else.
        /// </summary>
        public override Type ComponentType => typeof(MetaObject);
        public override bool IsReadOnly => _isReadOnly;
        public override Type PropertyType { get; }

        // DisplayAttribute als erste Quelle
        public override string DisplayName =>
            Attributes[typeof(DisplayAttribute)] is DisplayAttribute d && d.GetName() is { Length: > 0 } n
                ? n : base.DisplayName;
        /// <summary>
        /// Falls back to the base description when there is no DisplayAttribute or its description
        /// is null or empty; Category below works the same way with the group name.
        /// </summary>
        public override string Description =>
            Attributes[typeof(DisplayAttribute)] is DisplayAttribute d && d.GetDescription() is { Length: > 0 } s
                ? s : base.Description;
        public override string Category =>
            Attributes[typeof(DisplayAttribute)] is DisplayAttribute d && d.GetGroupName() is { Length: > 0 } c
                ? c : base.Category;

        private static MetaObject Cast(object component)
            => component as MetaObject
               ?? throw new ArgumentException("Die Komponente muss vom Typ MetaObject sein.", nameof(component));

        /// <summary>
        /// A null component reaches Cast, where the as-cast yields null and an ArgumentException is
        /// thrown.
        /// </summary>
        public override object? GetValue(object? component) => Cast(component!).GetValue(this);
        public override void SetValue(object? component, object? value) => Cast(component!).SetValue(this, value);
        public override void ResetValue(object? component) => Cast(component!).Reset(this);
        public override bool CanResetValue(object? component) => Cast(component!).HasValue(this);
        /// <summary>
        /// True only while a non-default value is stored, matching CanResetValue.
        /// </summary>
        public override bool ShouldSerializeValue(object? component) => Cast(component!).HasValue(this);

        // Prüfung als interne Hilfsmethode
        internal void ValidateValue(object? value)
        {
            // Null passes only for types that accept null.
            if (value is null)
            {
                if (!_allowsNull)
                    throw new ArgumentNullException(nameof(value),
                        $"Eigenschaft '{Name}' ({PropertyType.Name}) erlaubt kein null.");
                return;
            }

            // Accepts the exact type or a derived type without conversion. For example, an Int32
            // value for an Int64 property throws.
            if (!PropertyType.IsInstanceOfType(value))
                throw new ArgumentException(
                    $"Ein Wert vom Typ '{value.GetType().Name}' passt nicht zur Eigenschaft '{Name}' ({PropertyType.Name}).",
                    nameof(value));
        }

        /// <summary>
        /// Runs inside the constructor, so it depends on PropertyType and _allowsNull already being
        /// set.
        /// </summary>
        private object? CoerceDefault(object? value)
        {
            if (value is null)
            {
                if (!_allowsNull)
                    throw new ArgumentException(
                        $"Der Standardwert von '{Name}' darf für den Typ '{PropertyType.Name}' nicht null sein.");
                return null;
            }

            if (PropertyType.IsInstanceOfType(value))
                return value;

            // Converts to the underlying type of Nullable<T>. For example, DefaultValue("3") on an
            // int? property passes through Convert.ChangeType("3", Int32) under the invariant
            // culture and gives 3.
            var target = Nullable.GetUnderlyingType(PropertyType) ?? PropertyType;
            try
            {
                // Enum strings are parsed by member name, and numbers are converted through
                // Enum.ToObject, so both "Red" and 1 can name an enum default.
                object? coerced = target.IsEnum
                    ? (value is string text ? Enum.Parse(target, text) : Enum.ToObject(target, value))
                    : Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
                return coerced;
            }
            catch (Exception ex) when (ex is InvalidCastException or FormatException
                                           or OverflowException or ArgumentException)
            {
                // Wraps only the listed conversion failures; any other exception propagates
                // unchanged.
                throw new ArgumentException(
                    $"Der Standardwert '{value}' passt nicht zum Typ '{PropertyType.Name}' der Eigenschaft '{Name}'.", ex);
            }
        }

    }
}
