using System.Collections.Generic;
using System.Linq;

using PrireNor.PM.BusinessLogic.Documentation.PDF.PDFTable.Cell;

namespace PrireNor.PM.BusinessLogic.Documentation.PDF.PDFTable
{
    /// <summary>
    /// A horizontal run of cells that all share the height of the tallest cell.
    /// </summary>
    public class Row
    {
        #region Initializations

        /// <summary>
        /// Height of this row calculated from the tallest cell.
        /// </summary>
        private float _rowHeight;

        /// <summary>
        /// Collections of Cells within this row.
        /// </summary>
        private List<Cell.Cell> _cells;

        #endregion Initializations

        /// <summary>
        /// Constructor of the Row class.
        /// </summary>
        public Row()
        {
            this._rowHeight = 0f;
            this._cells = new List<Cell.Cell>();
        }

        public float RowHeight { get { return this._rowHeight; } }

        public void Add(Cell.Cell cell)
        {
            this._cells.Add(cell);

            // Row height only grows. For example, cells of height 12 then 20 give 20, and a later
            // cell of 15 keeps it at 20.
            var height = cell.GetCellHeight();
            if (height > this._rowHeight)
                this._rowHeight = height;

            //Update the height for all the cells in case the new cell has a bigger height
            foreach (var itemCell in this._cells)
                itemCell.Height = this._rowHeight;

        }

        /// <summary>
        /// Cells are drawn left to right from the top-left of the rectangle. Each cell is offset by
        /// the widths of the cells before it, and the width of the rectangle passed in is not used.
        /// </summary>
        internal void Render(System.Drawing.RectangleF rectangle)
        {
            var cellRectangle = rectangle;

            foreach (var cell in this._cells)
            {
                cellRectangle.Width = cell.Width;
                cellRectangle.Height = cell.Height;
                cell.Render(cellRectangle);
                cellRectangle.Offset(cellRectangle.Width, 0f);
            }
        }
    }
}
