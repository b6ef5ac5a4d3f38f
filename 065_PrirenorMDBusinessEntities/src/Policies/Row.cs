/*
 * One decision-table row, held as a list of Cells. The list is created empty on first read, so the
 * getter never returns null.
 */
using System.Collections.Generic;


namespace Prirenor.MD.BusinessEntities.Policies
{
    public class Row
    {
        private List<Cell> _cells;
        public List<Cell> Cells
        {
            get
            {
                if (_cells == null)
		        {
			        _cells = new List<Cell>();
		        }
		        return _cells;
            }
            set
            {
                _cells = value;
            }
        }
    }
}
