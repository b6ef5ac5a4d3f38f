// Stand-in for the members of Aspose.Cells that fill a template (Aspose.Cells is not served by any
// registry): cell positions, values put with or without conversion, inserting/copying/deleting rows
// (the cells below move), number-format flags of a style, pictures with their size, and the tables
// (list objects) of a sheet. Formulas are not kept by the stand-in, so nothing is a formula and
// calculating does nothing; row heights are layout and are not kept either. Pictures are held with
// their size but not written to the saved package.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using Aspose.Cells.Tables;

namespace Aspose.Cells
{
    public partial class Workbook
    {
        /// <summary>The stand-in keeps no formulas: there is nothing to calculate.</summary>
        public void CalculateFormula()
        {
        }
    }

    public partial class Worksheet
    {
        public ListObjectCollection ListObjects { get; } = new ListObjectCollection();

        public PictureCollection Pictures { get; } = new PictureCollection();

        /// <summary>Row heights are layout, which the stand-in does not keep.</summary>
        public void AutoFitRow(int rowIndex)
        {
        }
    }

    public partial class Cells
    {
        private const int DefaultColumnWidthPixel = 64;
        private const int DefaultRowHeightPixel = 20;

        internal Worksheet Worksheet { get; set; }

        public Cell this[int row, int column] { get { return GetCell(row, column); } }

        public int GetColumnWidthPixel(int column)
        {
            return DefaultColumnWidthPixel;
        }

        public int GetRowHeightPixel(int row)
        {
            return DefaultRowHeightPixel;
        }

        public void InsertRow(int rowIndex)
        {
            InsertRows(rowIndex, 1);
        }

        /// <summary>The cells at and below the row move down by the number of rows inserted.</summary>
        public void InsertRows(int rowIndex, int totalRows)
        {
            foreach (Cell cell in _cells.Where(c => c.Row >= rowIndex).ToList()) cell.Name = Name(cell.Row + totalRows, cell.Column);
            Changed = true;
        }

        /// <summary>The row's cells go and the cells below move up one row.</summary>
        public void DeleteRow(int rowIndex)
        {
            _cells.RemoveAll(c => c.Row == rowIndex);
            foreach (Cell cell in _cells.Where(c => c.Row > rowIndex).ToList()) cell.Name = Name(cell.Row - 1, cell.Column);
            Changed = true;
        }

        /// <summary>The destination row becomes a copy of the source row (values and styles).</summary>
        public void CopyRow(Cells sourceCells, int sourceRowIndex, int destinationRowIndex)
        {
            List<Cell> source = sourceCells._cells.Where(c => c.Row == sourceRowIndex).ToList();
            _cells.RemoveAll(c => c.Row == destinationRowIndex);
            foreach (Cell cell in source)
            {
                var copy = new Cell(Name(destinationRowIndex, cell.Column), cell.Value);
                Add(copy);
                copy.SetStyle(cell.GetStyle());
            }

            Changed = true;
        }
    }

    public partial class Cell
    {
        internal Cells Owner { get; set; }

        /// <summary>Zero-based row index.</summary>
        public int Row { get { return Cells.Position(Name).Item1; } }

        /// <summary>Zero-based column index.</summary>
        public int Column { get { return Cells.Position(Name).Item2; } }

        public Worksheet Worksheet { get { return Owner?.Worksheet; } }

        /// <summary>The stand-in reads cell values only, never formulas.</summary>
        public bool IsFormula { get { return false; } }

        public string StringValue { get { return Value == null ? string.Empty : Convert.ToString(Value, CultureInfo.CurrentCulture); } }

        public void PutValue(object value)
        {
            Value = value;
            MarkChanged();
        }

        /// <summary>With isConverted a text holding a number, date or boolean is stored as that value.</summary>
        public void PutValue(string stringValue, bool isConverted)
        {
            double number;
            DateTime date;
            bool flag;
            if (isConverted && double.TryParse(stringValue, NumberStyles.Any, CultureInfo.CurrentCulture, out number)) Value = number;
            else if (isConverted && DateTime.TryParse(stringValue, CultureInfo.CurrentCulture, DateTimeStyles.None, out date)) Value = date;
            else if (isConverted && bool.TryParse(stringValue, out flag)) Value = flag;
            else Value = stringValue;
            MarkChanged();
        }

        private void MarkChanged()
        {
            // Reading the cell back by name through its collection flags the sheet as written.
            if (Owner != null) { var unused = Owner[Name]; }
        }
    }

    public partial class Style
    {
        /// <summary>A custom number format ("0.00%", "dd/mm/yyyy", ...); null when the built-in Number applies.</summary>
        public string Custom { get; set; }

        /// <summary>The custom number format in the culture of the workbook.</summary>
        public string CultureCustom { get; set; }

        /// <summary>Built-in formats 14-22 and 45-47 are dates and times.</summary>
        public bool IsDateTime { get { return (Number >= 14 && Number <= 22) || (Number >= 45 && Number <= 47); } }

        /// <summary>Built-in formats 9 and 10 are percentages.</summary>
        public bool IsPercent { get { return Number == 9 || Number == 10; } }
    }

    public class PictureCollection
    {
        private readonly List<Picture> _pictures = new List<Picture>();

        public int Count { get { return _pictures.Count; } }

        public Picture this[int index] { get { return _pictures[index]; } }

        /// <summary>Adds the image at the cell and returns its index; its size is read from the image (96 dpi).</summary>
        public int Add(int upperLeftRow, int upperLeftColumn, Stream stream)
        {
            using (Image image = Image.FromStream(stream))
            {
                _pictures.Add(new Picture
                {
                    UpperLeftRow = upperLeftRow,
                    UpperLeftColumn = upperLeftColumn,
                    Width = image.Width,
                    Height = image.Height,
                    WidthPt = image.Width * 72.0 / 96.0,
                    HeightPt = image.Height * 72.0 / 96.0
                });
            }

            return _pictures.Count - 1;
        }
    }

    public class Picture
    {
        public int UpperLeftRow { get; set; }

        public int UpperLeftColumn { get; set; }

        public int Left { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public double WidthPt { get; internal set; }

        public double HeightPt { get; internal set; }
    }
}

namespace Aspose.Cells.Tables
{
    public enum TableStyleType
    {
        None,
        Custom,
        TableStyleLight1,
        TableStyleMedium2,
        TableStyleMedium9,
        TableStyleDark1
    }

    /// <summary>A table (list object) of a sheet; the stand-in does not read tables from a package.</summary>
    public class ListObject
    {
        public int StartRow { get; internal set; }

        public int StartColumn { get; internal set; }

        public int EndRow { get; internal set; }

        public int EndColumn { get; internal set; }

        public bool ShowHeaderRow { get; set; }

        public TableStyleType TableStyleType { get; set; }
    }

    public class ListObjectCollection
    {
        private readonly List<ListObject> _items = new List<ListObject>();

        public int Count { get { return _items.Count; } }

        public ListObject this[int index] { get { return _items[index]; } }

        public int Add(int startRow, int startColumn, int endRow, int endColumn, bool hasHeaders)
        {
            _items.Add(new ListObject { StartRow = startRow, StartColumn = startColumn, EndRow = endRow, EndColumn = endColumn, ShowHeaderRow = hasHeaders });
            return _items.Count - 1;
        }

        public void RemoveAt(int index)
        {
            _items.RemoveAt(index);
        }
    }
}
