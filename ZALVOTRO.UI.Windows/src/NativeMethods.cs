using System.Runtime.InteropServices;

namespace ZALVOTRO.UI.Windows;

/// <summary>
/// Wraps a few interop methods.
/// </summary>
internal static class NativeMethods
{
    /// <summary>
    /// Index of the window style for GetWindowLong and SetWindowLong.
    /// </summary>
    internal const int GWL_STYLE = -16;
    /// <summary>
    /// Style bits are combined or cleared bitwise. For example, style &amp; ~WS_MAXIMIZEBOX removes
    /// the maximize button.
    /// </summary>
    internal const int WS_SYSMENU = 0x80000;
    internal const int WS_MAXIMIZEBOX = 0x10000;
    internal const int WS_MINIMIZEBOX = 0x20000;

    /// <summary>
    /// The Ptr entry points exist only in 64-bit user32, hence the nint.Size switch below.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr")]
    private static extern nint GetWindowLongPtr64(nint hWnd, int nIndex);

    /// <summary>
    /// On 64-bit the pointer-sized result is truncated to int. Style values fit in 32 bits.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
    private static extern int GetWindowLong32(nint hWnd, int nIndex);

    [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
    private static extern nint SetWindowLongPtr64(nint hWnd, int nIndex, nint dwNewLong);

    /// <summary>
    /// Sets the window long.
    /// </summary>
    /// <param name="hWnd">The h WND.</param>
    /// <param name="nIndex">Index of the n.</param>
    /// <param name="dwNewLong">The dw new long.</param>
    [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
    private static extern int SetWindowLong32(nint hWnd, int nIndex, int dwNewLong);

    /// <summary>
    /// Gets the window long.
    /// </summary>
    /// <param name="hWnd">The h WND.</param>
    /// <param name="nIndex">Index of the n.</param>
    internal static int GetWindowLong(nint hWnd, int nIndex) =>
        nint.Size == 8
            ? (int) GetWindowLongPtr64(hWnd, nIndex)
            : GetWindowLong32(hWnd, nIndex);

    /// <summary>
    /// Sets the window long.
    /// </summary>
    /// <param name="hWnd">The h WND.</param>
    /// <param name="nIndex">Index of the n.</param>
    /// <param name="dwNewLong">The dw new long.</param>
    internal static nint SetWindowLong(nint hWnd, int nIndex, int dwNewLong) =>
        nint.Size == 8
            ? SetWindowLongPtr64(hWnd, nIndex, dwNewLong)
            : SetWindowLong32(hWnd, nIndex, dwNewLong);
}
