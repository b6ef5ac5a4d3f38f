/*
 * Renders an HTML grid of cases for a web page and returns the number of rows. DrawGrid either
 * uses a DataSet it is given or runs a query through QueryFacade built from request parameters
 * plus a page size. It then removes rows whose process is outside h_idWFClassAuth and collects the
 * remaining case ids for a navigation bar. It may add graphic-query and admin link columns, builds
 * grid columns from DataColumn extended properties in output order, configures the lazily built
 * CGrid and writes markup through H.W. CCaseListFactory picks the subclass by EQueryClass.
 * CEntityCaseList swaps in stricter column rules and adds no graphic-query links.
 */
using PrireNor.Defs;
using PrireNor.WFES.Query;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Text;
using System.Threading;
using System.Web;

using PrireNor.BL.User;
using PrireNor.Render.Util;
using PrireNor.Util;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Interfaces.QueryEngine.Result;
using Prirenor.Injection;
using Prirenor.Metadata;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.CaseList{
    /// <summary>
    /// Devuelve el html de un grid de casos
    /// </summary>
    public class CCaseList: ICaseList{

        protected Util.CHTML H;
        /// <summary>
        /// ASP utility class
        /// </summary>
        protected Util.CASP A;

        /// <summary>
        /// Proxy of web
        /// </summary>
        protected ISite m_pageContext;
        /// <summary>
        /// Query class fixed at construction and passed to every ExecuteQuery call made by
        /// DrawGrid.
        /// </summary>
        protected EQueryClass _queryType;
        protected CUser m_oUser;
        /// <summary>
        /// Set by DrawGrid(bool, bool, bool) or the checkBoxWorkItem property and read only in the
        /// base AddGridColumns, so they must be set before the grid is drawn.
        /// </summary>
        protected bool m_bCheckBoxWorkItem;
        protected bool m_bCheckBoxItem;

        /// <summary>
        /// Created together with the grid in the GDI getter; its two methods are the grid's field
        /// render hooks.
        /// </summary>
        private Util.CCaseRenderHelper caseRenderHelper;

        /// <summary>
        /// Resolved through the service locator on every access; no instance is kept in this class.
        /// </summary>
        protected IQueryFacade QueryFacade
        {
            get
            {
                return ServiceLocator.GlobalLazyComponentForLegacyCode<IQueryFacade>.Service;
            }
        }

        /// <summary>
        /// Built anew on each access from the page's current UI culture and currency culture.
        /// </summary>
        protected CultureInformation Culture
        {
            get
            {
                return new CultureInformation(false, this.m_pageContext.CurrentUICulture, m_pageContext.CurrencyCulture);
            }
        }

        protected ICredential Credential
        {
            get
            {
                return m_oUser.Credential;
            }
        }
        #region Propiedades

        /// <summary>
        /// Backing field for GDI; stays null until GDI is first read.
        /// </summary>
        protected CGrid m_GDI;
        /// <summary>
        /// Builds the grid and attaches both render hooks on the first read only, so the hooks are
        /// never attached twice; later reads return the same grid and its columns.
        /// </summary>
        public CGrid GDI{
            get{
                if (m_GDI == null)
                {
                    caseRenderHelper = new Util.CCaseRenderHelper(m_pageContext);

                    m_GDI = new CGrid(m_pageContext);
                    m_GDI.EFieldRenderHook +=new CGrid.FieldRenderHook(caseRenderHelper.FieldRenderCase);
                    m_GDI.EFieldRenderHookbyTask += new CGrid.FieldRenderHookbyTask(caseRenderHelper.FieldRenderCasebyTask);
                }
                return m_GDI;
        }
        }
        public bool checkBoxWorkItem{
            get{return m_bCheckBoxWorkItem;}
            set{m_bCheckBoxWorkItem = value;}
        }
        #endregion Propiedades

        /// <summary>
        /// Construye un tipo de listado de casos
        /// </summary>
        /// <param name="PageContext">Page context</param>
        /// <param name="caseListType">Case list type</param>
        public CCaseList(ISite PageContext, EQueryClass caseListType){
            // The user object is cast to CUser, so a page whose user object is of another type
            // throws InvalidCastException here.
            m_pageContext = PageContext;
			m_oUser = (CUser)m_pageContext.GetUserObject();
            _queryType = caseListType;                        
                        
            H = new Util.CHTML(PageContext);
            A = new Util.CASP(PageContext);
        }
        /// <summary>
        /// Stores both checkbox flags and passes nulls, so the main overload runs the query from
        /// the request itself.
        /// </summary>
        public int DrawGrid(bool bCheckBoxItem, bool bCheckBoxWorkItem, bool bGetEventsAsTasks){
            m_bCheckBoxItem = bCheckBoxItem;
            m_bCheckBoxWorkItem = bCheckBoxWorkItem;
            return DrawGrid(null, null);
        }

        /// <summary>
        /// Either dsCase is supplied with baseQuery, or both are null and the query runs here.
        /// Known query exceptions are written as one-cell message tables. The location,
        /// navigation-bar script and hidden inputs are written even after such an error.
        /// </summary>
        public virtual int DrawGrid(DataSet dsCase, IQueryOutputResults baseQuery )
        {
            Int32 iCases = 0;
            IQueryOutputResults WIQuery = baseQuery;
            // Computed before the try so the graphic analysis link, navigation script and
            // h_lastFullKey input can use it after a handled error.
            string sCacheKey = GetCacheQueryStringKey();
            var analysisUtil = new Old.Util.OldAnalysisUtil();

            try
            {
                // Defaults to 10 rows; a non-numeric NumRowsForSystemQueryGrids setting makes
                // Convert.ToInt32 throw FormatException.
                int pageSize = 10;//PAGE SIZE
                if (Prirenor.Settings.CSettingsFactory.Settings["NumRowsForSystemQueryGrids"] != null)
                {
                    pageSize = Convert.ToInt32(Prirenor.Settings.CSettingsFactory.Settings["NumRowsForSystemQueryGrids"]);
                }

                // The query runs only when no DataSet was passed or it has no tables; then WIQuery
                // comes from the query result and not from baseQuery.
                if (dsCase == null || dsCase.Tables.Count == 0)
                {
                    // GetKeyValueList returns a copy, so adding h_PageSize does not touch the
                    // request's own collections.
                    var parameters = GetKeyValueList();
                    parameters.Add("h_PageSize", pageSize.ToString());
                    PrireNor.Cache.CCacheManager.OperationCache.Add("QINF", "isOldQueryForm", true);
                    var result =  QueryFacade.ExecuteQuery(_queryType, new PrireNor.WFES.Query.Facade.BasicQueryDefinition(parameters), Credential, Culture);
                    dsCase = result.Data;
                    WIQuery = result.WIQuery;
                }

                // Must run before the navigation list is built so that rows it deletes are left
                // out of the id list.
                PostProcessGridData(dsCase);

				// The id list is built only for more than one row. For example, surviving ids 5, 8
				// and 13 give "5,8,13", later emitted as a JavaScript array.
				if (dsCase != null && dsCase.Tables["CASETABLE"].Rows.Count > 1 && dsCase.Tables["CASETABLE"].Columns.Contains("idCase"))
				{
					m_sNavigationBarCases = new StringBuilder();

					foreach (DataRow oRow in dsCase.Tables["CASETABLE"].Rows)
					{
						// Rows marked Deleted by PostProcessGridData are skipped; reading a value
						// from them would throw DeletedRowInaccessibleException.
						if (oRow.RowState != DataRowState.Deleted)
						{
							if (m_sNavigationBarCases.Length > 0)
							{
								m_sNavigationBarCases.Append(",");
							}

							m_sNavigationBarCases.Append(oRow["idCase"].ToString());
						}
					}
				}


                // This count is read before link columns are added, and it is the value DrawGrid
                // returns.
                iCases = dsCase.Tables[0].Rows.Count;
                
                // The graphic query column appears when the analysis flag is 1 or the query asks
                // for it, and only for users with access to the GraphicQuery page.
                if (A.ReadQFInt("analysis", 0) == 1 || WIQuery.ShowGraphicQueryColumn ) {
                    // Add column for graphic query
                    if (m_pageContext.oBLAuthorization.HasAccessToPage(m_oUser.Credential, Prirenor.MD.BusinessEntities.Security.AuthorizationPages.GraphicQuery)) {
                        this.AddGraphicQueryLinks(dsCase);
                    }
                }

                // The admin link needs all four conditions: analysis is 1, history is 0, the
                // database is not the analysis database, and the user can reach the Admin page.
                if (A.ReadQFInt("analysis", 0) == 1 && A.ReadQFInt("history", 0) == 0 && !analysisUtil.IsAnalysisDatabase() &&
                    m_pageContext.oBLAuthorization.HasAccessToPage(m_oUser.Credential, Prirenor.MD.BusinessEntities.Security.AuthorizationPages.Admin)) {
                    // Add link to reassign case
                    this.AddAdminCaseLinks(dsCase);
                }

                // Runs after the link columns are added, so GraphicQuery (order 200) and AdminCase
                // (order 210) are picked up as ordinary ordered columns.
                this.AddGridColumns(dsCase, WIQuery);
                // A missing h_idQueryForm reads as 0, which turns off the export link and graphic
                // analysis below.
                int idQueryForm = A.ReadQFInt("h_idQueryForm", 0);

                //If the setting is present, I need to identify the column to group
                if (Prirenor.Settings.CSettingsFactory.GetBoolean("GroupByCaseNumber", false))
                {
                    // GroupColumn is a position in m_GridColumns, so any checkbox or TaskState
                    // column added first shifts the index; the name match ignores case.
                    for (int i = 0; i < this.GDI.m_GridColumns.Count;i++ )
                    {
                        if (((CGridColumn)GDI.m_GridColumns[i]).ColumnName.ToUpper() == "RADNUMBER")
                        {
                            GDI.GroupColumn = i;
                            break; //Found
                        }
                    }
                }
                                
                GDI.oUserParam = WIQuery;
                GDI.iSize = pageSize;
                GDI.iWidth = 100;
                GDI.iCellSpacing = 0;
                GDI.iCellPadding =0;
                GDI.HeaderClassName = "ListHeaderLinks";
                GDI.sHeaderVAlign = "middle";
                GDI.CellClassName += " BAMainFontColor";
                // The export link needs a specific query form and that form's bCanExportData
                // permission.
                if (idQueryForm > 0 && m_pageContext.oBLAuthorization.GetQueryFormPermissions(m_oUser.Credential, idQueryForm ).bCanExportData )
                {
                    GDI.bShowExportToExcelLink = true;
                }

                //If the setting is present enable the Display hour in DateTime fields
                if (Prirenor.Settings.CSettingsFactory.Settings["ShowTimeInCaseQueries"] == "1")
                {
                    GDI.bDisplayHourInDateTime = true;
                }

                // The warning is written before the grid. The "view all" link is offered only when
                // the query allows a search for all results.
                if (WIQuery.TooMuchResults && !WIQuery.AllowAllResults)
                {
                    H.W("<SPAN style=\"text-align:right;height:16px;width:90%\">" + CResources.GetResourceString("CMagicQueryRow", "The query returns more than the allowed rows"));
                    if (WIQuery.AllowAllResultsSearch)
                    {
                        // With a query string present, "&I_AllResults=1" is appended to the
                        // current URL. For a form post, a query string is built from the form with
                        // I_AllResults=1 instead.
                        if (m_pageContext.Request.QueryString.Count > 0)
                        {

                            H.W(", " + CResources.GetResourceString("CMagicQueryRowCases", "click to view all cases") + " <a href=\"" + m_pageContext.URL + "&I_AllResults=1\">" + CResources.GetResourceString("CMagicQueryLinkHere", "here") + "</a>");
                        }
                        else
                        {
                            Hashtable htqs = new Hashtable();
                            htqs.Add("I_AllResults", "1");
                            string sqs = GetModifiedQueryString(htqs, "");
                            H.W(", " + CResources.GetResourceString("CMagicQueryRowCases", "click to view all cases") + " <a href=\"" + m_pageContext.URL + sqs + "\">" + CResources.GetResourceString("CMagicQueryLinkHere", "here") + "</a>");
                        }
                    }
                    H.W("</SPAN>");
                }

                // Draws using the whole DataSet together with its case table; rows marked Deleted
                // remain in that table.
                GDI.Draw(dsCase, dsCase.Tables[QueryConsts.CaseTable]);

                //Graphic analysis
                //If we are looking for an specific queryform we can analize the data
                if (idQueryForm > 0 && dsCase.Tables[QueryConsts.CaseTable].Rows.Count > 0 && System.Configuration.ConfigurationManager.AppSettings["GraphicAnalysis"] != "0")
                {
                    // Besides idQueryForm > 0, the raw h_idQueryForm must be non-empty and the
                    // form must grant bCanAnalizeData. The wizard link carries sCacheKey so it can
                    // rebuild the same query.
                    if (A.ReadQFString("h_idQueryForm", string.Empty).Length > 0 && m_pageContext.oBLAuthorization.GetQueryFormPermissions(m_oUser.Credential, idQueryForm).bCanAnalizeData)
                    {
                        H.W("<table class=\"BAListaItemsOptions\" cellspacing=\"0px\" cellpadding=\"0\">");
                        H.W("<tr><td width=\"10px\">&nbsp;</td><td><img src=\"../../img/graphicanalysis/graphicanalysis.gif\" border=\"0\" align=\"top\">&nbsp;");
                        H.W("<a href=\"../GraphicAnalysis/GraphicalAnalysisWizard.aspx?" + HttpUtility.HtmlAttributeEncode(sCacheKey) + "\" >" + CResourceManager.RM.GetString("GA_GraphicAnalysis") + "</a>");
                        H.W("");
                        H.W("");
                        H.W("</table>");
                    }
                }
            }
            catch (CQueryUserWithoutOrganizationException)
            {
                H.W("<table border=\"0\" cellspacing=\"2\" cellpadding=\"2\" width=\"90%\">");
                H.W("<tr><td>" + CResourceManager.RM.GetString("UserWithoutOrganization") + "</td></tr>");
                H.W("</table>");
            }
            catch (CWIQueryTooComplexException)
            {
                H.W("<table border=\"0\" cellspacing=\"2\" cellpadding=\"2\" width=\"90%\">");
                H.W("<tr><td>" + CResourceManager.RM.GetString("SearchTooComplex") + "</td></tr>");
                H.W("</table>");
            }
            catch (CNoApplicationException)
            {
                H.W("<table border=\"0\" cellspacing=\"2\" cellpadding=\"2\" width=\"90%\">");
                H.W("<tr><td>" + CResourceManager.RM.GetString("ApplicationNotDefined") + "</td></tr>");
                H.W("</table>");
            }
            catch (CWIQueryException oex)
            {
                H.W("<table border=\"0\" cellspacing=\"2\" cellpadding=\"2\" width=\"90%\">");
                H.W("<tr><td>" + oex.Message + "</td></tr>");
                H.W("</table>");
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WIQuery = null;
            }

            //Add parameters
            if (A.ReadQFString("h_Location", string.Empty) != string.Empty)
            {
                H.RenderLocation(A.ReadQFString("h_Location", string.Empty), true);
            }
            // The navigation script is written only when an id list exists: the HTML-encoded
            // location name, the ids as an array literal and the cache key encoded for a
            // JavaScript string.
            if (m_sNavigationBarCases != null)
            {
                H.W("<script language =\'javascript\'>");
                H.W(string.Format("SetNavigationBarData('{0}',[{1}],'{2}');", CFormatUtil.getHTMLEncondedName(A.ReadQFString("h_Location", string.Empty)), m_sNavigationBarCases, HttpUtility.JavaScriptStringEncode(sCacheKey)));
                H.W("</script>");
            }
            // With a query string the raw request query string is kept; for a form post the cache
            // key stands in, since the form values are not in the URL.
            var lastFullKey = m_pageContext.Request.QueryString.Count > 0
                ? m_pageContext.Request.QueryString.ToString()
                : sCacheKey;

            H.W(string.Format("<input type='hidden' id='h_lastFullKey' value='{0}' />", HttpUtility.HtmlAttributeEncode(lastFullKey)));
            // Holds the same comma-separated ids as the navigation script, or an empty value when
            // no list was built.
            H.W(string.Format("<input type='hidden' id='h_lstCases' value='{0}' />", HttpUtility.HtmlAttributeEncode(m_sNavigationBarCases != null ? m_sNavigationBarCases.ToString() : null)));
            H.W("<script language =\'javascript\'>");
            // Written on every call, whether or not SetNavigationBarData was emitted above.
            H.W("HideNavigationBarData();");
            H.W("</script>");

            return iCases;
        }

        /// <summary>
        /// Add Columns to the GDI
        /// </summary>
        protected virtual void AddGridColumns(DataSet dsData, IQueryOutputResults baseQuery)
        {
            // Adds the optional leading columns first, then one column per data column that has a
            // usable output order, in ascending order.
            IQueryOutputResults _baseQuery = baseQuery;
            // The item checkbox column is added ahead of every data column.
            if (m_bCheckBoxItem)
            {
                //Checkbox
                GDI.AddColumn(new CGridColumn(-20, "ItemCheckBox", "", null));
            }
            // Queries limited to closed or aborted cases get a TaskState column before the data
            // columns.
            if (_baseQuery.OnlyClosedOrAbortedCases)
            {
                // Closed or aborted case - show the state of the (last) task
                var extraColumn = new CGridColumn(1, "TaskState", "", null);
                GDI.AddColumn(extraColumn);
            }

            // Keyed by output order, so columns are added in ascending order. On a duplicate order
            // the first column found wins, and case-table columns are visited before task-table
            // ones. For example, case and task columns both at order 3 show only the case column.
            SortedList sl = new SortedList();
            foreach (string tableName in dsData.Tables.Contains(QueryConsts.TaskTable) ?  new string[] { QueryConsts.CaseTable, QueryConsts.TaskTable } : new string[] { QueryConsts.CaseTable })
            {
                foreach (DataColumn dcColumn in dsData.Tables[tableName].Columns)
                {
                    // GUIDTASK is excluded case-insensitively, and columns without an output order
                    // property are never shown.
                    if (!dcColumn.ColumnName.ToUpper().Equals("GUIDTASK") && dcColumn.ExtendedProperties.ContainsKey(QueryConsts.OutputOrderProperty))
                    {
                        int defaultorder = 99999;
                        // Convert.ToInt16 throws OverflowException for an order outside the short
                        // range; the link columns' byte orders 200 and 210 fit.
                        int order = Convert.ToInt16(dcColumn.ExtendedProperties[QueryConsts.OutputOrderProperty]);
                        // Orders of zero or below are hidden.
                        if (order > 0 && order != (short)defaultorder && !sl.ContainsKey(order))
                        {
                            sl.Add(order, dcColumn);
                        }
                    }
                }
            }

            IDictionaryEnumerator oEnums = sl.GetEnumerator();
            while (oEnums.MoveNext())
            {
                int l_iSortColumnOrder = Convert.ToInt32(oEnums.Key);
                DataColumn oDataColumn = (DataColumn)oEnums.Value;
                string sColumnHeader = string.Empty;


                // Header precedence: a localized column name overrides the column header property,
                // and GetColumnCaption is used only when both are missing or empty.
                if (oDataColumn.ExtendedProperties.ContainsKey(QueryConsts.ColumnHeaderProperty))
                {
                    sColumnHeader = oDataColumn.ExtendedProperties[QueryConsts.ColumnHeaderProperty].ToString();
                }
                if (oDataColumn.ExtendedProperties.ContainsKey(QueryConsts.LocalizedColumnNameProperty))
                {
                    sColumnHeader = oDataColumn.ExtendedProperties[QueryConsts.LocalizedColumnNameProperty].ToString();
                }
                if (sColumnHeader == string.Empty)
                {
                    sColumnHeader = GetColumnCaption(oDataColumn.ColumnName);
                }
                CGridColumn oColumn = new CGridColumn(l_iSortColumnOrder, oDataColumn.ColumnName, sColumnHeader, oDataColumn);
                // Only the column whose name matches the query's task column, ignoring case, can
                // show work-item checkboxes.
                if (string.Compare(oDataColumn.ColumnName, _baseQuery.TaskColumnName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (m_bCheckBoxWorkItem)
                    {
                        oColumn.ShowCheckBox = true;
                    }
                }
                // Columns marked IgnoreLinkHeader, such as the two link columns, cannot be used
                // for sorting.
                if (oDataColumn.ExtendedProperties.ContainsKey(QueryConsts.IgnoreLinkHeader) && oDataColumn.ExtendedProperties[QueryConsts.IgnoreLinkHeader] != null && Convert.ToBoolean(oDataColumn.ExtendedProperties[QueryConsts.IgnoreLinkHeader]))
                {
                    oColumn.AllowOrdering = false;
                }

                if (oDataColumn.ExtendedProperties.ContainsKey(QueryConsts.AttributeDataTypeProperty) && oDataColumn.ExtendedProperties[QueryConsts.AttributeDataTypeProperty] != null)
                {
                    // The stored property value must already be an EDataType; any other type makes
                    // this cast throw InvalidCastException.
                    oColumn.DataType = (Prirenor.DA.Defs.EDataType)oDataColumn.ExtendedProperties[QueryConsts.AttributeDataTypeProperty];
                }

                GDI.AddColumn(oColumn);
            }
        }

        /// <summary>
        /// Returns early if the column exists, so a second call on the same DataSet adds nothing.
        /// Each live row gets an anchor that opens graphicquery.aspx for that row's idCase.
        /// </summary>
        protected virtual void AddGraphicQueryLinks(DataSet dsCases) {
            if (dsCases.Tables["CASETABLE"].Columns.Contains("GraphicQuery")) {
                return;
            }
            var oGraphicQueryDC = new DataColumn("GraphicQuery", typeof(string));
            // Output order 200 places this column among the ordered data columns when
            // AddGridColumns runs.
            oGraphicQueryDC.ExtendedProperties.Add(QueryConsts.OutputOrderProperty, (byte)200);
            oGraphicQueryDC.ExtendedProperties.Add(QueryConsts.AttributePathProperty, "idCase AS idCase");
            oGraphicQueryDC.ExtendedProperties.Add(QueryConsts.IgnoreLinkHeader, true);
            dsCases.Tables["CASETABLE"].Columns.Add(oGraphicQueryDC);

            foreach (DataRow oRow in dsCases.Tables["CASETABLE"].Rows) {
                if (oRow.RowState != DataRowState.Deleted) {
                    oRow["GraphicQuery"] = String.Format("<a href=\"javascript:void(0)\" onClick=\"window.open('../Cockpit/graphicquery.aspx?analysisType=2&CaseId={0}' , '', 'fullscreen=yes,scrollbars=no,menubar=no,toolbar=no,location=no');\"><img src=\"../../img/tools/graphicquery.gif\" /></a>", oRow["idCase"]);
                } 
            }
        }

        /// <summary>
        /// Same pattern as the graphic query links, at output order 210. Each live row links to
        /// ListItemsAdmin.aspx filtered by its radNumber, with all process states and all users.
        /// </summary>
        protected virtual void AddAdminCaseLinks(DataSet dsCases) {
            if (dsCases.Tables["CASETABLE"].Columns.Contains("AdminCase")) {
                return;
            }
            var oAdminCaseDC = new DataColumn("AdminCase", typeof(string));
            oAdminCaseDC.ExtendedProperties.Add(QueryConsts.OutputOrderProperty, (byte)210);
            oAdminCaseDC.ExtendedProperties.Add(QueryConsts.AttributePathProperty, "idCase AS idCase");
            oAdminCaseDC.ExtendedProperties.Add(QueryConsts.IgnoreLinkHeader, true);
            dsCases.Tables["CASETABLE"].Columns.Add(oAdminCaseDC);

            foreach (DataRow oRow in dsCases.Tables["CASETABLE"].Rows) {
                // Deleted rows are skipped because reading their radNumber would throw
                // DeletedRowInaccessibleException.
                if (oRow.RowState == DataRowState.Deleted) {
                    continue;
                }
                string l_sAdminLink = @"../Admin/ListItemsAdmin.aspx?";
                l_sAdminLink += "I_radNumber=" + oRow["radNumber"].ToString() + "&I_ProcessState=ALL&I_Users=ALL";

                oRow["AdminCase"] = String.Format("<a href=\"javascript:void(0)\" onClick=\"window.location.href='{0}';\"><img src=\"../../img/lista/Reasign.gif\" /></a>", l_sAdminLink);
            }
        }

        /// <summary>
        /// Execute all necesary post processing for the result of the query, using extended WF mechanism
        /// </summary>
        /// <param name="dsData">Result of the query</param>
        protected virtual void PostProcessGridData(DataSet dsData)
        {
            // Filtering happens only when h_idWFClassAuth has a value. Each live row's
            // ancestorPath is cut at the first '.' and the row is deleted when that prefix is not
            // a substring of the list. For example, "42.17" gives "42", which is kept for a list
            // of "12,42".
            if (dsData != null && dsData.Tables["CASETABLE"].Rows.Count > 0)
            {
                string l_sCheckInSuperProcesList = GetKeyValueList()["h_idWFClassAuth"];
                if (!String.IsNullOrEmpty(l_sCheckInSuperProcesList))
                {
                    foreach (DataRow oRow in dsData.Tables["CASETABLE"].Rows)
                    {
                        if (oRow.RowState != DataRowState.Deleted)
                        {
                            // Null or DBNull ancestor paths are left alone, so those rows always
                            // stay.
                            object oValue = oRow["ancestorPath"];
                            if (oValue != null && oValue != DBNull.Value)
                            {
                                string idCaseProcess = oValue.ToString();
                                if (idCaseProcess.Contains("."))
                                {
                                    idCaseProcess = idCaseProcess.Substring(0, idCaseProcess.IndexOf("."));
                                }
                                if (!(l_sCheckInSuperProcesList.Contains(idCaseProcess)))
                                {
                                    //REMOVE IT
                                    oRow.Delete();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the current request's query string or form values.
        /// </summary>
        public string GetCacheQueryStringKey()
        {
            return GetCacheQueryStringKey(null);
        }

        /// <summary>
        /// Joins non-empty values as key=value&amp;, skipping "pag" in any case. It trims one
        /// leading and one trailing comma from each value. For example, a=",1,2," and pag=3 for
        /// user 7 give "a=1,2&amp;h_culture=es-ES&amp;h_idUser=7". No usable values give "".
        /// </summary>
        public string GetCacheQueryStringKey(NameValueCollection keyValuesList)
        {
            //If it comes from Getkeyvalue
            if (keyValuesList == null)
            {
                // The query string wins whenever it has any key; form values are used only when it
                // is empty.
                keyValuesList = (m_pageContext.Request.QueryString.Count > 0) ? m_pageContext.Request.QueryString : m_pageContext.Request.Form;
            }
            string sqs = "";

            foreach (string sKey in keyValuesList.Keys)
            {
                if (!sKey.ToLower().Equals("pag"))
                {					
                    if (keyValuesList[sKey].Length > 0)
                    {
                        string value = keyValuesList[sKey];
                        // remove ',' at the beggining and at the end
                        if (value.StartsWith(","))
                        {
                            value = value.Substring(1);
                        }
                        if (value.EndsWith(","))
                        {
                            value = value.Remove(value.Length - 1, 1);
                        }
                        if (value.Length != 0)
                        {
                            sqs += sKey + "=" + value + "&";
                        }
                    }
                }
            }
            // h_culture and h_idUser are added only when at least one parameter survived, so an
            // empty key stays empty.
            if (sqs.Length > 0)
            {
                sqs += String.Format("h_culture={0}&", Thread.CurrentThread.CurrentUICulture.Name);
            }
            // When h_idUser is absent it is appended last without a trailing '&'. When it is
            // already present, the trailing '&' left by the loop is removed instead.
            if (sqs.Length > 0 && sqs.IndexOf("h_idUser=") == -1)
                sqs += "h_idUser=" + m_oUser.idUser;
            else if (sqs.Length > 0 && sqs.EndsWith("&"))
                sqs = sqs.Remove(sqs.Length - 1, 1);			

            //If it is too large, I save the query
            if (sqs.Length > (Prirenor.Settings.CSettingsFactory.Settings["CharsToSaveReturnURLInDB"] != null ? Convert.ToInt32(Prirenor.Settings.CSettingsFactory.Settings["CharsToSaveReturnURLInDB"]) : 1500))
            {
                Util.DA.CReturnURLDA oReturnDA = new Util.DA.CReturnURLDA();
                int iIDReturnURL = oReturnDA.SaveReturnURL(sqs);
                sqs = "BAParameterList=" + iIDReturnURL.ToString();
            }
            return sqs;
        }

		/// <summary>
		/// Builds a query string from htQS and uses the same length threshold as
		/// GetCacheQueryStringKey. The stored form starts with "?" because the result is appended
		/// straight after the page URL.
		/// </summary>
		private string GetModifiedQueryString(Hashtable htQS, string sKeysToExclude)
		{
			string sqs = A.BuildQueryString(htQS, sKeysToExclude);
			//If it is too large, I save the query
			if (sqs.Length > (Prirenor.Settings.CSettingsFactory.Settings["CharsToSaveReturnURLInDB"] != null ? Convert.ToInt32(Prirenor.Settings.CSettingsFactory.Settings["CharsToSaveReturnURLInDB"]) : 1500))
			{
				Util.DA.CReturnURLDA oReturnDA = new Util.DA.CReturnURLDA();
				int iIDReturnURL = oReturnDA.SaveReturnURL(sqs);
				sqs = "?BAParameterList=" + iIDReturnURL.ToString();
			}
			return sqs;
		}

        /// <summary>
        /// Lookup order: the setting "ColHeader_" plus the name as given, then the resource
        /// "ColHeader_" plus the upper-cased name, then the bare name. For example, "radNumber"
        /// tries ColHeader_radNumber, then ColHeader_RADNUMBER, then returns "radNumber".
        /// </summary>
        public static string GetColumnCaption(string sColumnName){
            string sReturn = Prirenor.Settings.CSettingsFactory.Settings["ColHeader_" + sColumnName];
            if (sReturn == null)
			    sReturn = CResourceManager.RM.GetString("ColHeader_" + sColumnName.ToUpper());
            if (sReturn == null)
                sReturn = sColumnName;
            return sReturn;
        }

        /// <summary>
        /// Gets request parameters values
        /// </summary>
        /// <returns>Name Value Colection just with request parameters</returns>
        protected NameValueCollection GetKeyValueList() 
        {
            NameValueCollection idList = null;

            if (idList == null)
            {
                // Query string parameters go through CReturnURL.ResolveParameterList; form values
                // are used as they are.
                if (m_pageContext.Request.QueryString.Count > 0)
                {
                    string l_sQS = "";
                    Util.CReturnURL oReturnURL = new Util.CReturnURL();
                    idList = oReturnURL.ResolveParameterList(m_pageContext.Request.QueryString, ref l_sQS);
                }
                else
                    idList = m_pageContext.Request.Form;
            }

            // A new collection is returned because DrawGrid adds entries, and ASP.NET request
            // collections are read-only.
            return new NameValueCollection(idList);
        }

        /// <summary>
        /// Null until DrawGrid finds more than one case row; being non-null is what triggers the
        /// navigation script. It is not cleared between DrawGrid calls on the same instance.
        /// </summary>
        protected StringBuilder m_sNavigationBarCases;
    }

    /// <summary>
    /// Single shared instance, created on the first getCaseListFactory call and reused afterwards.
    /// </summary>
    public class CCaseListFactory
    {
        private static CCaseListFactory reference;

        private CCaseListFactory()
        {
        }

        public static CCaseListFactory getCaseListFactory()
        {
            if (reference == null)
            {
                reference = new CCaseListFactory();
            }
            return reference;
        }

        /// <param name="caseListType"></param>
        /// <param name="pageContext"></param>
        public ICaseList getCaseList(EQueryClass caseListType, ISite pageContext)
        {
            NameValueCollection idList;

            if (pageContext.Request.QueryString.Count > 0)
            {
                string l_sQS = "";
                Util.CReturnURL oReturnURL = new Util.CReturnURL();
                idList = oReturnURL.ResolveParameterList(pageContext.Request.QueryString, ref l_sQS);
            }
            else
                idList = pageContext.Request.Form;

            ICaseList l_oReturn = null;
            // Maps each query class to its list type; any other EQueryClass value returns null, so
            // callers must check the result.
            switch (caseListType)
            {
                case EQueryClass.CASES:
                    l_oReturn = new CCaseList(pageContext, caseListType);
                    break;
                case EQueryClass.ENTITIES:
                    l_oReturn = new CEntityCaseList(pageContext, caseListType);
                    break;
                case EQueryClass.WPCASES:
                    l_oReturn = new CWPFolderCaseList(pageContext, caseListType);
                    break;
            }
            return l_oReturn;
        }
    }

}

namespace PrireNor.Render.CaseList{
    /// <summary>
    /// Case list for entity queries: it adds no graphic query links and builds columns without
    /// checkbox, TaskState or task-column handling.
    /// </summary>
    public class CEntityCaseList:CCaseList{
        public CEntityCaseList(ISite PageContext, EQueryClass caseListType):base(PageContext, caseListType){}

        /// <summary>
        /// Left empty so entity grids never get a GraphicQuery column, even when analysis is
        /// requested.
        /// </summary>
        protected override void AddGraphicQueryLinks(DataSet dsCases) {
        }

        /// <summary>
        /// Add Columns to the GDI
        /// </summary>
        private void AddGridColumns(DataSet dsData){
            // Guid columns are shown only when they have an output order. Any other column without
            // one throws ApplicationException, and a repeated order makes SortedList.Add throw
            // ArgumentException.
            SortedList sl = new SortedList();
            foreach (string tableName in dsData.Tables.Contains(QueryConsts.TaskTable) ? new string[] { QueryConsts.CaseTable, QueryConsts.TaskTable } : new string[] { QueryConsts.CaseTable }) // only case or case with task
            {
                foreach (DataColumn dcColumn in dsData.Tables[tableName].Columns)
                {
                    if (dcColumn.DataType.ToString() != "System.Guid" || (dcColumn.DataType.ToString() == "System.Guid" && dcColumn.ExtendedProperties.ContainsKey(QueryConsts.OutputOrderProperty)))
                    {
                        if (!dcColumn.ExtendedProperties.ContainsKey(QueryConsts.OutputOrderProperty))
                        {
                            throw new ApplicationException("Column without output order: " + dcColumn.ColumnName);
                        }
                        // Here the default order that hides a column is 9999, and zero or negative
                        // orders are hidden as in the base class.
                        Int16 defaultorder = 9999;
                        var order = Convert.ToInt16(dcColumn.ExtendedProperties[QueryConsts.OutputOrderProperty]);
                        if (order > 0 && order != Convert.ToInt16(defaultorder))
                        {
                            sl.Add(order, dcColumn);
                        }
                    }
                }
            }

            IDictionaryEnumerator oEnums = sl.GetEnumerator();
            while (oEnums.MoveNext())
            {
                Int16 l_iSortColumnOrder = Convert.ToInt16(oEnums.Key);
                DataColumn oDataColumn = (DataColumn)oEnums.Value;
                string sColumnHeader = string.Empty;
                
                
                if (oDataColumn.ExtendedProperties.ContainsKey(QueryConsts.ColumnHeaderProperty))
                {
                    sColumnHeader = oDataColumn.ExtendedProperties[QueryConsts.ColumnHeaderProperty].ToString();
                }
                if (oDataColumn.ExtendedProperties.ContainsKey(QueryConsts.LocalizedColumnNameProperty))
                {
                    sColumnHeader = oDataColumn.ExtendedProperties[QueryConsts.LocalizedColumnNameProperty].ToString();
                }
                if(sColumnHeader == string.Empty)
                {
                    sColumnHeader = GetColumnCaption(oDataColumn.ColumnName);
                }
                CGridColumn oColumn = new CGridColumn(l_iSortColumnOrder, oDataColumn.ColumnName, sColumnHeader, oDataColumn);

                if (oDataColumn.ExtendedProperties.ContainsKey(QueryConsts.IgnoreLinkHeader) && oDataColumn.ExtendedProperties[QueryConsts.IgnoreLinkHeader] != null && Convert.ToBoolean(oDataColumn.ExtendedProperties[QueryConsts.IgnoreLinkHeader]))
                {
                    //Here I do not allow ordeing for this column;
                    oColumn.AllowOrdering = false;
                }

                GDI.AddColumn(oColumn);
            }
        }

        /// <summary>
        /// Ignores baseQuery and delegates to the private overload, so the base class's checkbox
        /// flags have no effect on entity grids.
        /// </summary>
        protected override void AddGridColumns(DataSet dsData, IQueryOutputResults baseQuery) {
            this.AddGridColumns(dsData);
        }
    }

    /// <summary>
    /// Uses CCaseList's behaviour unchanged; only the type returned by the factory differs.
    /// </summary>
    public class CWPFolderCaseList: CCaseList{
        public CWPFolderCaseList(ISite PageContext, EQueryClass caseListType):base(PageContext, caseListType){}
    }
}
