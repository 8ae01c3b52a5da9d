using System;
using System.Reflection;
using System.Text.Json.Serialization.Metadata;

namespace ZALVOTRO.Text.Json
{
    /// <summary>
    /// JSON data crypt.
    /// </summary>
    public static class JsonCrypt
    {
        /// <summary>
        /// Modifies the type info so that <see cref="int"/> properties marked with the crypt attribute are transformed when set.
        /// </summary>
        /// <param name="typeInfo">The type info to modify.</param>
        public static void CryptSerializer(JsonTypeInfo typeInfo)
        {
            ArgumentNullException.ThrowIfNull(typeInfo);
            foreach (var property in typeInfo.Properties)
            {
                if (property.PropertyType != typeof(int))
                {
                    continue;
                }

                // Inherited attributes count as well. A property is changed only when exactly one
                // crypt attribute is found.
                var attributes = property.AttributeProvider?.GetCustomAttributes(typeof(Crypt.CryptAttribute), true) ?? [];
                if (attributes.Length != 1 || attributes[0] is not Crypt.CryptAttribute)
                {
                    continue;
                }

                // The original setter is captured first, so the wrapper calls it instead of
                // itself. Properties without a setter stay unchanged.
                var setProperty = property.Set;
                if (setProperty != null)
                {
                    property.Set = (obj, value) =>
                    {
                        if (value != null)
                        {
                            // Only reading is affected: a JSON value of 41 is stored as 42, while
                            // writing emits the stored value as it is.
                            value = 1 + (int)value;
                        }
                        setProperty(obj, value);
                    };
                }
            }
        }
    }
}
