/*
 * Exposes a MetaClass's properties through ITypedList as the item properties of an observable
 * MetaObject list, whatever listAccessors are passed. Binding consumers thus see the dynamic
 * properties as columns.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ZALVOTRO.ComponentModel.MetaBase
{
    public class MetaObjectCollection(MetaClass metaClass) : ObservableCollection<MetaObject>, ITypedList
    {
        private readonly MetaClass _metaClass = metaClass ?? throw new ArgumentNullException(nameof(metaClass));

        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[]? listAccessors)
            => _metaClass.Properties;

        public string GetListName(PropertyDescriptor[]? listAccessors)
            => _metaClass.Name;
    }
}
