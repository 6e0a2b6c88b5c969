/*
 * Builds a sheet through ExcelWorkbook and its helpers, saves it to a stream and reloads it with
 * ClosedXML to check cells, formulas and number formats. The second test checks where rows land
 * after a row header is written.
 */
using ClosedXML.Excel;
using Ralvovan.Planner.Internal.Helpers;

namespace Ralvovan.Planner.Internal.Tests;

public class ExcelWorkbookTests
{
    [Fact]
    public void SavedWorkbook_HoldsSortedUniqueRowsFormatsAndTopTotals()
    {
        using var workbook = new ExcelWorkbook("Foglio");
        var sheet = workbook.GetSheet(0);
        foreach (var header in new[] { "Nome", "Data", "Importo", "Quota", "Ore" })
            sheet.Header(header);
        var table = new ExcelDataTable();
        foreach (var (name, day, amount, share, hours) in new[] { ("b", 2, 10.5m, 0.25m, 1.5), ("a", 1, 20m, 0.5m, 2.0), ("b", 2, 10.5m, 0.25m, 1.5) })
        {
            var row = new ExcelDataRow();
            row.Add(name);
            row.Add(new DateTime(2026, 1, day));
            row.Add(amount);
            row.Add(share);
            row.Add(hours);
            table.Add(row);
        }
        // The third row repeats the first, so only two data rows remain, sorted by name to "a",
        // "b".
        table.RemoveDuplicates();
        table.OrderByColumnIndexes(0);
        sheet.ImportTable(table);
        sheet.FormatDate(1, 9);
        sheet.FormatCurrency(2, 2);
        sheet.FormatPercent(1, 3);
        sheet.FormatDecimal(1, 4);
        // Each top row is inserted above the rest. The subtotal row added last sits in row 1, the
        // summary row in row 2, the headers in row 3 and the data in rows 4–5.
        sheet.AddTopSummaryRow(2);
        sheet.AddTopSubtotalRow(4);

        using var stream = new MemoryStream();
        workbook.Workbook.SaveAs(stream);
        var saved = new XLWorkbook(stream).Worksheet("Foglio");

        Assert.Equal(["Nome", "a", "b"], saved.Column(1).Cells(3, 5).Select(x => x.GetString()));
        Assert.Equal("SUM(C4:C5)", saved.Cell(2, 3).FormulaA1);
        // 20 + 10.5 = 30.5 over the two rows left after duplicates were removed.
        Assert.Equal(30.5, saved.Cell(2, 3).Value.GetNumber());
        // This range starts at the header row. SUBTOTAL skips the text "Ore", giving 2.0 + 1.5 =
        // 3.5.
        Assert.Equal("SUBTOTAL(9,E3:E5)", saved.Cell(1, 5).FormulaA1);
        Assert.Equal(3.5, saved.Cell(1, 5).Value.GetNumber());
        Assert.Equal(new DateTime(2026, 1, 1), saved.Cell(4, 2).GetDateTime());
        // The decimal format also reaches the header cell of "Ore" (row 3, column 5).
        Assert.Equal(["dd/MM/yyyy", "€ #,##0.00", "0.0 %", "#,##0.0", "#,##0.0"],
            new[] { saved.Cell(4, 2), saved.Cell(4, 3), saved.Cell(4, 4), saved.Cell(4, 5), saved.Cell(3, 5) }.Select(x => x.Style.NumberFormat.Format));
        // The currency format does not reach the "Importo" header cell.
        Assert.Empty(saved.Cell(3, 3).Style.NumberFormat.Format);
    }

    [Fact]
    public void RowsAfterARowHeader_GoBelowTheRowsAlreadyWritten()
    {
        using var workbook = new ExcelWorkbook("Foglio");
        var sheet = workbook.GetSheet(0);
        sheet.Header("Nome");
        sheet.Row();
        sheet.Column().Text = "a";
        sheet.RowHeader();
        sheet.Header("Gruppo");
        sheet.Row();
        sheet.Column().Text = "b";

        // "Gruppo", written after RowHeader, lands in the top row and pushes "Nome" down, while
        // "b" still goes below "a".
        Assert.Equal(["Gruppo", "Nome", "a", "b"], Enumerable.Range(1, 4).Select(x => sheet.Sheet[x, 1].Text));
    }
}
