/*
 * Describes how the properties of T map to CSV columns. Each CsvMemberMap holds one property's
 * header name, ignore flag, optional custom converters, a type converter, and compiled getter and
 * setter delegates, and CSVMap collects them. Maps are configured by chaining, e.g. map.Map(x =>
 * x.Id).Name("ID"), and CSVReader matches their header names against the file's header row to set
 * properties.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
namespace ZALVOTRO.Text.CSV;

public class CsvMemberMap<T>
{
    public PropertyInfo Property { get; }
    public string CsvHeaderName { get; private set; }
    internal bool IsIgnored { get; private set; } = false;
    internal Type TargetType { get; }
    internal Action<T, object?> Setter { get; }
    internal Func<T, object?> Getter { get; }
    internal Func<string, object?>? CustomReadConverter { get; private set; } = null;
    internal Func<object?, string>? CustomWriteConverter { get; private set; } = null;
    internal TypeConverter? DefaultTypeConverter { get; }
    public CsvMemberMap(PropertyInfo property)
    {
        Property = property ?? throw new ArgumentNullException(nameof(property));
        CsvHeaderName = property.Name;
        // Nullable properties are unwrapped, e.g. int? becomes int, so conversions parse into the
        // plain type while the setter still assigns to int?.
        TargetType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
        var typeConverterAttr = property.GetCustomAttribute<TypeConverterAttribute>();

        // A converter named by a TypeConverter attribute takes precedence and needs a
        // parameterless constructor. If its type name does not resolve, or the type is not a
        // TypeConverter, it is skipped without error.
        if (typeConverterAttr != null && !string.IsNullOrEmpty(typeConverterAttr.ConverterTypeName))
        {
            var converterType = Type.GetType(typeConverterAttr.ConverterTypeName);
            if (converterType != null && typeof(TypeConverter).IsAssignableFrom(converterType))
            {
                DefaultTypeConverter = (TypeConverter)Activator.CreateInstance(converterType)!;
            }
        }

        // Guid, enums, TimeSpan and DateTimeOffset get a type converter because Convert.ChangeType
        // cannot parse strings into them.
        if (DefaultTypeConverter == null)
        {
            if (TargetType == typeof(Guid) || TargetType.IsEnum || TargetType == typeof(TimeSpan) || TargetType == typeof(DateTimeOffset))
            {
                DefaultTypeConverter = TypeDescriptor.GetConverter(TargetType);
            }
        }
        Setter = CreateSetter(property);
        Getter = CreateGetter(property);
    }

    /// <summary>
    /// Sets the header name that the reader matches case-insensitively, and returns this for
    /// chaining, as the other configuration methods do.
    /// </summary>
    public CsvMemberMap<T> Name(string name)
    {
        CsvHeaderName = name;
        return this;
    }


    public CsvMemberMap<T> Convert(Func<string, object> converter)
    {
        CustomReadConverter = converter;
        return this;
    }

    public CsvMemberMap<T> ConvertToString(Func<object, string> converter)
    {
        CustomWriteConverter = converter;
        return this;
    }


    /// <summary>
    /// Ignored maps are left out of the reader's header lookup, so their column is never read.
    /// </summary>
    public CsvMemberMap<T> Ignore()
    {
        IsIgnored = true;
        return this;
    }

    /// <summary>
    /// Compiles t =&gt; t.Prop = (PropType)v once, which avoids reflection per cell, and a
    /// read-only property gets a setter that does nothing. The cast unboxes, so v must hold a value
    /// of the property's type or, for a nullable property, its underlying type.
    /// </summary>
    private static Action<T, object?> CreateSetter(PropertyInfo propertyInfo)
    {
        if (!propertyInfo.CanWrite)
        {
            return (_, _) => { };
        }

        var targetObj = Expression.Parameter(typeof(T), "t");
        var value = Expression.Parameter(typeof(object), "v");

        var castValue = Expression.Convert(value, propertyInfo.PropertyType);
        var assignment = Expression.Assign(Expression.Property(targetObj, propertyInfo), castValue);

        return Expression.Lambda<Action<T, object?>>(assignment, targetObj, value).Compile();
    }

    /// <summary>
    /// The compiled counterpart to the setter, which boxes the value; a property without a getter
    /// yields null.
    /// </summary>
    private static Func<T, object?> CreateGetter(PropertyInfo propertyInfo)
    {
        if (!propertyInfo.CanRead)
        {
            return _ => null;
        }

        var targetObj = Expression.Parameter(typeof(T), "t");
        var property = Expression.Property(targetObj, propertyInfo);

        var boxedProperty = Expression.Convert(property, typeof(object));

        return Expression.Lambda<Func<T, object?>>(boxedProperty, targetObj).Compile();
    }
}

public class CSVMap<T>
{
    public Collection<CsvMemberMap<T>> MemberMaps { get; } = new Collection<CsvMemberMap<T>>();

    /// <summary>
    /// Returns the existing map for a property that is already mapped, so repeated calls configure
    /// the same entry instead of adding a duplicate.
    /// </summary>
    public CsvMemberMap<T> Map(Expression<Func<T, object?>> expression)
    {
        ArgumentNullException.ThrowIfNull(expression);

        PropertyInfo propertyInfo = GetProperty(expression);

        var existingMap = MemberMaps.FirstOrDefault(m => m.Property == propertyInfo);
        if (existingMap != null) return existingMap;

        var map = new CsvMemberMap<T>(propertyInfo);
        MemberMaps.Add(map);
        return map;
    }


    /// <summary>
    /// A value-type property is boxed to object in the lambda, so its body arrives as
    /// Convert(x.Prop), and that wrapper is peeled off to reach the member.
    /// </summary>
    private static PropertyInfo GetProperty(Expression<Func<T, object?>> expression)
    {
        var body = expression.Body;
        MemberExpression? memberExpr = null;

        if (body.NodeType == ExpressionType.MemberAccess)
        {
            memberExpr = body as MemberExpression;
        }
        else if (body.NodeType == ExpressionType.Convert)
        {
            var unary = body as UnaryExpression;
            memberExpr = unary?.Operand as MemberExpression;
        }

        if (memberExpr?.Member is PropertyInfo property)
        {
            return property;
        }

        throw new ArgumentException("Die Expression muss auf eine Property verweisen (z.B. x => x.Name).");
    }
}
