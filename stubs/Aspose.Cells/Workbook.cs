// Stand-in for the paid Aspose.Cells library (not served by the package registry): only the members
// that Server.Git.ExcelManager calls, reading the .xlsx file through ClosedXML. Row and column
// indexes are zero-based; Value is null for an empty cell, string, int for a whole number, double
// for other numbers, bool or DateTime.
using ClosedXML.Excel;

namespace Aspose.Cells
{
    public class Workbook
    {
        public WorksheetCollection Worksheets { get; }

        public Workbook(string path)
        {
            using var workbook = new XLWorkbook(path);
            Worksheets = new WorksheetCollection(workbook.Worksheets.Select(n => new Worksheet(n)).ToList());
        }
    }

    public class WorksheetCollection
    {
        private readonly List<Worksheet> worksheets;
        public WorksheetCollection(List<Worksheet> worksheets) { this.worksheets = worksheets; }
        public int Count => worksheets.Count;
        public Worksheet this[int index] => worksheets[index];
    }

    public class Worksheet
    {
        public string Name { get; }
        public Cells Cells { get; }

        internal Worksheet(IXLWorksheet sheet)
        {
            Name = sheet.Name;
            Cells = new Cells(sheet);
        }
    }

    public class Cells
    {
        private readonly object[,] values;
        public int MaxDataRow { get; }
        public int MaxDataColumn { get; }

        internal Cells(IXLWorksheet sheet)
        {
            MaxDataRow = (sheet.LastRowUsed()?.RowNumber() ?? 0) - 1;
            MaxDataColumn = (sheet.LastColumnUsed()?.ColumnNumber() ?? 0) - 1;
            values = new object[MaxDataRow + 1, MaxDataColumn + 1];
            for (int row = 0; row <= MaxDataRow; row++)
                for (int column = 0; column <= MaxDataColumn; column++)
                    values[row, column] = ToValue(sheet.Cell(row + 1, column + 1).Value);
        }

        public Cell this[int row, int column] =>
            new Cell(row <= MaxDataRow && column <= MaxDataColumn ? values[row, column] : null);

        private static object ToValue(XLCellValue value)
        {
            switch (value.Type)
            {
                case XLDataType.Text: return value.GetText();
                case XLDataType.Boolean: return value.GetBoolean();
                case XLDataType.DateTime: return value.GetDateTime();
                case XLDataType.Number:
                    double number = value.GetNumber();
                    if (number % 1 == 0 && number >= int.MinValue && number <= int.MaxValue) return (int)number;
                    return number;
                default: return null;
            }
        }
    }

    public class Cell
    {
        public object Value { get; }
        public Cell(object value) { Value = value; }
    }
}
