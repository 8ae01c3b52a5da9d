using System.Windows;

namespace ZALVOTRO.ComponentModel.DataAnnotations;

/// <remarks>
/// Erstellt ein neues TextAlignAttribut.
/// </remarks>
/// <param name="align">Textausrichtung</param>
[AttributeUsage(AttributeTargets.Field
              | AttributeTargets.Property
              | AttributeTargets.Method
              | AttributeTargets.Parameter
              | AttributeTargets.Enum, AllowMultiple = false)]
public sealed class AlignAttribute(TextAlignment align) : Attribute
{
    /// <summary>
    /// Textausrichtung
    /// </summary>
    public TextAlignment Align { get; } = align;

}
