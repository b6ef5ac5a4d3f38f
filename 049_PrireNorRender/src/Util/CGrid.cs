using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Web;
using Aspose.Cells;
using Prirenor.BusinessEntities.Forms;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DataServices;
using Prirenor.Metadata.Entities;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using PrireNor.Defs;
using PrireNor.PALII;
using PrireNor.Render.Old.Util;
using PrireNor.Render.Util.DA;
using static PrireNor.Render.CMagicForm;
using PrireNor.Util;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.WFES.Query;



namespace PrireNor.Render.Util
{
    /// <summary>
    /// Grid renderer configured through public fields and properties, then driven by one of the
    /// Draw overloads; every markup string it builds is handed to H, and request values are taken
    /// through A or m_PageContext.Request.
    /// </summary>
    public class CGrid : IGrid, IDisposable
    {
        #region Attributes

        /// <summary>
        /// Page context given to the constructor and shared with H, A and the Excel writer; Draw
        /// and the helpers read the request query string, the URL, the currency culture and the
        /// date conversion services from it.
        /// </summary>
        protected ISite m_PageContext;
        /// <summary>
        /// Ordinal of the data column whose cells become links to sPagEdit with an idCase
        /// parameter; the default of -1 never equals a column ordinal, so no cell becomes a link
        /// unless a caller sets it.
        /// </summary>
        public int iLink;
        /// <summary>
        /// Rows per page, 10 by default; it is the divisor in both page count calculations in Draw,
        /// so it must be positive.
        /// </summary>
        public int iSize;
        /// <summary>
        /// Written into the cellspacing attribute of the grid table; Draw overwrites it with 2
        /// whenever m_bPrinterFriendly is set.
        /// </summary>
        public int iCellSpacing;
        /// <summary>
        /// Written into the cellpadding attribute of the grid table without any adjustment.
        /// </summary>
        public int iCellPadding;
        /// <summary>
        /// Computed by Draw, first from the unfiltered view and again after the RowFilter is
        /// applied; the pager links rely on the second value.
        /// </summary>
        public int iTotalPages;
        /// <summary>
        /// Current page, 1-based; -1 means unset, in which case Draw takes the "pag" query value,
        /// and any value outside 1..iTotalPages is replaced by 1.
        /// </summary>
        public int iActualPag;
        /// <summary>
        /// Target page of the link written for the iLink column in both RenderField overloads.
        /// </summary>
        public string sPagEdit;
        /// <summary>
        /// Name of the column to sort by; when empty Draw fills it from the "orden" request value,
        /// and clears it again if the view has no column with that name.
        /// </summary>
        public string sOrden;
        /// <summary>
        /// Two-character prefix marking hidden columns; only used when m_GridColumns is empty,
        /// where columns whose first two characters equal it get neither a header nor cells.
        /// </summary>
        public string sHiddenToken;
        /// <summary>
        /// Passed to the context's LongDate formatter so DateTime cells may show the time part as
        /// well.
        /// </summary>
        public bool m_bDisplayHourInDateTime;
        /// <summary>
        /// When true, ModifyLinkToSave turns every pager and sort link into script that stores the
        /// target URL in hidden fields and submits the form.
        /// </summary>
        public bool m_bSaveForm;
        /// <summary>
        /// When positive, ModifyLinkToSave puts this value in a Focus parameter of each saved link,
        /// replacing any Focus value already there.
        /// </summary>
        public int m_idRenderFocus;
        /// <summary>
        /// Only one of two conditions for the Excel link under the query form options; the
        /// "ShowExportToExcelLink" setting must also be true.
        /// </summary>
        public bool m_bShowExportToExcelLink;
        protected bool m_bFillSchema;
        /// <summary>
        /// Caller-supplied object copied into every hook argument; when it is an IWorkItemQuery,
        /// sort links also carry sort prefix parameters and GridAlreadySorted checks the request
        /// for them.
        /// </summary>
        protected object m_oUserParam;

        //Holds the grid display format
        protected CHTML H;
        protected CASP A;
        /// <summary>
        /// Receives this grid and the current view when ExportToExcel runs.
        /// </summary>
        public ExcelReportWriter _excelExportWriter;
        /// <summary>
        /// When true, cell spacing is forced to 2 and money totals in the summary row lose their
        /// spaces.
        /// </summary>
        public bool m_bPrinterFriendly;
        #endregion

        #region delegates and events

        /// <summary>
        /// Signature of the per-cell hook raised by RenderField before its default formatting.
        /// </summary>
        public delegate void FieldRenderHook(object sender, CFieldRenderHookArgs e);
        /// <summary>
        /// Raised for each cell after the cell is opened; a handler that writes its own content
        /// sets bFieldRendered to skip the default formatting, and the cell is closed either way.
        /// </summary>
        public event FieldRenderHook EFieldRenderHook;

        /// <summary>
        /// Signature of the hook used by the per-task RenderField overload.
        /// </summary>
        public delegate void FieldRenderHookbyTask(object sender, CFieldRenderHookArgs e);
        /// <summary>
        /// Raised by the per-task overload with drowData set to the child task row, which the
        /// default formatting never reads.
        /// </summary>
        public event FieldRenderHookbyTask EFieldRenderHookbyTask;

        /// <summary>
        /// Signature of the handler that can edit the hashtable of link parameters.
        /// </summary>
        public delegate void ModifyPaginationQuery(object sender, Hashtable htQS);
        /// <summary>
        /// Raised by Draw after QSFilter with the table already holding "orden" and "pag"; changes
        /// made there appear in every sort and pager link.
        /// </summary>
        public event ModifyPaginationQuery EModifyPaginationQuery;

        #endregion

        #region Public Methods

        /// <summary>
        /// Grid width in percent, used for both the data table and the no-results table.
        /// </summary>
        public int iWidth = 90;
        /// <summary>
        /// CSS class of header cells and of the header links in the fallback header.
        /// </summary>
        public string HeaderClassName = "ListHeaderLinks";
        /// <summary>
        /// CSS class given to every data cell through H.TTD.
        /// </summary>
        public string CellClassName = "BorderCell BAMainFontColor";
        /// <summary>
        /// Vertical alignment of header cells when m_GridColumns is used; the fallback header
        /// always writes top.
        /// </summary>
        public string sHeaderVAlign = "top";
        /// <summary>
        /// Page every pager and sort link points to; the links add only a query string to it.
        /// </summary>
        public string sPagSource = "";
        /// <summary>
        /// Written without encoding into a header row spanning 50 columns, both when rows exist and
        /// when none do.
        /// </summary>
        public string sTitle = "";
        /// <summary>
        /// Comma-separated triples of attribute id, caption and totalize operation code, parsed by
        /// RenderGridSummary; empty means no totals row.
        /// </summary>
        public string sSummaryDescription = string.Empty;
        /// <summary>
        /// Hides the page count labels and the trailing shadow row; the page links themselves are
        /// still written.
        /// </summary>
        public bool m_bShowFooter = true;
        /// <summary>
        /// Ordered list of CGridColumn objects added with AddColumn; its positions are the indices
        /// used by m_iGroupingFields.
        /// </summary>
        public ArrayList m_GridColumns = new ArrayList();
        /// <summary>
        /// Index of the grouping column, -1 for none; that column is left out of the header and
        /// rows and its value is shown in a title row whenever it changes.
        /// </summary>
        public int m_iGroupingFields = -1;
        /// <summary>
        /// Class of the row being written, either "gridline1" or "gridline2"; passed to hooks and
        /// reused by the per-task overload for its extra rows.
        /// </summary>
        public string m_sGridRowClassName = string.Empty;

        /// <summary>
        /// Creates the helpers that share the page context and sets defaults: no link column, "h_"
        /// hidden prefix, 10 rows per page, page unset.
        /// </summary>
        public CGrid(ISite PageContext)
        {
            iActualPag = -1;
            m_PageContext = PageContext;
            H = new CHTML(m_PageContext);
            A = new CASP(m_PageContext);
            iLink = -1;
            sHiddenToken = "h_";
            m_bFillSchema = true;
            iSize = 10;
            _excelExportWriter = new ExcelReportWriter(m_PageContext);
        }

        /// <summary>
        /// Releases only the reference to H; the Excel writer and the other helper stay referenced.
        /// </summary>
        public void Dispose()
        {
            H = null;
        }

        public ISite PageContext
        {
            get { return m_PageContext; }
        }

        public bool bFillSchema
        {
            set { m_bFillSchema = value; }
            get { return m_bFillSchema; }
        }

        public bool bShowFooter
        {
            set { m_bShowFooter = value; }
            get { return m_bShowFooter; }
        }

        /// <summary>
        /// Combined with the "ShowExportToExcelLink" setting; both must be true for the Excel link
        /// under the query form options.
        /// </summary>
        public bool bShowExportToExcelLink
        {
            set { m_bShowExportToExcelLink = value; }
            get { return m_bShowExportToExcelLink; }
        }

        /// <summary>
        /// Forwarded to LongDate for every DateTime cell.
        /// </summary>
        public bool bDisplayHourInDateTime
        {
            set { m_bDisplayHourInDateTime = value; }
            get { return m_bDisplayHourInDateTime; }
        }

        /// <summary>
        /// Indica el número de la columna por la cual se van a agrupar los registros.
        /// </summary>
        /// <value>The group column.</value>
        public int GroupColumn
        {
            set { m_iGroupingFields = value; }
            get { return m_iGroupingFields; }
        }

        /// <summary>
        /// Returns true if the modifypaginationquery event was assigned
        /// </summary>
        /// <value><c>true</c> if [has modify pagination query event]; otherwise, <c>false</c>.</value>
        public bool HasModifyPaginationQueryEvent
        {
            get { return EModifyPaginationQuery != null; }
        }

        /// <summary>
        /// Set before Draw; an IWorkItemQuery value switches on the work item sort parameters.
        /// </summary>
        public object oUserParam
        {
            set { m_oUserParam = value; }
            get { return m_oUserParam; }
        }

        /// <summary>
        /// Si está habilitado, se ocultan de la grilla el encabezado de resultados y no se despliegan los links de paginación
        /// </summary>
        /// <value><c>true</c> if [printer friendly]; otherwise, <c>false</c>.</value>
        public bool bPrinterFriendly
        {
            set
            {
                m_bPrinterFriendly = value;
            }
            get
            {
                return m_bPrinterFriendly;
            }
        }

        /// <summary>
        /// Columns render in the order they are added, and GroupColumn counts from zero in this
        /// order.
        /// </summary>
        public void AddColumn(CGridColumn GridColumn)
        {
            m_GridColumns.Add(GridColumn);
        }

        /// <summary>
        /// Passes no DataSet, so hooks receive null dsData.
        /// </summary>
        public void Draw(DataTable dtData)
        {
            Draw(null, dtData);
        }

        /// <summary>
        /// Works on the table's DefaultView, so the Sort that Draw sets remains on that view
        /// afterwards.
        /// </summary>
        public void Draw(DataSet dsData, DataTable dtData)
        {
            Draw(dsData, dtData.DefaultView);
        }

        /// <summary>
        /// Main rendering pass; the steps below run in a fixed order because the header and links
        /// need the final sort and page, and the rows need the filter.
        /// </summary>
        public void Draw(DataSet dsData, DataView dvData)
        {
            // The table supplies fallback columns and header names; rows and counts always come
            // from the view.
            DataTable dtData = dvData.Table;

            // Cleared so hooks raised before the first row never see the class left over from an
            // earlier Draw.
            m_sGridRowClassName = string.Empty;

            //Number of rows
            if (dvData.Count == 0)
            {
                // No-results case, checked before any filter is applied: only the title and a
                // localized message are written, without header, pager or option links, and
                // nothing else in Draw runs.
                H.W("<table border=\"0\" cellspacing=\"2\" cellpadding=\"2\" width=\"" + iWidth + "%\">");

                //Display grid title
                if (sTitle != string.Empty)
                {
                    H.W("<tr>" +
                        "<td colspan=\"50\" class=\"header\" valign=\"top\">" + sTitle + "</td>" +
                        "</tr>");
                }

                H.W("<tr><td>" + CResourceManager.RM.GetString("SearchReturnedNoResults") +
                    "</td></tr>");
                H.W("</table>");
                return;
            }

            //Save the  value of the 'orden' query string variable
            if (Prirenor.UtilCommon.UtilCommons.IsEmpty(sOrden))
            {
                // A value already set by the caller wins over the "orden" request value;
                // afterwards a name that is not a column of the view is cleared, since assigning
                // it to Sort would throw.
                sOrden = A.ReadQFString("orden", "");
            }
            //Checks if the Sort column really exists in the dataset
            if (sOrden.Length > 0 && !dvData.Table.Columns.Contains(sOrden))
                sOrden = String.Empty;

            //Apply sort by columns
            if (m_iGroupingFields >= 0)
            {
                // With grid columns, the grouping index must fall within m_GridColumns, otherwise
                // grouping is switched off for this and later Draw calls.
                if (m_GridColumns.Count > 0)
                {
                    if (m_GridColumns.Count > m_iGroupingFields)
                    {
                        // Sort by GroupingFields and then by OrderField
                        string sSortGrouping = ((CGridColumn)m_GridColumns[m_iGroupingFields]).GridDataColumn.ColumnName;
                        // The group column leads the sort so equal group values are adjacent, e.g.
                        // group column "Status" and sOrden "Amount" give "Status,Amount"; when the
                        // group column is RADNUMBER the view's sort is left as it was.
                        if (sSortGrouping != "RADNUMBER")
                        {
                            sSortGrouping += (sOrden != string.Empty) ? "," + sOrden : string.Empty;
                            dvData.Sort = sSortGrouping;
                        }
                    }
                    else
                        m_iGroupingFields = -1;
                }
                else
                {
                    // Without grid columns the index refers to table columns and the sort uses
                    // only the group column, ignoring sOrden.
                    if (dvData.Table.Columns.Count > m_iGroupingFields)
                        dvData.Sort = dvData.Table.Columns[m_iGroupingFields].ColumnName;
                }
            }
            else
            {
                // Without grouping, sOrden is applied only when no work item sort parameter is
                // already in the request.
                if ((sOrden.Length > 0)
                    && (dvData.Table.Columns.Contains(sOrden))
                    && !GridAlreadySorted())
                    dvData.Sort = sOrden;
            }

            //Check list is going to export to excel
            if (A.ReadQFString("x2xl", "") == "true")
            {
                // Runs before any grid markup when "x2xl" is "true"; rendering still continues
                // afterwards.
                ExportToExcel(dvData);
            }

            //Table declaration

            iCellSpacing = (m_bPrinterFriendly) ? 2 : iCellSpacing;
            // Opens the grid table that the header, rows, totals and footer rows all go into.
            H.W("<table border=\"0\" cellspacing=\"" + iCellSpacing + "\" cellpadding=\"" + iCellPadding + "\" width=\"" + iWidth + "%\">");
            if (sTitle != string.Empty)
            {
                H.W("<tr>" +
                    "<td colspan=\"50\" class=\"header\" valign=\"top\">" + sTitle + "</td>" +
                    "</tr>");
            }

            //Render page number

            if (iActualPag == -1 && !Prirenor.UtilCommon.UtilCommons.IsEmpty(m_PageContext.Request.QueryString["pag"]))
            {
                // Only when the caller left the page unset; a non-numeric "pag" value makes
                // Convert.ToInt32 throw.
                iActualPag = Convert.ToInt32(m_PageContext.Request.QueryString["pag"]);
            }

            // Integer division gives the page count, e.g. 25 rows at 10 per page give 24 / 10 + 1
            // = 3, and exactly 20 rows give 19 / 10 + 1 = 2.
            iTotalPages = (dvData.Count - 1) / iSize + 1;
            if (iActualPag < 1 || iTotalPages < iActualPag)
            {
                iActualPag = 1;
            }

            //Take Query String for Hyperlinks
            Hashtable htFilter = new Hashtable();
            // Base parameter set for every link: it starts with the sort column and the page,
            // passes through QSFilter and then through the EModifyPaginationQuery handler.
            htFilter.Add("orden", sOrden);
            htFilter.Add("pag", iActualPag);
            htFilter = QSFilter(htFilter);

            if (this.EModifyPaginationQuery != null)
            {
                // The handler edits htFilter in place, so its changes reach RenderHeader and every
                // pager link.
                this.EModifyPaginationQuery(this, htFilter);
            }


            //Header rendering
            RenderHeader(dtData, htFilter);

            //Render a shadow row, to separate the header
            H.W("<tr style=\"height:8px;\">");
            //Select the first column,and merge the rest, so there isn't topspace between header and columns
            H.W(string.Format("<td colspan='{0}' class=\"gridline1 TDShadow\"style=\"background-image: url(../../img/WorkPortal/CellShadow.gif);\"></td>", m_GridColumns.Count));
            H.W("");

            // The header has already been written from the unfiltered view; only the rows, totals
            // count and pager see the filter.
            try
            {
                // RenderFilter returns a RowFilter expression; the base returns an empty string,
                // which applies no filter.
                dvData.RowFilter = RenderFilter(htFilter);
            }
            catch
            {
                // An invalid expression is replaced by one that no row satisfies, and a localized
                // error table is written inside the grid.
                dvData.RowFilter = "-1 = 0";

                H.W("<table border=\"0\" cellspacing=\"2\" cellpadding=\"2\" width=\"90%\">");
                H.W("<tr><td>" + CResourceManager.RM.GetString("GridFilterError") +
                    "</td></tr>");
                H.W("</table>");
            }

            //Take total records
            iTotalPages = (dvData.Count - 1) / iSize + 1;
            // The page count is recomputed after filtering, e.g. 25 rows filtered down to 8 give 1
            // page, so a requested page 3 falls back to 1.
            if (iActualPag < 1 || iTotalPages < iActualPag)
            {
                iActualPag = 1;
            }

            //rows rendering
            object sGroupValue = "";
            // Writes only the current page: page 3 at 10 per page reads view rows 20 to 29,
            // stopping early at the view's Count; sGroupValue starts as an empty string so the
            // first row's group value normally differs.
            for (int i = 0; (i + iSize * (iActualPag - 1) < dvData.Count) && (i <= iSize - 1); i++)
            {
                DataRowView drData = dvData[i + iSize * (iActualPag - 1)];

                // Grouping reads the value from the grid column's data column or from the table
                // column at the grouping index.
                if (m_iGroupingFields >= 0)
                {
                    object sGroupingFieldValue = m_GridColumns.Count > 0 ? drData[((CGridColumn)m_GridColumns[m_iGroupingFields]).GridDataColumn.Ordinal] : drData[dvData.Table.Columns[m_iGroupingFields].Ordinal];
                    // A group title row is written only when the grouping value differs from the
                    // last title's value.
                    if (!sGroupValue.Equals(sGroupingFieldValue))
                    {
                        // DateTime values on the same calendar day count as one group, e.g. 10:00
                        // and 15:30 on one day share a title, and sGroupValue keeps the first
                        // value.
                        if (!(sGroupValue is DateTime && Convert.ToDateTime(sGroupValue).Date == Convert.ToDateTime(sGroupingFieldValue).Date))
                        {
                            DataColumn dcGroupTitle;
                            CGridColumn oGridColumn = null;
                            string columnName;
                            int icontGrouping;

                            // Picks the grouping column, its display name and the column count for
                            // the title's colspan from the list in use.
                            if (m_GridColumns.Count > 0)
                            {
                                oGridColumn = (CGridColumn)m_GridColumns[m_iGroupingFields];
                                sGroupValue = drData[oGridColumn.GridDataColumn.Ordinal];

                                dcGroupTitle = oGridColumn.GridDataColumn;
                                columnName = oGridColumn.ColumnDisplayName;
                                icontGrouping = m_GridColumns.Count;
                            }
                            else
                            {
                                sGroupValue = drData[dvData.Table.Columns[m_iGroupingFields].Ordinal];

                                dcGroupTitle = dvData.Table.Columns[m_iGroupingFields];
                                columnName = dvData.Table.Columns[m_iGroupingFields].ColumnName;
                                icontGrouping = dvData.Table.Columns.Count;
                            }

                            String sLabelWidth = " width=\"30%\"";

                            // Changes the shared column object, so the grouping column stays left
                            // aligned in later Draw calls too.
                            if (oGridColumn != null)
                            {
                                oGridColumn.ColumnAlign = EGridColumnAlign.Left;
                            }

                            bool displayLabel = true;

                            // A JoinGridFieldInfo on the grouping column supplies its label width
                            // and value alignment, and an iTypeDisplayField of 3 hides the label.
                            if (oGridColumn != null && oGridColumn.UserData != null && oGridColumn.UserData.GetType() == typeof(JoinGridFieldInfo))
                            {

                                var joinGridFields = (JoinGridFieldInfo)oGridColumn.UserData;
                                sLabelWidth = (string)GetLabelWidth(joinGridFields.sPF);
                                oGridColumn.ColumnAlign = (EGridColumnAlign)joinGridFields.sPF.iValueAlign;

                                if (joinGridFields.sPF.iTypeDisplayField == 3)
                                {
                                    displayLabel = false;
                                }

                            }

                            // Spans one column fewer than the count because the grouping column
                            // has no cell in the data rows.
                            H.W("<tr><td colspan=" + (icontGrouping - 1) + ">");
                            H.W("<table width=\"100%\" class=\"gridgroup\">");
                            H.W("<tr>");
                            // The label is a bullet followed by the column name and a colon, with
                            // the name left out when it is blank.
                            if (displayLabel)
                            {
                                H.W("<td" + sLabelWidth + ">");
                                H.W("<b> • </b>");
                                if (columnName.Trim().Length > 0)
                                {
                                    H.W(columnName + ": ");
                                }
                                H.W("");
                            }

                            // The group value goes through RenderField, so hooks and type
                            // formatting apply to it as to any other cell.
                            RenderField(dsData, dcGroupTitle, drData, oGridColumn);
                            H.W("");
                        }
                    }
                }

                //Set the rows className
                if ((i & 1) == 1)
                {
                    // Classes alternate by position on the page: even positions get gridline2 and
                    // odd ones gridline1, so each page starts with gridline2.
                    H.W("<tr class=\"gridline1\">");
                    m_sGridRowClassName = "gridline1";
                }
                else
                {
                    H.W("<tr class=\"gridline2\">");
                    m_sGridRowClassName = "gridline2";
                }

                //Render the row fields
                if (m_GridColumns.Count > 0)
                {
                    // One cell per grid column except the grouping index and any column named
                    // TaskState in any letter case, matching the header.
                    for (int j = 0; j < m_GridColumns.Count; j++)
                    {
                        //Skip rendering the Grouping field or the TaskState column
                        if (j != m_iGroupingFields)
                        {
                            CGridColumn GridCol = (CGridColumn)m_GridColumns[j];
                            //Skip rendering the TaskState column
                            if (string.Compare(GridCol.ColumnName, "TaskState", true) != 0)
                            {
                                // Each cell reads the value through the grid column's data column
                                // ordinal.
                                RenderField(dsData, GridCol.GridDataColumn, drData, GridCol);
                            }
                        }
                    }
                }
                else
                {
                    // Fallback with no grid columns: every table column becomes a cell except the
                    // grouping ordinal and hidden-prefix columns.
                    foreach (DataColumn dcData in dtData.Columns)
                    {
                        //Skip rendering the Grouping field or the hidden columns
                        if (dcData.Ordinal != m_iGroupingFields)
                        {
                            // Names shorter than two characters are always shown, so Substring
                            // never reads past the name.
                            if (dcData.ColumnName.Length < 2 || dcData.ColumnName.Substring(0, 2) != sHiddenToken)
                                RenderField(dsData, dcData, drData, null);
                        }
                    }
                }
                H.W("");
            }

            // Runs after the page rows but computes its totals over the whole table.
            RenderGridSummary(dsData, m_GridColumns, dvData);

            //Render footer
            H.W("<tr>");
            // Opens the footer cell holding the pager.
            H.W(string.Format("<td colspan='{0}' class=\"gridline1 TDSumary\" style=\"text-align: left;\">", m_GridColumns.Count));
            // Window size of numbered links and step of the "<" and ">" jumps.
            int pagesShowRange = 10;

            H.W("<table class=\"SummaryTable\" cellpadding=\"0\" cellspacing=\"0\"><tr>");
            // Page and total record labels appear only with the footer enabled and more than one
            // page; the total is the filtered row count.
            if (m_bShowFooter && iTotalPages > 1)
            {
                //Page display label
                H.W("<td class=\"nbTD\"><img src=\"../../img/lista/MainBullet.gif\" border=\"0\"></td>");
                H.W("<td class=\"nbTD BAHlColor\">" + CResourceManager.RM.GetString("GridRecordsNavigationPage") +
                               "</td>");
                H.W("<td class=\"nbTD gridline2\">" + string.Format(CResourceManager.RM.GetString("GridRecordsNavigation"), iActualPag, iTotalPages.ToString()) +
                               "</td>");
                H.W("<td class=\"nbTD\">&nbsp;</td>" +
                    "<td class=\"nbTD\"><img border=\"0\" src=\"../../img/WorkPortal/dividerShort.gif\"></td>");

                //Total records display label
                H.W("<td class=\"nbTD BAHlColor\">" + CResourceManager.RM.GetString("GridTotalRecords") +
                               "</td>");
                H.W("<td class=\"nbTD gridline2\"><b>" + dvData.Count.ToString() +
                               "</b></td>");
                H.W("<td class=\"nbTD\">&nbsp;</td>" +
                    "<td class=\"nbTD\"><img border=\"0\" src=\"../../img/WorkPortal/dividerShort.gif\"></td>");
            }

            //Render page Links "<<"
            string sLimits = GetModifiedQueryString(htFilter, "pag,h_idQueryForm,Action");
            // sLimits drops pag, h_idQueryForm and Action so each link can add its own pag, and
            // h_idQueryForm is added back only when the request value is positive.
            string sQSQF = (A.ReadQFInt("h_idQueryForm", 0) > 0) ? "&h_idQueryForm=" + A.ReadQFInt("h_idQueryForm", 0) : "";
            // On any page past the first, "<<" links to page 1, and with more than 10 pages "<"
            // jumps back 10, e.g. page 14 to page 4; on pages 1 to 10 "<" is shown as plain text.
            if (iActualPag - 1 > 0 && iTotalPages > 1)
            {

                //Primero
                string sQS = sLimits + "&pag=1" + sQSQF;
                sQS = ModifyLinkToSave(sQS);

                H.W("<td class=\"nbTD\">");
                H.A(sPagSource, "", "", "nblnk", sQS, "<<");
                H.W("");
                H.W("<TD class=\"BAOpColor\">|</TD>");
                //Previous page range
                if (iTotalPages > pagesShowRange)
                {
                    if (iActualPag > pagesShowRange)
                    {
                        sQS = sLimits + "&pag=" + (iActualPag - pagesShowRange) + sQSQF;
                        sQS = ModifyLinkToSave(sQS);

                        H.W("<td class=\"nbTD\">");
                        H.A(sPagSource, "", "", "nblnk BAHlColor", sQS, "<");
                        H.W("");
                        H.W("<TD class=\"BAOpColor\">|</TD>");
                    }
                    else
                    //Anterior - Desactivado
                    {
                        H.W("<td class=\"nbTD BAHlColor\">");
                        H.W("<");
                        H.W("");
                        H.W("<TD class=\"BAOpColor\">|</TD>");
                    }

                }
            }
            else if (iTotalPages > 1)
            {

                //Primero - Desactivado
                H.W("<td class=\"nbTD\">");
                // On page 1 both "<<" and, with more than 10 pages, "<" are shown as plain text.
                H.W("<<");
                H.W("");
                H.W("<TD class=\"BAOpColor\">|</TD>");

                //Previous page range
                if (iTotalPages > pagesShowRange)
                {
                    H.W("<td class=\"nbTD BAHlColor\">");
                    H.W("<");
                    H.W("");
                    H.W("<TD class=\"BAOpColor\">|</TD>");
                }

            }

            //Calculate previous and next page
            int iPagBefore = iActualPag - pagesShowRange / 2 > 0 ? iActualPag - pagesShowRange / 2 : 1;
            // The window first reaches 5 pages each way and is clipped to 1..iTotalPages, e.g.
            // page 7 of 30 gives 2 to 12.
            int iPagAfter = iActualPag + pagesShowRange / 2 < iTotalPages ? iActualPag + pagesShowRange / 2 : iTotalPages;

            //Exception when last or initials pages are reached
            if (iPagAfter - iPagBefore < pagesShowRange)
            {
                // Near the start the window is widened forward, e.g. page 2 of 30: 1 to 7 becomes
                // 1 to 11.
                if (iPagBefore < pagesShowRange / 2)
                {
                    iPagAfter = iPagAfter + (pagesShowRange - (iPagAfter - iPagBefore));
                    iPagAfter = iPagAfter > iTotalPages ? iTotalPages : iPagAfter;
                }
                else if ((iPagAfter - iPagBefore) < pagesShowRange)
                {
                    // Near the end it is widened backward, e.g. page 28 of 30: 23 to 30 becomes 20
                    // to 30.
                    iPagBefore = iPagBefore - (pagesShowRange - (iPagAfter - iPagBefore));
                    iPagBefore = iPagBefore < 1 ? 1 : iPagBefore;
                }
            }

            //Render page number links
            if (iTotalPages > 1)
            {
                // The current page is shown in brackets without a link, every other page in the
                // window as a link.
                for (int i = iPagBefore; i <= iPagAfter; i++)
                {
                    if (i == iActualPag)
                    {
                        H.W("<td class=\"nbTD BAMnColor\">");
                        H.W("<b class =\"BAHlColor\">[</b>" + i + "<b class =\"BAHlColor\">]</b>");
                        H.W("");
                        H.W("<TD class=\"BAOpColor\">|</TD>");
                    }
                    else
                    {
                        string sQS = sLimits + "&pag=" + i + sQSQF;
                        sQS = ModifyLinkToSave(sQS);

                        H.W("<td class=\"nbTD\">");
                        H.A(sPagSource, "", "", "nblnk BAOpColor", sQS, i.ToString());
                        H.W("");
                        H.W("<TD class=\"BAOpColor\">|</TD>");
                    }
                }
            }

            //Render page Links ">>"

            if (iActualPag != iTotalPages && iTotalPages > 1)
            {

                //next page range
                if (iTotalPages > pagesShowRange)
                {
                    // Before the last page, ">" jumps 10 pages forward only when that stays within
                    // range, e.g. page 20 of 30 links to 30 while page 21 shows plain ">".
                    if (iActualPag <= iTotalPages - pagesShowRange)
                    {
                        string sQS = sLimits + "&pag=" + (iActualPag + pagesShowRange) + sQSQF;
                        sQS = ModifyLinkToSave(sQS);

                        H.W("<td class=\"nbTD\">");
                        H.A(sPagSource, "", "", "nblnk BAHlColor", sQS, ">");
                        H.W("");
                        H.W("<TD class=\"BAOpColor\">|</TD>");
                    }
                    else
                    //Siguiente - Desactivado
                    {
                        H.W("<td class=\"nbTD BAHlColor\">");
                        H.W(">");
                        H.W("");
                        H.W("<TD class=\"BAOpColor\">|</TD>");
                    }
                }

                //Ultimo
                string sQSLast = sLimits + "&pag=" + iTotalPages + sQSQF;
                // ">>" always targets the last page.
                sQSLast = ModifyLinkToSave(sQSLast);

                H.W("<td class=\"nbTD\">");
                H.A(sPagSource, "", "", "nblnk", sQSLast, ">>");
                H.W("");
                H.W("<TD class=\"BAOpColor\">|</TD>");
            }
            else if (iTotalPages > 1)
            {

                //Next page range
                if (iTotalPages > pagesShowRange)
                {
                    H.W("<td class=\"nbTD BAHlColor\">");
                    H.W(">");
                    H.W("");
                    H.W("<TD class=\"BAOpColor\">|</TD>");
                }

                //Ultimo - Desactivado
                H.W("<td class=\"nbTD\">");
                // On the last page ">>" is shown as plain text.
                H.W(">>");
                H.W("");
                H.W("<TD class=\"BAOpColor\">|</TD>");
            }
            // Closes the pager table and its footer row.
            H.W("</tr></table>");
            H.W("");
            H.W("");

            //Render a shadow row, to sepparate the content
            if (m_bShowFooter)
            {
                // Trailing shadow row written only when the footer is enabled.
                H.W("<tr>");
                H.W(string.Format("<td colspan='{0}' class=\"TDShadow\"style=\"background-image: url(../../img/WorkPortal/CellShadow.gif);\">&nbsp;</td>", m_GridColumns.Count));
                H.W("");
            }

            H.FTable();

            // A positive h_idQueryForm value adds the option links below the grid.
            int iidQueryForm = A.ReadQFInt("h_idQueryForm", 0);

            if (iidQueryForm > 0)
            {
                H.W("<br>");
                H.W("<table class=\"BAListaItemsOptions\" cellspacing=\"0px\" cellpadding=\"0\">");
                H.W("");

                //Wrapping this into a setting to disable / enable export to excel
                if ((Prirenor.Settings.CSettingsFactory.GetBoolean("ShowExportToExcelLink", false) && bShowExportToExcelLink))
                {
                    // Requires both the setting and the property.
                    H.W("<tr><td width=\"10px\">&nbsp;</td><td><img src=\"../../img/graphicanalysis/excel.gif\" border=\"0\" align=\"top\">&nbsp;");
                    // The link opens in a new window and carries x2xl=true, the value Draw checks
                    // before writing any markup, plus I_AllResults=1 and pag=-1.
                    H.A(sPagSource, "", "_blank", "", sLimits + "&x2xl=true&I_AllResults=1&pag=-1&h_idQueryForm=" + iidQueryForm, CResourceManager.RM.GetString("LnkExportToExcel"));
                    H.W("");
                }

                // The save query link always appears under the query form options and targets
                // SaveQuery.aspx on page 1.
                H.W("<tr><td width=\"10px\">&nbsp;</td><td><img src=\"../../img/graphicanalysis/save.gif\" border=\"0\" align=\"top\">&nbsp;");
                H.A("SaveQuery.aspx", "", "", "", sLimits + "&pag=1&h_idQueryForm=" + iidQueryForm, CResourceManager.RM.GetString("LnkSaveQuery"));
                H.W("");
                H.W("</table>");
            }

            // Any "analysis" request value other than "none" adds an Excel link without the
            // setting check.
            if (A.ReadQFString("analysis", "none") != "none")
            {
                H.W("<br>");
                H.W("<table class=\"BAListaItemsOptions\" cellspacing=\"0px\" cellpadding=\"0\">");
                H.W("");
                H.W("<tr><td width=\"10px\">&nbsp;</td><td><img src=\"../../img/graphicanalysis/excel.gif\" border=\"0\" align=\"top\">&nbsp;");
                H.A(sPagSource, "", "_blank", "", sLimits + "&x2xl=true&I_AllResults=1&pag=-1&h_idQueryForm=" + iidQueryForm, CResourceManager.RM.GetString("LnkExportToExcel"));
                H.W("");
                H.W("</table>");
            }
            //Render hidden fields
            RenderFilterHiddenFields();

            //Reset the EQ Filter
            dvData.RowFilter = "";
        }

        /// <summary>
        /// Returns the attribute text for the label cell: ` width="30%"` by default, or the trimmed
        /// "labelWidth" RenderEx value wrapped as an attribute, e.g. "200px" gives `
        /// width="200px"`.
        /// </summary>
        protected virtual string GetLabelWidth(SPropertyForm sPF)
        {
            string sLabelWidth = " width=\"30%\"";

            if (sPF.RenderEx.ContainsKey("labelWidth"))
            {
                sLabelWidth = sPF.RenderEx["labelWidth"].ToString().Trim();
                // A value that is blank after trimming is returned as an empty string, so no width
                // attribute is written.
                if (sLabelWidth.Length > 0)
                {
                    sLabelWidth = " width=\"" + sLabelWidth + "\"";
                }

            }
            return sLabelWidth;
        }

        /// <summary>
        /// Renders the grid's footer summarizing specified columns
        /// </summary>
        public virtual void RenderGridSummary(DataSet dsData, ArrayList m_GridColumns, DataView dvData)
        {
            // Set once any column yields a non-empty total; the row is written only then.
            bool bTotalizeFooterRendered = false;
            if (sSummaryDescription != string.Empty)
            {
                //******************************
                //Totalize fields
                //******************************

                StringBuilder totalRender = new StringBuilder();

                // Every third item is an attribute id, e.g. "12,Total,0,15,Items,3" gives ids 12
                // and 15; a non-numeric id makes Convert.ToInt32 throw.
                string[] sArrSummaryValue = sSummaryDescription.Split(',');
                ArrayList arrIdAttribs = new ArrayList();
                for (int i = 0; i < sArrSummaryValue.Length; i += 3)
                {
                    arrIdAttribs.Add(Convert.ToInt32(sArrSummaryValue[i]));
                }

                dvData.AddNew();

                //new grid row to Totalize fields
                totalRender.Append("<tr class=\"gridSummaryheader\" valign=\"top\" style=\"font-weight:normal;\">");
                // One cell per grid column except the grouping index, so the row lines up with the
                // data rows; with m_GridColumns empty no cells are built.
                for (int j = 0; j < m_GridColumns.Count; j++)
                {
                    if (j != m_iGroupingFields)
                    {
                        CGridColumn GridCol = (CGridColumn)m_GridColumns[j];
                        string sAlignAttribute = string.Empty;
                        // Alignment goes into HTML align and valign attributes here, unlike
                        // RenderField which hands the strings to H.TTD.
                        switch (GridCol.ColumnAlign)
                        {
                            case EGridColumnAlign.Left:
                                sAlignAttribute += " align=\"left\"";
                                break;
                            case EGridColumnAlign.Center:
                                sAlignAttribute += " align=\"center\"";
                                break;
                            case EGridColumnAlign.Right:
                                sAlignAttribute += " align=\"right\"";
                                break;
                            case EGridColumnAlign.Justify:
                                sAlignAttribute += " align=\"justify\"";
                                break;
                        }

                        switch (GridCol.ColumnVAlign)
                        {
                            case EGridColumnVAlign.Top:
                                sAlignAttribute += " valign=\"top\"";
                                break;
                            case EGridColumnVAlign.Middle:
                                sAlignAttribute += " valign=\"middle\"";
                                break;
                            case EGridColumnVAlign.Bottom:
                                sAlignAttribute += " valign=\"bottom\"";
                                break;
                            case EGridColumnVAlign.Baseline:
                                sAlignAttribute += " valign=\"baseline\"";
                                break;
                        }

                        //22121: Se cambia el valor del font-size a 100% para todos los "totalize" bajo ie6, este se encontraba a 60%
                        totalRender.Append("<td class=\"gridSummary\" style=\"font-size:100%\"" + sAlignAttribute + ">");

                        int idAttrib = -1;

                        RenderType iType = RenderType.None;

                        // Only columns whose UserData is a JoinGridFieldInfo or a CAttribute can
                        // be totalled; the render type used for money formatting comes only from
                        // JoinGridFieldInfo.
                        if (GridCol.UserData != null)
                        {
                            if ((GridCol.UserData.GetType() == typeof(JoinGridFieldInfo)) || (GridCol.UserData.GetType() == typeof(PrireNor.EntityManager.CAttribute)))
                            {
                                if (GridCol.UserData.GetType() == typeof(JoinGridFieldInfo))
                                {
                                    JoinGridFieldInfo joinGridFields = (JoinGridFieldInfo)GridCol.UserData;
                                    idAttrib = joinGridFields.sPF.idAttrib;
                                    iType = (RenderType)joinGridFields.sPF.iType;
                                }
                                else
                                {
                                    idAttrib = ((EntityManager.CAttribute)GridCol.UserData).Id;
                                }

                                // The position in arrIdAttribs locates the triple, e.g. position 1
                                // reads the caption at index 4 and the operation at index 5.
                                int idxSummary = arrIdAttribs.IndexOf(idAttrib);

                                bool bCanTotalize = true;

                                // A column needs a data column and a matching id in the
                                // description.
                                if (GridCol.GridDataColumn != null && idxSummary != -1)
                                {

                                    // The third item of the triple is the operation code.
                                    ETotalizeOperations eTotalOp = (ETotalizeOperations)Convert.ToInt16(sArrSummaryValue[(idxSummary * 3) + 2]);

                                    if (GridCol.GridDataColumn.DataType == typeof(int) || GridCol.GridDataColumn.DataType == typeof(long) || GridCol.GridDataColumn.DataType == typeof(decimal))
                                    {
                                        bCanTotalize = true;
                                    }
                                    else if (eTotalOp == ETotalizeOperations.COUNT)
                                    {
                                        bCanTotalize = true;
                                    }

                                    if (bCanTotalize)
                                    {
                                        // Caption is the second item of the triple and is
                                        // HTML-encoded when written.
                                        string sCaption = sArrSummaryValue[(idxSummary * 3) + 1];
                                        string sTotalize;
                                        // Maps the operation to a DataTable.Compute aggregate; any
                                        // code other than AVG, MAX, MIN or COUNT falls back to
                                        // SUM.
                                        switch (eTotalOp)
                                        {
                                            case ETotalizeOperations.AVG:
                                                sTotalize = "AVG";
                                                break;
                                            case ETotalizeOperations.MAX:
                                                sTotalize = "MAX";
                                                break;
                                            case ETotalizeOperations.MIN:
                                                sTotalize = "MIN";
                                                break;
                                            case ETotalizeOperations.COUNT:
                                                sTotalize = "COUNT";
                                                break;
                                            default:
                                                sTotalize = "SUM";
                                                break;
                                        }

                                        // Aggregates the column named by GridCol.ColumnName over
                                        // the whole table with no filter, so it ignores the
                                        // RowFilter and paging.
                                        object total = dvData.Table.Compute(sTotalize + "(" + GridCol.ColumnName + ")", string.Empty).ToString();
                                        // An aggregate with nothing to work on yields DBNull,
                                        // whose text is empty; the cell then shows a non-breaking
                                        // space with no caption.
                                        if ((string)total == string.Empty)
                                        {
                                            total = "&nbsp;";
                                            sCaption = string.Empty;
                                        }
                                        else
                                        {
                                            // COUNT results stay as computed; other totals are
                                            // formatted as currency for money columns or with the
                                            // culture's number format for decimal columns.
                                            if (eTotalOp != ETotalizeOperations.COUNT)
                                            {
                                                if (iType == RenderType.Money)
                                                {
                                                    total = Convert.ToDecimal(total).ToString("C", m_PageContext.CurrencyCulture);
                                                }
                                                else if (GridCol.GridDataColumn.DataType == typeof(decimal))
                                                {
                                                    total = Convert.ToDecimal(total).ToString(m_PageContext.CurrencyCulture.NumberFormat);
                                                }
                                            }
                                            bTotalizeFooterRendered = true;

                                            // Printer-friendly money totals have every space
                                            // stripped from the formatted value, including one
                                            // between symbol and digits.
                                            if (m_bPrinterFriendly && iType == RenderType.Money)
                                            {
                                                //Solo se necesitan los espacios el el final cuando es currency                                            
                                                if (sCaption != null && sCaption.Length > 0)
                                                {
                                                    totalRender.Append(string.Format("{1}: <b>{0}</b>", total.ToString().Replace(" ", ""), HttpUtility.HtmlEncode(sCaption)));
                                                }
                                                else
                                                {
                                                    totalRender.Append(string.Format("<b>{0}</b>", total.ToString().Replace(" ", "")));
                                                }

                                            }
                                            else
                                            {
                                                if (sCaption != null && sCaption.Length > 0)
                                                {
                                                    totalRender.Append(string.Format("{1}: <b>{0}</b>", total, HttpUtility.HtmlEncode(sCaption)));
                                                }
                                                else
                                                {
                                                    totalRender.Append(string.Format("<b>{0}</b>", total));
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                        }
                        totalRender.Append("</td>");
                    }
                }

                totalRender.Append("</tr>");

                // The row is written only if at least one total was produced.
                if (bTotalizeFooterRendered)
                {
                    H.W(totalRender.ToString());
                }
            }
        }

        /// <summary>
        /// Lets subclasses add or change link parameters; the base returns the table untouched.
        /// </summary>
        public virtual Hashtable QSFilter(Hashtable htFilter)
        {
            return htFilter;
        }

        /// <summary>
        /// Called by RenderHeader once, before the first header title that has a data column, or
        /// after the first title without one.
        /// </summary>
        public virtual void DisplayFilterButton()
        {
        }

        /// <summary>
        /// Receives the link parameters and returns a RowFilter expression for Draw; an expression
        /// that throws makes Draw show the filter error.
        /// </summary>
        public virtual string RenderFilter(Hashtable htQS)
        {
            return string.Empty;
        }

        /// <summary>
        /// Clase base que representa un Renderizador de grillas.
        /// Las clases que hereden deberán implementar cuando menos los métodos
        /// DisplayFilterButton(), RenderFilter() y RenderFilterHiddenFields() sino 
        /// el filtro no será renderizado
        /// </summary>
        protected virtual void RenderFilterHiddenFields()
        {
        }

        /// <summary>
        /// Construye el valor del attributo de alineación CSS, el cual será
        /// aplicado en el comando TD de la grilla.
        /// </summary>
        /// <param name="iAlign"></param>
        /// <returns></returns>
        private string GetAlignAttribute(byte iAlign)
        {
            // Maps the header label alignment code to a CSS fragment: 2 left, 3 center, 4 right, 5
            // justify, e.g. 4 gives " text-align:right; ", and any other code gives a single
            // space.
            switch (iAlign)
            {
                case 2:
                    return " text-align:left; ";
                case 3:
                    return " text-align:center; ";
                case 4:
                    return " text-align:right; ";
                case 5:
                    return " text-align:justify; ";
                default:
                    return " ";
            }
        }

        /// <summary>
        /// Renderiza el encabezado de la grilla, añadiendo el texto ordenable para que 
        /// se pueda ordenar por clic
        /// </summary>
        /// <param name="dtData"></param>
        /// <param name="htQS"></param>
        public virtual void RenderHeader(DataTable dtData, Hashtable htQS)
        {
            // Opens the header row; the cells below follow the same skip rules as the data rows so
            // the columns line up.
            H.W("<tr>");
            bool bFilterColumnRendered = false;

            if (m_GridColumns.Count > 0)
            {
                for (int j = 0; j < m_GridColumns.Count; j++)
                {
                    //Skip rendering the Grouping field or the TaskState column
                    if (j != m_iGroupingFields)
                    {
                        CGridColumn GridCol = (CGridColumn)m_GridColumns[j];
                        //Skip rendering the TaskState column
                        if (string.Compare(GridCol.ColumnName, "TaskState", true) != 0)
                        {
                            string sAlignAttribute = string.Empty;
                            bool IsNotEditable = false;
                            // A JoinGridFieldInfo column supplies its label alignment, and a
                            // ReadOnly render type leaves the header cell without a title.
                            if (GridCol.UserData != null && GridCol.UserData.GetType() == typeof(JoinGridFieldInfo))
                            {

                                JoinGridFieldInfo joinGridFields = (JoinGridFieldInfo)GridCol.UserData;
                                int iType = joinGridFields.sPF.iType;

                                sAlignAttribute = GetAlignAttribute(joinGridFields.sPF.iLabelAlign);

                                if (iType == (int)RenderType.ReadOnly)
                                {
                                    IsNotEditable = true;
                                }
                            }

                            // The first column's cell has its background image removed.
                            H.W(string.Format("<td class=\"{0}\" valign=\"" + sHeaderVAlign + "\" style=\"{1}{2}\" >", HeaderClassName, (j == 0) ? "background-image:none;" : string.Empty, sAlignAttribute));
                            if (!IsNotEditable)
                            {
                                if (GridCol.GridDataColumn != null)
                                {
                                    // The filter button goes just before the first title that has
                                    // a data column.
                                    if (!bFilterColumnRendered)
                                    {
                                        DisplayFilterButton();
                                        H.W("");
                                        bFilterColumnRendered = true;
                                    }

                                    // Each column works on its own copy so the "orden" and sort
                                    // parameters set for it do not reach the other columns' links.
                                    Hashtable htTemp = htQS.Clone() as Hashtable;
                                    htTemp["orden"] = GridCol.GridDataColumn.ColumnName;
                                    // For work item queries, also clears older sort parameters and
                                    // toggles this column's direction.
                                    AddWIQueryOrderParam(htTemp, GridCol.GridDataColumn);

                                    //24641: Added exception to avoid ordering by "Objects PrireNor" column.
                                    if (GridCol.AllowOrdering && GridCol.ColumnDisplayName != "Objects PrireNor" && GridCol.ColumnDisplayName != "Objetos PrireNor")
                                    {
                                        // Ordering is skipped for columns that disallow it and for
                                        // the "Objects PrireNor" column in either language.
                                        string sQSQF = (A.ReadQFInt("h_idQueryForm", 0) > 0) ? "&h_idQueryForm=" + A.ReadQFInt("h_idQueryForm", 0) : "";

                                        // pag, h_idQueryForm and orden are excluded and then
                                        // appended in a fixed order, keeping the current page and
                                        // this column as the sort.
                                        string sQS = GetModifiedQueryString(htTemp, "pag,h_idQueryForm,orden");
                                        sQS = sQS + "&pag=" + htTemp["pag"] + "&orden=" + htTemp["orden"] + sQSQF;
                                        sQS = ModifyLinkToSave(sQS);

                                        H.A(sPagSource, "", "", "", sQS, "&nbsp;" + GridCol.ColumnDisplayName + "&nbsp;");
                                    }
                                    else
                                    {
                                        // Non-orderable columns show their name as plain text.
                                        H.W("&nbsp;" + GridCol.ColumnDisplayName + "&nbsp;");                                        
                                    }
                                }
                                else
                                {
                                    // A column without a data column gets a link with no target,
                                    // then the filter button if none was shown yet.
                                    H.A("javascript:void(0)", "", "", "", "", GridCol.ColumnDisplayName + "&nbsp;");
                                    if (!bFilterColumnRendered)
                                    {
                                        DisplayFilterButton();
                                        bFilterColumnRendered = true;
                                    }
                                }
                            }

                            H.W("");
                        }
                    }
                }
            }
            else
            {
                // Fallback header: each visible table column links to its own name as "orden",
                // built without the length check of GetModifiedQueryString.
                foreach (DataColumn dcData in dtData.Columns)
                {
                    //Skip rendering the Grouping field or the hidden columns
                    if (dcData.Ordinal != m_iGroupingFields)
                    {
                        if (dcData.ColumnName.Length < 2 || dcData.ColumnName.Substring(0, 2) != sHiddenToken)
                        {
                            Hashtable htTemp = htQS.Clone() as Hashtable;
                            H.W(string.Format("<td class=\"{0}\" valign=\"top\">", HeaderClassName));

                            htTemp["orden"] = dcData.ColumnName;

                            // Uses the same hidden-prefix rule as the fallback rows.
                            H.A(sPagSource, "", "", HeaderClassName, ModifyLinkToSave(A.BuildQueryString(htTemp)), dcData.ColumnName);
                            H.W("");
                        }
                    }
                }
            }

            H.W("");
        }

        /// <summary>
        /// Add Work Items order parameters to be used by the Query engine to improve performance
        /// </summary>
        /// <param name="dcGridColumn">Grid column to be ordered</param>
        protected void AddWIQueryOrderParam(Hashtable htQS, DataColumn dcGridColumn)
        {
            // Only applies to work item queries; other user params leave htQS as it is.
            if (this.oUserParam is IWorkItemQuery)
            {
                // The column must carry the attribute path extended property, otherwise ToString
                // is called on null.
                var sAttributePath = dcGridColumn.ExtendedProperties[QueryConsts.AttributePathProperty].ToString();

                //Remove old params
                ArrayList arrOldParams = new ArrayList();
                foreach (string sKey in m_PageContext.Request.QueryString.Keys)
                {
                    // Keys of two characters or fewer are ignored here, unlike in
                    // GridAlreadySorted.
                    string sPrefix = sKey.Length > 2 ? sKey.ToString().Substring(0, 2) : string.Empty;
                    if (sPrefix == PrireNor.Defs.MagicFormDefs.pfxInternalSort ||
                         sPrefix == PrireNor.Defs.MagicFormDefs.pfxSort)
                    {
                        arrOldParams.Add(sKey);
                    }
                }
                foreach (string sOldParam in arrOldParams)
                {
                    // Old sort parameters are blanked rather than removed so that every earlier
                    // sort is cleared.
                    htQS[sOldParam] = string.Empty;
                }

                //Add new param
                bool isInternalField = sAttributePath.PadLeft(2).Substring(0, 2) == MagicFormDefs.pfxInternal;
                // PadLeft(2) keeps Substring from failing on short paths; internal paths are
                // mapped by GetInternalFieldFromPath, others have dots replaced, e.g.
                // "Case.Amount" becomes "Case__Amount".
                string sColName = isInternalField ? GetInternalFieldFromPath(sAttributePath) : sAttributePath.Replace(".", "__");

                // An internal path with no mapping yields an empty name, so no new sort parameter
                // is added, though the old ones are still blanked.
                if (sColName.Length > 0)
                {
                    var sortParam = (isInternalField ? MagicFormDefs.pfxInternalSort : MagicFormDefs.pfxSort) + sColName;
                    var sortValue = A.ReadQFString(sortParam, string.Empty);

                    // Toggles direction: a current ascending value becomes descending, while any
                    // other current value, or none, becomes ascending.
                    var newSortValue = sortValue.Length > 0 ?
                        (sortValue == MagicFormDefs.SortAscending ? MagicFormDefs.SortDescending : MagicFormDefs.SortAscending) :
                        MagicFormDefs.SortAscending;

                    // Written under the internal or ordinary sort prefix to match the kind of
                    // field.
                    htQS[sortParam] = newSortValue;
                }
            }
        }

        protected string GetInternalFieldFromPath(string sAttributePath)
        {
            // Drops the two-character prefix and matches the remaining select expression exactly,
            // e.g. "radNumber AS radNumber" gives "RADNUMBER"; any unlisted expression returns an
            // empty string.
            var sAttribute = sAttributePath.Substring(2);

            if (sAttribute == "idCase AS idCase")
            {
                return "IDCASE";
            }
            else if (sAttribute == "radNumber AS radNumber")
            {
                return "RADNUMBER";
            }
            else if (sAttribute == "casCreationDate AS casCreationDate")
            {
                return "CREATIONDATE";
            }
            else if (sAttribute == "wiEstimatedSolutionDate AS wiEstimatedSolutionDate"
                    || sAttribute == "wiEstimatedSolutionDate AS TaskState")
            {
                // Both aliases of the estimated solution date sort by the same field.
                return "EXPIRYDATE";
            }
            else if (sAttribute == "wiEntryDate AS wiEntryDate")
            {
                return "TASKCREATIONDATE";
            }
            else if (sAttribute == "casSolutionDate AS casSolutionDate")
            {
                return "SOLUTIONDATE";
            }
            else if (sAttribute == "appDisplayName AS appDisplayName")
            {
                return "IDAPPLICATION";
            }
            else if (sAttribute == "wfClsDisplayName AS wfClsDisplayName")
            {
                return "IDWFCLASS";
            }
            else if (sAttribute == "catDisplayName AS catDisplayName")
            {
                return "IDCATEGORY";
            }
            else if (sAttribute == "tskDisplayName AS CurrentTask")
            {
                return "IDTASK";
            }
            else if (sAttribute == "fullName AS CurrentUser")
            {
                return "IDUSER";
            }
            else if (sAttribute == "userName AS CurrentUserName")
            {
                return "USERLOGINNAME";
            }
            else if (sAttribute == "fullName AS CurrentFullName")
            {
                return "USERFULLNAME";
            }
            else if (sAttribute == "locName AS CurrentLocation")
            {
                return "USERLOCATION";
            }
            else if (sAttribute == "posName AS CurrentPosition")
            {
                return "USERPOSITION";
            }
            else if (sAttribute == "fullName AS Creator")
            {
                return "IDCREATOR";
            }
            else if (sAttribute == "userName AS CreatorUserName")
            {
                return "CREATORLOGINNAME";
            }
            else if (sAttribute == "fullName AS CreatorFullName")
            {
                return "CREATORFULLNAME";
            }
            else if (sAttribute == "posName AS CreatorPosition")
            {
                return "CREATORPOSITION";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Checks the query string parameters to see if the grid already has a sort parameter
        /// </summary>
        /// <returns></returns>
        protected bool GridAlreadySorted()
        {
            // Only work item queries can be pre-sorted; for other user params this returns false
            // and Draw applies sOrden.
            if (this.oUserParam is IWorkItemQuery)
            {
                //Get old params
                foreach (string sKey in m_PageContext.Request.QueryString.Keys)
                {
                    // Null or one-character keys get an empty prefix and never match.
                    string sPrefix = (sKey != null && sKey.Length >= 2) ? sKey.Substring(0, 2) : string.Empty;
                    if (sPrefix == PrireNor.Defs.MagicFormDefs.pfxSort ||
                         sPrefix == PrireNor.Defs.MagicFormDefs.pfxInternalSort)
                    {
                        // A key with a sort prefix counts only if its value is non-empty, so
                        // blanked keys from AddWIQueryOrderParam do not count.
                        if (m_PageContext.Request.QueryString[sKey].Length > 0)
                        {
                            return true;

                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Renderiza cada campo del Datatable, su formación y demás factores necesarios
        /// </summary>
        protected void RenderField(DataSet dsData, DataColumn dcData, DataRowView drData, CGridColumn GridCol)
        {
            // Alignment strings stay empty when there is no grid column, as for fallback columns
            // and group titles without one.
            string sHorzAlignAttr = "";
            string sVertAlignAttr = "";
            if (GridCol != null)
            {
                switch (GridCol.ColumnAlign)
                {
                    case EGridColumnAlign.Left:
                        sHorzAlignAttr = "left";
                        break;
                    case EGridColumnAlign.Center:
                        sHorzAlignAttr = "center";
                        break;
                    case EGridColumnAlign.Right:
                        sHorzAlignAttr = "right";
                        break;
                    case EGridColumnAlign.Justify:
                        sHorzAlignAttr = "justify";
                        break;
                }

                switch (GridCol.ColumnVAlign)
                {
                    case EGridColumnVAlign.Top:
                        sVertAlignAttr = "top";
                        break;
                    case EGridColumnVAlign.Middle:
                        sVertAlignAttr = "middle";
                        break;
                    case EGridColumnVAlign.Bottom:
                        sVertAlignAttr = "bottom";
                        break;
                    case EGridColumnVAlign.Baseline:
                        sVertAlignAttr = "baseline";
                        break;
                }
            }
            // The cell is opened before the hook runs and closed at the end whatever the hook or
            // the formatting does.
            H.TTD(sHorzAlignAttr, sVertAlignAttr, CellClassName);

            // Gives the hook the dataset, the row view, the data column, the grid column, the user
            // param and the current row class.
            CFieldRenderHookArgs oArgs = new CFieldRenderHookArgs();
            oArgs.dsData = dsData;
            oArgs.drData = drData;
            oArgs.dcData = dcData;
            oArgs.GridColumn = GridCol;
            oArgs.bFieldRendered = false;
            oArgs.oUserParam = m_oUserParam;
            oArgs.sGridRowClassName = m_sGridRowClassName;

            if (EFieldRenderHook != null)
            {
                EFieldRenderHook(this, oArgs);
            }

            // Default formatting runs only when no handler rendered the cell and a data column
            // exists.
            if (!oArgs.bFieldRendered && dcData != null)
            {
                DateTime dtData;
                bool bFieldRendered = false;

                if (GridCol != null)
                {
                    Prirenor.DA.Defs.EDataType eType = GridCol.DataType;
                    // A data type stored in the column's extended properties overrides the grid
                    // column's DataType.
                    if (GridCol.GridDataColumn != null
                        && GridCol.GridDataColumn.ExtendedProperties.Count > 0
                        && GridCol.GridDataColumn.ExtendedProperties != null
                        && GridCol.GridDataColumn.ExtendedProperties[QueryConsts.AttributeDataTypeProperty] != null)
                        eType = (Prirenor.DA.Defs.EDataType)GridCol.GridDataColumn.ExtendedProperties[QueryConsts.AttributeDataTypeProperty];

                    // Boolean columns show a centered X for true, and nothing for false or DBNull.
                    if (eType == EDataType.Boolean)
                    {
                        //Render boolean fields with an 'X' if equals true
                        if (drData[dcData.Ordinal] != DBNull.Value)
                            H.W("" + ((Convert.ToBoolean(drData[dcData.Ordinal])) ?
                            "<div align=\"center\">X</div>" : string.Empty));
                        bFieldRendered = true;
                    }
                    else if (eType == EDataType.Money)
                    {
                        // Money columns are formatted as currency with the context's currency
                        // culture; DBNull leaves the cell empty.
                        if (drData[dcData.Ordinal] != DBNull.Value)
                            H.W(Convert.ToDecimal(drData[dcData.Ordinal]).ToString("C", m_PageContext.CurrencyCulture));
                        bFieldRendered = true;
                    }
                }

                if (!bFieldRendered)
                {
                    //Select grid field (label) type
                    TypeCode drtype = Type.GetTypeCode(drData[dcData.Ordinal].GetType());
                    // Otherwise the runtime type of the value decides; DBNull values reach the
                    // last branch and give empty text.
                    if (drtype == TypeCode.DateTime)
                    {
                        // Conversion to client time happens only when hour, minute and second are
                        // all non-zero, e.g. 14:30:15 is converted but 14:30:00 and midnight are
                        // written unchanged.
                        if (Convert.ToDateTime(drData[dcData.Ordinal]).Hour != 0
                            && Convert.ToDateTime(drData[dcData.Ordinal]).Minute != 0
                            && Convert.ToDateTime(drData[dcData.Ordinal]).Second != 0)
                        {
                            dtData = m_PageContext.oBLGlobalization.ServerDateToClientDate(Convert.ToDateTime(drData[dcData.Ordinal]));
                        }
                        else
                        {
                            dtData = Convert.ToDateTime(drData[dcData.Ordinal]);
                        }
                        H.W(m_PageContext.LongDate(dtData, bDisplayHourInDateTime));
                    }
                    else if (drtype == TypeCode.Decimal || drtype == TypeCode.Double || drtype == TypeCode.Single)
                    {
                        // Floating and decimal values are converted to decimal and use the
                        // currency culture's number format, without a currency symbol.
                        H.W(Convert.ToDecimal(drData[dcData.Ordinal]).ToString(m_PageContext.CurrencyCulture.NumberFormat));
                    }

                    else if (drtype == TypeCode.Boolean)
                    {
                        //Render boolean fields with an 'X' if equals true
                        H.W("" + ((Convert.ToBoolean(drData[dcData.Ordinal])) ?
                            "<div align=\"center\">X</div>" : string.Empty));
                    }
                    else if (dcData.Ordinal == iLink)
                    {
                        // The link column gets an idCase parameter holding the URL-encoded value,
                        // with the value HTML-encoded as its text.
                        H.A(sPagEdit, "", "", "", "?idCase=" + HttpUtility.UrlEncode(drData[dcData.Ordinal].ToString()), HttpUtility.HtmlEncode(drData[dcData.Ordinal].ToString()));
                    }
                    else
                    {
                        // Any other value is written as HTML-encoded text.
                        H.W(HttpUtility.HtmlEncode(drData[dcData.Ordinal].ToString()));
                    }
                }
            }
            H.FTD();
        }

        /// <summary>
        /// Renderiza cada campo del Datatable, su formación y demás factores necesarios
        /// </summary>
        protected void RenderField(DataSet dsData, DataRowView drData)
        {
            // Per-task variant: writes one row per distinct idWorkitem among the case's child
            // rows, with case-level columns given only in the first row.
            string sHorzAlignAttr = "";
            string sVertAlignAttr = "";

            DateTime dtData;
            CGridColumn GridCol = null;
            Hashtable htRow = new Hashtable();
            Hashtable htRow2 = new Hashtable();
            DataColumn dcData = null;
            bool bSkip = false;
            bool skipFields = false;

            //Count how many tasks have the current case
            foreach (DataRow drRowembedIdworkitem in drData.Row.GetChildRows(QueryConsts.CaseTaskRelation))
            {
                // Counts distinct tasks, e.g. child rows with idWorkitem 5, 5 and 8 give a count
                // of 2.
                if (!htRow2.Contains(drRowembedIdworkitem["idWorkitem"]))
                {
                    htRow2.Add(drRowembedIdworkitem["idWorkitem"], null);
                }
            }

            foreach (DataRow drRow in drData.Row.GetChildRows(QueryConsts.CaseTaskRelation))
            {
                // htRow keeps a task that appears in several child rows from producing more than
                // one row.
                if (!htRow.Contains(drRow["idWorkitem"]))
                {
                    // Reuses the class of the case row so the task rows match it.
                    H.W("<tr class=\"" + m_sGridRowClassName + "\">");

                    for (int j = 0; j < m_GridColumns.Count; j++)
                    {
                        // Skips the grouping index like the main rows do.
                        if (j != m_iGroupingFields)
                        {
                            GridCol = (CGridColumn)m_GridColumns[j];
                            dcData = GridCol.GridDataColumn;

                            if (GridCol != null)
                            {
                                switch (GridCol.ColumnAlign)
                                {
                                    case EGridColumnAlign.Left:
                                        sHorzAlignAttr = "left";
                                        break;
                                    case EGridColumnAlign.Center:
                                        sHorzAlignAttr = "center";
                                        break;
                                    case EGridColumnAlign.Right:
                                        sHorzAlignAttr = "right";
                                        break;
                                    case EGridColumnAlign.Justify:
                                        sHorzAlignAttr = "justify";
                                        break;
                                }

                                switch (GridCol.ColumnVAlign)
                                {
                                    case EGridColumnVAlign.Top:
                                        sVertAlignAttr = "top";
                                        break;
                                    case EGridColumnVAlign.Middle:
                                        sVertAlignAttr = "middle";
                                        break;
                                    case EGridColumnVAlign.Bottom:
                                        sVertAlignAttr = "bottom";
                                        break;
                                    case EGridColumnVAlign.Baseline:
                                        sVertAlignAttr = "baseline";
                                        break;
                                }
                            }

                            // These names, in any letter case, are the case-level columns shared
                            // by all task rows.
                            if (string.Compare(GridCol.ColumnName, "ItemCheckBox", true) == 0
                                || string.Compare(GridCol.ColumnName, "TaskState", true) == 0
                                || string.Compare(GridCol.ColumnName, "radNumber", true) == 0
                                || string.Compare(GridCol.ColumnName, "WFCLSDISPLAYNAME", true) == 0
                                || string.Compare(GridCol.ColumnName, "CASCREATIONDATE", true) == 0
                                || string.Compare(GridCol.ColumnName, "CASSOLUTIONDATE", true) == 0
                                || string.Compare(GridCol.ColumnName, "GraphicQuery", true) == 0)
                            {
                                skipFields = true;
                            }
                            else
                            {
                                skipFields = false;
                            }

                            // The first row passes the task count as a fourth argument to H.TTD
                            // when the case has more than one task; later rows skip these cells
                            // entirely, with no hook and no cell.
                            if (skipFields && !bSkip && htRow2.Count > 1)
                            {
                                H.TTD(sHorzAlignAttr, sVertAlignAttr, CellClassName, htRow2.Count.ToString());
                            }
                            else if (skipFields && bSkip)
                            {
                                continue;
                            }
                            else
                            {
                                // All other cells, and case-level cells when there is only one
                                // task, get the usual three arguments.
                                H.TTD(sHorzAlignAttr, sVertAlignAttr, CellClassName);
                            }

                            CFieldRenderHookArgs oArgs = new CFieldRenderHookArgs();
                            oArgs.dsData = dsData;
                            oArgs.drData = drData;
                            oArgs.dcData = dcData;
                            oArgs.GridColumn = GridCol;
                            oArgs.bFieldRendered = false;
                            oArgs.oUserParam = m_oUserParam;
                            oArgs.sGridRowClassName = m_sGridRowClassName;
                            // Only here does the hook get the task row; the default formatting
                            // below reads drData, the case row.
                            oArgs.drowData = drRow;

                            if (!(skipFields && bSkip))
                            {
                                if (this.EFieldRenderHookbyTask != null)
                                {
                                    EFieldRenderHookbyTask(this, oArgs);
                                }

                                if (!oArgs.bFieldRendered && dcData != null)
                                {
                                    bool bFieldRendered = false;

                                    
                                    if (GridCol != null)
                                    {
                                        // Type resolution and formatting repeat those of the
                                        // single-cell RenderField.
                                        Prirenor.DA.Defs.EDataType eType = GridCol.DataType; 
                                        if (GridCol.GridDataColumn != null
                                            && GridCol.GridDataColumn.ExtendedProperties.Count > 0
                                            && GridCol.GridDataColumn.ExtendedProperties != null
                                            && GridCol.GridDataColumn.ExtendedProperties[QueryConsts.AttributeDataTypeProperty] != null)
                                            eType = (Prirenor.DA.Defs.EDataType)GridCol.GridDataColumn.ExtendedProperties[QueryConsts.AttributeDataTypeProperty];

                                        if (eType == EDataType.Boolean)
                                        {
                                            //Render boolean fields with an 'X' if equals true
                                            if (drData[dcData.Ordinal] != DBNull.Value)
                                                H.W("" + ((Convert.ToBoolean(drData[dcData.Ordinal])) ?
                                                "<div align=\"center\">X</div>" : string.Empty));
                                            bFieldRendered = true;
                                        }
                                        else if (eType == EDataType.Money)
                                        {
                                            if (drData[dcData.Ordinal] != DBNull.Value)
                                                H.W(Convert.ToDecimal(drData[dcData.Ordinal]).ToString("C", m_PageContext.CurrencyCulture));
                                            bFieldRendered = true;
                                        }
                                    }
                                    
                                    if (!bFieldRendered)
                                    {
                                        //Select grid field (label) type
                                        TypeCode drtype = Type.GetTypeCode(drData[dcData.Ordinal].GetType());
                                        if (drtype == TypeCode.DateTime)
                                        {
                                            if (Convert.ToDateTime(drData[dcData.Ordinal]).Hour != 0
                                                && Convert.ToDateTime(drData[dcData.Ordinal]).Minute != 0
                                                && Convert.ToDateTime(drData[dcData.Ordinal]).Second != 0)
                                            {
                                                dtData = m_PageContext.oBLGlobalization.ServerDateToClientDate(Convert.ToDateTime(drData[dcData.Ordinal]));
                                            }
                                            else
                                            {
                                                dtData = Convert.ToDateTime(drData[dcData.Ordinal]);
                                            }

                                            H.W(m_PageContext.LongDate(dtData, bDisplayHourInDateTime));
                                        }
                                        else if (drtype == TypeCode.Decimal || drtype == TypeCode.Double || drtype == TypeCode.Single)
                                        {
                                            H.W(Convert.ToDecimal(drData[dcData.Ordinal]).ToString(m_PageContext.CurrencyCulture.NumberFormat));
                                        }
                                        else if (drtype == TypeCode.Boolean)
                                        {
                                            //Render boolean fields with an 'X' if equals true
                                            H.W("" + ((Convert.ToBoolean(drData[dcData.Ordinal])) ? "<div align=\"center\">X</div>" : string.Empty));
                                        }
                                        else if (dcData.Ordinal == iLink)
                                        {
                                            H.A(sPagEdit, "", "", "", "?idCase=" + HttpUtility.UrlEncode(drData[dcData.Ordinal].ToString()), HttpUtility.HtmlEncode(drData[dcData.Ordinal].ToString()));
                                        }
                                        else
                                        {
                                            H.W(HttpUtility.HtmlEncode(drData[dcData.Ordinal].ToString()));
                                        }
                                    }
                                }
                                H.FTD();
                            }
                        }
                    }

                    H.FTR();
                    // Marks the task as written and switches case-level columns to skipping for
                    // every later row.
                    htRow.Add(drRow["idWorkitem"], null);
                    bSkip = true;
                }
            }
        }

        /// <summary>
        /// Returns the query string unchanged unless m_bSaveForm is set.
        /// </summary>
        private string ModifyLinkToSave(string sQS)
        {
            if (m_bSaveForm)
            {
                // Prefixes the lowercased page path without its query, from the application path
                // onward, e.g. URL ".../App/List.aspx?a=1" with application path "/App" gives
                // "/app/list.aspx" followed by sQS.
                sQS = (((m_PageContext.URL.IndexOf('?') == -1) ?
                    m_PageContext.URL.ToLower() : m_PageContext.URL.ToLower().Substring(
                    0, m_PageContext.URL.IndexOf('?')))).Substring(
                    m_PageContext.URL.ToLower().IndexOf(m_PageContext.Request.ApplicationPath.ToLower())) +
                    sQS;

                if (m_idRenderFocus > 0)
                {
                    int iFocus = sQS.IndexOf("&Focus=");
                    // An existing Focus is replaced in place, e.g. "&pag=2&Focus=3&x=1" with focus
                    // 7 becomes "&pag=2&Focus=7&x=1"; otherwise the parameter is appended.
                    if (iFocus > 0)
                    {
                        int iNextPartInQS = sQS.IndexOf("&", iFocus + 1);
                        sQS = sQS.Substring(0, iFocus) + "&Focus=" + m_idRenderFocus + ((iNextPartInQS > 0) ? sQS.Substring(iNextPartInQS) : "");
                    }
                    else
                    {
                        sQS = sQS + "&Focus=" + m_idRenderFocus;
                    }
                }
                // Wraps the target in script that stores it and the localized save button text in
                // hidden fields and submits the form named frm.
                sQS = "javascript:SetValue('" + MagicFormDefs.pfxHidden + "URL', '" + sQS + "');SetValue('" + MagicFormDefs.pfxHidden + "Button', '" + CResourceManager.RM.GetString("BtnSave") + "');document.frm.submit();";
            }
            return sQS;
        }

        /// <summary>
        /// Recupero de QueryString que solo calcula una vez la QueryString
        /// </summary>
        /// <param name="htQS"></param>
        /// <param name="sKeysToExclude"></param>
        /// <returns></returns>
        private string GetModifiedQueryString(Hashtable htQS, string sKeysToExclude)
        {
            // Builds the query string from htQS minus the listed keys.
            string sQS = A.BuildQueryString(htQS, sKeysToExclude);

            //Si el query string es demasiado largo, hacemos una persistencia de la url de retorno
            //mientras se ejecuta la acción y mantenemos la url de retorno en vista.
            if (sQS.Length > (Prirenor.Settings.CSettingsFactory.Settings["CharsToSaveReturnURLInDB"] != null ? Convert.ToInt32(Prirenor.Settings.CSettingsFactory.Settings["CharsToSaveReturnURLInDB"]) : 1500))
            {
                // Past the "CharsToSaveReturnURLInDB" length, 1500 when unset, the string is
                // stored and replaced by a short reference, e.g. a 1600-character string becomes
                // "?BAParameterList=" plus the returned value.
                CReturnURLDA oReturnUrlDa = new CReturnURLDA();

                sQS = oReturnUrlDa.SaveReturnURL(sQS).ToString();
                // Callers still append "&pag=..." and other parameters to this short form.
                sQS = "?BAParameterList=" + sQS;

            }
            return sQS;
        }

        #endregion

        #region Services

        public void ExportToExcel(DataView dvData)
        {
            // Passes the grid itself so the writer can use its columns and settings along with the
            // sorted view.
            _excelExportWriter.exportToExcel(this, dvData);

        }

        #endregion


    }

}
