/*
 * Holds one row as a list of CellVo columns. The getter creates the list on first read, so Columns
 * never returns null, even after null is assigned.
 */
using PrireNor.Web.Interfaces.Forms.Model;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.QueryHandler.Model.ValueObject
{
    public class RowVo
    {

        List<CellVo> _columns;
        /// <summary>
        /// Columns
        /// </summary>
        public List<CellVo> Columns
        {
            get
            {
                if (this._columns == null)
                    this._columns = new List<CellVo>();
                return this._columns;
            }
            set { this._columns = value; }
        }
    }
}
