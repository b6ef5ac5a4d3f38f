// Stand-in for the members of Aspose.Cells that export a DataTable with styled header and rows (Aspose.Cells is not
// served by any registry): importing a table, creating styles, applying only the flagged attributes of a style to a
// range, the row/column counts of a sheet and saving the sheets as plain HTML tables (cell values only).
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Aspose.Cells
{
    public partial class StyleFlag
    {
        public bool HorizontalAlignment { get; set; }

        public bool VerticalAlignment { get; set; }

        /// <summary>The font name, size, colour and weight.</summary>
        public bool Font { get; set; }

        public bool FontColor { get; set; }

        public bool FontBold { get; set; }

        /// <summary>The fill pattern and colour.</summary>
        public bool CellShading { get; set; }

        public bool Borders { get; set; }
    }

    public partial class Range
    {
        /// <summary>Copies the flagged attributes of the style onto each cell's own style.</summary>
        private void ApplyFlagged(Style style, StyleFlag flag)
        {
            for (int row = FirstRow; row < FirstRow + RowCount; row++)
            {
                for (int column = FirstColumn; column < FirstColumn + ColumnCount; column++)
                {
                    Cell cell = _cells.GetCell(row, column);
                    Style target = cell.GetStyle().Copy();
                    if (flag.HorizontalAlignment) target.HorizontalAlignment = style.HorizontalAlignment;
                    if (flag.VerticalAlignment) target.VerticalAlignment = style.VerticalAlignment;
                    if (flag.Font)
                    {
                        target.Font.Name = style.Font.Name;
                        target.Font.Size = style.Font.Size;
                        target.Font.Color = style.Font.Color;
                        target.Font.IsBold = style.Font.IsBold;
                    }
                    if (flag.FontColor) target.Font.Color = style.Font.Color;
                    if (flag.FontBold) target.Font.IsBold = style.Font.IsBold;
                    if (flag.CellShading)
                    {
                        target.Pattern = style.Pattern;
                        target.ForegroundColor = style.ForegroundColor;
                    }
                    if (flag.Borders) style.Borders.CopyTo(target.Borders);
                    cell.SetStyle(target);
                }
            }
        }
    }

    public partial class Cell
    {
        /// <summary>Keeps a copy of the style (the stand-in keeps every attribute; explicitFlag changes nothing).</summary>
        public void SetStyle(Style style, bool explicitFlag)
        {
            SetStyle(style);
        }
    }

    public partial class Cells
    {
        /// <summary>Puts the table's values from the named cell on, with the column names as the first row when isFieldNameShown.</summary>
        public int ImportDataTable(DataTable dataTable, bool isFieldNameShown, string startCell)
        {
            Tuple<int, int> start = Position(startCell);
            int row = start.Item1;
            if (isFieldNameShown)
            {
                for (int c = 0; c < dataTable.Columns.Count; c++) GetCell(row, start.Item2 + c).Value = dataTable.Columns[c].ColumnName;
                row++;
            }
            foreach (DataRow dataRow in dataTable.Rows)
            {
                for (int c = 0; c < dataTable.Columns.Count; c++) GetCell(row, start.Item2 + c).Value = dataRow.IsNull(c) ? null : dataRow[c];
                row++;
            }
            return dataTable.Rows.Count;
        }
    }

    public partial class RowCollection
    {
        /// <summary>The rows up to the last one holding a cell.</summary>
        public int Count { get { return _cells.MaxRow + 1; } }
    }

    public partial class ColumnCollection
    {
        /// <summary>The columns up to the last one holding a cell.</summary>
        public int Count { get { return _cells.MaxColumn + 1; } }
    }

    public partial class Workbook
    {
        public Style CreateStyle()
        {
            return new Style();
        }

        /// <summary>Each sheet as an HTML table of its cell values (no styles).</summary>
        private void SaveHtml(Stream stream)
        {
            var html = new StringBuilder("<html><body>");
            foreach (Worksheet sheet in Worksheets)
            {
                html.Append("<table>");
                for (int row = 0; row <= sheet.Cells.MaxRow; row++)
                {
                    html.Append("<tr>");
                    for (int column = 0; column <= sheet.Cells.MaxColumn; column++)
                    {
                        Cell cell = sheet.Cells.All.FirstOrDefault(c => c.Name == Cells.Name(row, column));
                        object value = cell == null ? null : cell.Value;
                        html.Append("<td>").Append(WebUtility.HtmlEncode(Convert.ToString(value, CultureInfo.CurrentCulture))).Append("</td>");
                    }
                    html.Append("</tr>");
                }
                html.Append("</table>");
            }
            html.Append("</body></html>");
            byte[] bytes = new UTF8Encoding(false).GetBytes(html.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
