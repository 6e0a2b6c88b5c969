using Ralvovan.Planner.Internal.Helpers;
using Syncfusion.XlsIO;

namespace Ralvovan.Planner.Internal.Utilities;

public static class ExcelUtil
{
    /// <summary>
    /// The bold style of the exports' header row, added to the given workbook.
    /// </summary>
    public static IStyle GetHeaderStyle(ExcelWorkbook workbook)
    {
        var style = workbook.Workbook.Styles.Add("Header");
        style.Font.Bold = true;
        return style;
    }
}
