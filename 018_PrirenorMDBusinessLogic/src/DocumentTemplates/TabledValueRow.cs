/*
 * Row of cell values. The constructor turns a null array into an empty one, but the Cells setter
 * and default(TabledValueRow) can still leave Cells null.
 */
namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    public struct TabledValueRow
    {

        private IValue[] _cells;

        public TabledValueRow(IValue[] cells)
        {
            this._cells = new IValue[0];
            if (cells == null)
                _cells = new IValue[0];
            else
                this.Cells = cells;
        }

        public IValue[] Cells
        {
            get { return _cells; }
            set { _cells = value; }
        }
    }
}
