// Stand-in for the Office interop (Microsoft.Office.Interop.Outlook): the enum values used, with Outlook's numbers (olTo is the default of a new recipient).
namespace Microsoft.Office.Interop.Outlook;

public enum OlMailRecipientType
{
    olTo = 1,
    olCC = 2,
    olBCC = 3,
}
