/*
 * Declares the managed view of Excel's font COM interface; only Bold is exposed, and ExcelTool
 * sets it on the header row. Calls go through IDispatch by dispatch ID. The TypeIdentifier
 * attribute lets this local declaration count as the same type as the interop assembly's interface
 * with the same GUID.
 */
namespace Microsoft.Office.Interop.Excel;
#pragma warning disable CA1709 // XML-Bezeichner müssen die angegebene Groß-/Kleinschreibung verwenden.
#pragma warning disable CA1720 // Bezeichner darf keinen Typnamen enthalten
#pragma warning disable IDE1006 // Benennungsstile
#pragma warning disable SYSLIB1054 // Use 'LibraryImportAttribute' instead of 'DllImportAttribute'
/// <summary>
/// InterfaceIsIDispatch makes each member call a late-bound Invoke with the member's DispId, so the
/// GUID and dispatch IDs must match Excel's type library, while member order does not matter.
/// </summary>
[global::System.Runtime.InteropServices.ComImport]
[global::System.Runtime.InteropServices.InterfaceTypeAttribute(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
[global::System.Runtime.InteropServices.Guid("0002084D-0000-0000-C000-000000000046")]
[global::System.Runtime.InteropServices.TypeIdentifierAttribute()]
public interface Font
{
    /// <summary>
    /// Bold is typed object because it is marshalled as a VARIANT (UnmanagedType.Struct), so a C#
    /// bool crosses as a VARIANT boolean.
    /// </summary>
    [global::System.Runtime.InteropServices.DispId(96)]
    public object Bold
    {
        // Getter and setter share DispId 96; the runtime supplies the body (InternalCall), and
        // PreserveSig keeps the signature exactly as declared.
        [global::System.Runtime.InteropServices.DispId(96)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
        get;
        [global::System.Runtime.InteropServices.DispId(96)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [param: global::System.Runtime.InteropServices.InAttribute()]
        [param: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
        set;
    }

}
#pragma warning restore CA1709 // XML-Bezeichner müssen die angegebene Groß-/Kleinschreibung verwenden.
#pragma warning restore CA1720 // Bezeichner darf keinen Typnamen enthalten
#pragma warning restore IDE1006 // Benennungsstile
#pragma warning restore SYSLIB1054 // Use 'LibraryImportAttribute' instead of 'DllImportAttribute'
