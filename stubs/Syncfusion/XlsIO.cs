// Stands in for Syncfusion's XlsIO package, which the registry does not serve. Only the members
// that the Planner web app calls, each handing its work on to ClosedXML, so SaveAs writes a real
// .xlsx with the values, formats, sizes, filter and formulas as set.
using System.Data;
using ClosedXML.Excel;

namespace Syncfusion.XlsIO
{
    public enum ExcelVersion { Xlsx }

    public class ExcelEngine : IDisposable
    {
        public IApplication Excel { get; } = new IApplication();

        public void Dispose() => this.Excel.Workbooks.Created.ForEach(x => x.Book.Dispose());
    }

    public class IApplication
    {
        public IWorkbooks Workbooks { get; } = new();
    }

    public class IWorkbooks
    {
        internal List<IWorkbook> Created { get; } = [];

        /// <summary>
        /// One worksheet per name, in order.
        /// </summary>
        public IWorkbook Create(string[] sheetNames)
        {
            var workbook = new IWorkbook(new XLWorkbook());
            foreach (var name in sheetNames)
                workbook.Book.AddWorksheet(name);
            this.Created.Add(workbook);
            return workbook;
        }
    }

    public class IWorkbook(XLWorkbook book)
    {
        internal XLWorkbook Book { get; } = book;

        /// <summary>
        /// ClosedXML writes only .xlsx, so the version is kept and changes nothing.
        /// </summary>
        public ExcelVersion Version { get; set; } = ExcelVersion.Xlsx;

        public string StandardFont
        {
            get => this.Book.Style.Font.FontName;
            set => this.Book.Style.Font.FontName = value;
        }

        public IWorksheet[] Worksheets => this.Book.Worksheets.Select(x => new IWorksheet(x)).ToArray();

        public IStyles Styles { get; } = new();

        public void SaveAs(Stream stream) => this.Book.SaveAs(stream);
    }

    public class IStyles
    {
        public IStyle Add(string name) => new() { Name = name };
    }

    /// <summary>
    /// A named set of cell formats, copied onto a range when it is given as its CellStyle.
    /// </summary>
    public class IStyle
    {
        public string Name { get; set; }
        public IFont Font { get; } = new();
    }

    public class IFont
    {
        public bool Bold { get; set; }
    }

    public class IWorksheet(IXLWorksheet sheet)
    {
        /// <summary>
        /// ClosedXML works formulas out when a value is read and Excel when the file is opened, so
        /// there is nothing to switch on.
        /// </summary>
        public void EnableSheetCalculations()
        {
        }

        /// <summary>
        /// One range a used column, from the first column on.
        /// </summary>
        public IRange[] Columns => Enumerable.Range(1, sheet.LastColumnUsed()?.ColumnNumber() ?? 0).Select(x => new IRange(sheet.Column(x).AsRange())).ToArray();

        public IRange UsedRange => new(sheet.RangeUsed() ?? sheet.Cell(1, 1).AsRange());

        public IAutoFilters AutoFilters { get; } = new();

        public IRange this[int row, int column] => new(sheet.Cell(row, column).AsRange());

        public IRange this[int firstRow, int firstColumn, int lastRow, int lastColumn] => new(sheet.Range(firstRow, firstColumn, lastRow, lastColumn));

        public IRange this[string name] => new(sheet.Range(name));

        public void InsertRow(int row) => sheet.Row(row).InsertRowsAbove(1);

        public void InsertColumn(int column) => sheet.Column(column).InsertColumnsBefore(1);

        /// <summary>
        /// Writes the rows from (row, column) on, with the column names above them when asked.
        /// Numbers, dates and times keep their type; DBNull leaves the cell empty.
        /// </summary>
        public int ImportDataTable(DataTable table, bool importColumnNames, int row, int column, bool preserveTypes)
        {
            if (importColumnNames)
            {
                for (var c = 0; c < table.Columns.Count; c++)
                    sheet.Cell(row, column + c).Value = table.Columns[c].ColumnName;
                row++;
            }

            foreach (DataRow dataRow in table.Rows)
            {
                for (var c = 0; c < table.Columns.Count; c++)
                {
                    sheet.Cell(row, column + c).Value = dataRow[c] switch
                    {
                        DBNull => Blank.Value,
                        DateTime date => date,
                        TimeSpan time => time,
                        bool flag => flag,
                        string text => text,
                        var number when preserveTypes => Convert.ToDouble(number),
                        var other => other.ToString(),
                    };
                }
                row++;
            }
            return table.Rows.Count;
        }
    }

    public class IAutoFilters
    {
        private IRange filterRange;

        public IRange FilterRange
        {
            get => this.filterRange;
            set
            {
                this.filterRange = value;
                value.Range.SetAutoFilter();
            }
        }
    }

    public class IRange(IXLRange range)
    {
        internal IXLRange Range { get; } = range;

        private IStyle cellStyle;

        public string Text
        {
            get => this.Range.FirstCell().GetString();
            set => this.Range.Value = value;
        }

        public IStyle CellStyle
        {
            get => this.cellStyle;
            set
            {
                this.cellStyle = value;
                this.Range.Style.Font.Bold = value.Font.Bold;
            }
        }

        public string NumberFormat
        {
            get => this.Range.Style.NumberFormat.Format;
            set => this.Range.Style.NumberFormat.Format = value;
        }

        public bool WrapText
        {
            get => this.Range.Style.Alignment.WrapText;
            set => this.Range.Style.Alignment.WrapText = value;
        }

        public double ColumnWidth
        {
            get => this.Range.FirstColumn().WorksheetColumn().Width;
            set => this.WorksheetColumns().Width = value;
        }

        public double RowHeight
        {
            get => this.Range.FirstRow().WorksheetRow().Height;
            set => this.Range.Worksheet.Rows(this.Range.RangeAddress.FirstAddress.RowNumber, this.Range.RangeAddress.LastAddress.RowNumber).Height = value;
        }

        /// <summary>
        /// An A1 formula, with or without the leading '='.
        /// </summary>
        public string Formula
        {
            get => this.Range.FirstCell().FormulaA1;
            set => this.Range.FormulaA1 = value;
        }

        public void AutofitColumns() => this.WorksheetColumns().AdjustToContents();

        private IXLColumns WorksheetColumns() => this.Range.Worksheet.Columns(this.Range.RangeAddress.FirstAddress.ColumnNumber, this.Range.RangeAddress.LastAddress.ColumnNumber);
    }
}

namespace Syncfusion.XlsIO.Implementation
{
    public static class RangeImpl
    {
        /// <summary>
        /// A1 name of a cell, e.g. column 3 and row 10 give "C10".
        /// </summary>
        public static string GetCellName(int column, int row) => ClosedXML.Excel.XLHelper.GetColumnLetterFromNumber(column) + row;
    }
}
