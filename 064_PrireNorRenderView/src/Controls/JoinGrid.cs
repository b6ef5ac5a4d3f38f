using System;
using System.Collections;

namespace PrireNor.Render.Controls
{
    /// <summary>
    /// Grid of the entities of a relation of the case data.
    /// </summary>
    [Serializable]
    public abstract class JoinGrid : Control
    {
        public string RelationDisplayName { get; set; }

        /// <summary>
        /// The related entities shown as rows.
        /// </summary>
        public IList Value { get; set; }
    }

    /// <summary>
    /// Grid of a one-to-many relation, with its columns and its add, edit and delete options.
    /// </summary>
    [Serializable]
    public class JoinGridSM : JoinGrid
    {
        private ArrayList _columns = new ArrayList();
        private ArrayList _hiddenColumns = new ArrayList();

        public bool AllowAdd { get; set; }
        public string AddLabel { get; set; }
        public bool AllowDelete { get; set; }
        public string DeleteLabel { get; set; }
        public bool AllowEdit { get; set; }
        public string EditLabel { get; set; }
        public string EntityDisplayName { get; set; }
        public int IdAddForm { get; set; }
        public int IdEditForm { get; set; }

        /// <summary>
        /// The shown columns (GridColumn).
        /// </summary>
        public ArrayList Columns
        {
            get { return this._columns; }
        }

        /// <summary>
        /// The hidden columns (Hidden).
        /// </summary>
        public ArrayList HiddenColumns
        {
            get { return this._hiddenColumns; }
        }

        /// <summary>
        /// Gets the xpath of the column the rows are grouped by, or null when they are not grouped.
        /// </summary>
        public string GetGroupByXPath()
        {
            foreach (GridColumn column in this._columns)
            {
                if (column.GroupBy)
                {
                    return column.GetXpath();
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Grid of a many-to-many relation.
    /// </summary>
    [Serializable]
    public class JoinGridMM : JoinGrid
    {
    }

    /// <summary>
    /// Column of a grid: the control that shows the cells, and its summary.
    /// </summary>
    [Serializable]
    public class GridColumn
    {
        public GenericControl Control { get; set; }
        public bool GroupBy { get; set; }
        public GridSummaryOperation SummaryOperation { get; set; }

        /// <summary>
        /// Gets the xpath of the column, relative to the row: the xpath of its control.
        /// </summary>
        public string GetXpath()
        {
            return (this.Control is Control) ? ((Control)this.Control).Xpath : null;
        }
    }

    /// <summary>
    /// Summary of a grid column (a sum, an average...) with its caption.
    /// </summary>
    [Serializable]
    public class GridSummaryOperation
    {
        public string Caption { get; set; }
        public string Operation { get; set; }
    }

    /// <summary>
    /// Column of a list, with the data type of its values.
    /// </summary>
    [Serializable]
    public class ListColumn
    {
        public Prirenor.DA.Defs.EDataType DataType { get; set; }
    }
}
