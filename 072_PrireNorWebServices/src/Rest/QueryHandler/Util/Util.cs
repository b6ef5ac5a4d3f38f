/*
 * Supports the REST query handler with helpers that map traffic-light colors to expiration state
 * names, format dates (optionally shifted into the client's time zone), build navigation trees of
 * query nodes, and export a query result to an XLSX workbook through Aspose.Cells. The export path
 * runs from CreateExcelFile to CreateWorkBook, which writes the header row, cuts oversized results
 * down to a notice row, and then writes detail rows styled by each column's data type. A
 * CURRENTTASK column is followed in the sheet by an inserted task-state column, so the header and
 * detail writers both carry an extraColumns offset that shifts later columns to the right. The
 * Credential property is the only per-instance state, and date formatting converts to the client
 * time zone only when it is set. The tree helpers turn QueryObject hierarchies into Node trees,
 * merge an old tree into a new one by display name, and sort or filter those trees.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using PrireNor.BL;
using PrireNor.Commons;
using PrireNor.Defs;
using PrireNor.PAL.XPath.FileManager;
using PrireNor.Render.Util;
using PrireNor.SOA;
using PrireNor.WFES.Query;
using PrireNor.Web.Services.Rest.QueryHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.QueryHandler.ValueObject;
using Aspose.Cells;
using Prirenor.DA.Defs;
using Prirenor.MD.Services.QueryForm.Entities;
using Prirenor.UtilCommon.JSON;
using Prirenor.Injection;
using Prirenor.Settings;
using Prirenor.UtilCommon.Licenses;
using PrireNor.Web.Interfaces.Forms.Model;
using CellVo = PrireNor.Web.Interfaces.Forms.Model.CellVo;
using Workbook = Aspose.Cells.Workbook;
using Aspose.Cells.Rendering;
using PrireNor.Defs.AppDomains.Interfaces;
using Range = Aspose.Cells.Range;

namespace PrireNor.Web.Services.Rest.QueryHandler.Util
{
    public class Util
    {
        /// <summary>
        /// Color names are accepted both capitalized and lowercase by GetStateName, but
        /// FormatColorState matches only the capitalized forms.
        /// </summary>
        private const string REDCOLOR = "Red";
        private const string GREENCOLOR = "Green";
        private const string BLACKCOLOR = "Black";
        private const string YELLOWCOLOR = "Yellow";
        private const string REDCOLORLOWER = "red";
        private const string GREENCOLORLOWER = "green";
        private const string BLACKCOLORLOWER = "black";
        private const string YELLOWCOLORLOWER = "yellow";
        private const string ALLCOLOR = "all";
        /// <summary>
        /// State names paired one-to-one with the colors: Black to ExtendedExpired, Red to Expired,
        /// Yellow to ExpiresToday, Green to ExpiresInTheFuture.
        /// </summary>
        private const string EXTENDED_EXPIRED_STATE = "ExtendedExpired";
        private const string EXPIRED_STATE = "Expired";
        private const string EXPIRES_TODAY_STATE = "ExpiresToday";
        private const string EXPIRES_FUTURE_STATE = "ExpiresInTheFuture";
        private const string ALL_STATE = "all";
        /// <summary>
        /// Task state codes produced by TaskState and turned into localized labels by
        /// FormatColorState; a closed task is coded "lock".
        /// </summary>
        private const string ABORTED_TASK_STATE = "aborted";
        private const string CANCELLED_TASK_STATE = "cancelled";
        private const string COMPENSATION_TASK_STATE = "compensation";
        private const string CLOSED_TASK_STATE = "lock";
        /// <summary>
        /// Header name, compared case-insensitively, that triggers the extra task-state column in
        /// the Excel export.
        /// </summary>
        private const string CURRENT_TASK_COLUMN = "CURRENTTASK";
        /// <summary>
        /// Values assigned to Style.Number, Aspose's built-in number format index, to pick how
        /// detail cells of each data type are displayed.
        /// </summary>
        private const int DATETIME_CELL_STYLE = 15;
        private const int MONEY_CELL_STYLE = 7;
        private const int DEFAULT_CELL_STYLE = 0;
        private const int REAL_CELL_STYLE = 2;

        /// <summary>
        /// Filled on the first read of ValidStateTaskValues and reused by every later read.
        /// </summary>
        private static List<string> _validStateTaskValues;
        /// <summary>
        /// Read only by GetGlobalizationDate; while null, dates are formatted without time zone
        /// conversion.
        /// </summary>
        private PrireNor.Authentication.CCredential _credential;

        /// <summary>
        /// Holds every color and state filter value the handler accepts; "all" appears once as a
        /// color and once as a state.
        /// </summary>
        public static List<string> ValidStateTaskValues
        {
            get
            {
                return _validStateTaskValues ?? (_validStateTaskValues = new List<string>
                {
                    REDCOLOR,
                    GREENCOLOR,
                    BLACKCOLOR,
                    YELLOWCOLOR,
                    ALLCOLOR,
                    EXTENDED_EXPIRED_STATE,
                    EXPIRED_STATE,
                    EXPIRES_TODAY_STATE,
                    EXPIRES_FUTURE_STATE,
                    ALL_STATE
                });
            }
        }

        public PrireNor.Authentication.CCredential Credential
        {
            get { return _credential; }
            set { _credential = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Util()
        {
            // Each instance calls the license manager for the document generator component on
            // construction, before any of its workbook methods can run.
            LicenseManager.Instance.LicenseDocumentGeneratorComponent();
        }

        /// <summary>
        /// Retorna un nombre de columna valido para el formato de consulta
        /// </summary>
        public string ColumnNameToColumnXPath(string xpath)
        {
            // The Contains check is case-sensitive but the IndexOf below ignores case. For
            // example, "I_Customer AS Cust" loses its "I_" prefix, is cut before " AS" and is
            // uppercased to "CUSTOMER"; any other input is returned unchanged.
            if (xpath.Contains(" AS ") && xpath.StartsWith("I_"))
            {
                xpath = xpath.Substring(2); // Remov prefix
                xpath = xpath.Substring(0, xpath.IndexOf(" AS", StringComparison.InvariantCultureIgnoreCase)); // Remov sufix
                xpath = xpath.ToUpper();
            }
            return xpath;
        }

        /// <summary>
        /// Gets the name of the color.
        /// </summary>
        /// <param name="color">The color.</param>
        public string GetStateName(string color)
        {
            // Unknown colors and null are returned unchanged, and only lowercase "all" maps to an
            // empty string, which means no state filter.
            if (color != null)
            {
                switch (color)
                {
                    case BLACKCOLOR:
                    case BLACKCOLORLOWER:
                        return EXTENDED_EXPIRED_STATE;
                    case REDCOLOR:
                    case REDCOLORLOWER:
                        return EXPIRED_STATE;
                    case YELLOWCOLOR:
                    case YELLOWCOLORLOWER:
                        return EXPIRES_TODAY_STATE;
                    case GREENCOLOR:
                    case GREENCOLORLOWER:
                        return EXPIRES_FUTURE_STATE;
                    case ALLCOLOR:
                        return string.Empty;
                }
            }
            return color;
        }

        /// <summary>
        /// Gets the color name state.
        /// </summary>
        /// <param name="state">The state.</param>
        public string GetColorNameState(string state)
        {
            // The reverse of GetStateName; unknown states and null are returned as they came in.
            if (state != null)
            {
                switch (state)
                {
                    case EXTENDED_EXPIRED_STATE:
                        return BLACKCOLOR;
                    case EXPIRED_STATE:
                        return REDCOLOR;
                    case EXPIRES_TODAY_STATE:
                        return YELLOWCOLOR;
                    case EXPIRES_FUTURE_STATE:
                        return GREENCOLOR;
                    case ALLCOLOR:
                        return ALLCOLOR;
                }
            }
            return state;
        }

        /// <summary>
        /// Format date based on server's globalization settings.
        /// </summary>
        /// <param name="date">DateTime to be formatted.</param>
        public string FormatDate(DateTime? date)
        {
            // Time is shown only when the time of day is non-zero, so a value at exactly midnight
            // prints as a date alone.
            return FormatDate(date, date.HasValue && (date.Value.TimeOfDay.TotalSeconds > 0));
        }

        /// <summary>
        /// Format date without converting the time to the client's time zone.
        /// </summary>
        /// <param name="date">DateTime to be formatted.</param>
        public string FormatDateNoGlobalizationDate(DateTime? date)
        {
            // Uses the same midnight rule as FormatDate but never shifts the value to the client
            // time zone.
            return FormatDateNoGlobalizationDate(date, date.HasValue && (date.Value.TimeOfDay.TotalSeconds > 0));
        }

        /// <summary>
        /// Format date based on server's globalization settings.
        /// </summary>
        /// <param name="date">DateTime to be formatted.</param>
        /// <param name="showTime">if set to <c>true</c> [show time].</param>
        public string FormatDate(DateTime? date, bool showTime)
        {
            if (showTime)
            {
                return this.FormatDateTime(date);
            }

            return this.FormatOnlyDate(date);
        }

        /// <summary>
        /// Format date without converting the time to the client's time zone.
        /// </summary>
        /// <param name="date">DateTime to be formatted.</param>
        /// <param name="showTime">if set to <c>true</c> [show time].</param>
        public string FormatDateNoGlobalizationDate(DateTime? date, bool showTime)
        {
            if (showTime)
            {
                return this.FormatDateTimeNoGlobalizationDate(date);
            }
            return this.FormatOnlyDate(date);
        }

        /// <summary>
        /// Format only date based on server's globalization settings.
        /// </summary>
        /// <param name="date">DateTime to be formatted.</param>
        public string FormatOnlyDate(DateTime? date)
        {
            // A missing value prints as an empty string rather than throwing.
            if (!date.HasValue)
            {
                return string.Empty;
            }

            var dateValue = date.Value;

            // Midnight values are treated as pure dates and left unshifted. Any other value is
            // converted to client time before its time is dropped, so the printed day can differ
            // from the server day.
            dateValue = (dateValue.Hour == 0 && dateValue.Minute == 0 && dateValue.Second == 0 && dateValue.Millisecond == 0) ? dateValue : this.GetGlobalizationDate(dateValue);
            // The pattern comes from the invariant culture (month/day/year), while ToString
            // applies it with the current thread culture, which supplies the date separator.
            string format = CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern;
            return dateValue.ToString(format);
        }

        /// <summary>
        /// Format date based on server's globalization settings.
        /// </summary>
        /// <param name="date">DateTime to be formatted.</param>
        public string FormatDateTime(DateTime? date)
        {
            if (!date.HasValue)
            {
                return string.Empty;
            }

            var dateValue = date.Value;
            // Always converted to the client zone when a credential is set; the invariant short
            // date and short time patterns are joined with a space.
            dateValue = this.GetGlobalizationDate(dateValue);
            string format = CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.InvariantCulture.DateTimeFormat.ShortTimePattern;
            return dateValue.ToString(format);
        }

        /// <summary>
        /// Format date and time without converting them to the client's time zone.
        /// </summary>
        /// <param name="date">DateTime to be formatted.</param>
        public string FormatDateTimeNoGlobalizationDate(DateTime? date)
        {
            if (!date.HasValue)
            {
                return string.Empty;
            }

            var dateValue = date.Value;
            // Same pattern as FormatDateTime, applied to the raw server value.
            string format = CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.InvariantCulture.DateTimeFormat.ShortTimePattern;
            return dateValue.ToString(format);
        }

        /// <summary>
        /// Sort a hashtable by Id.
        /// </summary>
        /// <param name="hs">Hashtable to be sorted</param>
        public Hashtable SortHashTable(Hashtable hs)
        {
            var ht = new Hashtable();
            var sortedData = new SortedDictionary<int, string>();

            IEnumerator e = hs.GetEnumerator();
            while (e.MoveNext())
            {
                // Each key must convert to an int and each value must be non-null. Two keys that
                // convert to the same int make SortedDictionary.Add throw.
                sortedData.Add(Convert.ToInt32(((DictionaryEntry)(e.Current)).Key), ((DictionaryEntry)(e.Current)).Value.ToString());
            }

            // Entries are inserted into the new Hashtable in ascending key order.
            foreach (KeyValuePair<int, string> pair in new SortedDictionary<int, string>(sortedData))
            {
                ht.Add(pair.Key, pair.Value);
            }

            return ht;
        }

        /// <summary>
        /// Check if a value is null or a database null.
        /// </summary>
        /// <param name="oValue">Value to be checked.</param>
        /// <returns>True if the value is null or DBNull, false otherwise.</returns>
        public bool IsNull(object oValue)
        {
            // The GetType comparison also catches DBNull instances that are not the DBNull.Value
            // reference.
            if (oValue == null || oValue == DBNull.Value || DBNull.Value.GetType() == oValue.GetType())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Create a excel File as byte[].
        /// </summary>
        /// <param name="data">queryFormResponse.</param>
        /// <returns>byte[] or null if the query has not rows</returns>
        public byte[] CreateExcelFile(QueryFormResponse data)
        {
            // With no rows, no workbook is built and the caller gets null instead of bytes.
            if (data.Rows == null)
            {
                return null;
            }

            // Builds the workbook in memory and serializes it to XLSX bytes in one step.
            return SaveExcelOutputUtil.GetExcelXLSXFileBytes(this.CreateWorkBook(data.Header, data.Rows));
        }

        /// <summary>
        /// Extracts the type of the data for a column.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns>The Prirenor Data Type of the column.</returns>
        public EDataType ExtractColumnDataType(DataColumn column)
        {
            // Delegates to CasesAssembler, so the mapping from DataColumn to EDataType lives
            // there.
            return CasesAssembler.GetDataTypeId(column);
        }

        public string GetPrefixName(int prefix)
        {
            // Keys are the multiples of 10000 produced by GetPrefix; any other value yields an
            // empty string.
            switch (prefix)
            {
                case 10000:
                    return "prefix_AllApps";
                case 20000:
                    return "prefix_App";
                case 30000:
                    return "prefix_QueryForm";
                case 40000:
                    return "prefix_MyStoredQuery";
                case 50000:
                    return "prefix_SharedQuery";
                case 60000:
                    return "prefix_StoredQuery";
                case 70000:
                    return "prefix_Cube";
                case 80000:
                    return "prefix_SharedCube";
                default:
                    return string.Empty;
            }
        }

        public int GetPrefix(int id)
        {
            // Integer division drops the lower four digits. For example, id 30457 gives 30 * 10000
            // = 30000, which GetPrefixName maps to "prefix_QueryForm".
            return (id / 10000) * 10000;
        }

        public void RemoveColumn(string columnName, ref QueryFormResponse data)
        {
            // Does nothing when no header has this exact, case-sensitive name.
            var header = data.Header.FirstOrDefault(i => i.Name == columnName);

            if (header != null)
            {
                int extraColumns;
                int rowsNumber = data.Rows.GetLength(0);
                int columnsNumber = data.Rows.GetLength(1);
                // Index of the first matching header, computed before the header array is rebuilt,
                // because it marks the column to skip in every row.
                int index = data.Header.ToList().IndexOf(header);

                data.Header = data.Header.Where(i => i.Name != columnName).ToArray();
                CellVo[,] newRows = new CellVo[rowsNumber, data.Header.Length];

                for (int rowIndex = 0; rowIndex < rowsNumber; rowIndex++)
                {
                    // Target column counter restarts on each row. With four columns and index 1,
                    // source columns 0, 2 and 3 land in target columns 0, 1 and 2.
                    extraColumns = 0;

                    for (int j = 0; j < columnsNumber; j++)
                    {
                        if (j == index)
                        {
                            continue;
                        }

                        newRows[rowIndex, extraColumns] = data.Rows[rowIndex, j];
                        extraColumns++;
                    }
                }

                // Rows are replaced through the ref parameter, so the caller's response now holds
                // the narrower matrix.
                data.Rows = newRows;
            }
        }

        public Node ConvertToNode(QueryObject queryObject)
        {
            if(queryObject == null)
            {
                return null;
            }

            // These relative URLs point into the older web pages and are handed to the client in
            // DataForNoMigrated for nodes it still opens there.
            string statelessUrl = string.Format("ListaDetalle/QueryForm.aspx?idQueryForm={0}&idCube={1}", queryObject.IdQueryForm, queryObject.IdCube);
            string deleteUrl = string.Format("ListaDetalle/QueryForm.aspx?idStoredQueryDel={0}&idQueryForm={1}", queryObject.IdStoredQuery, queryObject.IdQueryForm);
            Node node = new Node
            {
                DisplayName = queryObject.Name,
                IdNode = Guid.NewGuid(),
                QueryType = (QueryFormType)queryObject.Type,
                Editable = queryObject.Prefix.Equals("prefix_Cube", StringComparison.InvariantCultureIgnoreCase)
            };
            JSONObject dataForOldSite = new JSONObject();

            if (queryObject.IdStoredQuery > 0)
            {
                // A stored query is executed through the same page as its query form, with the
                // stored query id appended.
                statelessUrl = string.Format("{0}&idStoredQuery={1}", statelessUrl, queryObject.IdStoredQuery);
            }

            if (queryObject.IdCube > 0)
            {
                // Cubes are deleted through the REST route instead of the query form page.
                deleteUrl = string.Format("Rest/Queries/Cubes/{0}", queryObject.IdCube);
            }

            dataForOldSite.put("execute", statelessUrl);
            dataForOldSite.put("delete", deleteUrl);
            // The edit link always carries both ids, even when IdStoredQuery is zero.
            dataForOldSite.put("edit", string.Format("ListaDetalle/SaveQuery.aspx?idStoredQuery={0}&idQueryForm={1}", queryObject.IdStoredQuery, queryObject.IdQueryForm));
            node.DataForNoMigrated = dataForOldSite;

            return node;
        }

        public List<Node> ConvertToNode(List<QueryObject> queryObjects)
        {
            List<Node> items = new List<Node>();
            // Converts exactly three levels (items, their children and grandchildren); anything
            // deeper is not traversed here.
            foreach (QueryObject queryObject in queryObjects)
            {
                Node node = this.ConvertToNode(queryObject);

                // Only the top level is checked for a null child list before it is enumerated.
                if (queryObject.ChildsQuerys != null)
                {
                    foreach (var queryObjectChild in queryObject.ChildsQuerys)
                    {
                        Node childNode = this.ConvertToNode(queryObjectChild);

                        foreach (var queryObjectSubChild in queryObjectChild.ChildsQuerys)
                        {
                            childNode.Children.Add(this.ConvertToNode(queryObjectSubChild));
                        }

                        node.Children.Add(childNode);
                    }
                }

                items.Add(node);
            }

            return items;
        }

        public List<Node> AppendOldsToNewItems(List<Node> newItems, List<QueryObject> oldItems)
        {
            // With nothing old to merge, the new list is returned as is.
            if(oldItems == null || oldItems.Count == 0)
            {
                return newItems;
            }

            // Old items pass through the same three-level conversion before merging, so both trees
            // have the same shape.
            List<Node> olds = this.ConvertToNode(oldItems);

            foreach (var node in olds)
            {
                // Matching is by exact DisplayName at every level; an old top-level node with no
                // new namesake is appended whole, children included.
                Node findInNewest = newItems.FirstOrDefault(i => i.DisplayName == node.DisplayName);
                if(findInNewest == null)
                {
                    newItems.Add(node);                    
                }
                else
                {
                    foreach (var subItem in node.Children)
                    {
                        // Second level: a missing child is appended with its whole subtree; an
                        // existing one is merged one level further down.
                        Node subItemInNew = findInNewest.Children.FirstOrDefault(i => i.DisplayName == subItem.DisplayName);
                        if (subItemInNew == null)
                        {
                            findInNewest.Children.Add(subItem);

                        }
                        else
                        {
                            foreach (var queryForm in subItem.Children)
                            {
                                // Third level: only names not already present are added, so
                                // duplicates keep the new item and discard the old. The list
                                // passed in is modified and also returned.
                                bool isRepeated = subItemInNew.Children.Exists(i => i.DisplayName == queryForm.DisplayName);
                                if (!isRepeated)
                                {
                                    subItemInNew.Children.Add(queryForm);
                                }
                            }
                        }
                    }
                }
            }

            return newItems;
        }

        /// <summary>
        /// Localize an entity using the given resource
        /// </summary>
        /// <param name="entityGuid">entity id to localize</param>
        /// <param name="property">metadata property to localize</param>
        /// <param name="defaultValue">default value in case there is no resource</param>
        /// <returns>Resource value.</returns>
        public string LocalizeEntity(Guid entityGuid, string property, string defaultValue)
        {            
            // Looks up the metadata text for the entity property through the service locator,
            // falling back to defaultValue.
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(entityGuid, property, defaultValue);
        }

        public string GetResource(string key)
        {
            // The current UI culture's name, such as "es-ES", selects the language for the
            // resource lookup.
            string language = PrireNor.WFES.Query.CultureInformation.CurrentCulture().CurrentUiCulture.Name;
            IResourceCatalog resourceCatalog = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;
            return resourceCatalog.GetResource(language, key);
        }

        public Node CreateNode(QueryFormType type, string displayName)
        {
            var node = new Node()
            {
                IdNode = Guid.NewGuid(),
                QueryType = type,
                DisplayName = this.GetResource(displayName)
            };

            return node;
        }

        public string TaskState(string idCaseState)
        {            
            EProcessState nodeState;
            string taskState = "";
            // Enum.TryParse accepts member names and numeric strings. An unparseable input yields
            // an empty string, and any parsed state other than the three listed becomes "lock".
            if (Enum.TryParse(idCaseState, out nodeState))
            {
                switch (nodeState)
                {
                    case EProcessState.Aborted:
                        taskState = ABORTED_TASK_STATE;
                        break;
                    case EProcessState.CancelledByException:
                        taskState = CANCELLED_TASK_STATE;
                        break;
                    case EProcessState.CancelledByCompensation:
                        taskState = COMPENSATION_TASK_STATE;
                        break;
                    default:
                        taskState = CLOSED_TASK_STATE;
                        break;
                }
            }

            return taskState;
        }

        public void SortChildrenByName(Node node)
        {
            if (node.Children.Any())
            {
                // Sorts with the default string comparer and then recurses, so every level of the
                // subtree ends up ordered by DisplayName.
                node.Children = node.Children.OrderBy(i=> i.DisplayName).ToList();

                foreach (var item in node.Children)
                {
                    this.SortChildrenByName(item);
                }
            }
        }

        /// <summary>
        /// Returns a flat list of matching nodes from every depth. A matching parent and a matching
        /// descendant both appear, each converted on its own without children.
        /// </summary>
        public List<Node> GetNodesByPrefix(List<QueryObject> list, string prefix)
        {
            List<Node> items = new List<Node>();

            foreach (var queryObject in list)
            {
                // Prefix comparison ignores case.
                if (queryObject.Prefix.Equals(prefix, StringComparison.InvariantCultureIgnoreCase))
                {
                    items.Add(this.ConvertToNode(queryObject));
                }

                // find on children
                if (queryObject.ChildsQuerys != null)
                {
                    items.AddRange(this.GetNodesByPrefix(queryObject.ChildsQuerys, prefix));
                }
            }

            return items;
        }

        private DateTime GetGlobalizationDate(DateTime date)
        {
            if (_credential != null)
            {
                // Converts from server time to the credential's time zone; without a credential
                // the value comes back unchanged.
                date = new CBLGlobalization(_credential.TimeZoneName, string.Empty).ServerDateToClientDate(date);
            }

            return date;
        }

        private Workbook CreateWorkBook(CellVo[] header, CellVo[,] rows)
        {
            // The first worksheet receives all data; a null row matrix yields an empty workbook.
            Workbook workBook = SaveExcelOutputUtil.BuildExcelXLSXWorkbook();

            if (rows != null)
            {
                Worksheet worksheet = workBook.Worksheets[0];
                Cells cells = worksheet.Cells;

                this.PutHeaderData(cells, header);
                // Truncation must come before PutDetailData so that only the allowed rows, ending
                // with the notice row, are written. The header is written from the header array
                // alone and does not depend on it.
                this.AddLastRowToBigDocument(ref rows);
                this.PutDetailData(cells, header, rows);

                // Auto-fit is on unless the PRF_AutoFitExcelColumns setting turns it off.
                var currentValue = Prirenor.Settings.CSettingsFactory.Settings.GetValue("PRF_AutoFitExcelColumns", true);

                if (currentValue)
                {
                    worksheet.AutoFitColumns();
                }
            }

            return workBook;
        }

        private void ApplyStyle(Style style, Range range)
        {
            StyleFlag styleFlag = new StyleFlag();
            // Setting All makes every attribute of the style apply, not only the ones changed.
            styleFlag.All = true;

            range.ApplyStyle(style, styleFlag);
        }

        private void ApplyStyle(Style style, Cell cell)
        {
            StyleFlag styleFlag = new StyleFlag();
            styleFlag.All = true;

            cell.SetStyle(style, styleFlag);
        }

        private Style GetHeaderStyle(Cells cells)
        {
            // Starts from row 0's style and applies gray fill with white, bold, centered text to
            // the header.
            Style style = cells.GetRow(0).Style;
            style.Pattern = BackgroundType.Solid;
            style.HorizontalAlignment = TextAlignmentType.Center;
            style.ForegroundColor = System.Drawing.Color.Gray;
            style.Font.Color = System.Drawing.Color.White;
            style.Font.IsBold = true;

            return style;
        }

        private Style GetDetailStyle(Cells cells, int rowIndex, int styleNumber, bool useForegroundColor)
        {
            // Each detail style starts from row 0's style and differs only in its number format,
            // plus banding when foreground coloring is on.
            Style style = cells.GetRow(0).Style;
            style.Number = styleNumber;

            if (useForegroundColor)
            {
                style = this.OverrideCellStyle(style, rowIndex);
            }

            return style;
        }

        private Style OverrideCellStyle(Style style, int rowIndex)
        {
            style.Pattern = BackgroundType.Solid;
            style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
            style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
            style.Borders[BorderType.LeftBorder].LineStyle = CellBorderType.Thin;
            style.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
            // Data row index 0 (sheet row 1) is white, index 1 light gray, and so on, giving
            // alternating bands.
            style.ForegroundColor = rowIndex % 2 != 0 ? System.Drawing.Color.LightGray : System.Drawing.Color.White;

            return style;
        }

        private void PutHeaderData(Cells cells, CellVo[] header)
        {
            int columnsNumber = header.GetLength(0);
            int extraColumns = 0;

            for (int j = 0; j < columnsNumber; j++)
            {
                // Header j goes to column j plus the number of task-state columns inserted so far.
                // With headers [A, CURRENTTASK, B], A lands in column 0, CURRENTTASK in 1, its
                // task-state column in 2 and B in 3.
                cells[0, j + extraColumns].PutValue(header[j].CustomValue);

                if(this.IsCurrentTaskColumn(header, j))
                {
                    extraColumns = this.AddTaskStateColumn(cells, extraColumns, j);
                }
            }

            // The styled range covers the original headers plus every inserted column, four wide
            // in the example above.
            this.ApplyStyle(this.GetHeaderStyle(cells), cells.CreateRange(0, 0, 1, header.Length + extraColumns));
        }

        private bool IsCurrentTaskColumn(CellVo[] header, int columnIndex)
        {
            // Name is dereferenced directly, so every header must carry a name.
            return header[columnIndex]
                .Name.Equals(CURRENT_TASK_COLUMN, StringComparison.InvariantCultureIgnoreCase);
        }

        private int AddTaskStateColumn(Cells cells, int extraColumns, int columnIndex)
        {
            extraColumns++;
            // The new column sits directly to the right of the CURRENTTASK column, and its label
            // comes from the ExcelExport_TASKSTATE resource.
            cells[0, columnIndex + extraColumns].PutValue(CResourceManager.RM.GetString("ExcelExport_TASKSTATE"));

            return extraColumns;
        }

        /// <summary>
        /// Over the limit, rows is replaced by a copy that ends at the notice row; rows at or under
        /// the limit are left untouched.
        /// </summary>
        private void AddLastRowToBigDocument(ref CellVo[,] rows)
        {
            // The limit is the XLSX maximum row count as reported by ExcelCreator.
            int lastRowAllowed = ExcelCreator.getLastRowAllowed("XLSX");
            if (rows.GetLength(0) > lastRowAllowed)
            {
                // Subtracting two leaves room for the header row. With a limit of 100, row index
                // 98 becomes the notice and 99 data rows remain, so header plus data fill 100
                // sheet rows.
                int rowMessageIndex = (lastRowAllowed - 2);
                int columns = rows.GetLength(1);

                // The notice is written into the existing cell objects of that row, overwriting
                // their CustomValue, and the rest of the row is blanked.
                rows[rowMessageIndex, 0].CustomValue = ExcelCreator.LAST_ROW_MESSAGE;

                for (int restIndex = 1; restIndex < columns; restIndex++)
                {
                    rows[rowMessageIndex, restIndex].CustomValue = string.Empty;
                }

                CellVo[,] truncatedRows = new CellVo[rowMessageIndex + 1, columns];
                // Array.Copy walks a rectangular array in row-major order, so the first
                // (rowMessageIndex + 1) * columns elements are exactly the first rowMessageIndex +
                // 1 whole rows.
                Array.Copy(rows, truncatedRows, (rowMessageIndex + 1) * columns);
                rows = truncatedRows;
            }
        }

        private void PutDetailData(Cells cells, CellVo[] header, CellVo[,] rows)
        {
            int rowsNumber = rows.GetLength(0);
            int columnsNumber = rows.GetLength(1);
            // Banding and borders are on unless the PRF_ForegroundColorExcelColumns setting turns
            // them off.
            bool useForegroundColor = Prirenor.Settings.CSettingsFactory.Settings.GetValue("PRF_ForegroundColorExcelColumns", true);

            for (int i = 0; i < rowsNumber; ++i)
            {
                int extraColumns = 0;
                for (int j = 0; j < columnsNumber; j++)
                {
                    // The header array must line up with the row matrix columns, because each
                    // cell's type is read from header[j].
                    switch (header[j].DataType)
                    {
                        case EDataType.DateTime:
                            this.AddFormatDateValue(cells, rows, i, extraColumns, j);
                            // Sheet row is i + 1 because row 0 holds the headers, and the column
                            // shifts by any task-state columns already inserted in this row.
                            this.ApplyStyle(this.GetDetailStyle(cells, i, DATETIME_CELL_STYLE, useForegroundColor), cells[i + 1, j + extraColumns]);
                            break;
                        case EDataType.Currency:
                            // Value is preferred and CustomValue is the fallback when Value is
                            // null.
                            cells[i + 1, j + extraColumns].PutValue(rows[i, j].Value ?? rows[i, j].CustomValue); // Wonderful "??" operator saves me lines of code...
                            this.ApplyStyle(this.GetDetailStyle(cells, i, MONEY_CELL_STYLE, useForegroundColor), cells[i + 1, j + extraColumns]);
                            break;
                        case EDataType.Int:
                        case EDataType.Decimal:
                        case EDataType.Float:
                            cells[i + 1, j + extraColumns].PutValue(rows[i, j].Value ?? rows[i, j].CustomValue); // Wonderful "??" operator saves me lines of code...
                            this.ApplyStyle(this.GetDetailStyle(cells, i, REAL_CELL_STYLE, useForegroundColor), cells[i + 1, j + extraColumns]);
                            break;
                        case EDataType.Boolean:
                            this.AddBooleanLocalizedValue(cells, rows, i, extraColumns, j);
                            this.ApplyStyle(this.GetDetailStyle(cells, i, DEFAULT_CELL_STYLE, useForegroundColor), cells[i + 1, j + extraColumns]);
                            break;
                        default:
                            cells[i + 1, j + extraColumns].PutValue(rows[i, j].Value ?? rows[i, j].CustomValue); // Wonderful "??" operator saves me lines of code...
                            if (useForegroundColor)
                            {
                                // Text cells get a style only when banding is on; typed cells are
                                // styled either way because they need their number format.
                                this.ApplyStyle(this.GetDetailStyle(cells, i, DEFAULT_CELL_STYLE, useForegroundColor), cells[i + 1, j + extraColumns]);
                            }

                            break;
                    }

                    if(this.IsCurrentTaskColumn(header, j))
                    {
                        // After a CURRENTTASK cell, its task-state cell is written and the offset
                        // grows, keeping later columns in line with the header.
                        extraColumns = this.AddTaskStateValue(cells, header, rows, i, extraColumns, j, useForegroundColor);
                    }
                }
            }
        }

        private void AddBooleanLocalizedValue(Cells cells, CellVo[,] rows, int i, int extraColumns, int j)
        {
            // Only text that bool.TryParse accepts ("true" or "false", ignoring case) becomes the
            // localized yes or no; any other value, such as "1", is written as it is.
            object value = rows[i, j].Value ?? rows[i, j].CustomValue; // Wonderful "??" operator saves me lines of code...
            if (value != null && !(value is DBNull))
            {
                bool parsedValue;
                if (bool.TryParse(value.ToString(), out parsedValue))
                {
                    if (parsedValue)
                    {
                        cells[i + 1, j + extraColumns].PutValue(Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource("render-boolean-yes"));
                    }
                    else
                    {
                        cells[i + 1, j + extraColumns].PutValue(Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource("render-boolean-no"));
                    }

                    return;
                }
            }

            // Reached for null, DBNull or unparseable values.
            cells[i + 1, j + extraColumns].PutValue(rows[i, j].Value ?? rows[i, j].CustomValue);
        }

        private void AddFormatDateValue(Cells cells, CellVo[,] rows, int i, int extraColumns, int j)
        {
            if (rows[i, j].Value != null)
            {
                DateTime parsedDate;
                // Parses with the current culture, trying Value first and then CustomValue, so the
                // cell receives a real DateTime that the date format can display.
                if (DateTime.TryParse(rows[i, j].Value.ToString(), out parsedDate))
                {
                    cells[i + 1, j + extraColumns].PutValue(parsedDate);
                }
                else if (DateTime.TryParse(rows[i, j].CustomValue.ToString(), out parsedDate))
                {
                    cells[i + 1, j + extraColumns].PutValue(parsedDate);
                }
                else
                {
                    // If neither parses, the raw value is written and shown as text.
                    cells[i + 1, j + extraColumns].PutValue(rows[i, j].Value ?? rows[i, j].CustomValue);
                }
            }
            else
            {
                // With no Value, CustomValue is written without any parsing attempt.
                cells[i + 1, j + extraColumns].PutValue(rows[i, j].CustomValue);
            }
        }

        private int AddTaskStateValue(Cells cells, CellVo[] header, CellVo[,] rows, int i, int extraColumns, int j, bool useForegroundColor)
        {
            extraColumns++;
            List<string> currentTasks = new List<string>();
            // A non-empty CustomValue must be a JSONArray of objects that each carry a
            // "colorState" string; an empty string yields an empty task-state cell.
            JSONArray taskStateColors = rows[i, j].CustomValue.ToString() != string.Empty ? (JSONArray)rows[i, j].CustomValue : new JSONArray();
            for (int number = 0; number < taskStateColors.length(); number++)
            {
                string colorState = ((JSONObject)taskStateColors.get(number)).getString("colorState");
                if (!string.IsNullOrEmpty(colorState))
                {
                    currentTasks.Add(this.FormatColorState(colorState));
                }
            }

            // For example, entries "Red" and "lock" give the localized expired text and closed
            // text joined by " - ".
            string valueState = string.Join(" - ", currentTasks);

            cells[i + 1, j + extraColumns].PutValue(valueState);
            if (useForegroundColor)
            {
                this.ApplyStyle(this.GetDetailStyle(cells, i, DEFAULT_CELL_STYLE, useForegroundColor), cells[i + 1, j + extraColumns]);
            }

            // Returns the grown offset so PutDetailData shifts the remaining columns of this row.
            return extraColumns;
        }

        private string FormatColorState(string taskColorState)
        {
            if(taskColorState != null)
            {
                // Colors match only in capitalized form and task states only in lowercase; an
                // unmatched value is returned as the raw text.
                switch (taskColorState)
                {
                    case REDCOLOR:
                        return CResourceManager.RM.GetString("AltExpired");
                    case YELLOWCOLOR:
                        return CResourceManager.RM.GetString("AltTodayExpiration");
                    case GREENCOLOR:
                        return CResourceManager.RM.GetString("AltFutureExpiration");
                    case BLACKCOLOR:
                        return CResourceManager.RM.GetString("AltExtendedExpired");
                    case CLOSED_TASK_STATE:
                        return CResourceManager.RM.GetString("AltClosed");
                    case ABORTED_TASK_STATE:
                        return CResourceManager.RM.GetString("AltAborted");
                    case COMPENSATION_TASK_STATE:
                        return CResourceManager.RM.GetString("AltCompensated");
                    case CANCELLED_TASK_STATE:
                        return CResourceManager.RM.GetString("AltCancelled");
                }
            }

            return taskColorState;
        }
    }
}
