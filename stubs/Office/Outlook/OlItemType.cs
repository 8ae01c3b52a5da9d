// Stand-in for the Office interop (Microsoft.Office.Interop.Outlook): the enum value OutlookMailService uses, with Outlook's number.
namespace Microsoft.Office.Interop.Outlook;

public enum OlItemType
{
    olMailItem = 0,
}
