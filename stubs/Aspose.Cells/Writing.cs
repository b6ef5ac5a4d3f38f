// Stand-in for the writing side of Aspose.Cells (not served by any registry): cells are set by row
// and column, by name or through a row, imported from lists and exported to DataTables; a workbook whose
// cells or column widths were written saves as a plain .xlsx package (values, sheets and column widths
// only: styles and page setup are not written). Other load and save formats need Aspose's engine.
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Aspose.Cells
{
    public enum FileFormatType
    {
        Xlsx,
        Excel97To2003
    }

    public enum PageOrientationType
    {
        Portrait,
        Landscape
    }

    public enum PaperSizeType
    {
        PaperLetter,
        PaperLegal,
        PaperA4
    }

    public class PageSetup
    {
        public PageOrientationType Orientation { get; set; }

        public PaperSizeType PaperSize { get; set; }
    }

    public class LoadOptions
    {
        public LoadOptions(LoadFormat loadFormat)
        {
            LoadFormat = loadFormat;
        }

        public LoadFormat LoadFormat { get; }
    }

    public class XlsSaveOptions : SaveOptions
    {
        /// <summary>
        /// The stub drops the saveFormat argument, whereas Aspose.Cells keeps it as the format
        /// these options save to.
        /// </summary>
        public XlsSaveOptions(SaveFormat saveFormat)
        {
        }
    }

    public class FileFormatInfo
    {
        /// <summary>Rights-managed (RMS) files are not recognised by the stand-in: always false.</summary>
        public bool IsProtectedByRMS { get { return false; } }

        /// <summary>Read from the file's first bytes: a zip package is .xlsx, an OLE compound file .xls.</summary>
        public LoadFormat LoadFormat { get; internal set; }
    }

    public static class FileFormatUtil
    {
        public static FileFormatInfo DetectFileFormat(Stream stream)
        {
            var header = new byte[4];
            long position = stream.Position;
            int read = stream.Read(header, 0, header.Length);
            stream.Position = position;
            var format = LoadFormat.Unknown;
            // Only the first four bytes are checked here. Any zip package, such as an .ods or a
            // .docx, reports Xlsx, and any OLE compound file reports Excel97To2003. Formats such
            // as CSV give Unknown. Aspose.Cells looks further into the file and tells these
            // formats apart.
            if (read == 4 && header[0] == 0x50 && header[1] == 0x4B && header[2] == 0x03 && header[3] == 0x04)
                format = LoadFormat.Xlsx;
            else if (read == 4 && header[0] == 0xD0 && header[1] == 0xCF && header[2] == 0x11 && header[3] == 0xE0)
                format = LoadFormat.Excel97To2003;
            return new FileFormatInfo { LoadFormat = format };
        }

        /// <summary>File extension of a load format, with its dot (".xlsx"); empty for an unknown format.</summary>
        public static string LoadFormatToExtension(LoadFormat loadFormat)
        {
            switch (loadFormat)
            {
                case LoadFormat.Xlsx: return ".xlsx";
                case LoadFormat.Excel97To2003: return ".xls";
                case LoadFormat.Ods: return ".ods";
                case LoadFormat.SpreadsheetML: return ".xml";
                case LoadFormat.Xlsb: return ".xlsb";
                default: return string.Empty;
            }
        }
    }

    public partial class Cells
    {
        internal bool Changed { get; set; }

        private RowCollection _rows;
        private ColumnCollection _columns;

        public RowCollection Rows { get { return _rows ?? (_rows = new RowCollection(this)); } }

        public ColumnCollection Columns { get { return _columns ?? (_columns = new ColumnCollection(this)); } }

        /// <summary>The highest row index holding a cell (-1 when empty).</summary>
        public int MaxRow { get { return _cells.Count == 0 ? -1 : _cells.Max(c => Position(c.Name).Item1); } }

        /// <summary>The highest column index holding a cell (-1 when empty).</summary>
        public int MaxColumn { get { return _cells.Count == 0 ? -1 : _cells.Max(c => Position(c.Name).Item2); } }

        /// <summary>The cell with that name ("A1"), created when there is none.</summary>
        public Cell this[string cellName]
        {
            get
            {
                Cell cell = _cells.FirstOrDefault(c => string.Equals(c.Name, cellName, StringComparison.OrdinalIgnoreCase));
                if (cell == null)
                {
                    cell = new Cell(cellName.ToUpperInvariant(), null);
                    Add(cell);
                }

                Changed = true;
                return cell;
            }
        }

        public Cell GetCell(int row, int column)
        {
            return this[Name(row, column)];
        }

        /// <summary>Puts the values in one row (or one column when isVertical) from the given cell on.</summary>
        public void ImportArrayList(ArrayList arrayList, int firstRow, int firstColumn, bool isVertical)
        {
            for (int i = 0; i < arrayList.Count; i++)
            {
                GetCell(isVertical ? firstRow + i : firstRow, isVertical ? firstColumn : firstColumn + i).Value = arrayList[i];
            }
        }

        public DataTable ExportDataTable(int firstRow, int firstColumn, int totalRows, int totalColumns, bool exportColumnName)
        {
            return Export(firstRow, firstColumn, totalRows, totalColumns, exportColumnName, false);
        }

        public DataTable ExportDataTableAsString(int firstRow, int firstColumn, int totalRows, int totalColumns, bool exportColumnName)
        {
            return Export(firstRow, firstColumn, totalRows, totalColumns, exportColumnName, true);
        }

        private DataTable Export(int firstRow, int firstColumn, int totalRows, int totalColumns, bool exportColumnName, bool asString)
        {
            var table = new DataTable();
            var values = _cells.ToDictionary(c => Position(c.Name), c => c.Value);
            for (int column = 0; column < totalColumns; column++)
            {
                object name;
                string columnName = exportColumnName && values.TryGetValue(Tuple.Create(firstRow, firstColumn + column), out name) && name != null
                    ? Convert.ToString(name, CultureInfo.InvariantCulture) : "Column" + (column + 1);
                table.Columns.Add(table.Columns.Contains(columnName) ? columnName + (column + 1) : columnName, typeof(object));
            }

            for (int row = exportColumnName ? 1 : 0; row < totalRows; row++)
            {
                DataRow dataRow = table.NewRow();
                for (int column = 0; column < totalColumns; column++)
                {
                    object value;
                    if (values.TryGetValue(Tuple.Create(firstRow + row, firstColumn + column), out value) && value != null)
                        dataRow[column] = asString ? Convert.ToString(value, CultureInfo.InvariantCulture) : value;
                }

                table.Rows.Add(dataRow);
            }

            return table;
        }

        internal System.Collections.Generic.IEnumerable<Cell> All { get { return _cells; } }

        /// <summary>Zero-based (row, column) of a cell name such as "B3" (row 2, column 1).</summary>
        internal static Tuple<int, int> Position(string name)
        {
            int i = 0, column = 0;
            while (i < name.Length && char.IsLetter(name[i])) column = column * 26 + (char.ToUpperInvariant(name[i++]) - 'A' + 1);
            return Tuple.Create(int.Parse(name.Substring(i), CultureInfo.InvariantCulture) - 1, column - 1);
        }

        internal static string Name(int row, int column)
        {
            var letters = new StringBuilder();
            for (int c = column + 1; c > 0; c = (c - 1) / 26) letters.Insert(0, (char)('A' + (c - 1) % 26));
            return letters.ToString() + (row + 1).ToString(CultureInfo.InvariantCulture);
        }
    }

    public partial class RowCollection
    {
        private readonly Cells _cells;

        internal RowCollection(Cells cells)
        {
            _cells = cells;
        }

        /// <summary>The row at that zero-based index.</summary>
        public Row this[int rowIndex] { get { return new Row(_cells, rowIndex); } }
    }

    public partial class Row
    {
        private readonly Cells _cells;

        internal Row(Cells cells, int index)
        {
            _cells = cells;
            Index = index;
        }

        public int Index { get; }

        /// <summary>The cell of the row in that zero-based column, created when there is none.</summary>
        public Cell this[int column] { get { return _cells.GetCell(Index, column); } }
    }

    public partial class ColumnCollection
    {
        private readonly Cells _cells;
        private readonly System.Collections.Generic.SortedDictionary<int, Column> _columns = new System.Collections.Generic.SortedDictionary<int, Column>();

        internal ColumnCollection(Cells cells)
        {
            _cells = cells;
        }

        /// <summary>The column at that zero-based index.</summary>
        public Column this[int columnIndex]
        {
            get
            {
                Column column;
                if (!_columns.TryGetValue(columnIndex, out column))
                    _columns[columnIndex] = column = new Column(_cells, columnIndex);
                return column;
            }
        }

        /// <summary>The columns whose width was set, in column order.</summary>
        internal System.Collections.Generic.IEnumerable<Column> Sized { get { return _columns.Values.Where(c => c.CustomWidth.HasValue); } }
    }

    public partial class Column
    {
        private readonly Cells _cells;
        private double? _width;

        internal Column(Cells cells, int index)
        {
            _cells = cells;
            Index = index;
        }

        public int Index { get; }

        /// <summary>The width in characters (Excel's column width unit).</summary>
        public double Width
        {
            get { return _width ?? 8.43; }
            set
            {
                _width = value;
                _cells.Changed = true;
            }
        }

        /// <summary>The width set on the column; null when it keeps the default.</summary>
        internal double? CustomWidth { get { return _width; } }
    }

    /// <summary>Writes the sheets, cell values and column widths of a workbook as a minimal .xlsx package.</summary>
    internal static class XlsxWriter
    {
        private static readonly XNamespace S = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        private static readonly XNamespace R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        private static readonly XNamespace Rel = "http://schemas.openxmlformats.org/package/2006/relationships";
        private static readonly XNamespace Ct = "http://schemas.openxmlformats.org/package/2006/content-types";

        internal static byte[] Write(Workbook workbook)
        {
            var sheets = workbook.Worksheets.Cast<Worksheet>().ToList();
            using (var output = new MemoryStream())
            {
                using (var zip = new ZipArchive(output, ZipArchiveMode.Create, true))
                {
                    Add(zip, "[Content_Types].xml", new XElement(Ct + "Types",
                        new XElement(Ct + "Default", new XAttribute("Extension", "rels"), new XAttribute("ContentType", "application/vnd.openxmlformats-package.relationships+xml")),
                        new XElement(Ct + "Default", new XAttribute("Extension", "xml"), new XAttribute("ContentType", "application/xml")),
                        new XElement(Ct + "Override", new XAttribute("PartName", "/xl/workbook.xml"), new XAttribute("ContentType", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml")),
                        sheets.Select((w, i) => new XElement(Ct + "Override", new XAttribute("PartName", "/xl/worksheets/sheet" + (i + 1) + ".xml"), new XAttribute("ContentType", "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml")))));
                    Add(zip, "_rels/.rels", new XElement(Rel + "Relationships",
                        new XElement(Rel + "Relationship", new XAttribute("Id", "rId1"), new XAttribute("Type", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument"), new XAttribute("Target", "xl/workbook.xml"))));
                    Add(zip, "xl/workbook.xml", new XElement(S + "workbook", new XAttribute(XNamespace.Xmlns + "r", R),
                        new XElement(S + "sheets", sheets.Select((w, i) => new XElement(S + "sheet", new XAttribute("name", w.Name), new XAttribute("sheetId", i + 1), new XAttribute(R + "id", "rId" + (i + 1)))))));
                    Add(zip, "xl/_rels/workbook.xml.rels", new XElement(Rel + "Relationships",
                        sheets.Select((w, i) => new XElement(Rel + "Relationship", new XAttribute("Id", "rId" + (i + 1)), new XAttribute("Type", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet"), new XAttribute("Target", "worksheets/sheet" + (i + 1) + ".xml")))));
                    for (int i = 0; i < sheets.Count; i++)
                    {
                        var rows = sheets[i].Cells.All.Where(c => c.Value != null).GroupBy(c => Cells.Position(c.Name).Item1).OrderBy(g => g.Key);
                        var widths = sheets[i].Cells.Columns.Sized.Select(c => new XElement(S + "col", new XAttribute("min", c.Index + 1), new XAttribute("max", c.Index + 1),
                            new XAttribute("width", c.Width.ToString(CultureInfo.InvariantCulture)), new XAttribute("customWidth", "1"))).ToList();
                        Add(zip, "xl/worksheets/sheet" + (i + 1) + ".xml", new XElement(S + "worksheet", widths.Count == 0 ? null : new XElement(S + "cols", widths), new XElement(S + "sheetData",
                            rows.Select(g => new XElement(S + "row", new XAttribute("r", g.Key + 1),
                                g.OrderBy(c => Cells.Position(c.Name).Item2).Select(CellElement))))));
                    }
                }

                return output.ToArray();
            }
        }

        private static XElement CellElement(Cell cell)
        {
            object value = cell.Value;
            if (value is bool)
                return new XElement(S + "c", new XAttribute("r", cell.Name), new XAttribute("t", "b"), new XElement(S + "v", (bool)value ? "1" : "0"));
            if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong || value is float || value is double || value is decimal)
                return new XElement(S + "c", new XAttribute("r", cell.Name), new XElement(S + "v", Convert.ToString(value, CultureInfo.InvariantCulture)));
            // In this stub a DateTime is written as inline text in the sortable "s" pattern, so
            // the saved cell holds a string. Aspose.Cells stores a date as a serial number with a
            // date format.
            string text = value is DateTime ? ((DateTime)value).ToString("s", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
            return new XElement(S + "c", new XAttribute("r", cell.Name), new XAttribute("t", "inlineStr"), new XElement(S + "is", new XElement(S + "t", text)));
        }

        private static void Add(ZipArchive zip, string name, XElement root)
        {
            using (Stream stream = zip.CreateEntry(name).Open())
            {
                new XDocument(new XDeclaration("1.0", "UTF-8", "yes"), root).Save(stream);
            }
        }
    }
}
