/*
 * Exposes reading a field as a callable member. A static field takes no arguments, while an
 * instance field takes the owning object as its single argument, which Match checks against the
 * reflected type.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace ZALVOTRO.Mathematics.Evaluate;

[DebuggerDisplay("FieldInfo = {FieldInfo.ToString()}")]
internal sealed class EvalFieldInfo : EvalMemberInfo
{
    private readonly FieldInfo _fieldInfo;

    public EvalFieldInfo(FieldInfo fieldInfo)
    {
        _fieldInfo = fieldInfo ?? throw new ArgumentNullException(nameof(fieldInfo));
        if (fieldInfo.ReflectedType == null) throw new InvalidOperationException("fieldInfo.ReflectedType is NULL!");

        // instance fields take the owning object as their only argument
        if (!fieldInfo.IsStatic) Types = [fieldInfo.ReflectedType];
    }

    public override object? Invoke(object?[] parameter)
    {
        // Static reads ignore the arguments; an instance read with no argument or a null owner
        // throws TargetException.
        if (_fieldInfo.IsStatic)
            return _fieldInfo.GetValue(null);
        else if (parameter.Length > 0 && parameter[0] != null)
            return _fieldInfo.GetValue(parameter[0]);
        else
            throw new TargetException($"Feld '{_fieldInfo.Name}' kann nicht von einer Null-Instanz abgerufen werden.");
    }
}
