using System.Windows;
using Media = System.Windows.Media;

namespace ZALVOTRO.UI.Windows.Controls;

/// <summary>
/// Provides extension methods which simplifies typed the handling of <see cref="FrameworkElement"/> objects.
/// </summary>
internal static class FrameworkElementExtender
{
    /// <summary>
    /// Derives a style for type <typeparamref name="T"/> from another style. Use this to overide specific theme settings for a <typeparamref name="T"/> type element.
    /// If no base style is specified, the <see cref="FrameworkElement" /> base style for the specified type is used.
    /// </summary>
    /// <typeparam name="T">The type to derive the style of.</typeparam>
    /// <param name="owner">The owner to find the type element style.</param>
    /// <param name="baseStyle">The base style inherited from.</param>
    /// <returns>The derived <see cref="Style"/> object.</returns>
    public static Style DeriveStyle<T>(this FrameworkElement owner, Style? baseStyle)
        where T : FrameworkElement
    {
        // A given base style takes priority; the resource lookup runs only when none is passed.
        if (baseStyle is { })
        {
            var derivedStyle = new Style(typeof(T), baseStyle);
            return derivedStyle;
        }
        else
        {
            // FindResource throws if no implicit style for T can be resolved from the owner.
            var style = (Style)owner.FindResource(typeof(T));
            var derivedStyle = new Style(typeof(T), style);
            return derivedStyle;
        }
    }
}
