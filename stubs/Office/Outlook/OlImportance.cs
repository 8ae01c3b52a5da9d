// Stand-in for the Office interop (Microsoft.Office.Interop.Outlook): the enum values used, with Outlook's numbers (olImportanceNormal is the default of a new mail).
namespace Microsoft.Office.Interop.Outlook;

public enum OlImportance
{
    olImportanceLow = 0,
    olImportanceNormal = 1,
    olImportanceHigh = 2,
}
