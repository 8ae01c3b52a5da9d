/*
 * Keeps an ordered list of property descriptors with unique names and serves readers from a
 * cached, immutable snapshot of it: a read-only PropertyDescriptorCollection plus an ordinal name
 * lookup. Additions take the lock, append to the list and clear the cached snapshot. The next read
 * then rebuilds the snapshot. MetaObject instances made by New read their schema through
 * Properties and Find, so a property added later becomes visible to existing objects.
 */
using System.ComponentModel;

namespace ZALVOTRO.ComponentModel.MetaBase
{
    public sealed class MetaClass
    {
        /// <summary>
        /// Serializes changes to the list and the building of snapshots.
        /// </summary>
        private readonly object _gate = new();
        private readonly List<MetaPropertyDescriptor> _propertyList = [];

        /// <summary>
        /// Null means stale. Volatile lets readers outside the lock see either null or a fully
        /// built snapshot.
        /// </summary>
        private volatile Snapshot? _snapshot;

        public MetaClass(string? name = null)
        {
            // A null, empty or blank name falls back to "MetaObject".
            Name = string.IsNullOrWhiteSpace(name) ? nameof(MetaObject) : name;
        }

        public string Name { get; }

        public PropertyDescriptorCollection Properties => GetSnapshot().Collection;

        public void AddProperty(MetaPropertyDescriptor property)
        {
            ArgumentNullException.ThrowIfNull(property);
            lock (_gate)
            {
                // The comparison is ordinal, so "Name" and "name" count as two different
                // properties.
                if (_propertyList.Exists(p => string.Equals(p.Name, property.Name, StringComparison.Ordinal)))
                    throw new ArgumentException($"Eigenschaft '{property.Name}' ist bereits definiert.", nameof(property));
                _propertyList.Add(property);
                // Readers still holding the old snapshot keep a consistent but outdated view.
                _snapshot = null; // Snapshot invalidieren
            }
        }

        public MetaPropertyDescriptor AddProperty(string name,
            [System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(
                System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicParameterlessConstructor)]
            Type type,
            params Attribute[] attributes)
        {
            var descriptor = new MetaPropertyDescriptor(name, type, attributes);
            AddProperty(descriptor);
            return descriptor;
        }

        public MetaPropertyDescriptor AddProperty<[System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(
            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicParameterlessConstructor)] T>(
            string name, params Attribute[] attributes)
            => AddProperty(name, typeof(T), attributes);

        public MetaObject New() => new(this);

        internal MetaPropertyDescriptor? Find(string propertyName)
            => GetSnapshot().ByName.GetValueOrDefault(propertyName);

        private Snapshot GetSnapshot()
        {
            // Reads the field once, so the check and the return use the same reference even if
            // another thread clears it in between.
            var snapshot = _snapshot;
            if (snapshot is not null) return snapshot;
            lock (_gate)
            {
                // Checks again under the lock in case another thread built the snapshot while this
                // one waited. ToArray copies the list, so later additions do not change this
                // snapshot.
                return _snapshot ??= new Snapshot(_propertyList.ToArray());
            }
        }

        private sealed class Snapshot
        {
            public Snapshot(IReadOnlyList<MetaPropertyDescriptor> ordered)
            {
                Collection = new PropertyDescriptorCollection(ordered.ToArray(), readOnly: true);
                // ToDictionary throws on duplicate keys; the duplicate check in AddProperty keeps
                // names unique.
                ByName = ordered.ToDictionary(p => p.Name, StringComparer.Ordinal);
            }

            public PropertyDescriptorCollection Collection { get; }
            public Dictionary<string, MetaPropertyDescriptor> ByName { get; }
        }
    }
}
