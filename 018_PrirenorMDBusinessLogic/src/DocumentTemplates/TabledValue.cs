/*
 * Table value made of rows that must all have the same number of cells. The parameterless
 * constructor leaves Rows null, while the array constructor and the Value setter validate the rows
 * before storing them.
 */
using System;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    public class TabledValue : IValue
    {
        private TabledValueRow[] _rows;
        private IValueFormater _formater;

        public TabledValue()
        {
            _rows = null;
        }

        public TabledValue(TabledValueRow[] rows)
        {
            this.ValidateCellsNumber(rows);
            this._rows = rows;
        }

        public IValueFormater Formater
        {
            get { return _formater; }
            set { _formater = value; }
        }

        public TabledValueRow[] Rows
        {
            get { return _rows; }
        }

        private void ValidateCellsNumber(TabledValueRow[] rows)
        {
            // The value -1 marks a count not yet set, so the first row fixes the expected count.
            // Rows of 3, 3 and 2 cells throw InvalidOperationException at the third row; an empty
            // array passes.
            int cellsCount = -1;

            if (rows == null)
                throw new System.ArgumentNullException("rows");

            foreach (TabledValueRow row in rows)
            {
                if (cellsCount.Equals(-1))
                    cellsCount = row.Cells.Length;
                if (!row.Cells.Length.Equals(cellsCount))
                    throw new System.InvalidOperationException("Cells number mismatch on rows");
            }
        }

        #region Implementation miembros de IValue

        public object Value
        {
            get {
                if (_formater != null)
                    return _formater.Format(_rows);
                else
                    return _rows;
            }
            set
            {
                // Validation runs before assignment, so a rejected set leaves the previous rows in
                // place.
                this.ValidateCellsNumber((TabledValueRow[])value);
                this._rows = (TabledValueRow[])value;
            }
        }

        public Type Type
        {
            // Returns the runtime type of this object rather than the type of the rows.
            get { return this.GetType(); }
        }

        #endregion

    }
}
