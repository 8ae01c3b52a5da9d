/*
 * Turns a tree of named nodes holding object values into a typed object by reflection. Deserialize
 * returns a node's value directly when it already has the requested type, and parses a DateOnly
 * from a string value. Otherwise it creates an instance and, for each child whose name matches a
 * public property, calls itself through a generic method built for that property's type and
 * assigns the result. Recursion therefore follows the child structure, and children with no
 * matching property are skipped.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace ZALVOTRO.Collections.Generic;

public static class NamedNodeExtensions
{
    #region public methods /////////////////////////////////////////////
    /// <summary>
    /// Deserializes the given node to the object of type T.
    /// </summary>
    /// <exception cref="ArgumentNullException"/>
    /// <exception cref="InvalidCastException"/>
    [RequiresUnreferencedCode($"{nameof(Deserialize)}<T> setzt Eigenschaften beliebiger Typen per Reflection.")]
    [RequiresDynamicCode($"{nameof(Deserialize)}<T> erzeugt generische Methoden zur Laufzeit (MakeGenericMethod).")]
    public static T Deserialize<T>(this NamedNode<object> node)
    {
        ArgumentNullException.ThrowIfNull(node);

        if (node.Value is T result)
            return result;

        if (typeof(T) == typeof(DateOnly) || typeof(T) == typeof(DateOnly?))
        {
            if (node.Value is not string dateString)
                throw new InvalidCastException($"Kann Node.Data \"{node.Value}\" nicht zu {nameof(DateOnly)} konvertieren!");
            // A null format provider makes the parse use the current culture; the DateOnly result
            // is boxed, so the cast also works when T is DateOnly?.
            return (T)(object)DateOnly.Parse(dateString, null, System.Globalization.DateTimeStyles.None);
        }

        if (typeof(T).IsGenericType && typeof(T) == typeof(List<>))
            return default!;

        // Needs a public parameterless constructor on T; for value types this gives the default
        // value.
        var obj = Activator.CreateInstance<T>();
        foreach (var child in node.Children)
        {
            var prop = typeof(T).GetProperty(child.Name);
            if (prop is not null)
            {
                // The property type is only known at run time, so the generic Deserialize is
                // closed over it here and invoked with the child as its only argument.
                var genericMethod = typeof(NamedNodeExtensions)
                    .GetMethod(nameof(Deserialize), BindingFlags.Static | BindingFlags.Public)!
                    .MakeGenericMethod(prop.PropertyType);
                var value = genericMethod.Invoke(null, [ child ]);
                prop.SetValue(obj, value);
            }
        }
        return obj;
    }
    #endregion
}
