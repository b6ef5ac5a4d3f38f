// Stand-in for Aspose.Cells' Range, StyleFlag and the column-width calls of Cells (Aspose.Cells is not served by any registry): a
// rectangle of cells that a style is applied to. ApplyStyle sets the whole style on every cell of the range when
// All is set, else only the attributes whose flags are set (ExportStyles.cs).
namespace Aspose.Cells
{
    /// <summary>Which attributes of a style ApplyStyle copies.</summary>
    public partial class StyleFlag
    {
        public bool All { get; set; }
    }

    public partial class Range
    {
        private readonly Cells _cells;

        internal Range(Cells cells, int firstRow, int firstColumn, int totalRows, int totalColumns)
        {
            _cells = cells;
            FirstRow = firstRow;
            FirstColumn = firstColumn;
            RowCount = totalRows;
            ColumnCount = totalColumns;
        }

        public int FirstRow { get; private set; }

        public int FirstColumn { get; private set; }

        public int RowCount { get; private set; }

        public int ColumnCount { get; private set; }

        public void ApplyStyle(Style style, StyleFlag flag)
        {
            if (!flag.All)
            {
                ApplyFlagged(style, flag);
                return;
            }
            for (int row = FirstRow; row < FirstRow + RowCount; row++)
            {
                for (int column = FirstColumn; column < FirstColumn + ColumnCount; column++)
                {
                    _cells.GetCell(row, column).SetStyle(style);
                }
            }
        }
    }

    public partial class Cells
    {
        public Range CreateRange(int firstRow, int firstColumn, int totalRows, int totalColumns)
        {
            return new Range(this, firstRow, firstColumn, totalRows, totalColumns);
        }

        /// <summary>The width of the column (Columns[column].Width).</summary>
        public double GetColumnWidth(int column)
        {
            return Columns[column].Width;
        }

        public void SetColumnWidth(int column, double width)
        {
            Columns[column].Width = width;
        }
    }
}
