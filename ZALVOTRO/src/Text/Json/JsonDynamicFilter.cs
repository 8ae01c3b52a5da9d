using System;
using System.Linq;
using System.Text.Json.Serialization.Metadata;

namespace ZALVOTRO.Text.Json
{
    /// <summary>
    /// Provides delegates that add dynamic serialization conditions to JSON type infos.
    /// </summary>
    public static class JsonDynamicFilter
    {
        /// <summary>
        /// Conditions combine with AND: every added condition must pass for the property to be
        /// written, and the newest one is checked first.
        /// </summary>
        private static void AddCondition(JsonPropertyInfo property, Func<object?, object?, bool> newCondition)
        {
            // The earlier condition is captured before reassignment, so the new delegate calls it
            // instead of recursing into itself.
            Func<object, object?, bool>? previousCondition = property.ShouldSerialize;

            property.ShouldSerialize = (obj, value) =>
            {
                if (!newCondition(obj, value))
                {
                    return false;
                }

                return previousCondition == null || previousCondition(obj, value);
            };
        }

        /// <summary>
        /// Creates a delegate that adds a serialization condition for a specific property by name.
        /// </summary>
        /// <param name="propertyName">Name of property for stop serialization.</param>
        /// <returns>A delegate usable as a type info modifier.</returns>
        public static Action<JsonTypeInfo> IgnoreProperty(string propertyName)
        {
            return (typeInfo) =>
            {
                // Only object contracts have properties to filter. Arrays, dictionaries and plain
                // values pass through unchanged.
                if (typeInfo.Kind != JsonTypeInfoKind.Object)
                {
                    return;
                }

                // The match uses the JSON property name and ignores case. Only the first match is
                // hidden.
                var property = typeInfo.Properties.FirstOrDefault(p => p.Name.Equals(propertyName, StringComparison.OrdinalIgnoreCase));
                if (property != null)
                {
                    AddCondition(property, static (_, _) => false);
                }
            };
        }

        /// <summary>
        /// Creates a delegate that adds serialization constraints to ignore all properties except specified ones.
        /// </summary>
        /// <param name="allowedNames">Allowed names of properties.</param>
        /// <returns>A delegate usable as a type info modifier.</returns>
        public static Action<JsonTypeInfo> KeepProperties(params string[] allowedNames)
        {
            return (typeInfo) =>
            {
                if (typeInfo.Kind != JsonTypeInfoKind.Object)
                {
                    return;
                }

                foreach (var property in typeInfo.Properties)
                {
                    // Names are compared without regard to case. An empty list hides every
                    // property of the object.
                    bool hasName = allowedNames.Contains(property.Name, StringComparer.OrdinalIgnoreCase);
                    if (!hasName)
                    {
                        AddCondition(property, static (_, _) => false);
                    }
                };
            };
        }

        ///<inheritdoc cref="IJsonInclusionPolicy.GetIncludedProperties(string?)"/>
        public static Action<JsonTypeInfo> ApplyInclusionPolicy(string useCase)
        {
            return (typeInfo) =>
            {
                if (typeInfo.Kind != JsonTypeInfoKind.Object)
                {
                    return;
                }

                // The interface is found by its simple name. The policy method is invoked without
                // an instance, so it must be a static implementation on the type itself.
                var inclusionPolicyInterface = typeInfo.Type.GetInterface(nameof(IJsonInclusionPolicy));
                if (inclusionPolicyInterface != null)
                {
                    var policyMethod = typeof(IJsonInclusionPolicy)
                        .GetMethod(nameof(IJsonInclusionPolicy.GetIncludedProperties))!;

                    var interfaceMap = typeInfo.Type.GetInterfaceMap(inclusionPolicyInterface);
                    int methodIndex = Array.IndexOf(interfaceMap.InterfaceMethods, policyMethod);

                    var concreteMethod = interfaceMap.TargetMethods[methodIndex];

                    // Any result other than a string array leaves the type unchanged.
                    if (concreteMethod?.Invoke(null, [useCase]) is string[] orderedNames)
                    {
                        foreach (var property in typeInfo.Properties)
                        {
                            int orderIndex = Array.FindIndex(orderedNames, p => string.Equals(p, property.Name, StringComparison.OrdinalIgnoreCase));

                            if (orderIndex >= 0)
                            {
                                // The position in the returned array becomes the write order, so
                                // ["Id","Name"] writes Id first. Properties that are not listed
                                // are hidden.
                                property.Order = orderIndex;
                            }
                            else
                            {
                                AddCondition(property, static (_, _) => false);
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Creates a delegate that ensures properties with a <see langword="null"/> value are not serialized.
        /// </summary>
        /// <returns>A delegate usable as a type info modifier.</returns>
        public static Action<JsonTypeInfo> IgnoreNullValues()
        {
            return (typeInfo) =>
            {
                if (typeInfo.Kind != JsonTypeInfoKind.Object)
                {
                    return;
                }

                foreach (var property in typeInfo.Properties)
                {
                    // Value-type properties are never null here, so only null references and empty
                    // nullable values are dropped.
                    AddCondition(property, static (_, value) => value != null);
                }
            };
        }

        /// <summary>
        /// Creates a delegate that ensures string properties that are empty are not serialized.
        /// </summary>
        /// <returns>A delegate usable as a type info modifier.</returns>
        public static Action<JsonTypeInfo> IgnoreEmptyStrings()
        {
            return (typeInfo) =>
            {
                if (typeInfo.Kind != JsonTypeInfoKind.Object)
                {
                    return;
                }

                foreach (var property in typeInfo.Properties)
                {
                    if (property.PropertyType != typeof(string))
                    {
                        continue;
                    }
                    AddCondition(property, static (_, value) =>
                    {
                        string? stringValue = (string?)value;
                        // Null passes this check, so null strings are still written unless
                        // IgnoreNullValues is also applied.
                        return stringValue == null || !string.IsNullOrEmpty(stringValue);
                    });
                }
            };
        }
    }
}
