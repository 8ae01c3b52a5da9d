// Stand-in for the Office interop (Microsoft.Office.Interop.Excel): the enum value ExcelTool uses, with Excel's number.
namespace Microsoft.Office.Interop.Excel;

public enum XlListObjectSourceType
{
    xlSrcRange = 1,
}
