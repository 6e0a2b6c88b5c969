/*
 * Builds xlsx workbooks with Syncfusion XlsIO. ExcelWorkbook owns the engine and the workbook, and
 * ExcelSheet wraps one worksheet with a write cursor. Headers go into row 1, each Row call opens
 * the next data row, and Column calls fill that row from left to right. ExcelDataTable collects
 * ExcelDataRow cells into a typed DataTable, which ImportTable writes below the cursor in one
 * call. The Format and top summary methods only reach down to the cursor, so they cover only the
 * data written before they are called.
 */
using System.Data;
using Syncfusion.XlsIO;

namespace Ralvovan.Planner.Internal.Helpers;

public class ExcelWorkbook : IDisposable
{
    private readonly ExcelEngine _excel;

    public IWorkbook Workbook { get; private set; }

    public ExcelWorkbook(string sheetName) : this(new[] { sheetName })
    {
    }

    public ExcelWorkbook(string[] sheetNames)
    {
        _excel = new ExcelEngine();
        var application = _excel.Excel;

        Workbook = application.Workbooks.Create(sheetNames);
        Workbook.Version = ExcelVersion.Xlsx;

        // default
        Workbook.StandardFont = "Aptos";
    }

    public void Dispose()
    {
        _excel.Dispose();
    }

    /// <summary>
    /// Each call wraps the worksheet in a new ExcelSheet with its cursor back on row 1 and no
    /// headers counted, so keep one instance per sheet while writing.
    /// </summary>
    public ExcelSheet GetSheet(int index) => new(Workbook.Worksheets[index]);
}

public class ExcelSheet
{
    public IWorksheet Sheet;

    private int _staticHeader = 0;

    /// <summary>
    /// One-based row that Column writes to. It starts on the header row, so call Row before writing
    /// the first data row.
    /// </summary>
    private int _row = 1;
    /// <summary>
    /// Number of header cells in row 1. The Format and summary methods skip any zero-based column
    /// index at or above this number.
    /// </summary>
    public int HeaderLength { get; private set; } = 0;
    public int CurrentRowLength { get; private set; } = 0;

    public ExcelSheet(IWorksheet sheet, bool enableCalculations = false)
    {
        Sheet = sheet;
        if (enableCalculations)
            sheet.EnableSheetCalculations();
    }

    /// <summary>
    /// Appends the next header cell in row 1 and inserts a worksheet column when the sheet has
    /// fewer columns than headers. For example, the third call returns C1.
    /// </summary>
    public IRange Header()
    {
        HeaderLength++;
        if (Sheet.Columns.Length < HeaderLength)
            Sheet.InsertColumn(HeaderLength);

        return Sheet[1, HeaderLength];
    }

    public IRange Header(string text)
    {
        IRange header = Header();
        header.Text = text;

        return header;
    }

    public IRange Header(IStyle style, string text)
    {
        IRange header = Header();

        header.Text = text;
        header.CellStyle = style;

        return header;
    }

    public IRange Header(IStyle style, double width, string text)
    {
        IRange header = Header(style, text);
        header.ColumnWidth = width;

        return header;
    }

    public IRange Header(IStyle style, double width, double height, string text)
    {
        IRange header = Header(style, width, text);
        header.RowHeight = height;

        return header;
    }

    public void StaticHeader()
    {
        _staticHeader = HeaderLength;
    }

    public IRange Column()
    {
        CurrentRowLength++;
        return Sheet[_row, CurrentRowLength];
    }

    /// <summary>
    /// Currency and Date set a number format, and TextWrap turns on wrapping, for this one cell
    /// only. Any other type returns the cell unformatted.
    /// </summary>
    public IRange Column(ColumnType type)
    {
        CurrentRowLength++;

        if (type == ColumnType.Currency)
        {
            Sheet[_row, CurrentRowLength].NumberFormat = "€#,##0.00";
        }
        else if (type == ColumnType.Date)
        {
            Sheet[_row, CurrentRowLength].NumberFormat = "dd/mm/yyyy";
        }
        else if (type == ColumnType.TextWrap)
        {
            Sheet[_row, CurrentRowLength].WrapText = true;
        }
        return Sheet[_row, CurrentRowLength];
    }

    public void SkipColumns(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Column();
        }
    }

    /// <summary>
    /// Pushes the existing rows down, the current row with them, and restarts the header columns
    /// at 1.
    /// </summary>
    public void RowHeader()
    {
        HeaderLength = 0;
        Sheet.InsertRow(1);
        _row++;
    }

    /// <summary>
    /// Moves to the next row and inserts a blank row there, pushing down anything below, and
    /// restarts the columns at A. For example, the first call after the headers makes Column write
    /// into row 2.
    /// </summary>
    public void Row()
    {
        _row++;
        CurrentRowLength = 0;
        Sheet.InsertRow(_row);
    }

    /// <summary>
    /// All three steps share one try block, so an exception discards the rest of the steps. The
    /// height of 12.8 points goes on every used row, including the header row.
    /// </summary>
    public void Complete(bool autofit = true, bool fixedheight = true, bool isFilter = true)
    {
        try
        {
            if (isFilter)
                SetAutoFilter();
            if (autofit)
                SetAutofit();
            if (fixedheight)
            {
                Sheet.UsedRange.RowHeight = 12.8;
            }
        }
        catch { }
    }

    public void SetAutofit()
    {
        try
        {
            Sheet.UsedRange.AutofitColumns();
        }
        catch { }
    }

    /// <summary>
    /// Writes the table without column names, starting in column A on the row below the cursor, and
    /// leaves the cursor on the last imported row. For example, with the cursor on 1, a 3-row table
    /// goes into rows 2 to 4 and the cursor ends on 4. An empty table leaves the cursor where it
    /// was.
    /// </summary>
    public void ImportTable(ExcelDataTable table)
    {
        _row++;
        Sheet.ImportDataTable(table.Table, false, _row, 1, true);

        _row += table.RowCount - 1;
    }

    public void SetAutoFilter()
    {
        Sheet.AutoFilters.FilterRange = Sheet.UsedRange;
    }

    /// <summary>
    /// Formats rows 2 down to the cursor in each listed zero-based column (index 0 is column A), so
    /// the header row keeps its format. Nothing happens until a data row exists.
    /// </summary>
    public void FormatDate(params int[] columnIndexes)
    {
        if (_row <= 1)
            return;

        foreach (var i in columnIndexes)
        {
            if (i >= HeaderLength)
                continue;

            Sheet[2, i + 1, _row, i + 1].NumberFormat = "dd/MM/yyyy";
        }
    }

    public void FormatDate(string format, params int[] columnIndexes)
    {
        if (_row <= 1)
            return;

        foreach (var i in columnIndexes)
        {
            if (i >= HeaderLength)
                continue;

            Sheet[2, i + 1, _row, i + 1].NumberFormat = format;
        }
    }

    public void FormatDate(string columnName)
    {
        if (_row <= 1)
            return;

        Sheet[columnName].NumberFormat = "dd/MM/yyyy";
    }

    /// <summary>
    /// The format code is #,##0 followed by a point and one zero per decimal, so 2 gives #,##0.00.
    /// Unlike the date and currency methods, the range starts at row 1, so the header cell is
    /// formatted too.
    /// </summary>
    public void FormatDecimal(int decimals, params int[] columnIndexes)
    {
        if (_row <= 1)
            return;

        string format = "#,##0";

        if (decimals > 0)
        {
            format += ".";
            for (int i = 0; i < decimals; i++)
            {
                format += "0";
            }
        }

        foreach (var i in columnIndexes)
        {
            if (i >= HeaderLength)
                continue;

            Sheet[1, i + 1, _row, i + 1].NumberFormat = format;
        }
    }

    public void FormatDecimal(int decimals, string cellName)
    {
        if (_row <= 1)
            return;

        string format = "#,##0";

        if (decimals > 0)
        {
            format += ".";
            for (int i = 0; i < decimals; i++)
            {
                format += "0";
            }
        }

        Sheet[cellName].NumberFormat = format;
    }

    /// <summary>
    /// Covers the zero-based columns from startColumnIndex to endColumnIndex inclusive, from row 1
    /// down to the cursor, with no check against HeaderLength.
    /// </summary>
    public void FormatDecimalRange(int decimals, int startColumnIndex, int endColumnIndex, bool negativeQuote = false)
    {
        if (_row <= 1)
            return;

        string format = "#,##0";

        if (decimals > 0)
        {
            format += ".";
            for (int i = 0; i < decimals; i++)
            {
                format += "0";
            }
        }

        if (negativeQuote)
        {
            // Builds a two-section code. Positive numbers get an empty literal and a trailing
            // space as wide as a parenthesis, and negative numbers show in red inside parentheses
            // with no minus sign. For example, 2 decimals gives ""#,##0.00_);[RED]\(#,##0.00).
            format = $"\"\"{format}_);[RED]\\({format})";
        }

        Sheet[1, startColumnIndex + 1, _row, endColumnIndex + 1].NumberFormat = format;
    }

    /// <summary>
    /// Puts a euro sign and a space before the digits, so 2 decimals gives € #,##0.00, on rows 2
    /// down to the cursor. Column(ColumnType.Currency) uses a fixed code with no space.
    /// </summary>
    public void FormatCurrency(int decimals, params int[] columnIndexes)
    {
        if (_row <= 1)
            return;

        string format = "€ #,##0";

        if (decimals > 0)
        {
            format += ".";
            for (int i = 0; i < decimals; i++)
            {
                format += "0";
            }
        }

        foreach (var i in columnIndexes)
        {
            if (i >= HeaderLength)
                continue;

            Sheet[2, i + 1, _row, i + 1].NumberFormat = format;
        }
    }

    public void FormatCurrency(int decimals, string range)
    {
        if (_row <= 1)
            return;

        string format = "€ #,##0";

        if (decimals > 0)
        {
            format += ".";
            for (int i = 0; i < decimals; i++)
            {
                format += "0";
            }
        }

        Sheet[range].NumberFormat = format;
    }

    /// <summary>
    /// Excel multiplies the value by 100 for the % sign, so 0.125 with 1 decimal shows as 12.5 %.
    /// </summary>
    public void FormatPercent(int decimals, params int[] columnIndexes)
    {
        if (_row <= 1)
            return;

        string format = "0";

        if (decimals > 0)
        {
            format += ".";
            for (int i = 0; i < decimals; i++)
            {
                format += "0";
            }
        }

        format += " %";
        foreach (var i in columnIndexes)
        {
            if (i >= HeaderLength)
                continue;

            Sheet[2, i + 1, _row, i + 1].NumberFormat = format;
        }
    }

    /// <summary>
    /// Inserts n blank rows above everything and moves the cursor down with the data, so later
    /// Column and Format calls still reach the right rows.
    /// </summary>
    public void AddTopRow(int n = 1)
    {
        for (int i = 0; i < n; i++)
        {
            Sheet.InsertRow(1);
            _row++;
        }
    }

    /// <summary>
    /// After the insert, the header is in row 2 and the data starts in row 3. Each listed column
    /// gets a SUM in the new row 1 from row 3 down to the cursor. For example, index 1 with the
    /// cursor on 10 writes =SUM(B3:B10). This layout assumes exactly one header row directly above
    /// the data.
    /// </summary>
    public void AddTopSummaryRow(params int[] columnIndexes)
    {
        Sheet.EnableSheetCalculations();
        Sheet.InsertRow(1);

        _row++;

        foreach (int i in columnIndexes)
        {
            if (i >= HeaderLength)
                continue;

            var top = Syncfusion.XlsIO.Implementation.RangeImpl.GetCellName(i + 1, 3);
            var bottom = Syncfusion.XlsIO.Implementation.RangeImpl.GetCellName(i + 1, _row);
            Sheet[1, i + 1, 1, i + 1].Formula = $"=SUM({top}:{bottom})";
        }
    }

    /// <summary>
    /// Same layout as the summary row, but SUBTOTAL with function 9 leaves out rows hidden by a
    /// filter, so the total follows the auto filter.
    /// </summary>
    public void AddTopSubtotalRow(params int[] columnIndexes)
    {
        Sheet.EnableSheetCalculations();
        Sheet.InsertRow(1);

        _row++;

        foreach (int i in columnIndexes)
        {
            if (i >= HeaderLength)
                continue;

            var top = Syncfusion.XlsIO.Implementation.RangeImpl.GetCellName(i + 1, 3);
            var bottom = Syncfusion.XlsIO.Implementation.RangeImpl.GetCellName(i + 1, _row);
            Sheet[1, i + 1, 1, i + 1].Formula = $"=SUBTOTAL(9,{top}:{bottom})";
        }
    }
}

public class ExcelDataTable
{
    public DataTable Table { get; private set; } = new DataTable();

    public int RowCount => Table.Rows.Count;

    /// <summary>
    /// When a row is wider than the table, each new column is named C plus its index and typed from
    /// this row. The first row to reach an index therefore fixes that column's type, and
    /// OrderByColumnIndexes depends on these C names.
    /// </summary>
    public void Add(ExcelDataRow row)
    {
        if (row.Columns.Count > Table.Columns.Count)
        {
            for (int i = Table.Columns.Count; i < row.Columns.Count; i++)
            {
                Table.Columns.Add("C" + i, row.Columns[i].Type switch
                {
                    ColumnType.Number => typeof(decimal),
                    ColumnType.Currency => typeof(decimal),
                    ColumnType.Date => typeof(DateTime),
                    ColumnType.DateTime => typeof(DateTime),
                    ColumnType.Time => typeof(TimeSpan),
                    _ => typeof(string),
                });
            }
        }

        var r = Table.NewRow();
        for (int i = 0; i < row.Columns.Count; i++)
        {
            // Null becomes DBNull, which marks an empty cell in a DataTable. Columns past this
            // row's length stay empty.
            r[i] = row.Columns[i].Value ?? DBNull.Value;
        }

        Table.Rows.Add(r);
    }

    /// <summary>
    /// Compares every field of each row. The check for rows is needed because CopyToDataTable
    /// throws when its source has none. Table becomes a new instance, so references taken earlier
    /// still point to the old rows.
    /// </summary>
    public void RemoveDuplicates()
    {
        if (Table.Rows is { Count: > 0 })
        {
            Table = Table.AsEnumerable().Distinct(DataRowComparer.Default).CopyToDataTable();
        }
    }

    public void AddRange(IEnumerable<ExcelDataRow> rows)
    {
        foreach (var row in rows)
        {
            Add(row);
        }
    }

    /// <summary>
    /// Applies a sorting on the datatable based on the column indexes, the first given column index has priority
    /// </summary>
    /// <param name="columnIndexes">Zero-based column indexes in sort order</param>
    public void OrderByColumnIndexes(params int[] columnIndexes)
    {
        if (columnIndexes.Length > 0)
        {
            // For example, indexes 2 and 0 sort ascending on C2 and then C0. ToTable copies the
            // view's rows into a new table in that order.
            Table.DefaultView.Sort = Ralvovan.Commons.CSharp.Utilities.StringUtil.Join(", ", columnIndexes.Select(x => $"C{x}"));
            Table = Table.DefaultView.ToTable();
        }
    }
}

/// <summary>
/// Each Add appends one cell. The numeric overloads tag the cell Number, which makes its table
/// column decimal, and the DateTime and TimeSpan overloads tag it Date and Time.
/// </summary>
public class ExcelDataRow
{
    public List<ExcelDataColumn> Columns { get; } = new List<ExcelDataColumn>();

    public void Add(object value, ColumnType type)
    {
        Columns.Add(new ExcelDataColumn(value, type));
    }

    public void Add(int? value)
    {
        Columns.Add(new ExcelDataColumn(value, ColumnType.Number));
    }

    public void Add(long? value)
    {
        Columns.Add(new ExcelDataColumn(value, ColumnType.Number));
    }

    public void Add(decimal? value)
    {
        Columns.Add(new ExcelDataColumn(value, ColumnType.Number));
    }

    public void Add(double? value)
    {
        Columns.Add(new ExcelDataColumn(value, ColumnType.Number));
    }

    public void Add(string value)
    {
        Columns.Add(new ExcelDataColumn(value, ColumnType.Text));
    }

    public void Add(DateTime? value)
    {
        Columns.Add(new ExcelDataColumn(value, ColumnType.Date));
    }

    public void Add(TimeSpan? value)
    {
        Columns.Add(new ExcelDataColumn(value, ColumnType.Time));
    }

    public void SkipColumns(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Columns.Add(new ExcelDataColumn(null, ColumnType.Text));
        }
    }

    /// <summary>
    /// Returns null for an index past the end instead of throwing. A negative index still throws
    /// from the list.
    /// </summary>
    public ExcelDataColumn this[int columnIndex] => columnIndex >= Columns.Count ? null : Columns[columnIndex];
}

public class ExcelDataColumn(object value, ColumnType type)
{
    public object Value { get; set; } = value;
    public ColumnType Type { get; set; } = type;
}
