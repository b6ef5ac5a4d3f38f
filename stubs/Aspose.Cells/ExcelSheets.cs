// Stand-in for the members of Aspose.Cells that fill and protect the sheets of the entity-update, multilanguage and
// user-authorization workbooks (Aspose.Cells is not served by any registry): row/column styles, locked cells,
// sheet protection, data validations, auto filters, hidden columns, importing objects by property name and inserting
// sheets. Protection, validations, filters, freezing and hiding are kept as settings only; the plain .xlsx the
// stand-in writes holds cell values alone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Aspose.Cells
{
    public enum ProtectionType { All, Contents, Objects, Scenarios, Structure, Windows, None }

    public enum SheetType { Worksheet, Chart }

    public enum ValidationType { AnyValue, WholeNumber, Decimal, List, Date, Time, TextLength, Custom }

    public enum ValidationAlertType { Stop, Warning, Information }

    public enum OperatorType { Between, Equal, GreaterThan, GreaterOrEqual, LessThan, LessOrEqual, None, NotBetween, NotEqual }

    /// <summary>Cell names from and to zero-based indexes ("B3" is row 2, column 1).</summary>
    public static class CellsHelper
    {
        public static string CellIndexToName(int row, int column)
        {
            return Cells.Name(row, column);
        }

        public static int ColumnNameToIndex(string columnName)
        {
            return Cells.Position(columnName + "1").Item2;
        }
    }

    public class CellsFactory
    {
        public Style CreateStyle()
        {
            return new Style();
        }
    }

    public partial class Style
    {
        public bool IsLocked { get; set; } = true;
    }

    public partial class StyleFlag
    {
        public bool Locked { get; set; }
    }

    public partial class Cell
    {
        public void SetStyle(Style style, StyleFlag flag)
        {
            SetStyle(style);
        }
    }

    public partial class Row
    {
        /// <summary>The style of the row's first cell.</summary>
        public Style Style { get { return this[0].GetStyle(); } }
    }

    public partial class Column
    {
        private Style _style;

        public Style Style { get { return _style ?? (_style = new Style()); } }

        public bool IsHidden { get; set; }

        public void ApplyStyle(Style style, StyleFlag flag)
        {
            _style = style;
        }
    }

    public partial class Range
    {
        public string Name { get; set; }

        public Cell this[int rowOffset, int columnOffset] { get { return _cells.GetCell(FirstRow + rowOffset, FirstColumn + columnOffset); } }

        /// <summary>Merging is layout, which the stand-in does not keep.</summary>
        public void Merge()
        {
        }
    }

    public partial class Cells
    {
        /// <summary>The last zero-based row holding a cell; -1 when the sheet is empty.</summary>
        public int MaxDataRow { get { return MaxRow; } }

        public Row GetRow(int rowIndex)
        {
            return Rows[rowIndex];
        }

        public Range CreateRange(string upperLeftCell, string lowerRightCell)
        {
            var first = Position(upperLeftCell);
            var last = Position(lowerRightCell);
            return CreateRange(first.Item1, first.Item2, last.Item1 - first.Item1 + 1, last.Item2 - first.Item2 + 1);
        }

        public void HideColumn(int column)
        {
            Columns[column].IsHidden = true;
        }

        public void HideColumns(int column, int totalColumns)
        {
            for (int i = column; i < column + totalColumns; i++) HideColumn(i);
        }

        /// <summary>Writes the named properties of the objects row by row from (firstRow, firstColumn), after a header row when asked.</summary>
        public void ImportCustomObjects(ICollection list, string[] propertyNames, bool isPropertyNameShown, int firstRow, int firstColumn, int rowNumber, bool insertRows, string dateFormatString, bool convertStringToNumber)
        {
            int row = firstRow;
            if (isPropertyNameShown)
            {
                for (int c = 0; c < propertyNames.Length; c++) GetCell(row, firstColumn + c).PutValue(propertyNames[c]);
                row++;
            }

            int count = 0;
            foreach (object item in list)
            {
                if (count++ >= rowNumber) break;
                for (int c = 0; c < propertyNames.Length; c++)
                {
                    PropertyInfo property = item.GetType().GetProperty(propertyNames[c]);
                    object value = property == null ? null : property.GetValue(item, null);
                    if (value is DateTime) value = ((DateTime)value).ToString(dateFormatString.Replace("mm", "MM"), CultureInfo.InvariantCulture);
                    if (value != null) GetCell(row, firstColumn + c).PutValue(value);
                }
                row++;
            }
        }
    }

    public class Protection
    {
        public bool AllowEditingContent { get; set; } = true;

        public bool AllowFiltering { get; set; }

        public string Password { get; set; }
    }

    public class AutoFilter
    {
        /// <summary>The header range the filter buttons stand on ("A1:C1").</summary>
        public string Range { get; set; }
    }

    public class Validation
    {
        public CellArea Area { get; internal set; }

        public ValidationType Type { get; set; }

        public OperatorType Operator { get; set; }

        public bool InCellDropDown { get; set; }

        public string Formula1 { get; set; }

        public string Formula2 { get; set; }

        public bool ShowError { get; set; }

        public ValidationAlertType AlertStyle { get; set; }

        public string ErrorTitle { get; set; }

        public string ErrorMessage { get; set; }
    }

    public class ValidationCollection
    {
        private readonly List<Validation> _items = new List<Validation>();

        public int Count { get { return _items.Count; } }

        public Validation this[int index] { get { return _items[index]; } }

        /// <summary>Adds a validation over the area; returns its index.</summary>
        public int Add(CellArea area)
        {
            _items.Add(new Validation { Area = area });
            return _items.Count - 1;
        }
    }

    public partial class Worksheet
    {
        public bool IsVisible { get; set; } = true;

        public Protection Protection { get; } = new Protection();

        public ProtectionType ProtectedType { get; private set; } = ProtectionType.None;

        public AutoFilter AutoFilter { get; } = new AutoFilter();

        public ValidationCollection Validations { get; } = new ValidationCollection();

        public void Protect(ProtectionType type)
        {
            ProtectedType = type;
        }

        /// <summary>Frozen panes are layout, which the stand-in does not keep.</summary>
        public void FreezePanes(string cellName, int freezedRows, int freezedColumns)
        {
        }
    }

    public partial class Workbook
    {
        public Style DefaultStyle { get; set; } = new Style();
    }

    public partial class WorksheetCollection
    {
        /// <summary>Inserts a new empty sheet at that position and returns it.</summary>
        public Worksheet Insert(int index, SheetType type)
        {
            var sheet = new Worksheet("Sheet" + (Count + 1).ToString(CultureInfo.InvariantCulture), index);
            _sheets.Insert(index, sheet);
            return sheet;
        }

        /// <summary>Appends a new empty sheet and returns its index.</summary>
        public int Add()
        {
            var sheet = new Worksheet("Sheet" + (Count + 1).ToString(CultureInfo.InvariantCulture), Count);
            _sheets.Add(sheet);
            return sheet.Index;
        }
    }
}
