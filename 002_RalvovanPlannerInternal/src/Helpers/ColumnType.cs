namespace Ralvovan.Planner.Internal.Helpers;

/// <summary>
/// How a spreadsheet cell is typed and formatted; see ExcelSheet.Column and ExcelDataTable.Add.
/// </summary>
public enum ColumnType
{
    Text,
    Number,
    Currency,
    Date,
    DateTime,
    Time,
    TextWrap
}
