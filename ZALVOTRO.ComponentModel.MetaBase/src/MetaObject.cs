/*
 * Stores one object's values for the properties of its MetaClass in a dictionary keyed by name.
 * Only values that differ from the descriptor's effective default are stored; a missing key reads
 * as the default. Every access path goes through Own or Require to get a descriptor registered in
 * the MetaClass, then through GetCore or SetCore. ObservableObject raises PropertyChanging and
 * PropertyChanged around each real change. The ICustomTypeDescriptor implementation makes
 * TypeDescriptor-based consumers see the MetaClass properties instead of the CLR members.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZALVOTRO.ComponentModel.MetaBase
{
    public sealed class MetaObject : ObservableObject, ICustomTypeDescriptor
    {
        private const string TrimMessage = "PropertyDescriptor's PropertyType cannot be statically discovered.";

        /// <summary>
        /// Invariant: never holds a value equal to the descriptor's EffectiveDefaultValue, so key
        /// presence means "explicitly set".
        /// </summary>
        private readonly Dictionary<string, object?> _data = new();

        public MetaObject(MetaClass metaClass)
        {
            ArgumentNullException.ThrowIfNull(metaClass);
            MetaClass = metaClass;
        }

        public MetaClass MetaClass { get; }

        /// <summary>
        /// Accepts only the exact descriptor instance registered in this object's MetaClass, not
        /// merely one with a matching name.
        /// </summary>
        public object? this[PropertyDescriptor pd]
        {
            get => GetCore(Own(pd));
            set => SetCore(Own(pd), value);
        }

        public object? this[string propertyName]
        {
            get => GetCore(Require(propertyName));
            set => SetCore(Require(propertyName), value);
        }

        internal object? GetValue(MetaPropertyDescriptor descriptor) => GetCore(Own(descriptor));
        internal void SetValue(MetaPropertyDescriptor descriptor, object? value) => SetCore(Own(descriptor), value);

        internal void Reset(MetaPropertyDescriptor descriptor)
        {
            var name = Own(descriptor).Name;
            // Resetting a property that has no stored value raises no events.
            if (!_data.ContainsKey(name)) return;
            OnPropertyChanging(name);
            _data.Remove(name);
            OnPropertyChanged(name);
        }

        internal bool HasValue(MetaPropertyDescriptor descriptor)
            => _data.ContainsKey(Own(descriptor).Name);

        private object? GetCore(MetaPropertyDescriptor descriptor)
            => _data.TryGetValue(descriptor.Name, out var value) ? value : descriptor.EffectiveDefaultValue;

        private void SetCore(MetaPropertyDescriptor descriptor, object? value)
        {
            // Checked before validation, so a read-only property keeps its default through every
            // setter path.
            if (descriptor.IsReadOnly)
                throw new InvalidOperationException($"Eigenschaft '{descriptor.Name}' ist schreibgeschützt.");

            // Throws before any event is raised, so a rejected value leaves both the state and the
            // listeners untouched.
            descriptor.ValidateValue(value);

            // Compares with the effective value, stored or default. For example, setting 0 on an
            // int property that was never set is a no-op and raises no events.
            if (Equals(GetCore(descriptor), value))
                return; // No-op

            var name = descriptor.Name;
            OnPropertyChanging(name);
            // Setting the value back to its default removes the entry. HasValue then turns false,
            // and so do CanResetValue and ShouldSerializeValue.
            if (Equals(value, descriptor.EffectiveDefaultValue))
                _data.Remove(name); // Default == absent
            else
                _data[name] = value;
            OnPropertyChanged(name);
        }

        private MetaPropertyDescriptor Require(string propertyName)
        {
            ArgumentNullException.ThrowIfNull(propertyName);
            return MetaClass.Find(propertyName)
                ?? throw new ArgumentException(
                    $"Eigenschaft '{propertyName}' ist in der MetaClass '{MetaClass.Name}' nicht definiert.",
                    nameof(propertyName));
        }

        private MetaPropertyDescriptor Own(PropertyDescriptor descriptor)
        {
            ArgumentNullException.ThrowIfNull(descriptor);
            var own = MetaClass.Find(descriptor.Name);
            // A descriptor with the same name from another MetaClass, or a separately constructed
            // one, fails the ReferenceEquals check.
            if (own is null || !ReferenceEquals(own, descriptor))
                throw new ArgumentException(
                    $"Der PropertyDescriptor '{descriptor.Name}' gehört nicht zur MetaClass '{MetaClass.Name}'.",
                    nameof(descriptor));
            return own;
        }

        // ICustomTypeDescriptor
        private static readonly TypeConverter s_converter = new(); // singleton default

        /// <summary>
        /// Reports no class-level attributes, whatever the descriptors carry.
        /// </summary>
        System.ComponentModel.AttributeCollection ICustomTypeDescriptor.GetAttributes() => AttributeCollection.Empty;
        string ICustomTypeDescriptor.GetClassName() => MetaClass.Name;
        string? ICustomTypeDescriptor.GetComponentName() => null;
        [RequiresUnreferencedCode(TrimMessage)]
        TypeConverter ICustomTypeDescriptor.GetConverter() => s_converter;
        [RequiresUnreferencedCode(TrimMessage)]
        EventDescriptor? ICustomTypeDescriptor.GetDefaultEvent() => null;
        [RequiresUnreferencedCode(TrimMessage)]
        PropertyDescriptor? ICustomTypeDescriptor.GetDefaultProperty() => null;
        [RequiresUnreferencedCode(TrimMessage)]
        object? ICustomTypeDescriptor.GetEditor(Type editorBaseType) => null;
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() => EventDescriptorCollection.Empty;
        [RequiresUnreferencedCode(TrimMessage)]
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[]? attributes) => EventDescriptorCollection.Empty;

        [RequiresUnreferencedCode(TrimMessage)]
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
            => MetaClass.Properties; // übergeordnete Klasse liefert Metadaten

        [RequiresUnreferencedCode(TrimMessage)]
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[]? attributes)
        {
            // A null or empty filter returns the cached collection unchanged; no new collection is
            // built.
            if (attributes is not { Length: > 0 })
                return MetaClass.Properties;

            // Contains also counts an attribute's default, so a property without a Browsable
            // attribute passes a BrowsableAttribute.Yes filter.
            List<PropertyDescriptor> kept = [];
            foreach (PropertyDescriptor pd in MetaClass.Properties)
                if (pd.Attributes.Contains(attributes)) kept.Add(pd);
            // A filtered result is a new collection on every call and is not cached.
            return new PropertyDescriptorCollection(kept.ToArray(), readOnly: true);
        }

        /// <summary>
        /// Every property, and a null descriptor too, is owned by this object itself.
        /// </summary>
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor? pd) => this;
    }
}
