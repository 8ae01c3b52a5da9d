using ZALVOTRO.ComponentModel.MVVM;

namespace ZALVOTRO.ComponentModel.DataAnnotations;

/// <summary>
/// Gibt an, dass die betreffende Eigenschaft als Zeileneigenschaft beim Iterationsprozess zu betrachten ist.
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public sealed class RowColumnAttribute : Attribute
{

}
