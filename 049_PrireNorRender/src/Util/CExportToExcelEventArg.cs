/*
 * An EventArgs subclass that carries a DataTable, a DataGrid and a CGridColumn as public fields;
 * the parameterless constructor leaves all three null, and the other stores them as given.
 */
using System;
using System.Web.UI.WebControls;
using System.Data;
using PrireNor.Defs;


namespace PrireNor.Render.Util
{
    public class CExportToExcelEventArg : System.EventArgs
    {
        #region fields
        public DataTable table;
        public DataGrid dataGrid;
        public CGridColumn gridColumn;
        #endregion


        public CExportToExcelEventArg()
        {
        }

        #region methods

        public CExportToExcelEventArg(DataTable table, DataGrid dataGrid, CGridColumn gridColumn)
        {
            this.table = table;
            this.dataGrid = dataGrid;
            this.gridColumn = gridColumn;
        }
        #endregion
    }
}
