/*
 * Turns query results into output that Excel can open, returned as one string: either an HTML
 * table rendered by an ASP.NET DataGrid, or an Aspose.Cells workbook saved as HTML. For a CGrid
 * plus DataView, prepareExcel first builds two things. One is a styled DataGrid whose BoundColumns
 * fix the column order and headers. The other is a DataTable of formatted, HTML-encoded strings in
 * that same order. A setting then picks the traditional or the Aspose renderer to consume both.
 * Case-level cells such as current task, assignee or task dates are built by joining values from
 * child task rows reached through the case-task relation, deduplicated by idTask and separated by
 * " - ". The DataTable overload runs a simpler version of the same flow inside one method. The
 * stringWriter and htmlWriter fields are replaced by each render, so renders on one instance share
 * them.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Resources;

using Prirenor.UtilCommon;
using Prirenor.Settings;
using PrireNor.Defs;
using PrireNor.Render.CaseList;
using PrireNor.Util;

namespace PrireNor.Render.Util
{
    /// <summary>
    /// Exports grid and table data to Excel
    /// </summary>
    public class CExcelExport
    {
        #region Private Atributes

        /// <summary>
        /// Page context given to the constructor; it supplies the globalization service and the
        /// cultures used for formatting.
        /// </summary>
        private ISite m_PageContext;
        /// <summary>
        /// Recreated by each render path right before RenderControl, so it holds only the output of
        /// the latest render on this instance.
        /// </summary>
        private System.IO.StringWriter stringWriter;
        /// <summary>
        /// Wraps stringWriter; both writers are replaced together so the HTML of one render never
        /// mixes with another.
        /// </summary>
        private System.Web.UI.HtmlTextWriter htmlWriter;
        /// <summary>
        /// Used by prepareExcel to shift DateTime values that carry a time of day from server time
        /// to client time.
        /// </summary>
        private PrireNor.Defs.IBLGlobalization _blGlobalization;
        /// <summary>
        /// Formats cells of columns whose ATTRIBDATATYPE is MONEY; it is built from the context's
        /// currency and UI cultures in the constructor.
        /// </summary>
        public CFormatUtil oFormatUtil;
        /// <summary>
        /// Separator placed after each joined task value; the final one is cut off by its length,
        /// so "Review - Approve - " becomes "Review - Approve". The Aspose path later splits
        /// multi-date cells on the same hyphen.
        /// </summary>
        private string LINE_BREAK = " - ";

        #endregion

        #region Events
        /// <summary>
        /// Raised by prepareExcel for configured grid columns that have no GridDataColumn. The
        /// handler receives the source table, the DataGrid still being built and the column, so it
        /// can add its own columns to the export. With no subscriber such columns are left out.
        /// </summary>
        public event ExportToExcelEvent evtExportToExcel;
        #endregion

        #region Constructor
        /// <summary>
        /// Reads the globalization service and both cultures from the context once, so PageContext
        /// must not be null.
        /// </summary>
        public CExcelExport(ISite PageContext)
        {
            m_PageContext = PageContext;
            _blGlobalization = PageContext.oBLGlobalization;
            oFormatUtil = new CFormatUtil(m_PageContext.CurrencyCulture, m_PageContext.CurrentUICulture);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Builds the export layout and string table with prepareExcel, then renders them with one
        /// of two renderers. Both renderers take the prepared DataGrid and table, so column order
        /// and header text are decided in one place.
        /// </summary>
        public string exportToExcel(CGrid grid, DataView dvData)
        {
            DataTable dtExcelSrc;
            DataGrid dgExcel;

            //prepare the information of the excel file to be exported
            prepareExcel(grid, dvData, out dtExcelSrc, out dgExcel);

            // The ExcelDateTimeCellFormat setting both selects the renderer and, on the Aspose
            // path, supplies the custom number format for date cells; null or empty keeps the
            // plain HTML grid.
            if (string.IsNullOrEmpty(CSettingsFactory.Settings["ExcelDateTimeCellFormat"]))
                //Do export, traditional approach
                return exportToExcelTraditional(dtExcelSrc, dgExcel);
            else
                //Do export with new Aspose Library
                return exportToExcelAspose(dvData, dtExcelSrc, dgExcel);
        }

        /// <summary>
        /// Exports a bare DataTable without a CGrid. Headers come from each column's COLUMNHEADER
        /// extended property or its name, mapped through GetHeaderName. Cells are converted to
        /// HTML-encoded strings and rendered through a DataGrid with its own blue header palette.
        /// The HTML markup is returned.
        /// </summary>
        public string exportToExcel(DataTable dtTable)
        {
            stringWriter = new System.IO.StringWriter();
            htmlWriter = new HtmlTextWriter(stringWriter);

            // Despite its name, this accumulates the text of a synthetic cell, not a header.
            String strHeaderName;
            DataTable sourceTable = new DataTable();
            // Reused across rows; each synthetic-column case reassigns it before reading it.
            DataRow[] currentTasks            = null;            
            Hashtable hTask                   = null;

            // True when ShowTimeInCaseQueries is "1"; passed as the second argument of
            // ToLongDateString for task dates.
            bool ignoreTime = CSettingsFactory.Settings["ShowTimeInCaseQueries"] == "1";

            // A fresh grid per call; only its styles and columns matter, since the data is bound
            // from sourceTable below.
            DataGrid dgExport                 = new DataGrid();

            dgExport.AutoGenerateColumns      = false; 
			dgExport.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			dgExport.HeaderStyle.VerticalAlign = VerticalAlign.Middle;
			dgExport.HeaderStyle.BackColor    = System.Drawing.Color.FromArgb(153, 204, 255);
			dgExport.HeaderStyle.ForeColor    = System.Drawing.Color.FromArgb(     0,  51, 102);
			dgExport.HeaderStyle.Font.Bold    = true; 
			dgExport.HeaderStyle.Font.Name    = "Verdana";
			dgExport.HeaderStyle.Font.Size    = FontUnit.Point(10);
  
			dgExport.ItemStyle.VerticalAlign  = VerticalAlign.Middle; 
			dgExport.ItemStyle.ForeColor      = System.Drawing.Color.FromArgb(102, 102, 102);
			dgExport.ItemStyle.Font.Bold      = true;
			dgExport.ItemStyle.Font.Size      = FontUnit.Point(10);

			dgExport.AlternatingItemStyle.VerticalAlign   = VerticalAlign.Middle;
			dgExport.AlternatingItemStyle.BackColor       = System.Drawing.Color.LightGray;
			dgExport.AlternatingItemStyle.ForeColor       = System.Drawing.Color.FromArgb(102, 102, 102);
			dgExport.AlternatingItemStyle.Font.Bold       = true;
			dgExport.AlternatingItemStyle.Font.Size       = FontUnit.Point(10);

			dgExport.CellSpacing              = 1;
			dgExport.BorderColor              = System.Drawing.Color.White;
 
            // Generate the columns to be used in the export. Take in account the real names to use as headers of the columns
            foreach (DataColumn col in dtTable.Columns)
            {
                // Columns with an empty name get no BoundColumn, so sourceTable and the per-row
                // index line up with dgExport.Columns, not with dtTable.Columns.
                if (col.ColumnName.Length > 0)
                {
                    BoundColumn boundCol     = new BoundColumn();
                    string strHeaderColumn   = "";

                    //Try to use alias defined in ExtendedProperties. If it's null, then use the column name in the future	
                    if (col.ExtendedProperties.Contains("COLUMNHEADER") && !UtilCommons.IsEmpty(col.ExtendedProperties["COLUMNHEADER"]))
                    {
                        // An alias in COLUMNHEADER wins over the column name, and it still goes
                        // through the caption lookup in GetHeaderName.
                        strHeaderColumn = GetHeaderName(col.ExtendedProperties["COLUMNHEADER"].ToString());
                    }
                    else
                    {
                        strHeaderColumn = GetHeaderName((string)col.ColumnName);
                    }

					// The header is HTML-encoded because the grid writes it into the rendered
					// table markup.
					boundCol.HeaderText = HttpUtility.HtmlEncode(strHeaderColumn);
                    boundCol.DataField  = col.ColumnName;
                    dgExport.Columns.Add(boundCol);
                }
            }

            // Create a data table to build the tasks clause
            foreach (DataGridColumn column in dgExport.Columns)
            {
                // Columns are created with only a name, so they take the default string type.
                // Their order mirrors dgExport.Columns, which the index counter in the row loop
                // relies on.
                sourceTable.Columns.Add(new DataColumn(((BoundColumn)column).DataField));
            }

            // Builds one string row per source row, filling cells in grid-column order through
            // index.
            foreach (DataRow row in dtTable.Rows)
            {
                int index = 0;

                DataRow dr = sourceTable.NewRow();

                foreach (DataGridColumn column in dgExport.Columns)
                {
                    string strColname = ((BoundColumn)column).DataField;

                    if (dtTable.Columns.Contains(strColname))
                    {
                        // DateTime columns are written as long date strings; a value that
                        // Convert.ToDateTime rejects, such as DBNull, is copied unchanged by the
                        // catch.
                        if (Type.GetTypeCode(row.Table.Columns[strColname].DataType) == TypeCode.DateTime)
                        {
                            try
                            {
                                dr[index] = CDateFormatter.ToLongDateString(Convert.ToDateTime(row[strColname]));
                            }
                            catch
                            {
                                dr[index] = row[strColname];
                            }
                        }
                        else
                            dr[index] = row[strColname];
                    }
                    else
                    {
                        // Columns not found in the source table are synthetic and are computed
                        // from the row itself or from its child task rows.
                        switch (strColname)
                        {
                            case "TaskState":
                            // These columns get no value, so the cell stays DBNull and becomes an
                            // empty string at the encoding step.
                            case "ImgState":                    //Leave this case in blank
                            
                                break;

                            // The case number is taken from the idCase column of the same row.
                            case "radNumber":
                                strHeaderName = row["idCase"].ToString();
                                dr[index] = strHeaderName;
                                break;

                            case "CurrentTask":
                            case "CurrentUserName":
                            case "CurrentFullName":
                            case "CurrentPosition":
                                strHeaderName = string.Empty;
                                // Child task rows come through the case-task relation, which must
                                // exist in the row's DataSet for GetChildRows to succeed.
                                currentTasks  = row.GetChildRows(PrireNor.WFES.Query.QueryConsts.CaseTaskRelation);
                                hTask         = new Hashtable();
                                for (int i = 0; i < currentTasks.Length; i++)
                                {
                                    // A task is taken once per idTask, and null or empty values
                                    // are skipped. For example, tasks 7 "Review", 7 "Review" and 9
                                    // "Approve" give "Review - Approve - " before trimming.
                                    if (!hTask.Contains(currentTasks[i]["idTask"]) && !UtilCommons.IsNull(currentTasks[i][strColname]) && currentTasks[i][strColname].ToString().Length > 0)
                                    {
                                        strHeaderName = strHeaderName + currentTasks[i][strColname].ToString() + LINE_BREAK;
                                        hTask.Add(currentTasks[i]["idTask"], null);
                                    }
                                }
                                // Drops the trailing separator; when no task contributed, the cell
                                // stays an empty string.
                                strHeaderName = strHeaderName.Length > 0 ? strHeaderName.Substring(0, strHeaderName.Length - LINE_BREAK.Length) : strHeaderName;
                                dr[index]     = strHeaderName;
                                break;

                            case "wiEstimatedSolutionDate":
                            case "wiEntryDate":
                                strHeaderName = string.Empty;
                                currentTasks  = row.GetChildRows(PrireNor.WFES.Query.QueryConsts.CaseTaskRelation);
                                hTask         = new Hashtable();
                                for (int i = 0; i < currentTasks.Length; i++)
                                {
                                    // Tasks of type Others are left out of date columns, and
                                    // repeated idTask values are skipped as above.
                                    if (!hTask.Contains(currentTasks[i]["idTask"]) && Convert.ToInt32(currentTasks[i]["idTaskType"]) != (int)ETaskType.Others)
                                    {
                                        // The case-insensitive compare picks the estimated date,
                                        // read through NullToDateTime, or else the entry date,
                                        // read with Convert.ToDateTime, which throws on a null
                                        // entry date.
                                        DateTime wiDate = string.Compare(strColname, "wiEstimatedSolutionDate", true) == 0 ? UtilCommons.NullToDateTime(currentTasks[i]["wiEstimatedSolutionDate"]) : Convert.ToDateTime(currentTasks[i]["wiEntryDate"]);
                                        strHeaderName = strHeaderName + CDateFormatter.ToLongDateString(wiDate, ignoreTime) + LINE_BREAK;
                                        hTask.Add(currentTasks[i]["idTask"], null);
                                    }
                                }
                                strHeaderName = strHeaderName.Length > 0 ? strHeaderName.Substring(0, strHeaderName.Length - LINE_BREAK.Length) : strHeaderName;
                                dr[index]     = strHeaderName;
                                break;
                        }
                    }
                    // DBNull passes this check and its ToString is empty, so unset cells end up as
                    // "" and every other value is HTML-encoded.
                    if (dr[index] != null)
                        dr[index] = HttpUtility.HtmlEncode(dr[index].ToString());
                    index++;
                }
                sourceTable.Rows.Add(dr);
            }

            //Bind
            dgExport.DataSource = sourceTable;
            // Binding creates the grid items from sourceTable through the BoundColumns' DataField
            // names.
            dgExport.DataBind();

            //Export to Excel
            dgExport.RenderControl(htmlWriter);

            //Return as string
            return stringWriter.ToString();
        }

        /// <summary>
        /// Looks up a display caption for a column and falls back to the name itself when the
        /// lookup gives null or an empty string, so an unknown column "Foo" yields "Foo".
        /// </summary>
        public string GetHeaderName(string columnName)
        {
            string strHeaderName = CCaseList.GetColumnCaption(columnName);
            if (strHeaderName == null)
                strHeaderName = columnName;
            if (strHeaderName.Length == 0)
                strHeaderName = columnName;
            return strHeaderName;
        }
        
        /// <summary>
        /// Prepares the excel file to be exported
        /// </summary>
        /// <param name="grid"> The grid object to be exported</param>
        /// <param name="dvData">The dataview object to be exported</param>
        /// <param name="dtExcelSrc">Source Table to be exported</param>
        /// <param name="dgExcel">DataGrid to use as the source of the excel file</param>
        private void prepareExcel(CGrid grid, DataView dvData, out DataTable dtExcelSrc, out DataGrid dgExcel)
        {
            // Both outputs are built from scratch here. dtExcelSrc holds only strings, and its
            // columns match dgExcel.Columns one to one in order.
            dtExcelSrc = new DataTable();

            String sHeaderName;
            DataRow[] taskChildRows = null;
            Hashtable hTask = null;

            // Same flag as in the DataTable overload; it goes to every ToLongDateString call
            // below.
            bool ignoreTime = CSettingsFactory.Settings["ShowTimeInCaseQueries"] == "1";

            // The gray header and alternating rows set here are used directly by the traditional
            // renderer; the Aspose renderer reproduces them with its own styles.
            dgExcel = new DataGrid();

            //The configuration of the excel is the same for the two alternatives

            dgExcel.AutoGenerateColumns = false;
            dgExcel.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
            dgExcel.HeaderStyle.BackColor = System.Drawing.Color.DarkGray;
            dgExcel.HeaderStyle.ForeColor = System.Drawing.Color.White;
            dgExcel.HeaderStyle.Font.Bold = true;
            dgExcel.ItemStyle.VerticalAlign = VerticalAlign.Top;
            dgExcel.AlternatingItemStyle.BackColor = System.Drawing.Color.LightGray;
            dgExcel.AlternatingItemStyle.VerticalAlign = VerticalAlign.Top;

            // With configured grid columns those define the export; otherwise every data column
            // whose name does not start with the grid's hidden token is exported.
            if (grid.m_GridColumns.Count > 0)
            {
                // Scans case-insensitively for a configured TaskState column, so the automatic one
                // below is not added twice.
                bool isNeededToAddTaskStateColumn = true;

                for (int k = 0; k < grid.m_GridColumns.Count; k++)
                {
                    if (((CGridColumn)grid.m_GridColumns[k]).ColumnName.ToUpper() == "TASKSTATE")
                    {
                        isNeededToAddTaskStateColumn = false;
                        break;
                    }
                }

                for (int i = 0; i < grid.m_GridColumns.Count; i++)
                {
                    CGridColumn col = (CGridColumn)grid.m_GridColumns[i];
                    //Si previamente no se ha añadido la columna TaskState de forma manual
                    //se agrega esta columna de manera automatica
                    if (col.ColumnName == "RADNUMBER" && dvData.Table.Columns.Contains("IDCASESTATE") && isNeededToAddTaskStateColumn)
                    {
                        // The automatic state column is placed just before RADNUMBER. It is added
                        // only when the data has IDCASESTATE and no TaskState was configured. Its
                        // field name "TaskState" is filled by the synthetic TaskState case when
                        // the data table has no such column.
                        BoundColumn boundColSt = new BoundColumn();
                        boundColSt.HeaderText = HttpUtility.HtmlEncode(CResourceManager.RM.GetString("ExcelExport_TASKSTATE"));
                        boundColSt.DataField = "TaskState";
                        dgExcel.Columns.Add(boundColSt);
                    }
                    // Columns with no underlying data column are handed to subscribers of
                    // evtExportToExcel instead of being bound here.
                    if (col.GridDataColumn == null)
                    {
                        //Si hay que exportar archivos con formatos diferentes (parámetros HTML ó link especifico de DBXml)
                        if (evtExportToExcel != null)
                            evtExportToExcel(this,
                                new CExportToExcelEventArg(dvData.Table, dgExcel, col));
                    }
                    else if (col.ColumnName != "GraphicQuery" && col.ColumnName != "AdminCase")
                    {
                        // GraphicQuery and AdminCase are skipped. Other columns bind to their
                        // GridDataColumn name under their display name.
                        string header = col.ColumnDisplayName;
                        //Si el nombre a desplegar es vacío y el nombre de la
                        //columna es 'TaskState', entonces le damos el valor de las comillas dobles
                        //a columnDisplayName con el texto del recurso.
                        if (col.ColumnName == "TaskState" && header.Trim().Length == 0)
                        {
                            // A TaskState column with a blank display name gets the localized
                            // state header instead.
                            header = (String)CResourceManager.RM.GetString("ExcelExport_TASKSTATE");
                        }

                        BoundColumn boundCol = new BoundColumn();
                        boundCol.HeaderText = HttpUtility.HtmlEncode(header);
                        boundCol.DataField = col.GridDataColumn.ColumnName;
                        dgExcel.Columns.Add(boundCol);
                    }
                }
            }
            else
            {
                foreach (DataColumn col in dvData.Table.Columns)
                {
                    // Names shorter than two characters cannot carry the hidden-token prefix, so
                    // they are exported without the Substring call.
                    if (col.ColumnName.Length < 2 || col.ColumnName.Substring(0, 2) != grid.sHiddenToken)
                    {
                        BoundColumn boundCol = new BoundColumn();

                        boundCol.HeaderText = col.ColumnName;
                        boundCol.DataField = col.ColumnName;
                        dgExcel.Columns.Add(boundCol);
                    }
                }

            }

            foreach (DataGridColumn dgcol in dgExcel.Columns)
            {
                // The string table gets one column per grid column, keyed by its DataField,
                // including synthetic fields such as TaskState.
                dtExcelSrc.Columns.Add(new DataColumn(((BoundColumn)dgcol).DataField));

            }

            // Rows are read from dvData.Table in table order; the view's RowFilter and Sort are
            // not consulted in this loop.
            foreach (DataRow row in dvData.Table.Rows)
            {
                int index = 0;
                DataRow dr = dtExcelSrc.NewRow();
                foreach (DataGridColumn dgcol in dgExcel.Columns)
                {
                    string strColname = ((BoundColumn)dgcol).DataField;
                    // Set when the MONEY path has already written the cell, so the generic type
                    // handling below is skipped.
                    bool bAlreadyAddedValue = false;
                    if (dvData.Table.Columns.Contains(strColname))
                    {
                        // A null cell becomes "" right away. index is advanced by hand because
                        // continue skips the increment at the end of the loop.
                        if (UtilCommons.IsNull(row[strColname]))
                        {
                            dr[index] = "";
                            index++;
                            continue;
                        }

                        try
                        {
                            // A non-empty ATTRIBDATATYPE extended property selects special
                            // formatting; currently only MONEY is handled.
                            if (row.Table.Columns[strColname].ExtendedProperties.Contains("ATTRIBDATATYPE") &&
                                row.Table.Columns[strColname].ExtendedProperties["ATTRIBDATATYPE"].ToString().Length > 0
                                )
                            {
                                switch (row.Table.Columns[strColname].ExtendedProperties["ATTRIBDATATYPE"].ToString().ToUpper())
                                {
                                    case "MONEY":
                                        // The currency formatter is given the raw value; if it
                                        // throws, the catch clears the flag so the cell falls
                                        // through to the generic path.
                                        dr[index] = oFormatUtil.GetFormattedCurrencyValue(row[strColname], true);
                                        bAlreadyAddedValue = true;
                                        break;
                                }
                            }
                        }
                        catch
                        {
                            bAlreadyAddedValue = false;
                        }
                        if (!bAlreadyAddedValue)
                        {
                            try
                            {
                                // Dates with a time of day are shifted to client time; values at
                                // exactly 00:00:00 are treated as date-only and kept. So 14:30:00
                                // is converted while midnight is not.
                                if (Type.GetTypeCode(row.Table.Columns[strColname].DataType) == TypeCode.DateTime)
                                {
                                    object date = null;

                                    if (Convert.ToDateTime(row[strColname]).Hour != 0
                                        || Convert.ToDateTime(row[strColname]).Minute != 0
                                        || Convert.ToDateTime(row[strColname]).Second != 0)
                                        date = _blGlobalization.ServerDateToClientDate(Convert.ToDateTime(row[strColname]));
                                    else
                                        date = Convert.ToDateTime(row[strColname]);

                                    dr[index] = CDateFormatter.ToLongDateString(Convert.ToDateTime(date), ignoreTime);
                                }
                                else if (Type.GetTypeCode(row.Table.Columns[strColname].DataType) == TypeCode.Boolean)
                                {
                                    // Booleans are shown as the localized YesOption and NoOption
                                    // texts.
                                    dr[index] = Convert.ToBoolean(row[strColname])
                                        ? CResourceManager.RM.GetString("YesOption")
                                        : CResourceManager.RM.GetString("NoOption");                                        
                                }
                                else
                                    dr[index] = row[strColname];
                            }
                            catch
                            {
                                // Any failure in date or boolean conversion leaves the raw value
                                // in the cell.
                                dr[index] = row[strColname];
                            }
                        }
                    }
                    else
                    {
                        // Columns missing from the data table are synthetic; both the mixed-case
                        // and the upper-case spellings are matched, since the field name can come
                        // from either source.
                        switch (strColname)
                        {
                            case "TaskState":
                            case "TASKSTATE":
                                sHeaderName = string.Empty;
                                // Task rows for this case; when none are attached, the state is
                                // derived from the case itself in the else branch below.
                                taskChildRows = row.GetChildRows(PrireNor.WFES.Query.QueryConsts.CaseTaskRelation);
                                //This piece of code will calculeate correctly only if the TASK query is attached. If the task query is not being seeing is because
                                //the TASK object is not listed, then in order to correctly get the Task state. Check if the length of the objectXml length is 0
                                if (taskChildRows.Length > 0)
                                {
                                    hTask = new Hashtable();
                                    for (int i = 0; i < taskChildRows.Length; i++)
                                    {
                                        // Each distinct task with a non-empty TaskState value
                                        // contributes one label. That value is read as a DateTime
                                        // and classified by GetTaskState against
                                        // DateTime.MinValue; states outside the four cases add
                                        // nothing.
                                        if (!hTask.Contains(taskChildRows[i]["idTask"]) && !UtilCommons.IsNull(taskChildRows[i]["TaskState"]) && taskChildRows[i]["TaskState"].ToString().Length > 0)
                                        {
                                            switch (PrireNor.WFES.Util.TaskUtility.GetTaskState(Convert.ToDateTime(taskChildRows[i]["TaskState"]), DateTime.MinValue))
                                            {
                                                case ETaskState.ExtendedExpired:
                                                    sHeaderName = sHeaderName + CResourceManager.RM.GetString("AltExtendedExpired") + LINE_BREAK;
                                                    break;

                                                case ETaskState.Expired:
                                                    sHeaderName = sHeaderName + CResourceManager.RM.GetString("AltExpired") + LINE_BREAK;
                                                    break;

                                                case ETaskState.ExpiresToday:
                                                    sHeaderName = sHeaderName + CResourceManager.RM.GetString("AltTodayExpiration") + LINE_BREAK;
                                                    break;

                                                case ETaskState.ExpiresInTheFuture:
                                                    sHeaderName = sHeaderName + CResourceManager.RM.GetString("AltFutureExpiration") + LINE_BREAK;
                                                    break;
                                            }
                                            hTask.Add(taskChildRows[i]["idTask"], null);
                                        }
                                    }
                                    // Removes the separator after the last label; if no task
                                    // produced a label, the cell is empty.
                                    sHeaderName = sHeaderName.Length > 0 ?
                                        sHeaderName.Substring(0, (sHeaderName.Length - LINE_BREAK.Length)) :
                                        sHeaderName;
                                }
                                else
                                {
                                    // Without task rows, the case state decides the label: Aborted
                                    // maps to AltAborted, CancelledByCompensation to
                                    // AltCompensated, and any other state to AltClosed.
                                    // idCaseState must be present and numeric here.
                                    if (Convert.ToInt32(row["idCaseState"]) == Convert.ToInt32(EProcessState.Aborted))
                                    {
                                        sHeaderName = CResourceManager.RM.GetString("AltAborted");
                                    }
                                    else if (Convert.ToInt32(row["idCaseState"]) == Convert.ToInt32(EProcessState.Aborted))
                                    {
                                        sHeaderName = CResourceManager.RM.GetString("AltCancelled");
                                    }
                                    else if (Convert.ToInt32(row["idCaseState"]) == Convert.ToInt32(EProcessState.CancelledByCompensation))
                                    {
                                        sHeaderName = CResourceManager.RM.GetString("AltCompensated");
                                    }
                                    else
                                    {
                                        sHeaderName = CResourceManager.RM.GetString("AltClosed");
                                    }
                                }
                                dr[index] = sHeaderName;
                                break;

                            case "radNumber":
                            case "RADNUMBER":
                                // The case number comes from idCase, whichever spelling of the
                                // column name matched.
                                sHeaderName = row["idCase"].ToString();
                                dr[index] = sHeaderName;
                                break;

                            case "CurrentTask":
                            case "CURRENTTASK":
                            case "CurrentUser":
                            case "CURRENTUSER":
                            case "CurrentUserName":
                            case "CURRENTUSERNAME":
                            case "CurrentFullName":
                            case "CURRENTFULLNAME":
                            case "CurrentPosition":
                            case "CURRENTPOSITION":
                            case "CurrentLocation":
                            case "CURRENTLOCATION":
                            case "wassignee":
                                // Joins this field from the case's tasks. The child column is read
                                // under the exact name being exported, skipping repeated idTask
                                // values and null or empty entries.
                                sHeaderName = string.Empty;
                                taskChildRows = row.GetChildRows(PrireNor.WFES.Query.QueryConsts.CaseTaskRelation);
                                hTask = new Hashtable();
                                for (int i = 0; i < taskChildRows.Length; i++)
                                {
                                    if (!hTask.Contains(taskChildRows[i]["idTask"]) && !UtilCommons.IsNull(taskChildRows[i][strColname]) && taskChildRows[i][strColname].ToString().Length > 0)
                                    {
                                        sHeaderName = sHeaderName + taskChildRows[i][strColname].ToString() + LINE_BREAK;
                                        hTask.Add(taskChildRows[i]["idTask"], null);
                                    }
                                }
                                sHeaderName = sHeaderName.Length > 0 ? sHeaderName.Substring(0, sHeaderName.Length - LINE_BREAK.Length) : sHeaderName;
                                dr[index] = sHeaderName;
                                break;

                            case "wiEstimatedSolutionDate":
                            case "WIESTIMATEDSOLUTIONDATE":
                                // Estimated solution dates exclude Others tasks; the
                                // case-insensitive compare makes both spellings read
                                // wiEstimatedSolutionDate through NullToDateTime.
                                sHeaderName = string.Empty;
                                taskChildRows = row.GetChildRows(PrireNor.WFES.Query.QueryConsts.CaseTaskRelation);
                                hTask = new Hashtable();
                                for (int i = 0; i < taskChildRows.Length; i++)
                                {
                                    if (!hTask.Contains(taskChildRows[i]["idTask"]) && Convert.ToInt32(taskChildRows[i]["idTaskType"]) != (int)ETaskType.Others)
                                    {
                                        DateTime wiDate = String.Compare(strColname, "wiEstimatedSolutionDate", true) == 0 ? UtilCommons.NullToDateTime(taskChildRows[i]["wiEstimatedSolutionDate"]) : Convert.ToDateTime(taskChildRows[i]["wiEntryDate"]);
                                        sHeaderName = sHeaderName + CDateFormatter.ToLongDateString(wiDate, ignoreTime) + LINE_BREAK;
                                        hTask.Add(taskChildRows[i]["idTask"], null);
                                    }
                                }
                                sHeaderName = sHeaderName.Length > 0 ? sHeaderName.Substring(0, sHeaderName.Length - LINE_BREAK.Length) : sHeaderName;
                                dr[index] = sHeaderName;
                                break;

                            case "wiEntryDate":
                            case "WIENTRYDATE":
                                // Entry dates include tasks of every type, unlike the
                                // estimated-date case. The ternary falls to Convert.ToDateTime of
                                // wiEntryDate here.
                                sHeaderName = string.Empty;
                                taskChildRows = row.GetChildRows(PrireNor.WFES.Query.QueryConsts.CaseTaskRelation);
                                hTask = new Hashtable();
                                for (int i = 0; i < taskChildRows.Length; i++)
                                {
                                    if (!hTask.Contains(taskChildRows[i]["idTask"]))
                                    {
                                        DateTime wiDate = String.Compare(strColname, "wiEstimatedSolutionDate", true) == 0 ? UtilCommons.NullToDateTime(taskChildRows[i]["wiEstimatedSolutionDate"]) : Convert.ToDateTime(taskChildRows[i]["wiEntryDate"]);
                                        sHeaderName = sHeaderName + CDateFormatter.ToLongDateString(wiDate, ignoreTime) + LINE_BREAK;
                                        hTask.Add(taskChildRows[i]["idTask"], null);
                                    }
                                }
                                sHeaderName = sHeaderName.Length > 0 ? sHeaderName.Substring(0, sHeaderName.Length - LINE_BREAK.Length) : sHeaderName;
                                dr[index] = sHeaderName;
                                break;

                        }
                    }
                    // Every cell that reaches this point is HTML-encoded; null cells skipped it
                    // earlier through continue.
                    if (dr[index] != null)
                        dr[index] = HttpUtility.HtmlEncode(dr[index].ToString());
                    index++;
                }
                dtExcelSrc.Rows.Add(dr);
            }
        }

        /// <summary>
        /// Returns the output that contains the content of the prirenor-style excel file to be exported
        /// </summary>
        /// <remarks>
        /// It will apply for .xls files with default fomats and traditional ASP.net controls like datetime or dates.
        /// </remarks>
        private string exportToExcelTraditional(DataTable dtExcelSrc, DataGrid dgExcel)
        {
            //Bind to the final datagrid
            dgExcel.DataSource = dtExcelSrc;
            // Binding creates one DataGridItem per row of dtExcelSrc, which the style loop below
            // walks.
            dgExcel.DataBind();

            //The datagrid manages by default the date format. Here it is disabled
            for (int i = 0; i < dgExcel.Items.Count; i++)
            {
                for (int j = 0; j < dgExcel.Items[i].Cells.Count; j++)
                {
                    // mso-number-format set to \@ tells Excel to keep each data cell as text, so
                    // preformatted dates and numbers are not reinterpreted. Header cells are not
                    // in Items and are left unstyled.
                    dgExcel.Items[i].Cells[j].Style.Add("mso-number-format", @"\@");
                }
            }

            //Initialize stringWriter to the size of the grid when export to excel (using HtmlTextWriter)
            stringWriter = new System.IO.StringWriter();
            // Fresh writers make the returned string contain only this grid's markup.
            htmlWriter = new HtmlTextWriter(stringWriter);
            dgExcel.RenderControl(htmlWriter);
            return stringWriter.ToString();
        }

        /// <summary>
        /// Returns the output that contains the content of the excel file to be exported with new aspose functionality
        /// </summary>
        /// <remarks>
        /// It will apply for enhanced files by using Aspose.cells library.
        /// </remarks>
        private string exportToExcelAspose(DataView dvData, DataTable dtExcelSrc, DataGrid dgExcel)
        {
            //Use new aspose workbook and worksheet functions
            Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook();
            // A new workbook starts with one worksheet, which receives the whole export.
            Aspose.Cells.Worksheet worksheet = workbook.Worksheets[0];

            //Import the data associated to the datatable and set the origin to 'A1'
            worksheet.Cells.ImportDataTable(dtExcelSrc, true, "A1");

            //Fit all the columns. Style of the columns
            worksheet.AutoFitColumns();

            //Header Style
            //The header can be customized according to the prirenor styles. This will produce that the exported excel file
            //will have a more representative style.
            Aspose.Cells.Style headerStyle = workbook.CreateStyle();
            headerStyle.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
            headerStyle.ForegroundColor = System.Drawing.Color.DarkGray;
            headerStyle.Pattern = Aspose.Cells.BackgroundType.Solid;
            headerStyle.Font.Color = System.Drawing.Color.White;
            headerStyle.Font.IsBold = true;
            headerStyle.Font.Name = "Calibri";
            headerStyle.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            headerStyle.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            headerStyle.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            headerStyle.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

            // The StyleFlag limits which properties ApplyStyle copies onto the header range;
            // properties left false keep the cell's current setting.
            Aspose.Cells.StyleFlag headerFlag = new Aspose.Cells.StyleFlag();
            headerFlag.HorizontalAlignment = true;
            headerFlag.Font = true;
            headerFlag.FontColor = true;
            headerFlag.FontBold = true;
            headerFlag.CellShading = true;
            headerFlag.Borders = true;

            // Row 0, one row high, across all exported columns.
            worksheet.Cells.CreateRange(0, 0, 1, dtExcelSrc.Columns.Count).ApplyStyle(headerStyle, headerFlag);

            //Row style
            Aspose.Cells.Style rowOneStyle = workbook.CreateStyle();
            rowOneStyle.VerticalAlignment = Aspose.Cells.TextAlignmentType.Top;
            rowOneStyle.Font.Name = "Calibri";
            rowOneStyle.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            rowOneStyle.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            rowOneStyle.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            rowOneStyle.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

            Aspose.Cells.StyleFlag rowOneFlag = new Aspose.Cells.StyleFlag();
            rowOneFlag.VerticalAlignment = true;
            rowOneFlag.Font = true;
            rowOneFlag.Borders = true;

            //Row alternating style
            Aspose.Cells.Style rowTwoStyle = workbook.CreateStyle();
            rowTwoStyle.VerticalAlignment = Aspose.Cells.TextAlignmentType.Top;
            rowTwoStyle.ForegroundColor = System.Drawing.Color.LightGray;
            rowTwoStyle.Pattern = Aspose.Cells.BackgroundType.Solid;
            rowTwoStyle.Font.Name = "Calibri";
            rowTwoStyle.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            rowTwoStyle.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            rowTwoStyle.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            rowTwoStyle.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

            Aspose.Cells.StyleFlag rowTwoFlag = new Aspose.Cells.StyleFlag();
            rowTwoFlag.VerticalAlignment = true;
            rowTwoFlag.Font = true;
            rowTwoFlag.CellShading = true;
            rowTwoFlag.Borders = true;

            //Apply the style to each row by alternating even and odd colors
            for (int i = 1; i < dtExcelSrc.Rows.Count + 1; i++)
            {
                // Data rows run from 1 to Rows.Count because row 0 is the header. Row 1 gets the
                // plain style and row 2 the shaded one, matching the grid's alternating items.
                Aspose.Cells.Range range = worksheet.Cells.CreateRange(i, 0, 1, dtExcelSrc.Columns.Count);

                if (i % 2 == 0)
                    range.ApplyStyle(rowTwoStyle, rowTwoFlag);
                else
                    range.ApplyStyle(rowOneStyle, rowOneFlag);
            }

            //Write the title header values
            for (int i = 0; i < dgExcel.Columns.Count; i++)
            {
                // Header cells take the DataGrid header text, which prepareExcel has already
                // HTML-encoded; columns whose header text is GraphicQuery or AdminCase keep the
                // imported field name.
                if (dgExcel.Columns[i].HeaderText != "GraphicQuery" && dgExcel.Columns[i].HeaderText != "AdminCase")
                {
                    string header = dgExcel.Columns[i].HeaderText;
                    if (dgExcel.Columns[i].HeaderText == "Task State" && header.Trim().Length == 0)
                    {
                        header = (String)CResourceManager.RM.GetString("ExcelExport_TASKSTATE");
                    }

                    worksheet.Cells[0, i].PutValue(header);
                }
            }

            /**
              The next loop has the goal to verify if the content is date time and needs to support the new excel prirenor functionality.
              The fuction is to apply the configured date format to each cell concerning a date time, so the excel file will treat the content
              as date and not as a text. All the other cells are written as text.
            **/

            for (int j = 0; j < worksheet.Cells.Rows.Count; j++)
            {
                // Runs over the header row too, and uses the worksheet column index to find the
                // matching DataGrid column and its field name.
                for (int i = 0; i < worksheet.Cells.Columns.Count; i++)
                {
                    Aspose.Cells.Style style = worksheet.Cells[j, i].GetStyle();
                    
                    string columnName = ((BoundColumn)dgExcel.Columns[i]).DataField; //Obtains de column original name
                    
                    //A generic format to handle the format of the date
                    string format = CSettingsFactory.Settings["ExcelDateTimeCellFormat"].ToString();
                    
                    // Columns that exist in the data table are classed by their ATTRIBDATATYPE
                    // property; synthetic columns are classed by name in the else branch.
                    if (dvData.Table.Columns.Contains(columnName))//Check if the column is a datetime column asking in the datview using the column name
                    {
                        if (dvData.Table.Columns[columnName].ExtendedProperties.Contains("ATTRIBDATATYPE") &&
                                dvData.Table.Columns[columnName].ExtendedProperties["ATTRIBDATATYPE"].ToString().Length > 0)
                        {
                            switch (dvData.Table.Columns[columnName].ExtendedProperties["ATTRIBDATATYPE"].ToString().ToUpper())
                            {
                                case "DATETIME"://If the column is a datetime column, then go ahead and apply the new format style
                                    if (worksheet.Cells[j, i].Value != null)
                                    {
                                        string cellValue = worksheet.Cells[j, i].Value.ToString();
                                        DateTime cellDate;

                                        // A cell that parses as one date is stored as a real
                                        // DateTime with the custom format, so Excel treats it as a
                                        // date. Rebuilding it from its parts drops fractions of a
                                        // second.
                                        if (DateTime.TryParse(cellValue, out cellDate))
                                        {
                                            style.Custom = format;                                            
                                            worksheet.Cells[j, i].PutValue(new DateTime(cellDate.Year, cellDate.Month, cellDate.Day, cellDate.Hour, cellDate.Minute, cellDate.Second));
                                            worksheet.Cells[j, i].SetStyle(style, true);
                                        }
                                        else if (cellValue.Contains("-"))
                                        {
                                            string dateWithLineBreak = string.Empty;

                                            string[] dates = cellValue.Split('-');
                                            if (dates.Length > 0)
                                            {
                                                for (int d = 0; d < dates.Length; d++)
                                                {
                                                    if (DateTime.TryParse(dates[d], out cellDate))
                                                    {
                                                        dateWithLineBreak = dateWithLineBreak + new DateTime(cellDate.Year, cellDate.Month, cellDate.Day, cellDate.Hour, cellDate.Minute, cellDate.Second) + LINE_BREAK;
                                                    }
                                                }

                                                dateWithLineBreak = dateWithLineBreak.Length > 0 ? dateWithLineBreak.Substring(0, dateWithLineBreak.Length - LINE_BREAK.Length) : dateWithLineBreak;
                                                
                                                // The joined dates stay a string, so they get format
                                                // 49 like other non-date cells rather than the date
                                                // format.
                                                style.Number = 49;                                                
                                                worksheet.Cells[j, i].PutValue(dateWithLineBreak);
                                                worksheet.Cells[j, i].SetStyle(style, true);
                                            }
                                        }
                                    }
                                    break;
                                default:
                                    //In this case, for the existing columns
                                    style.Number = 49;
                                    // Typed columns that are not DATETIME get format 49 and keep
                                    // their imported string values.
                                    worksheet.Cells[j, i].SetStyle(style, true);
                                    break;
                            }
                        }
                        else
                        {
                            //In this exception case, the columns bounded to the dataview data
                            style.Number = 49;
                            // Data columns without an ATTRIBDATATYPE are handled like other
                            // non-date cells.
                            worksheet.Cells[j, i].SetStyle(style, true);
                        }
                    }
                    else//Check if the exported column is a datetime column by its name
                    {
                        switch (columnName)
                        {
                            case "wiEstimatedSolutionDate":
                            case "WIESTIMATEDSOLUTIONDATE":
                            case "wiEntryDate":
                            case "WIENTRYDATE":
                                //New format for the branch of the style functionality, this is the other exception, the cell datetime export
                                //expected to have the possibility to work with
                                style.Custom = format;
                                if (worksheet.Cells[j, i].Value != null)
                                {
                                    //Perform the try to export the value with the specific format
                                    string cellValue = worksheet.Cells[j, i].Value.ToString();
                                    DateTime cellDate;

                                    if (DateTime.TryParse(worksheet.Cells[j, i].Value.ToString(), out cellDate))
                                    {
                                        // Same conversion as for typed DATETIME columns: a single
                                        // parsable date becomes a real DateTime cell.
                                        worksheet.Cells[j, i].PutValue(new DateTime(cellDate.Year, cellDate.Month, cellDate.Day, cellDate.Hour, cellDate.Minute, cellDate.Second));
                                        worksheet.Cells[j, i].SetStyle(style, true);
                                    }
                                    else if (cellValue.Contains("-"))
                                    {
                                        string dateWithLineBreak = string.Empty;

                                        string[] dates = cellValue.Split('-');
                                        if (dates.Length > 0)
                                        {
                                            for (int d = 0; d < dates.Length; d++)
                                            {
                                                if (DateTime.TryParse(dates[d], out cellDate))
                                                {
                                                    dateWithLineBreak = dateWithLineBreak + new DateTime(cellDate.Year, cellDate.Month, cellDate.Day, cellDate.Hour, cellDate.Minute, cellDate.Second) + LINE_BREAK;
                                                }
                                            }

                                            dateWithLineBreak = dateWithLineBreak.Length > 0 ? dateWithLineBreak.Substring(0, dateWithLineBreak.Length - LINE_BREAK.Length) : dateWithLineBreak;

                                            style.Number = 49;
                                            worksheet.Cells[j, i].PutValue(dateWithLineBreak);
                                            worksheet.Cells[j, i].SetStyle(style, true);
                                        }
                                    }
                                }
                                break;
                            default:
                                // All other synthetic columns, such as TaskState or CurrentTask,
                                // are formatted as non-date cells.
                                style.Number = 49;
                                worksheet.Cells[j, i].SetStyle(style, true);
                                break;
                        }
                    }
                }
            }

            // The workbook is saved as HTML into this stream and decoded below.
            MemoryStream memoryStream = new MemoryStream();

            //Save the workbook directly to the memory stream
            workbook.Save(memoryStream, Aspose.Cells.SaveFormat.Html);

            //return string
            return new UTF8Encoding().GetString(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
        }

        #endregion
    }
}
