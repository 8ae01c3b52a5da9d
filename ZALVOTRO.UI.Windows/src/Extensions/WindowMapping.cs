using System;
using System.Windows;

namespace ZALVOTRO.UI.Windows.Extensions
{
    /// <summary>
    /// Defines the <see cref="WindowMapping" />
    /// </summary>
    /// <param name="ViewModelType">The ViewModelType<see cref="Type"/></param>
    /// <param name="WindowType">The WindowType<see cref="Type"/></param>
    public sealed record WindowMapping(Type ViewModelType, Type WindowType);
}
