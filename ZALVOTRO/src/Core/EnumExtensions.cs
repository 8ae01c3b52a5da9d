/*
 * Flag arithmetic and metadata lookups on enums. AddFlag, RemoveFlag and SetFlag widen both
 * operands to a 64-bit pattern through ToBits, combine them bitwise and convert back with
 * Enum.ToObject. GetDisplayName reads a DisplayAttribute through GetAttribute, which finds the
 * member's public static field by name.
 */
namespace ZALVOTRO.Core;

using System.ComponentModel.DataAnnotations;
using System.Reflection;

public static class EnumExtensions
{
    public static T AddFlag<T>(this T type, T enumFlag) where T : struct, Enum =>
        (T)Enum.ToObject(
            typeof(T), ToBits(type) | ToBits(enumFlag)
        );

    /// <summary>
    /// Signed underlying types are sign-extended through Int64 and then reinterpreted unchecked, so
    /// -1 becomes all ones. UInt64 enums take the unsigned path because values above long.MaxValue
    /// would overflow Convert.ToInt64.
    /// </summary>
    private static ulong ToBits<T>(T value) where T : struct, Enum =>
        Type.GetTypeCode(typeof(T)) == TypeCode.UInt64
            ? Convert.ToUInt64(value)
            : unchecked((ulong)Convert.ToInt64(value));

    public static T RemoveFlag<T>(this T value, T enumFlag) where T : struct, Enum =>
        (T)Enum.ToObject(
            typeof(T), ToBits(value) & ~ToBits(enumFlag)
        );

    public static T SetFlag<T>(this T type, T enumFlag, bool value = true) where T : struct, Enum =>
        value ? AddFlag(type, enumFlag) : RemoveFlag(type, enumFlag);

    public static string GetDisplayName(this Enum value)
    {
        // Falls back to ToString when no DisplayAttribute is found, which also covers combined
        // flag values that have no single member name.
        if (value.GetAttribute<DisplayAttribute>() is DisplayAttribute a)
            return a.Name!;
        else
            return value.ToString();
    }

    /// <summary>
    /// Compares the full bit patterns, so a value that holds extra flags is not identical.
    /// </summary>
    public static bool IsIdenticalFlag<T>(this T type, T enumFlag) where T : struct, Enum =>
        ToBits(type) == ToBits(enumFlag);

    public static string GetValues<T>() where T : struct, Enum
    {
        string[] names = Enum.GetNames(typeof(T));
        return string.Join(", ", names);
    }

    public static TAttribute? GetAttribute<TAttribute>(this Enum value) where TAttribute : Attribute
    {
        ArgumentNullException.ThrowIfNull(value, nameof(value));

        Type type = value.GetType();
        // Null for values that match no declared member, such as flag combinations, so no
        // attribute is returned for them.
        string? name = Enum.GetName(type, value);
        if (name == null)
            return null;

        FieldInfo? fieldInfo = type.GetField(name, BindingFlags.Public | BindingFlags.Static);
        if (fieldInfo == null)
            return null;

        return fieldInfo.GetCustomAttribute<TAttribute>();
    }
}
