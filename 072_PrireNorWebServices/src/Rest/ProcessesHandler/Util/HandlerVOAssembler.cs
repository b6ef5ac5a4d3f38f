/*
 * Turns query results for processes and cases into the value objects returned by the REST
 * handlers. GetProcesses reads a process-summary table and marks favorites. GetCustomizedFields
 * builds the column metadata for a case list: header, data type, sort key, filter name and sort
 * flag. That metadata comes from customized-column or smart inbox configuration, or else from the
 * extended properties of the CASETABLE and TASKTABLE columns. GetCustomizedFieldsData then pages
 * the CASETABLE rows, attaches their TASKTABLE task rows, and emits one header-keyed value
 * dictionary per case, reshaped to the requested metadata keys by SortVO. Many private helpers
 * translate column names, internal-column enum values, select expressions and sort prefixes into
 * one another, so a change to one mapping usually has to be mirrored in the others.
 */
using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Favorites;
using Prirenor.BusinessEntities.Processes;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.Metadata.BusinessRules.Vocabularies;
using Prirenor.Metadata.Workportal.CustomColumns;
using Prirenor.UtilCommon;
using PrireNor.Authentication;
using PrireNor.BL.Cases.Utils;
using PrireNor.BL.Item;
using PrireNor.BL.User;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.SmartInbox;
using PrireNor.Defs.WFES;
using PrireNor.EntityManager;
using PrireNor.Render.CaseList;
using PrireNor.Rules.BusinessPolicies;
using PrireNor.Web.Interfaces.PAL;
using PrireNor.Web.Interfaces.PAL.Model;
using PrireNor.Web.Interfaces.Plans;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Interfaces.QueryEngine.Result;
using PrireNor.Web.Services.Rest.FavoritesHandler.Facade;
using PrireNor.Web.Services.Rest.FavoritesHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.FavoritesHandler.Util;
using PrireNor.Web.Services.Rest.ProcessesHandler.Model;
using PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject;
using PrireNor.WFES;
using PrireNor.WFES.DA;
using PrireNor.WFES.ProcessEngine;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using EInternalColumns = PrireNor.Defs.EInternalColumns;
using CustomColumnsInternal = PrireNor.Defs.EInternalColumns;
using PrireNor.WFES.Query;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.WFES.Query.Facade;
using Favorites = PrireNor.Web.Services.Rest.FavoritesHandler.Model.ValueObject.Favorites;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Util
{
    /// <summary>
    /// Each instance holds the caller's credential, which is used for favorite lookups and
    /// process-definition loading. Only the two-argument constructor sets the workflow manager, and
    /// GetRecentProcesses and HasOffLineForm need it. The instance keeps no per-request state
    /// besides these fields, so one assembler can serve several calls for the same user.
    /// </summary>
    public class HandlerVOAssembler
    {

        /// <summary>
        /// The credential's UserId is the user for favorite queries and for the favorites prefetch
        /// in GetCustomizedFieldsData. The credential is also passed on to process-definition
        /// lookups.
        /// </summary>
        CCredential _credential;
        Interfaces.Plans.IPlanManager _planManager;

        /// <summary>
        /// The plan manager is resolved from the service locator on first use and then cached in
        /// _planManager. IsContextualizedPlan is its only reader.
        /// </summary>
        private IPlanManager PlanManager => _planManager ??= ServiceLocator.GlobalLazyComponentForLegacyCode<IPlanManager>.Service;

        /// <summary>
        /// These four columns are read per task rather than per case. SetDataSpecialColumns copies
        /// their values out of every task row, and FilterColumnsByKey later returns them as a list
        /// of strings, one entry per task. IsColumsEspecial tests membership ignoring case, so a
        /// CASETABLE column with one of these names is treated the same way.
        /// </summary>
        private readonly string[] _columnsByCase =
            { "CURRENTUSERNAME", "wiEstimatedSolutionDate", "CurrentFullname", "CurrentLocation" };
        /// <summary>
        /// This helper computes the traffic-light task state for regular workflow cases, taking the
        /// workflow id into account. Plan and ad hoc cases use this class's own GetState instead.
        /// </summary>
        private readonly CaseUtil _caseUtil;
        /// <summary>
        /// Stays null when the one-argument constructor is used. Any call that reaches
        /// GetForceOffline or HasOfflineForm then fails.
        /// </summary>
        private IProcessEngineManager _wfManager;

        /// <summary>
        /// Built from the invariant culture's short date pattern and short time pattern, so
        /// formatted dates do not depend on the server culture. SetDataSpecialColumns uses it to
        /// turn DateTime values of the special columns into text.
        /// </summary>
        public static string _jsonDateTimeFormat = CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.InvariantCulture.DateTimeFormat.ShortTimePattern;

        /// <summary>
        /// Use this constructor only for methods that never touch the workflow manager, for example
        /// GetProcesses or GetCustomizedFields.
        /// </summary>
        public HandlerVOAssembler(CCredential credential)
        {
            _credential = credential;
            _caseUtil = new CaseUtil();
        }

        /// <summary>
        /// Needed by GetRecentProcesses, because both of its overloads ask the workflow manager
        /// about offline forms.
        /// </summary>
        public HandlerVOAssembler(CCredential credential, IProcessEngineManager wfManager)
        {
            _credential = credential;
            _caseUtil = new CaseUtil();
            _wfManager = wfManager;
        }

        /// <summary>
        /// Each row of dt must carry guidWFClass, BAWORKFLOWPATH, Idwfclass, IDCATEGORY,
        /// WFCLSDISPLAYNAME, count, guidCategory and Catdisplayname, or the indexers and
        /// conversions throw. Only rows with a non-zero count become ProcessInfo entries. With
        /// onlyFavorites set, a process is kept when its class is itself a favorite of user, or
        /// when any of the credential user's favorite cases belongs to it. The result keeps the row
        /// order of dt.
        /// </summary>
        public Proccesses GetProcesses(string taskState, DataTable dt, bool onlyFavorites, CUser user)
        {
            var proccess = new Proccesses();
            var wiQuery = new CItemWFBiz();
            // taskState must not be null, because Length is read before anything else is done with
            // it.
            proccess.TaskState = taskState.Length == 0 ? "" : taskState;
            var processList = new List<ProcessInfo>();

            var favoritesFacade = new FavoritesHandlerFacade();
            List<Favorites> favoritesProccess = new List<Favorites>();
            List<int> idFavProccess = new List<int>();
            // When only favorites are wanted, first collect the workflow class ids of the user's
            // favorite cases. A process whose class is not starred then still shows up through one
            // of its starred cases.
            if (onlyFavorites)
            {
                // The favorites are queried under the WFCLASS tag for the credential's user. Only
                // the entries typed as CASES are used below.
                favoritesProccess = favoritesFacade.GetFavorites(TagsTypes.WFCLASS, _credential.UserId);
                if (favoritesProccess.Count > 0)
                {
                    foreach (var fav in favoritesProccess)
                    {
                        if (fav.Type == FavoritesTypes.CASES)
                        {
                            // For a case favorite, IdObject holds the case id, which is mapped to
                            // the id of its workflow class. The Contains check keeps each class id
                            // once even when several cases of the same class are favorites.
                            var idProccess = wiQuery.GetIdWFClassByIdCase(Convert.ToInt32(fav.IdObject));
                            if (!idFavProccess.Contains(idProccess))
                            {
                                idFavProccess.Add(idProccess);
                            }
                        }
                    }
                }

            }

            // The guid list is a deferred query over the rows. GetProcessFavoritesXml enumerates
            // it once, so the process favorites come from one batch call instead of one call per
            // row.
            var guids = dt.Rows.Cast<DataRow>().Select(p => Convert.ToString(p["guidWFClass"]));
            var favorites = favoritesFacade.GetProcessFavoritesXml(guids);

            foreach (DataRow row in dt.Rows)
            {
                // Builds the display path from the BAWORKFLOWPATH id, which must be numeric text.
                string path = CApplicationUtils.GetElementPath(Convert.ToInt32(row["BAWORKFLOWPATH"].ToString()), true);
                var p = new ProcessInfo();
                p.IdWorkFlow = Convert.ToInt32(row["Idwfclass"].ToString());
                _ = Convert.ToInt32(row["IDCATEGORY"].ToString());

                p.GuidWFClass = UtilCommons.NullToString(row["guidWFClass"], "");
                // The class display name is localized through the resource catalog, keyed by the
                // class guid, with WFCLSDISPLAYNAME as the fallback. guidWFClass must hold a valid
                // Guid string, because new Guid throws on empty or malformed text.
                p.Name = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(
                    new Guid(p.GuidWFClass), "DisplayName", row["WFCLSDISPLAYNAME"].ToString());
                p.Path = path;
                p.Count = Convert.ToInt32(row["count"].ToString());
                // Processes with no cases are left out entirely, even in favorites mode.
                if (p.Count != 0)
                {
                    var info = new IsFavoriteInfo();
                    // The favorite check uses the passed user's idUser, not the credential. The
                    // case-favorite collection above uses the credential's user instead.
                    info = GetFavoriteProcessInfo(favorites,p.GuidWFClass, user.idUser);
                    p.IsFavorite = info.IsFavorite;
                    p.GuidFavorite = info.GuidFavorite;
                    p.Icon = string.Empty;

                    // The category name is localized the same way as the process name, with
                    // guidCategory as the key and Catdisplayname as the fallback. guidCategory
                    // must therefore be a valid Guid string, as the next line parses it too.
                    p.Category = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service
                        .GetStringMetadata(new Guid(row["guidCategory"].ToString()),
                            "DisplayName",
                            row["Catdisplayname"].ToString());
                    p.CategoryId = Guid.Parse(row["guidCategory"].ToString());
                    // The icon, sprite URL and sprite position are fixed values, identical for
                    // every process returned.
                    p.SpriteUrl = "imagen.png";
                    p.SpritePosititon = "0px 0px";

                    // Example: if class 7 is not starred but the user starred a case of class 7,
                    // idFavProccess contains 7 and the row is kept.
                    if (onlyFavorites)
                    {
                        if (p.IsFavorite || idFavProccess.Contains(p.IdWorkFlow))
                        {
                            processList.Add(p);
                        }
                    }
                    else
                    {
                        processList.Add(p);
                    }

                }
            }
            proccess.WorkFlow = processList;
            return proccess;
        }

        /// <summary>
        /// Looks for the first favorite whose GuidFavorite, as text, equals guidWFClass exactly and
        /// whose owner is idUser. The comparison is ordinal, so both sides must be written the same
        /// way. Without a match it returns IsFavorite false and an empty GuidFavorite rather than
        /// null, so callers can read the result directly.
        /// </summary>
        private IsFavoriteInfo GetFavoriteProcessInfo(List<Favorite> favorites, string guidWFClass, int idUser)
        {
            var fav = favorites.FirstOrDefault(f => f.GuidFavorite.ToString() == guidWFClass && f.IdUser == idUser);
            if (fav!= null)
            {
                return new IsFavoriteInfo
                {
                    IsFavorite = true,
                    GuidFavorite = fav.GuidFavorite.ToString()
                };
            }
            return new IsFavoriteInfo
            {
                IsFavorite = false,
                GuidFavorite = string.Empty
            };
        }

        /// <summary>
        /// The metadata is built in four steps. First, customized columns come from the smart inbox
        /// configuration if given, otherwise from the configuration tied to the query; they are
        /// keyed by output order in custFieldsOrder. Second, without a configuration, columns are
        /// derived from the extended properties of the result tables. Third, every other visible
        /// column with a usable output order is added to a second dictionary. Fourth, both
        /// dictionaries are merged by order, duplicate columns are dropped, and headers are made
        /// unique. orderField.Item1 is the column name used for the query path and Item2 the name
        /// used for smart inboxes. orderType must be numeric text wherever a column matches.
        /// </summary>
        public CustomizedColumnsMetadataVO GetCustomizedFields(IQueryOutputResults wiQuery, DataSet ds,
            Tuple<string, string> orderField, string orderType, List<string> filterFields = null,
            SmartInboxInfo smartInboxInfo = null, bool mobileDevice = false)
        {
            var orderedMetadata = new Dictionary<string, string>();
            var custFieldsOrder = new Dictionary<int, MetadataVO>();
            var custFieldsResult = new Dictionary<int, MetadataVO>();
            var custFieldsOrderAditionals = new Dictionary<int, MetadataVO>();
            var custFieldsOriginalMetadataOrder = new Dictionary<int, CustomizedColumnResult>();
            List<CustomizedColumnResult> custFields = null;
            // A smart inbox with its own column layout takes precedence over any customized
            // columns bound to the query.
            if ((smartInboxInfo != null) && (smartInboxInfo.CustomizedColumns != null))
            {
                // The smart inbox configuration identifies its sort column by the column alias, so
                // Item2 of orderField is passed here instead of the raw column name.
                custFields = SetCustomizedColumnMetadata(smartInboxInfo, ds, orderField.Item2, orderType,
                    custFieldsOrder, custFieldsOriginalMetadataOrder, filterFields);
            }
            else
            {
                custFields = SetCustomizedColumnMetadata(wiQuery, ds, orderField.Item1, orderType, custFieldsOrder, custFieldsOriginalMetadataOrder, filterFields);
            }

            // custFields is null only when the query overload finds no customized-column
            // configuration. The smart inbox overload always returns a list, possibly empty, so
            // this fallback never runs for smart inboxes.
            if (custFields == null)
            {
                int order = 0;
                foreach (DataColumn dc in ds.Tables["CASETABLE"].Columns)
                {
                    // TASKSTATE is never shown as a column. The comparison ignores case.
                    if (string.Compare(dc.ColumnName, "TASKSTATE", true) != 0)
                    {
                        var filterName = GetFilterFieldName(dc.ColumnName);
                        var filterType = GetFilterFieldType(dc.DataType.Name);
                        var columIdAttrib = GetIdAttrib(dc);
                        var columNameAttrib = GetNameAttrib(dc);
                        var orderTypeColumn = 0;
                        var ordered = false;
                        // Only columns with a positive OUTPUTORDER are considered here, so a
                        // missing, empty or zero order hides the column. Non-numeric order text
                        // makes Convert.ToInt32 throw.
                        if ((dc.ExtendedProperties["OUTPUTORDER"] != null) && (dc.ExtendedProperties["OUTPUTORDER"].ToString().Length != 0) && (Convert.ToInt32(dc.ExtendedProperties["OUTPUTORDER"]) >= 1))
                        {
                            order = Convert.ToInt32(dc.ExtendedProperties["OUTPUTORDER"]);
                            // The column is flagged as the sorted one when its name matches
                            // orderField.Item1, ignoring case. orderType then becomes the sort
                            // direction and must be numeric.
                            if (dc.ColumnName.Equals(orderField.Item1, StringComparison.OrdinalIgnoreCase))
                            {
                                orderTypeColumn = Convert.ToInt32(orderType);
                                ordered = true;
                            }
                            var strDataType = GetDataType(dc);
                            MetadataVO mdvo = null;
                            // A non-empty COLUMNHEADER property is used as the header. Otherwise
                            // the header falls back to the case-list caption. A column whose
                            // caption equals its own name has no readable header and is skipped.
                            if (dc.ExtendedProperties["COLUMNHEADER"] != null)
                            {
                                if (dc.ExtendedProperties["COLUMNHEADER"].ToString().Length > 0)
                                {
                                    mdvo = new MetadataVO(
                                              dc.ExtendedProperties["COLUMNHEADER"].ToString(),
                                               strDataType.ToString(),
                                               GetInternalFieldFromPath(dc.ExtendedProperties["ATTRIBPATH"].ToString()),
                                               dc.ColumnName,
                                               orderTypeColumn,
                                               ordered,
                                               columIdAttrib,
                                               columNameAttrib, false, filterName, filterType);
                                    // Dictionary.Add throws if two case columns share the same
                                    // OUTPUTORDER value, so the query must give each visible
                                    // column a distinct order.
                                    custFieldsOrder.Add(order, mdvo);
                                }
                                else
                                {
                                    string headerName = GetHeaderName(dc.ColumnName);
                                    if (!dc.ColumnName.Equals(headerName))
                                    {
                                        mdvo = new MetadataVO(
                                              headerName,
                                               strDataType.ToString(),
                                               GetInternalFieldFromPath(dc.ExtendedProperties["ATTRIBPATH"].ToString()),
                                               dc.ColumnName,
                                               orderTypeColumn,
                                               ordered,
                                               columIdAttrib,
                                               columNameAttrib, false, filterName, filterType);
                                        custFieldsOrder.Add(order, mdvo);
                                    }
                                }
                            }
                            else
                            {
                                string headerName = GetHeaderName(dc.ColumnName);
                                if (!dc.ColumnName.Equals(headerName))
                                {
                                    mdvo = new MetadataVO(
                                              headerName,
                                               strDataType.ToString(),
                                               GetInternalFieldFromPath(dc.ExtendedProperties["ATTRIBPATH"].ToString()),
                                               dc.ColumnName,
                                               orderTypeColumn,
                                               ordered,
                                               columIdAttrib,
                                               columNameAttrib, false, filterName, filterType);
                                    custFieldsOrder.Add(order, mdvo);
                                }
                            }
                            // A column is marked as filtered when the caller's filter list
                            // contains its filter name. Only the six internal columns mapped by
                            // GetFilterFieldName have a non-empty filter name.
                            if ((mdvo != null) && (filterFields != null) && filterFields.Contains(filterName))
                            {
                                mdvo.IsFiltered = true;
                            }

                        }
                    }
                }

                //verificar columnas de task table
                if (ds.Tables.Contains("TASKTABLE"))
                {
                    // Task table columns are added only when their order slot is still free and no
                    // column with the same field value or display name is already present. Case
                    // table columns therefore win any conflict.
                    foreach (DataColumn dc in ds.Tables["TASKTABLE"].Columns)
                    {
                        var filterName = GetFilterFieldName(dc.ColumnName);
                        var filterType = GetFilterFieldType(dc.DataType.Name);

                        // A missing OUTPUTORDER converts to 0 here, because Convert.ToInt32 of
                        // null returns 0. Unlike the case table loop, there is no positive-order
                        // check.
                        order = Convert.ToInt32(dc.ExtendedProperties["OUTPUTORDER"]);
                        if ((string.Compare(dc.ColumnName, "TASKSTATE", true) != 0) &&
                            (string.Compare(dc.ColumnName, "guidTask", true) != 0))
                        {
                            var columIdAttrib = GetIdAttrib(dc);
                            var columNameAttrib = GetNameAttrib(dc);
                            var orderTypeColumn = 0;
                            var ordered = false;

                            if (dc.ColumnName.Equals(orderField.Item1, StringComparison.OrdinalIgnoreCase))
                            {
                                orderTypeColumn = Convert.ToInt32(orderType);
                                ordered = true;
                            }

                            var strDataType = GetDataType(dc);
                            MetadataVO mdvo = null;
                            if (dc.ExtendedProperties["COLUMNHEADER"] != null)
                            {
                                string headerName = dc.ExtendedProperties["COLUMNHEADER"].ToString();
                                // The explicit header is used only when it is non-empty and
                                // neither the order slot nor the column itself is already taken.
                                if (headerName.Length > 0 && !custFieldsOrder.ContainsKey(order) && !existsInMetadata(dc.ColumnName, custFieldsOrder))
                                {
                                    mdvo = new MetadataVO(
                                          headerName,
                                           strDataType.ToString(),
                                           GetInternalFieldFromPath(dc.ExtendedProperties["ATTRIBPATH"].ToString()),
                                           dc.ColumnName,
                                           orderTypeColumn,
                                           ordered,
                                           columIdAttrib,
                                           columNameAttrib, false, filterName, filterType);
                                    custFieldsOrder.Add(order, mdvo);
                                }
                                else
                                {
                                    // The caption fallback repeats the slot and duplicate checks.
                                    // A task column whose slot is taken is therefore dropped
                                    // whichever header it would get.
                                    var headerName2 = GetHeaderName(dc.ColumnName);
                                    if (!dc.ColumnName.Equals(headerName2) && !custFieldsOrder.ContainsKey(order) && !existsInMetadata(dc.ColumnName, custFieldsOrder))
                                    {
                                        mdvo = new MetadataVO(
                                              headerName2,
                                               strDataType.ToString(),
                                               GetInternalFieldFromPath(dc.ExtendedProperties["ATTRIBPATH"].ToString()),
                                               dc.ColumnName,
                                               orderTypeColumn,
                                               ordered,
                                               columIdAttrib,
                                               columNameAttrib, false, filterName, filterType);
                                        custFieldsOrder.Add(order, mdvo);
                                    }
                                }
                            }
                            else
                            {
                                string headerName = GetHeaderName(dc.ColumnName);
                                if (!dc.ColumnName.Equals(headerName) && !custFieldsOrder.ContainsKey(order) && !existsInMetadata(dc.ColumnName, custFieldsOrder))
                                {
                                    mdvo = new MetadataVO(
                                          headerName,
                                           strDataType.ToString(),
                                           GetInternalFieldFromPath(dc.ExtendedProperties["ATTRIBPATH"].ToString()),
                                           dc.ColumnName,
                                           orderTypeColumn,
                                           ordered,
                                           columIdAttrib,
                                           columNameAttrib, false, filterName, filterType);
                                    custFieldsOrder.Add(order, mdvo);
                                }
                            }
                            if ((mdvo != null) && (filterFields != null) && filterFields.Contains(filterName))
                            {
                                mdvo.IsFiltered = true;
                            }
                            order++;
                        }
                    }
                }
            }
            // The third step also covers TASKTABLE, but only when the data set contains that
            // table.
            List<string> tables = ds.Tables.Contains(QueryConsts.TaskTable)
                ? new List<string> { QueryConsts.CaseTable, QueryConsts.TaskTable }
                : new List<string> { QueryConsts.CaseTable };

            //verificar las columnas internas y que no esten ya incluidas en la lista de columnas
            foreach (string table in tables)
            {
                foreach (DataColumn dc in ds.Tables[table].Columns)
                {
                    // Technical columns are never offered as visible columns. These are
                    // identifiers, plan and ad hoc keys, row-number and count helpers, category
                    // display names and the task and work-item state. Names are upper-cased before
                    // comparing, so letter case in the query does not matter.
                    if ((dc.ColumnName.ToUpper() != "TASKSTATE".ToUpper()) &&
                        (!dc.ColumnName.ToUpper().Equals("GUIDTASK")) &&
                        (!dc.ColumnName.ToUpper().Equals("PLANNAME")) &&
                        (!dc.ColumnName.ToUpper().Equals("ACTIVITYPLANNAME")) &&
                        (!dc.ColumnName.ToUpper().Equals("IDPLAN")) &&
                        (!dc.ColumnName.ToUpper().Equals("GUIDACTIVITYPLAN")) &&
                        (!dc.ColumnName.ToUpper().Equals("GUIDADHOCTASK")) &&
                        (!dc.ColumnName.ToUpper().Equals("GUIDADHOCPROCESS")) &&
                        (!dc.ColumnName.ToUpper().StartsWith("CATDISPLAYNAME")) &&
                        (!dc.ColumnName.ToUpper().Equals("ROWNUMBERBIZAGI")) &&
                        (!dc.ColumnName.ToUpper().StartsWith("COUNTBIZAGI")) &&
                        (!dc.ColumnName.ToUpper().Equals("IDTASKTYPE")) &&
                        (!dc.ColumnName.ToUpper().Equals("IDPARENTCASE")) &&
                        (!dc.ColumnName.ToUpper().Equals("IDTASK")) &&
                        (!dc.ColumnName.ToUpper().Equals("IDWFCLASS")) &&
                        (!dc.ColumnName.ToUpper().Equals("IDWORKITEMSTATE")))
                    {
                        // Every remaining column must carry the output-order property. One missing
                        // property aborts the whole metadata build with an ApplicationException
                        // that names the column.
                        if (!dc.ExtendedProperties.ContainsKey(QueryConsts.OutputOrderProperty))
                        {
                            throw new ApplicationException("Column without output order: " + dc.ColumnName);

                        }

                        // Orders from 1 up to, but not including, the fake output order count as
                        // visible. RADNUMBER is always considered, whatever its order.
                        int fakeOutputOrder = QueryConsts.FakeOutputOrder;

                        // The order is read as a 16-bit value, so an order above 32767 overflows
                        // and throws.
                        var order = Convert.ToInt16(dc.ExtendedProperties[QueryConsts.OutputOrderProperty]);
                        var orderTypeColumn = 0;
                        var ordered = false;
                        if (((order > 0) && (order < fakeOutputOrder)) || dc.ColumnName.Equals("RADNUMBER"))
                        {
                            bool existsAlias = dc.ExtendedProperties.Contains("INTERNALALIAS");
                            // A column already present is skipped, whether it is found by its name
                            // or by its internal alias. The existence check compares field value,
                            // display name and alias.
                            bool exists = existsInMetadata(dc.ColumnName, custFieldsOrder);

                            if (!exists && existsAlias)
                                exists = existsInMetadata(dc.ExtendedProperties["INTERNALALIAS"].ToString(), custFieldsOrder);

                            if (!exists)
                            {
                                var columIdAttrib = GetIdAttrib(dc);
                                var columNameAttrib = GetNameAttrib(dc);
                                string headerName = string.Empty;

                                if (dc.ExtendedProperties.Contains("COLUMNHEADER"))
                                    headerName = dc.ExtendedProperties["COLUMNHEADER"].ToString();

                                // GetHeaderName on the column prefers a non-empty COLUMNHEADER
                                // property and otherwise uses the case-list caption, falling back
                                // to the column name itself.
                                if (headerName.Length == 0)
                                    headerName = GetHeaderName(dc);

                                // Unlike the earlier loops, an empty orderType is tolerated here,
                                // because the column is flagged as sorted only when orderType has
                                // text.
                                if (dc.ColumnName.Equals(orderField.Item1, StringComparison.OrdinalIgnoreCase) && (orderType.Length > 0))
                                {
                                    orderTypeColumn = Convert.ToInt32(orderType);
                                    ordered = true;
                                }

                                var strDataType = string.Empty;
                                // The data type comes from the attribute data-type property, cast
                                // to EDataType. If the property is absent, the data type stays an
                                // empty string.
                                if (dc.ExtendedProperties.ContainsKey(QueryConsts.AttributeDataTypeProperty) &&
                                        (dc.ExtendedProperties[QueryConsts.AttributeDataTypeProperty] != null))
                                {
                                    strDataType = ((EDataType)dc.ExtendedProperties[QueryConsts.AttributeDataTypeProperty]).ToString();
                                }

                                // Outside mobile devices, the column's own output order is
                                // replaced by the key of the original customized column with the
                                // same display name. With no match, FirstOrDefault returns a
                                // default pair with key 0, so every unmatched column maps to order
                                // 0 and only the first one is kept by the check below. On mobile
                                // devices the column's own output order is kept.
                                if (!mobileDevice)
                                    order = (short)custFieldsOriginalMetadataOrder.FirstOrDefault(column => column.Value.DisplayName == headerName).Key;

                                // At most one additional column is kept per order key; later
                                // columns that map to the same key are ignored.
                                if (!custFieldsOrderAditionals.ContainsKey(Convert.ToInt32(order)))
                                {

                                    var isCustomColumn = false;
                                    var fieldFilterName = GetFilterFieldName(dc.ColumnName);
                                    // If a customized column has the same display name, the entry
                                    // is flagged as a custom column and filters by that display
                                    // name instead of the internal filter name.
                                    if (custFields != null)
                                    {
                                        var customizedColumn = custFields.Where(lc => lc.DisplayName == headerName).FirstOrDefault();
                                        if (customizedColumn != null)
                                        {
                                            isCustomColumn = true;
                                            fieldFilterName = customizedColumn.DisplayName;
                                        }
                                    }
                                    // ATTRIBPATH must be present, because its text is passed to
                                    // GetInternalFieldFromPath, which strips its first two
                                    // characters. INTERNALALIAS is optional and stays null when
                                    // missing.
                                    MetadataVO mdvo = new MetadataVO
                                    {
                                        Alias = dc.ExtendedProperties["INTERNALALIAS"]?.ToString(),
                                        DisplayName = headerName,
                                        DataType = strDataType.ToString(),
                                        OrderValue = GetInternalFieldFromPath(dc.ExtendedProperties["ATTRIBPATH"].ToString()),
                                        FieldValue = dc.ColumnName,
                                        Order = orderTypeColumn,
                                        IsOrdered = ordered,
                                        IdAttrib = columIdAttrib,
                                        FieldName = columNameAttrib,
                                        IsCustomColumn = isCustomColumn,
                                        FieldFilterName = fieldFilterName,
                                        FieldFilterDataType = GetFilterFieldType(dc.DataType.Name),
                                        IsFiltered = ((filterFields != null) && filterFields.Contains(fieldFilterName))
                                    };
                                    custFieldsOrderAditionals.Add(Convert.ToInt32(order), mdvo);
                                }
                            }
                        }
                    }
                }
            }

            // The result is a sorted dictionary whose keys are renumbered from 0 in display order;
            // see MergeAndSortDictionaries for how the two sources interleave.
            var metadata = MergeAndSortDictionaries(wiQuery, custFieldsOrder, custFieldsOrderAditionals);

            List<string> listFields = new List<string>();
            bool isRadNumber = false;
            foreach (var filter in metadata)
            {
                // When a RADNUMBER column exists, IDCASE is dropped, so the case number stands in
                // for the raw id.
                if ((filter.Value.FieldValue.ToUpper() == "IDCASE") && existsInMetadata("RADNUMBER", metadata))
                    continue;

                // Only the first RADNUMBER column survives. Another one can arrive from the task
                // table or from the additional columns.
                if ((filter.Value.FieldValue.ToUpper() == "RADNUMBER"))
                {
                    if (isRadNumber)
                        continue;
                    isRadNumber = true;
                }



                // In merge mode, columns are identified by their alias. Several columns with the
                // same alias, for example the same field from different processes, collapse into
                // the first one, so a merged list shows one column per alias.
                if ((smartInboxInfo != null) && smartInboxInfo.AllowMergeColumns)
                {
                    // Without an alias, the display name is made unique against the keys already
                    // in orderedMetadata. For example, a second "Status" column becomes "Status "
                    // with a trailing space.
                    string alias = filter.Value.Alias != null ? filter.Value.Alias : NewFieldValue(filter.Value.DisplayName, orderedMetadata);
                    if (!existsInMetadata(filter.Value.FieldValue, custFieldsResult) && !listFields.Contains(alias))
                    {
                        custFieldsResult.Add(filter.Key, filter.Value);
                        //Extendemos el ordenamiento, para este caso el key corresponde al equivalente a los Alias
                        orderedMetadata.Add(alias, filter.Value.DataType);
                        listFields.Add(alias);
                    }
                }
                else
                {
                    // In normal mode the display name itself is rewritten in place to its unique
                    // form. The MetadataVO objects are the same instances held in custFieldsOrder,
                    // so they see the new name too.
                    filter.Value.DisplayName = NewFieldValue(filter.Value.DisplayName, orderedMetadata);

                    // A column whose field value is already in the result is dropped. A column
                    // with a new field value but a header that is already used is not added to the
                    // result, yet its header is still recorded in orderedMetadata.
                    if (!existsInMetadata(filter.Value.FieldValue, custFieldsResult))
                    {
                        if (!listFields.Contains(filter.Value.DisplayName))
                        {
                            custFieldsResult.Add(filter.Key, filter.Value);
                            listFields.Add(filter.Value.DisplayName);
                        }

                        if (!orderedMetadata.ContainsKey(filter.Value.DisplayName))
                        {
                            orderedMetadata.Add(filter.Value.DisplayName, filter.Value.DataType);
                        }
                    }
                }
            }

            // orderedMetadata maps each header or alias to its data type in display order.
            // custFieldsResult maps the merged position to its metadata.
            var result = new CustomizedColumnsMetadataVO(orderedMetadata, custFieldsResult);
            return result;
        }

        /// <summary>
        /// This overload uses the customized-column configuration bound to the query. It returns
        /// null when there is none, and GetCustomizedFields then falls back to the raw columns.
        /// Each configured column gets the order 1, 2, 3 and so on, in configuration order, and is
        /// recorded in custFieldsOriginalMetadataOrder. Columns for which GetColumnMetadata returns
        /// null keep their order number, so custFieldsOrder can have gaps.
        /// </summary>
        private List<CustomizedColumnResult> SetCustomizedColumnMetadata(
           IQueryOutputResults wiQuery,
           DataSet ds,
           string orderField,
           string orderType,
           Dictionary<int, MetadataVO> custFieldsOrder,
           Dictionary<int, CustomizedColumnResult> custFieldsOriginalMetadataOrder,
            List<string> filterFields)
        {
            var custColumn = ServiceLocator.GlobalLazyComponentForLegacyCode<ICustomColumnFacade>.Service.GetCustomizedColumnResult(wiQuery);
            // The first service call finds the configuration; this second call expands it into its
            // column list, and the subprocess flag of the query results can change that list.
            var custFields = custColumn != null
                ? ServiceLocator.GlobalLazyComponentForLegacyCode<ICustomColumnFacade>.Service.GetCustomizedColumnResult(custColumn, wiQuery.CustomizedDataResults.IsSubProcess)
                : null;

            //Extract orderTable columns and set attributes
            if (custFields != null)
            {
                int order = 0;
                foreach (var col in custFields)
                {
                    // The counter is raised before use, so numbering starts at 1.
                    // GetColumnMetadata rejects orders below 1.
                    order++;
                    custFieldsOriginalMetadataOrder.Add(order, col);
                    // The configuration must have an Id, because its Value is read to build the
                    // localization key of each header.
                    MetadataVO mdvo = GetColumnMetadata(custColumn.Id.Value, col, ds, order, orderField, orderType);
                    if (mdvo != null)
                    {
                        mdvo.IsFiltered = ((filterFields != null) && filterFields.Contains(mdvo.FieldFilterName));
                        //Generamos orden de las columnas definidas
                        custFieldsOrder.Add(order, mdvo);
                    }
                }
            }

            return custFields;
        }


        /// <summary>
        /// Reads the smart inbox column layout. CustomizedColumns maps a custom column set, or
        /// Guid.Empty for built-in columns, to the columns chosen from it. Each chosen column
        /// brings its own Order, which becomes the dictionary key. Two columns with the same Order,
        /// even from different sets, make custFieldsOrder.Add or
        /// custFieldsOriginalMetadataOrder.Add throw. Only columns found in a custom set are
        /// returned, so an inbox made only of built-in columns yields an empty list.
        /// </summary>
        private List<CustomizedColumnResult> SetCustomizedColumnMetadata(
            SmartInboxInfo smartInboxInfo,
            DataSet ds,
            string orderField,
            string orderType,
            Dictionary<int, MetadataVO> custFieldsOrder,
            Dictionary<int, CustomizedColumnResult> custFieldsOriginalMetadataOrder,
            List<string> filterFields)
        {
            List<CustomizedColumnResult> custFields = new List<CustomizedColumnResult>();

            //Customizacion en la smart inbox
            custFields = new List<CustomizedColumnResult>();

            var order = 0;
            //Primero dos los diccionarios, loque contiene todas las columnas posibles y lo que solo contiene las columnas custom
            foreach (var customizedColumn in smartInboxInfo.CustomizedColumns.Keys)
            {
                // Guid.Empty stands for no custom set. All columns listed under it are resolved as
                // built-in internal columns.
                var customColumn = customizedColumn != Guid.Empty
                    ? ServiceLocator.GlobalLazyComponentForLegacyCode<ICustomColumnFacade>.Service.GetCustomizedColumn(customizedColumn, smartInboxInfo.AllowMergeColumns)
                    : null;

                foreach (var col in smartInboxInfo.CustomizedColumns[customizedColumn])
                {

                    order = col.Order;

                    //Buscamos la columna customizada que corresponde a la Smart Inbox
                    var obj = customColumn?.Columns?.FirstOrDefault(column => column.Id == col.Id);

                    MetadataVO mdvo = null;
                    //Columnas default
                    if (obj == null)
                        mdvo = GetColumnMetadata(col.Name, order, orderField, orderType);
                    else
                        mdvo = GetColumnMetadata(customColumn.Id.Value, obj, ds, order, orderField, orderType, col.Name);

                    if (mdvo != null)
                    {
                        mdvo.Alias = col.Name;
                        // For attribute or vocabulary columns, the rows are keyed by the inbox
                        // column name, so the sort key, field name and field value all become that
                        // name. Without an explicit orderField, the column's configured sort
                        // applies: direction 0 when ascending, 1 when descending. Otherwise only
                        // the column whose name equals orderField is flagged.
                        if (!col.IsDefaultColumn && !obj.InternalColumn.HasValue)
                        {
                            mdvo.OrderValue = col.Name;
                            mdvo.FieldName = col.Name;
                            mdvo.FieldValue = col.Name;
                            if (string.IsNullOrEmpty(orderField) && col.IsSortColumn)
                            {
                                mdvo.IsOrdered = true;
                                mdvo.Order = col.IsSortAscending ? 0 : 1;
                            }
                            else if (!string.IsNullOrEmpty(orderField) && col.Name.Equals(orderField))
                            {
                                mdvo.IsOrdered = true;
                                mdvo.Order = Convert.ToInt32(orderType);
                            }
                        }
                        else if (obj != null && obj.InternalColumn.HasValue)
                        {
                            // An internal column maps to a select expression, and only the alias
                            // after " AS " is kept as the field value. For example, UserLocation
                            // gives "locName AS CurrentLocation", which becomes "CurrentLocation".
                            // The metadata alias then becomes the enum name.
                            var internalName = mdvo.FieldValue;
                            if ((CustomColumnsInternal?)obj.InternalColumn == CustomColumnsInternal.CurrentTask)
                                internalName = "tskDisplayName AS CurrentTask";
                            else if ((CustomColumnsInternal?)obj.InternalColumn == CustomColumnsInternal.ExpiryDate)
                                internalName = "wiEstimatedSolutionDate AS wiEstimatedSolutionDate";
                            else if ((CustomColumnsInternal?)obj.InternalColumn == CustomColumnsInternal.CurrentUserFullName)
                                internalName = "fullName AS CurrentFullName";
                            else if ((CustomColumnsInternal?)obj.InternalColumn == CustomColumnsInternal.CurrentUserName)
                                internalName = "userName AS CurrentUserName";
                            else if ((CustomColumnsInternal?)obj.InternalColumn == CustomColumnsInternal.UserLocation)
                                internalName = "locName AS CurrentLocation";

                            if (internalName.Contains(" AS "))
                            {
                                internalName = internalName.Split(new string[] { " AS " }, StringSplitOptions.None)[1];
                            }

                            mdvo.FieldValue = internalName;
                            mdvo.Alias = obj.InternalColumn.ToString();
                        }


                        // An explicit sort field is also matched against the sort key, so a
                        // request that names the sort key instead of the column still marks the
                        // column.
                        if (!string.IsNullOrEmpty(orderField) && (orderField == mdvo.OrderValue))
                        {
                            mdvo.IsOrdered = true;
                            mdvo.Order = Convert.ToInt32(orderType);
                        }


                        // Filters always refer to smart inbox columns by their inbox name,
                        // whatever kind of column it is.
                        mdvo.FieldFilterName = col.Name;
                        if ((filterFields != null) && filterFields.Contains(col.Name))
                            mdvo.IsFiltered = true;

                        //Generamos orden de las columnas definidas
                        custFieldsOrder.Add(order, mdvo);
                        // The smart inbox flag is set only when column merging is allowed for this
                        // inbox.
                        if (smartInboxInfo.AllowMergeColumns)
                            mdvo.IsSmartInbox = true;
                    }

                    // Only columns that exist in a custom set go into the returned list and the
                    // original-order map. GetCustomizedFields later matches additional columns
                    // against these by display name.
                    if (obj != null)
                    {
                        custFields.Add(obj);
                        custFieldsOriginalMetadataOrder.Add(order, obj);
                    }

                }
            }
            return custFields;
        }

        /// <summary>
        /// Works out the type id and data type from one of three sources: an internal column, an
        /// entity attribute or a vocabulary definition. It then finds the result column that
        /// carries the values and builds a MetadataVO flagged as a custom column. It returns null
        /// for TaskState, for an order below 1, for an id without a known data type, or when no
        /// result column can be found.
        /// </summary>
        private MetadataVO GetColumnMetadata(Guid customColumnId, CustomizedColumnResult customizedColumnResult, DataSet ds, int order, string orderField, string orderType, string internalName = null)
        {
            var columAttribId = 0;
            var attrib = string.Empty;
            Guid? entGuid = null;
            var fieldFilterName = customizedColumnResult.DisplayName;
            if (customizedColumnResult.InternalColumn != null)
            {
                fieldFilterName = customizedColumnResult.InternalColumn.ToString();
                columAttribId = (int)customizedColumnResult.InternalColumn;
                attrib = GetDataType(string.Empty, columAttribId.ToString());
            }
            else if (customizedColumnResult.Attribute != null)
            {
                // The attribute must have a context entity, because its Value is read without a
                // check.
                var idEnt = customizedColumnResult.Attribute.ContextEntity.Value;
                var attribPath = customizedColumnResult.Attribute.Xpath;

                AttributeVO sAttrib = ServiceLocator.GlobalLazyComponentForLegacyCode<IBACEntityManagerUtilServices>.Service.GetAttribByXPath(idEnt, attribPath);
                var cEntAttrib = CEntityManager.GetEntity(sAttrib.IdEnt);
                var attributes = attribPath.Split('.');
                // Takes the last segment of the attribute path. For example,
                // "Customer.Country.Name" gives "Name".
                string lastAttrib = attributes[attributes.Length - 1];
                // When the attribute ends in the display attribute of a catalog or master entity,
                // the column shows an entity reference. The entity guid is kept so the data type
                // can be reported as "entity" further down.
                if (cEntAttrib.Type == Prirenor.Interfaces.Entities.EntityType.CATALOG
                    || cEntAttrib.Type == Prirenor.Interfaces.Entities.EntityType.Master)
                {
                    if (cEntAttrib.DisplayAttrib == lastAttrib)
                    {
                        entGuid = cEntAttrib.GuidEnt;
                    }
                }
                columAttribId = sAttrib.Id;
                attrib = sAttrib.AttributeTypeString;
            }
            else if (customizedColumnResult.InternalColumn == null && customizedColumnResult.Attribute == null)
            {
                // A column with neither an internal column nor an attribute must reference a
                // vocabulary definition, whose data type gives both the id and the type name.
                DefinitionJson vocabulary = ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppPolicyManager>.Service.GetDefinition(customizedColumnResult.VocabularyDefinition.Value);
                columAttribId = (int)vocabulary.DataType;
                attrib = vocabulary.DataType.ToString();
            }
            var nameAttrib = string.Empty;
            // Enum.Parse accepts any numeric string, even a value not defined in the enum, so
            // attribute ids pass through here. The parsed value is used only for the TaskState
            // check and for the internal-column branch.
            var internalColumn = (EInternalColumns)Enum.Parse(typeof(EInternalColumns), columAttribId.ToString());
            if (internalColumn == EInternalColumns.TaskState)
                return null;
            if (order < 1)
                return null;
            // An internal id without a known data type is rejected. GetDataType gives idTask an
            // empty type, for example, so an idTask column yields null.
            if ((attrib.Length == 0) && (columAttribId != 0))
                return null;

            var headerName = customizedColumnResult.DisplayName;
            // Localizes the header through the resource catalog with the key "<column
            // id>:DisplayName", falling back to the configured display name.
            headerName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(customColumnId, $"{customizedColumnResult.Id}:DisplayName", headerName);

            var sort = string.Empty;
            var field = string.Empty;

            // Negative type ids take the internal-column branch. Attribute ids and vocabulary type
            // ids go to the later branches.
            if (columAttribId < 0)
            {
                sort = GetSortNameByAttribType(internalColumn);
                field = GetColumnNameByHeader(headerName, ds, order);
                // The internal prefix plus the enum name identifies the internal column as its
                // field name. GetNameAttrib builds the same form for raw columns.
                nameAttrib = MagicFormDefs.pfxInternal + internalColumn.ToString();

                if (field.Length == 0)
                {
                    //Esta parte es primordial ya que si tenemos un nombre de usuario, nombre completo o locacion en el nombre de la columna
                    //con propiedades cambiadas, (se busca por encabezado y en este dictionario no hay dependiendo del idioma).
                    if (internalColumn == EInternalColumns.CurrentUserFullName || internalColumn == EInternalColumns.CurrentUserName || internalColumn == EInternalColumns.UserLocation)
                        field = GetColumnNameByHeader(headerName, ds, order, false);
                }

                //No tiene customización y bueno lo busca por nombre de columna
                if (field.Length == 0)
                {
                    // If neither header search finds a column, the fixed upper-case column name
                    // from GetFieldName is used.
                    field = GetFieldName(internalColumn);
                }

            }
            else if (customizedColumnResult.Attribute != null)
            {
                // For attributes, the field name is the xpath itself and the sort key is derived
                // from that path.
                nameAttrib = customizedColumnResult.Attribute.Xpath;
                sort = GetInternalFieldFromPath(customizedColumnResult.Attribute.Xpath);
            }
            else if (customizedColumnResult.InternalColumn == null && customizedColumnResult.Attribute == null)
            {
                DefinitionJson vocabulary = ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppPolicyManager>.Service.GetDefinition(customizedColumnResult.VocabularyDefinition.Value);
                nameAttrib = vocabulary.XPath.Xpath;
                sort = GetInternalFieldFromPath(nameAttrib);
            }

            // Non-internal columns are looked up by header and output order, first in CASETABLE
            // and then in TASKTABLE.
            if (field.Length == 0)
            {
                //busca de entre las columnas de resultado
                field = GetColumnNameByHeader(headerName, ds, order);
            }

            // The smart inbox overload passes the inbox column name, which is matched against
            // INTERNALALIAS in CASETABLE only.
            if (field.Length == 0 && internalName != null)
            {
                //busca de entre las columnas de resultado
                field = GetColumnNameByInternalName(internalName, ds.Tables["CASETABLE"]);
            }

            if (field.Length == 0)
                return null;


            var orderTypeColumn = 0;
            var ordered = false;
            // The column is flagged as sorted only when its resolved result column equals
            // orderField, ignoring case, and a direction was given.
            if ((field.Length > 0) && (orderField.Length > 0) && (field.Equals(orderField, StringComparison.OrdinalIgnoreCase)) && (orderType.Length > 0))
            {
                orderTypeColumn = Convert.ToInt32(orderType);
                ordered = true;
            }

            if (entGuid != null)
                attrib = "entity";

            // The data type is passed both as the display type and as the filter type. The sort
            // key is the one derived above.
            var mdvo = new MetadataVO(headerName, attrib, sort, field, orderTypeColumn, ordered, columAttribId, nameAttrib, true, fieldFilterName, attrib, entGuid);
            return mdvo;
        }

        /// <summary>
        /// Builds the internal sort key as the internal sort prefix plus a name. The three user
        /// columns use fixed names (USERLOCATION, USERFULLNAME, USERLOGINNAME), the same ones
        /// GetInternalFieldFromPath produces for their select expressions, so both routes yield
        /// equal sort keys. Every other column uses its enum name.
        /// </summary>
        static string GetSortNameByAttribType(EInternalColumns attribType)
        {
            string sort = string.Empty;
            switch (attribType)
            {
                case EInternalColumns.UserLocation:
                    sort = MagicFormDefs.pfxInternalSort + "USERLOCATION";
                    break;
                case EInternalColumns.CurrentUserFullName:
                    sort = MagicFormDefs.pfxInternalSort + "USERFULLNAME";
                    break;
                case EInternalColumns.CurrentUserName:
                    sort = MagicFormDefs.pfxInternalSort + "USERLOGINNAME";
                    break;
                default:
                    sort = MagicFormDefs.pfxInternalSort + attribType.ToString();
                    break;
            }

            return sort;
        }

        /// <summary>
        /// Builds metadata for a built-in smart inbox column named by its internal-column enum
        /// name. The returned entry is not flagged as custom. Its sort key is the internal sort
        /// prefix plus the enum name, and its filter name is the original name. It returns null for
        /// TaskState, for an order below 1, and for a column without a known data type.
        /// </summary>
        private MetadataVO GetColumnMetadata(string internalColumn, int order, string orderField, string orderType)
        {
            // An unknown name makes Enum.Parse throw an ArgumentException, which aborts the whole
            // metadata build.
            var intercolumn = (int)Enum.Parse(typeof(CustomColumnsInternal), internalColumn);
            var attrib = GetDataType(string.Empty, intercolumn.ToString());
            var sort = internalColumn;
            var internalColumn2 = (EInternalColumns)Enum.Parse(typeof(EInternalColumns), intercolumn.ToString());
            if (internalColumn2 == EInternalColumns.TaskState)
                return null;
            var field = GetFieldName(internalColumn2);

            // GetFieldName returns upper-case names, so CurrentTask and ExpiryDate are reset to
            // their full select expressions. After the split below, they come out as "CurrentTask"
            // and "wiEstimatedSolutionDate", in the letter case used by the result columns.
            if (internalColumn2 == EInternalColumns.CurrentTask)
                field = "tskDisplayName AS CurrentTask";
            if (internalColumn2 == EInternalColumns.ExpiryDate)
                field = "wiEstimatedSolutionDate AS wiEstimatedSolutionDate";

            if (field.Contains(" AS "))
            {
                field = field.Split(new string[] { " AS " }, StringSplitOptions.None)[1];
            }

            if (order < 1)
                return null;
            if ((attrib.Length == 0) && (intercolumn != 0))
                return null;


            // The header comes from the case-list caption of the field, or is the field name when
            // no caption exists.
            var headerName = GetHeaderName(field);
            var fieldName = MagicFormDefs.pfxInternalSort + internalColumn2.ToString();
            var nameAttrib = MagicFormDefs.pfxInternal + internalColumn2.ToString();

            var orderTypeColumn = 0;
            var ordered = false;
            if ((field.Length > 0) && (orderField.Length > 0) && (field.Equals(orderField, StringComparison.OrdinalIgnoreCase)) && (orderType.Length > 0))
            {
                orderTypeColumn = Convert.ToInt32(orderType);
                ordered = true;
            }

            //Orden para VxA
            var mdvo = new MetadataVO(headerName, attrib, fieldName, field, orderTypeColumn, ordered, intercolumn, nameAttrib, false, sort, attrib, null);
            return mdvo;
        }

        /// <summary>
        /// First builds lstCC, which maps each visible column name to a pair: the alias or header,
        /// and the header. CASETABLE columns come first, then TASKTABLE columns not already
        /// present. Then the case rows are walked. Every valid case id goes into lstAllCases, but
        /// only rows inside the requested page window get task information and values. A non-empty
        /// taskStateRequired other than "all" drops cases whose computed state differs. Each
        /// remaining case becomes a KeyStateVO with its header-keyed values, in row order. A
        /// non-empty lstMd reshapes the values to its keys at the end.
        /// </summary>
        public Dictionary<KeyStateVO, Dictionary<string, object>> GetCustomizedFieldsData(DataSet ds, Dictionary<string, string> lstMd, int idUser, string taskStateRequired, int page, int pageSize, int totalRows, ref List<int> lstAllCases, Dictionary<int, MetadataVO> metadata, bool isMobileDevice, bool allowColumnMerge = false)
        {
            var handlerUtil = new PrireNor.Web.Services.Rest.CaseHandler.Util.HandlerVOAssembler(_credential);
            var lstData = new Dictionary<KeyStateVO, Dictionary<string, object>>();
            var lstCC = new Dictionary<string, Tuple<string, string>>(StringComparer.OrdinalIgnoreCase);
            var processDefinition = new CItemWFBiz();

            #region definition
            foreach (DataColumn dc in ds.Tables["CASETABLE"].Columns)
            {
                string alias = dc.ExtendedProperties["INTERNALALIAS"]?.ToString();
                // Inclusion rule: a non-empty COLUMNHEADER always includes the column. An empty
                // header includes it only with a positive OUTPUTORDER. A missing header includes
                // it only when a case-list caption exists.
                if (dc.ExtendedProperties["COLUMNHEADER"] != null)
                {
                    if (dc.ExtendedProperties["COLUMNHEADER"].ToString().Length > 0)
                    {
                        string headerName = dc.ExtendedProperties["COLUMNHEADER"].ToString();
                        var value = new Tuple<string, string>(alias ?? headerName, headerName);
                        lstCC.Add(dc.ColumnName, value);
                    }
                    else
                    {
                        var headerName = GetHeaderName(dc.ColumnName);
                        var value = new Tuple<string, string>(alias?? headerName, headerName);

                        if (dc.ExtendedProperties["OUTPUTORDER"] != null &&
                            dc.ExtendedProperties["OUTPUTORDER"].ToString()
                                .Length > 0 && Convert.ToInt32(dc.ExtendedProperties["OUTPUTORDER"]) > 0)
                        {
                            lstCC.Add(dc.ColumnName, value);
                        }
                    }
                }
                else
                {
                    var headerName = GetHeaderName(dc.ColumnName);
                    if (!dc.ColumnName.Equals(headerName))
                    {
                        var value = new Tuple<string, string>(alias ?? headerName, headerName);
                        lstCC.Add(dc.ColumnName, value);
                    }
                }

            }

            // Task columns with the same name as a case column are ignored, so the case table's
            // header and alias win.
            if (ds.Tables.Contains("TASKTABLE"))
            {
                foreach (DataColumn dc in ds.Tables["TASKTABLE"].Columns)
                {
                    string alias = dc.ExtendedProperties["INTERNALALIAS"]?.ToString();
                    if (!lstCC.ContainsKey(dc.ColumnName))
                    {
                        if (dc.ExtendedProperties["COLUMNHEADER"] != null)
                        {
                            if (dc.ExtendedProperties["COLUMNHEADER"].ToString().Length > 0)
                            {
                                string headerName = dc.ExtendedProperties["COLUMNHEADER"].ToString();
                                var value = new Tuple<string, string>(alias ?? headerName, headerName);
                                lstCC.Add(dc.ColumnName, value);
                            }
                            else
                            {
                                var headerName = GetHeaderName(dc.ColumnName);
                                if (!dc.ColumnName.Equals(headerName))
                                {
                                    if (dc.ExtendedProperties["OUTPUTORDER"] != null &&
                                        dc.ExtendedProperties["OUTPUTORDER"].ToString().Length > 0
                                        && Convert.ToInt32(dc.ExtendedProperties["OUTPUTORDER"])
                                            > 0)
                                    {
                                        var value = new Tuple<string, string>(alias ?? headerName, headerName);
                                        lstCC.Add(dc.ColumnName, value);
                                    }
                                }
                            }
                        }
                        else
                        {
                            var headerName = GetHeaderName(dc.ColumnName);
                            if (!dc.ColumnName.Equals(headerName))
                            {
                                var value = new Tuple<string, string>(alias ?? headerName, headerName);
                                lstCC.Add(dc.ColumnName, value);
                            }
                        }
                    }
                }
            }
            #endregion

            #region data
            var partitionStart = 0;
            var partitionEnd = 0;
            // Example: 45 total rows with a page size of 20 give 3 pages. A page size of 0 turns
            // the division into infinity, and Convert.ToDecimal then throws an OverflowException.
            var totalPages = Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(Convert.ToDouble(totalRows) / pageSize)));
            // The page window is computed in row indexes. If the table holds more than one page,
            // it starts at (page - 1) * pageSize and moves back to the last full page when that is
            // past the end. Otherwise it starts at 0. Example: 50 rows, page 2, page size 20 give
            // rows 20 to 39. With 10 rows, every page number yields rows 0 to 9, because the table
            // is taken to hold only the requested page.
            if (ds.Tables["CASETABLE"].Rows.Count > pageSize)
            {
                partitionStart = (page * pageSize) - pageSize;
                if (partitionStart >= ds.Tables["CASETABLE"].Rows.Count)
                {
                    partitionStart = ds.Tables["CASETABLE"].Rows.Count - pageSize;
                }
            }

            partitionEnd = (page * pageSize);
            // The end is clipped to the last row. A table with a single row gets the window 0 to
            // 0.
            if (partitionEnd >= ds.Tables["CASETABLE"].Rows.Count)
            {
                partitionEnd = ds.Tables["CASETABLE"].Rows.Count - 1;
                if (ds.Tables["CASETABLE"].Rows.Count > 0 && partitionEnd == 0)
                    partitionEnd = 1;
                if (ds.Tables["CASETABLE"].Rows.Count == 1)
                    partitionEnd = 0;
            }
            else
            {
                partitionEnd--;
            }

            var favoritesFacade = new FavoritesHandlerFacade();

            var allCaseIds = new List<int>();
            var caseTable = ds.Tables["CASETABLE"];
            var idCaseColumn = caseTable.Columns["IDCASE"];

            List<CaseFavoriteInfo> favoritesCache = null;
            // For up to 100 rows, the credential user's case favorites are fetched in one call.
            // Larger tables make GetFavoriteStatus query each case separately.
            if (caseTable.Rows.Count <= 100)
            {
                favoritesCache = favoritesFacade.GetCaseFavorites(caseTable.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[idCaseColumn])), _credential.UserId);
            }

            var rowCounter = -1;

            // The upper-cased names of the public fields of InternalField. The merging path uses
            // them so that an internal column never fills a gap left by another column.
            var internalFieldList = typeof(InternalField).GetFields().Select(item => item.Name.ToUpper()).ToList();

            //recupera valores de las columnas CC
            foreach (DataRow dr in caseTable.Rows)
            {
                rowCounter++;
                // CASETABLE must contain IDCASE, RADNUMBER, IDPLAN, GUIDADHOCPROCESS, IDWORKFLOW,
                // IDPARENTCASE, IDWFCLASS and CASECLOSED, or the row indexer throws.
                int idCase = Convert.ToInt32(dr["IDCASE"].ToString());
                string radNumber = dr["RADNUMBER"].ToString();
                var idPlan = UtilCommons.NullToGuid(dr["IDPLAN"]);
                var idAdhocProcess = UtilCommons.NullToGuid(dr["GUIDADHOCPROCESS"]);
                var idWorkflow = UtilCommons.NullToInt(dr["IDWORKFLOW"], 0);
                var idWorkflowParen = UtilCommons.NullToInt(dr["IDPARENTCASE"], 0);
                // Rows with no workflow class, no plan and no ad hoc process whose CASECLOSED flag
                // is set are skipped. They are not counted in lstAllCases either.
                var isActivityOrProcessPlan = UtilCommons.NullToInt(dr["IDWFCLASS"], 0) == 0 && UtilCommons.NullToBool(dr["CASECLOSED"], false) &&
                             idPlan == Guid.Empty && idAdhocProcess == Guid.Empty;

                if (isActivityOrProcessPlan)
                    continue;

                // The definition is chosen by plan, then ad hoc process, then workflow id. Rows
                // for which none resolves are skipped before they are counted.
                var processDefinition2 = GetProcessDefinition(idWorkflow, idPlan, idAdhocProcess, idWorkflowParen, _credential);
                if (processDefinition2 == null)
                    continue;

                var idProcess = processDefinition2.Id;

                const string ColumnTaskState = "TASKSTATE";

                // Case ids are collected before the page check, so lstAllCases holds every valid
                // case in the data set. A case that occupies several rows is listed once.
                if (!allCaseIds.Contains(idCase))
                {
                    allCaseIds.Add(idCase);
                }

                if (!((rowCounter >= partitionStart) && (rowCounter <= partitionEnd)))
                    continue;

                var lstTasks = new List<TasksInfoVO>();
                var lstData2DataResult = new List<List<Tuple<string, string>>>();

                // For regular workflows, the row's workflow id is replaced by the id of the
                // resolved definition. That id is then used for the task state and stored in the
                // KeyStateVO.
                if (idPlan == Guid.Empty && idAdhocProcess == Guid.Empty)
                    idWorkflow = idProcess;

                var state = string.Empty;
                var idWfClass = UtilCommons.NullToInt(dr["IDWFCLASS"], 0);
                // Without a CASSOLUTIONDATE value, the due date stays at the default DateTime.
                var dueDate = (DateTime?)new DateTime();
                var processName = string.Empty;
                if (dr.Table.Columns.Contains("CASSOLUTIONDATE") && dr["CASSOLUTIONDATE"] != DBNull.Value)
                {
                    dueDate = Convert.ToDateTime(dr["CASSOLUTIONDATE"]);
                }
                if (dr.Table.Columns.Contains("WFCLSDISPLAYNAME"))
                {
                    // With the display-name column present, the name depends on the kind of case.
                    // Plans use PLANNAME, ad hoc processes use the definition's name, and regular
                    // workflows use the localized class name keyed by guidWFClass.
                    if (idPlan != Guid.Empty)
                    {
                        processName = UtilCommons.NullToString(dr["PLANNAME"], "");
                    }
                    else if (idAdhocProcess != Guid.Empty)
                    {
                        processName = processDefinition2.DisplayName;
                    }
                    else
                    {
                        processName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service
                                .GetStringMetadata(new Guid(UtilCommons.NullToString(dr["guidWFClass"], "")), "DisplayName", UtilCommons.NullToString(dr["WFCLSDISPLAYNAME"], ""));
                    }
                }
                else
                {
                    // Without that column, the name is localized by CASEGUID, with the
                    // definition's display name as the fallback. An empty result falls back to
                    // PLANNAME; a non-empty one is replaced by the definition name for ad hoc
                    // processes.
                    processName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service
                                .GetStringMetadata(UtilCommons.NullToGuid(dr["CASEGUID"]), "DisplayName", processDefinition2.DisplayName);
                    // En este caso viene de smartinbox y idplan.
                    if (string.IsNullOrEmpty(processName) && dr.Table.Columns.Contains("PLANNAME"))
                        processName = UtilCommons.NullToString(dr["PLANNAME"], "");
                    else if (idAdhocProcess != Guid.Empty)
                        processName = processDefinition2.DisplayName;
                }

                // Resolved once per case, either from the prefetched cache or through a per-case
                // query.
                IsFavoriteInfo favoriteInfo = GetFavoriteStatus(idUser, favoritesFacade, idCase, favoritesCache);
                // Uses CASECLOSED when the row has it, otherwise asks the workflow business
                // object.
                bool isOpen = IsCaseOpen(dr, processDefinition, idCase);
                bool isAborted = false;
                // A case counts as aborted when IDCASESTATE equals the Aborted process state. The
                // column must hold numeric text when present.
                if (dr.Table.Columns.Contains("IDCASESTATE") && dr["IDCASESTATE"] != null && Convert.ToInt32(dr["IDCASESTATE"].ToString()) == (int)EProcessState.Aborted)
                {
                    var processDA = new CProcessDA();
                    isAborted = true;
                    processDA.Dispose();
                }

                DataRow drTask = null;
                int idTaskType = 0;

                List<DataRow> drTasks = null;
                if (ds.Tables.Contains("TASKTABLE"))
                {
                    // The task rows for this case come from TASKTABLE, looked up through the
                    // case-handler assembler by the idCase column.
                    drTasks = handlerUtil.GetDataRow(idCase, ds.Tables["TASKTABLE"], "idCase");
                }

                if (drTasks != null)
                {
                    foreach (DataRow rowTask in drTasks)
                    {
                        idTaskType = UtilCommons.NullToInt(rowTask["idTaskType"], 0);
                        DateTime? aux;
                        aux = null;
                        // The estimated solution date is parsed from the row's text. An empty or
                        // unparsable value leaves the task's due date null.
                        if (DateTime.TryParse(rowTask["WiEstimatedSolutionDate"].ToString(), out var date))
                        {
                            //Validamos si es una Adhoc con el tipo de tarea Message Event
                            if (rowTask.Table.Columns.Contains("guidAdhocTask")
                                && UtilCommons.NullToGuid(rowTask["guidAdhocTask"]) != Guid.Empty)
                            {
                                // For ad hoc tasks, the type comes from the task definition in the
                                // ad hoc process, not from the idTaskType column.
                                idTaskType = (int)((CTaskVO)processDefinition2.GetAdhocTask(Guid.Parse(rowTask["guidAdhocTask"].ToString()))).TaskType;
                            }

                            //Omitimos la fecha estimada de solucion si es una tarea de Message Event
                            if (idTaskType != (int)PrireNor.Defs.ETaskType.MessageIntEvent)
                                aux = date;
                            else// Quitamos el valor de la fecha en el caso de tipo de tarea Message Event
                                rowTask["WiEstimatedSolutionDate"] = DBNull.Value;
                        }
                        // Regular workflow tasks get their state from the case utility, which also
                        // gets the workflow id. Plan and ad hoc tasks use the local GetState. A
                        // TASKSTATE column, which holds a date here, is preferred over the
                        // estimated solution date. A null or DBNull value is passed as
                        // DateTime.MinValue, which the local GetState reports as "Red".
                        if (idPlan == Guid.Empty && idAdhocProcess == Guid.Empty)
                        {

                            if (rowTask.Table.Columns.Contains("TASKSTATE"))
                            {
                                state = _caseUtil.GetState(rowTask[ColumnTaskState] is null || rowTask[ColumnTaskState] is DBNull ? DateTime.MinValue : Convert.ToDateTime(rowTask[ColumnTaskState]), idWorkflow);
                            }
                            else
                            {
                                state = _caseUtil.GetState(rowTask["WiEstimatedSolutionDate"] is null || rowTask["WiEstimatedSolutionDate"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(rowTask["wiEstimatedSolutionDate"]), idWorkflow);
                            }

                        }
                        else
                        {
                            if (rowTask.Table.Columns.Contains("TASKSTATE"))
                            {
                                state = GetState(rowTask[ColumnTaskState] is null || rowTask[ColumnTaskState] is DBNull ? DateTime.MinValue : Convert.ToDateTime(rowTask[ColumnTaskState]));

                            }
                            else
                            {
                                state = GetState(rowTask["WiEstimatedSolutionDate"] is null || rowTask["WiEstimatedSolutionDate"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(rowTask["wiEstimatedSolutionDate"]));
                            }

                        }
                        // A task id of 0 or null becomes -1, so later code can tell a real task by
                        // a positive id.
                        var idTask = UtilCommons.NullToInt(rowTask["idTask"], 0) == 0 ? -1 : UtilCommons.NullToInt(rowTask["idTask"], 0);
                        var idWorkItem = Convert.ToInt64(rowTask["idWorkItem"].ToString());
                        var idWorkItemState = ((EWorkItemState)UtilCommons.NullToInt(rowTask["idWorkItemState"], 0)).ToString();
                        var taskName = GetTaskName(processDefinition, idAdhocProcess, processDefinition2, rowTask, idTask, idPlan);
                        // On mobile devices, user-interaction and automatic tasks with a real id
                        // are checked for mobile access. A task without it is added as an empty
                        // TasksInfoVO. The mobile entry carries no due date. The continue skips
                        // the normal entry, so each task row adds exactly one task and one
                        // special-column list, keeping both lists aligned.
                        if (isMobileDevice)
                        {
                            if (idTaskType == (int)ETaskType.UserInteraction ||
                                idTaskType == (int)ETaskType.Automatic)
                            {
                                if (idTask > 0)
                                {
                                    var cTask = new CProcessDefinition().getTask(idTask);
                                    lstTasks.Add(cTask.MobileAccess
                                        ? new TasksInfoVO(idWorkItem, idTask, state, taskName, idWorkItemState)
                                        : new TasksInfoVO());
                                    lstData2DataResult.Add(SetDataSpecialColumns(rowTask));
                                    continue;
                                }
                            }
                        }

                        lstTasks.Add(new TasksInfoVO(idWorkItem, idTask, state, taskName, aux, idWorkItemState));
                        lstData2DataResult.Add(SetDataSpecialColumns(rowTask));
                    }
                }

                // The representative task row is the first that is not a message event. If every
                // task is a message event, it is the first task row.
                if (drTasks != null && drTasks.Count > 0)
                {
                    //Busca si hay una task de accion, de lo contario deja el resultado de la task list
                    foreach (DataRow rowTask in drTasks)
                    {
                        if (UtilCommons.NullToInt(rowTask["idTaskType"], 0) != (int)ETaskType.MessageIntEvent)
                        {
                            drTask = rowTask;
                            break;
                        }
                    }

                    if (drTask == null)
                        drTask = drTasks[0];
                }

                // A case without task rows asks the workflow business object for its current task.
                // That result is used only when it has columns.
                if (drTask == null)
                {
                    drTask = processDefinition.GetTaskInfo(idCase, idWfClass, idUser);
                    if (drTask != null && drTask.Table.Columns.Count > 0)
                    {
                        if (drTask.Table.Columns.Contains("TASKSTATE"))
                        {
                            state = _caseUtil.GetState(drTask[ColumnTaskState] is null || drTask[ColumnTaskState] is DBNull ? DateTime.MinValue : Convert.ToDateTime(drTask[ColumnTaskState]), idWorkflow);
                        }
                        else
                        {
                            state = _caseUtil.GetState(drTask["WiEstimatedSolutionDate"] is null || drTask["WiEstimatedSolutionDate"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(drTask["wiEstimatedSolutionDate"]), idWorkflow);
                        }
                        var idTask = Convert.ToInt32(drTask["idTask"].ToString());
                        var idWorkItem = Convert.ToInt64(drTask["idWorkItem"].ToString());
                        var idWorkItemState = ((EWorkItemState)UtilCommons.NullToInt(drTask["idWorkItemState"], 0)).ToString();
                        var taskName = GetTaskName(processDefinition, idAdhocProcess, processDefinition2, drTask, idTask, idPlan);

                        if (isMobileDevice &&
                            (idTaskType == (int)ETaskType.UserInteraction ||
                             idTaskType == (int)ETaskType.Automatic))
                        {
                            var cTask = new CProcessDefinition().getTask(idTask);
                            lstTasks.Add(cTask.MobileAccess
                                ? new TasksInfoVO(idWorkItem, idTask, state, taskName, idWorkItemState)
                                : new TasksInfoVO());
                        }
                        else
                        {
                            lstTasks.Add(new TasksInfoVO(idWorkItem, idTask, state, taskName, idWorkItemState));
                        }
                        lstData2DataResult.Add(SetDataSpecialColumns(drTask));
                    }

                    // A closed case with no task rows in TASKTABLE gets a placeholder task whose
                    // state comes from IDCASESTATE. Cancelled gives "cancelled", for example, and
                    // any state other than aborted, cancelled or compensation gives "lock". Its
                    // estimated date cell is empty, so the special columns still have one entry
                    // for it.
                    if (!isOpen)
                    {
                        //Este codigo se requiere para que en la pantalla de my cases en el caso de caso cerrado muestra un estado diferente a vacio
                        //Se valida adicionalmente el case state para verificar si esta Abortado pero con la ultima tarea cerrada, entonces muestra el status identificado con el case state.
                        int idTaskTypeTemp = 0;
                        int idTaskTemp = 0;
                        state = GetCaseCloseState(dr["IDCASESTATE"].ToString());
                        string taskName = "";
                        lstTasks.Add(new TasksInfoVO(idTaskTypeTemp, idTaskTemp, state, taskName, (string)null));
                        lstData2DataResult.Add(new List<Tuple<string, string>> { new Tuple<string, string>("wiEstimatedSolutionDate", "") });
                    }
                }

                // A null, empty or "all" filter keeps every case. Otherwise the case is dropped
                // unless the last computed state matches exactly, for example "Red".
                if (taskStateRequired != null && taskStateRequired.Length > 0 && taskStateRequired != "all" && state != taskStateRequired)
                    continue;

                var lstSubData = new Dictionary<string, object>();
                if (allowColumnMerge)
                {
                    lstSubData = GetDataWithColumnMerging(
                            ds,
                            dr,
                            processName,
                            drTask,
                            isOpen,
                            favoriteInfo,
                            lstData2DataResult,
                            internalFieldList,
                            lstTasks,
                            lstCC,
                            lstMd,
                            metadata);
                }
                else
                {
                    //busqueda de campos
                    #region case

                    foreach (var lData2Data in lstCC)
                    {
                        // The header is made unique against the keys already added for this case.
                        // A second column titled "Date" therefore stores its value under "Date "
                        // with a trailing space.
                        var fieldValue = NewFieldValue(lData2Data.Value.Item2, lstSubData);
                        // A column is emitted when lstMd asks for its header, when lstMd is empty
                        // (meaning all columns), or when the metadata knows the column.
                        if (lstMd.ContainsKey(fieldValue) || lstMd.Count == 0 || existsInMetadata(lData2Data.Key, metadata))
                        {
                            if (ds.Tables["CASETABLE"].Columns.Contains(lData2Data.Key))
                            {
                                if (!lstSubData.ContainsKey(fieldValue))
                                {
                                    // The case row supplies the value when the case has a
                                    // representative task, is closed, has no task table or task
                                    // rows, or is a favorite. Any other open case takes its
                                    // case-table values through AddInformationFromCaseTable.
                                    if (drTask != null || !isOpen || !ds.Tables.Contains("TASKTABLE") || ds.Tables["TASKTABLE"].Rows.Count == 0 || favoriteInfo.IsFavorite)
                                    {
                                        if (dr.Table.Columns.Contains(lData2Data.Key))
                                        {
                                            // The special per-task columns become a list of
                                            // strings, CURRENTTASK becomes the task list, and
                                            // WFCLSDISPLAYNAME becomes the computed process name.
                                            // TASKSTATE is never emitted. Other columns copy the
                                            // raw cell, DBNull included.
                                            if (IsColumsEspecial(lData2Data.Key))
                                            {
                                                if (lstData2DataResult.Count > 0)
                                                    lstSubData.Add(fieldValue, FilterColumnsByKey(lstData2DataResult, lData2Data.Key));
                                            }
                                            else if (lData2Data.Key.ToUpper() == "CURRENTTASK")
                                            {
                                                if (lstTasks.Count > 0)
                                                    lstSubData.Add(fieldValue, lstTasks);
                                            }
                                            else if (lData2Data.Key.ToUpper() == "WFCLSDISPLAYNAME")
                                            {
                                                lstSubData.Add(fieldValue, processName);
                                            }
                                            else if (lData2Data.Key.ToUpper() != ColumnTaskState)
                                            {
                                                lstSubData.Add(fieldValue, dr[lData2Data.Key]);
                                            }
                                        }
                                        else
                                        {
                                            lstSubData.Add(fieldValue, string.Empty);
                                        }
                                    }
                                    else if (dr.Table.Columns.Contains(lData2Data.Key) && ds.Tables["TASKTABLE"].Rows.Count > 0)
                                    {
                                        //En el caso especial de case abiertos
                                        //hay campos que es posible que no este en el taskList, se unen con el caseList
                                        AddInformationFromCaseTable(dr, processName, lstSubData, lData2Data, fieldValue);
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                    #region task
                    // The task pass fills only headers still missing after the case pass. Closed
                    // cases get just the special columns and CURRENTTASK here. Open cases read the
                    // remaining cells from the representative task row.
                    foreach (var lData2Data in lstCC)
                    {
                        var fieldValue = NewFieldValue(lData2Data.Value.Item2, lstSubData);
                        if (lstMd.ContainsKey(fieldValue) || lstMd.Count == 0 || existsInMetadata(lData2Data.Key, metadata))
                        {
                            if (ds.Tables.Contains("TASKTABLE") && ds.Tables["TASKTABLE"].Columns.Contains(lData2Data.Key))
                            {
                                if (!lstSubData.ContainsKey(fieldValue))
                                {
                                    if (!isOpen)
                                    {
                                        if (IsColumsEspecial(lData2Data.Key))
                                        {
                                            if (lstData2DataResult.Count > 0)
                                                lstSubData.Add(fieldValue, FilterColumnsByKey(lstData2DataResult, lData2Data.Key));
                                        }

                                        if (lData2Data.Key.ToUpper() == "CURRENTTASK")
                                        {
                                            if (lstTasks.Count > 0)
                                                lstSubData.Add(fieldValue, lstTasks);
                                        }
                                    }
                                    else
                                    {
                                        if (drTask != null)
                                        {
                                            if (drTask.Table.Columns.Contains(lData2Data.Key))
                                            {
                                                if (IsColumsEspecial(lData2Data.Key))
                                                {
                                                    if (lstData2DataResult.Count > 0)
                                                        lstSubData.Add(fieldValue, FilterColumnsByKey(lstData2DataResult, lData2Data.Key));
                                                }
                                                else if (lData2Data.Key.ToUpper() == "CURRENTTASK")
                                                {
                                                    if (lstTasks.Count > 0)
                                                        lstSubData.Add(fieldValue, lstTasks);
                                                }
                                                else if (lData2Data.Key.ToUpper() != ColumnTaskState)
                                                {
                                                    lstSubData.Add(fieldValue, drTask[lData2Data.Key]);
                                                }
                                            }
                                            else
                                            {
                                                lstSubData.Add(fieldValue, string.Empty);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }

                // A case that ends up with no values at all is left out of the result.
                if (lstSubData.Count > 0)
                {
                    lstData.Add(new KeyStateVO
                    {
                        IdCase = idCase,
                        RadNumber = radNumber,
                        IdWfClass = idWfClass,
                        IdWorkFlow = idWorkflow,
                        TaskState = state,
                        CurrentPage = page,
                        TotalPages = totalPages,
                        IsFavorite = favoriteInfo.IsFavorite,
                        GuidFavorite = favoriteInfo.GuidFavorite,
                        IsOpen = isOpen,
                        IsAborted = isAborted,
                        ProcessName = processName,
                        DueDate = (DateTime)dueDate,
                        TaskInfoList = lstTasks,
                        IsContextualized = IsContextualizedPlan(dr),
                        IsActivityPlan = IsActivityPlan(dr),
                        IdAdhocProcess = IdAdhocProcess(dr),
                    }, lstSubData);
                }

            }
            #endregion

            #region ordenamiento
            //Realizar ordenamiento por datos
            if (lstMd.Count > 0)
                lstData = SortVO(lstData, lstMd, metadata, lstCC);
            // Assigned only after every row is processed. It holds every counted case id,
            // including those outside the page window and those removed by the state filter.
            lstAllCases = allCaseIds;

            #endregion
            return lstData;
        }
        /// <summary>
        /// Used for open cases that have task rows but no representative task row. The process name
        /// replaces WFCLSDISPLAYNAME, TASKSTATE is skipped, and every other column copies the case
        /// cell.
        /// </summary>
        private static void AddInformationFromCaseTable(DataRow dr, string processName, Dictionary<string, object> lstSubData, KeyValuePair<string, Tuple<string, string>> field, string fieldValue)
        {
            if (field.Key.ToUpper() == "WFCLSDISPLAYNAME")
            {
                lstSubData.Add(fieldValue, processName);
            }
            else if (field.Key.ToUpper() != "TASKSTATE")
            {
                lstSubData.Add(fieldValue, dr[field.Key]);
            }
        }

        /// <summary>
        /// Same two-pass fill as the normal path, but the output is keyed by the header (Item2).
        /// Columns that share an alias or header (Item1) are merged, and lstFieldKey records which
        /// output key each one claimed. A later column with the same Item1 writes its value only
        /// when the first value is DBNull and the column is not an internal field. With one field
        /// per process under a shared alias, each case therefore shows whichever column holds its
        /// value.
        /// </summary>
        private Dictionary<string, object> GetDataWithColumnMerging(
            DataSet ds, DataRow dr, string processName, DataRow drTask,
            bool isOpen, IsFavoriteInfo favInfo, List<List<Tuple<string, string>>> especiaList,
            List<string> internalFieldList, List<TasksInfoVO> taskInfoList,
            Dictionary<string, Tuple<string, string>> lstCC,
            Dictionary<string, string> lstMd, Dictionary<int, MetadataVO> metadata)
        {
            var lstSubData = new Dictionary<string, object>();
            var lstFieldKey = new Dictionary<string, string>();

            //Primero columnas del case
            foreach (var lData2Data in lstCC)
            {
                var fieldValue = lData2Data.Value.Item1;
                // A column counts when lstMd is empty or names its alias. Failing that, the
                // metadata is checked for the column name and then for the alias.
                bool haveMetadata = lstMd.Count == 0 || lstMd.ContainsKey(fieldValue);
                if (!haveMetadata)
                {
                    haveMetadata = existsInMetadata(lData2Data.Key, metadata);
                    if (!haveMetadata)
                        haveMetadata = existsInMetadata(fieldValue, metadata);
                }

                if (haveMetadata && ds.Tables["CASETABLE"].Columns.Contains(lData2Data.Key))
                {
                    if (!lstFieldKey.ContainsKey(fieldValue))
                    {
                        if (drTask != null || !isOpen || !ds.Tables.Contains("TASKTABLE") || ds.Tables["TASKTABLE"].Rows.Count == 0 || favInfo.IsFavorite)
                        {
                            if (dr.Table.Columns.Contains(lData2Data.Key))
                            {
                                if (IsColumsEspecial(lData2Data.Key))
                                {
                                    if (especiaList.Count > 0)
                                    {
                                        lstSubData.Add(lData2Data.Value.Item2,
                                            FilterColumnsByKey(especiaList, lData2Data.Key));
                                        lstFieldKey.Add(fieldValue, lData2Data.Value.Item2);
                                    }
                                }
                                else if (lData2Data.Key.ToUpper() == "CURRENTTASK")
                                {
                                    if (taskInfoList.Count > 0)
                                    {
                                        lstSubData.Add(lData2Data.Value.Item2, taskInfoList);
                                        lstFieldKey.Add(fieldValue, lData2Data.Value.Item2);
                                    }
                                }
                                else if (lData2Data.Key.ToUpper() == "WFCLSDISPLAYNAME")
                                {
                                    lstSubData.Add(lData2Data.Value.Item2, processName);
                                    lstFieldKey.Add(fieldValue, lData2Data.Value.Item2);
                                }
                                else if (lData2Data.Key.ToUpper() != "TASKSTATE")
                                {
                                    lstSubData.Add(lData2Data.Value.Item2, dr[lData2Data.Key]);
                                    lstFieldKey.Add(fieldValue, lData2Data.Value.Item2);
                                }
                            }
                            else
                            {
                                lstSubData.Add(lData2Data.Value.Item2, string.Empty);
                                lstFieldKey.Add(fieldValue, lData2Data.Value.Item2);
                            }
                        }
                    }
                    else //otra columna con el mismo nombre de encabezado
                    {
                        // Filling a DBNull slot lets a merged column take its value from whichever
                        // of its source columns is populated for this case.
                        if (!internalFieldList.Contains(lData2Data.Key.ToUpper()) && lstSubData[lstFieldKey[fieldValue]] == DBNull.Value)
                        {
                            lstSubData[lstFieldKey[fieldValue]] = dr[lData2Data.Key];
                        }
                    }
                }
            }

            //Ahora columnas del task
            foreach (var lData2Data in lstCC)
            {
                var fieldValue = lData2Data.Value.Item1;
                bool haveMetadata = lstMd.Count == 0 || lstMd.ContainsKey(fieldValue);
                if (!haveMetadata)
                {
                    haveMetadata = existsInMetadata(lData2Data.Key, metadata);
                    if (!haveMetadata)
                        haveMetadata = existsInMetadata(fieldValue, metadata);
                }

                if (haveMetadata && ds.Tables.Contains("TASKTABLE") && ds.Tables["TASKTABLE"].Columns.Contains(lData2Data.Key))
                {
                    if (!lstFieldKey.ContainsKey(fieldValue))
                    {
                        if (!isOpen)
                        {
                            if (IsColumsEspecial(lData2Data.Key))
                            {
                                if (especiaList.Count > 0)
                                {
                                    lstSubData.Add(lData2Data.Value.Item2,
                                        FilterColumnsByKey(especiaList, lData2Data.Key));
                                    lstFieldKey.Add(fieldValue, lData2Data.Value.Item2);
                                }
                            }

                            if (lData2Data.Key.ToUpper() == "CURRENTTASK")
                            {
                                if (taskInfoList.Count > 0)
                                {
                                    lstSubData.Add(lData2Data.Value.Item2, taskInfoList);
                                    lstFieldKey.Add(fieldValue, lData2Data.Value.Item2);
                                }

                            }
                        }
                        else
                        {
                            if (drTask != null)
                            {
                                if (drTask.Table.Columns.Contains(lData2Data.Key))
                                {
                                    if (IsColumsEspecial(lData2Data.Key))
                                    {
                                        if (especiaList.Count > 0)
                                        {
                                            lstSubData.Add(lData2Data.Value.Item2, FilterColumnsByKey(especiaList, lData2Data.Key));
                                            lstFieldKey.Add(fieldValue, lData2Data.Value.Item2);
                                        }
                                    }
                                    else if (lData2Data.Key.ToUpper() == "CURRENTTASK")
                                    {
                                        if (taskInfoList.Count > 0)
                                        {
                                            lstSubData.Add(lData2Data.Value.Item2, taskInfoList);
                                            lstFieldKey.Add(fieldValue, lData2Data.Value.Item2);
                                        }
                                    }
                                    else if (lData2Data.Key.ToUpper() != "TASKSTATE")
                                    {
                                        lstSubData.Add(lData2Data.Value.Item2, drTask[lData2Data.Key]);
                                        lstFieldKey.Add(fieldValue, lData2Data.Value.Item2);
                                    }
                                }
                                else
                                {
                                    lstSubData.Add(lData2Data.Value.Item2, string.Empty);
                                    lstFieldKey.Add(fieldValue, lData2Data.Value.Item2);
                                }
                            }
                        }
                    }
                    else //otra columna con el mismo nombre de encabezado
                    {
                        if (!internalFieldList.Contains(lData2Data.Key.ToUpper()) && lstSubData[lstFieldKey[fieldValue]] == DBNull.Value)
                        {
                            lstSubData[lstFieldKey[fieldValue]] = dr[lData2Data.Key];
                        }
                    }
                }
            }

            return lstSubData;
        }

        /// <summary>
        /// Picks the task's display name by case kind. Ad hoc cases use the ad hoc task definition
        /// named by guidAdhocTask, plan cases use activityPlanName from the task row, and regular
        /// workflows use GetTaskNameForDefault. The wfBiz argument is not read.
        /// </summary>
        private string GetTaskName(CItemWFBiz wfBiz, Guid guidAdHocProcess, CProcessDefinition processDefinition, DataRow drT, int idTask, Guid guidPlan)
        {
            var taskName = string.Empty;
            var adHoc = guidAdHocProcess != Guid.Empty;
            var plan = guidPlan != Guid.Empty;

            if (adHoc)
            {
                taskName =
                    ((CTaskVO) processDefinition.GetAdhocTask(UtilCommons.NullToGuid(drT["guidAdhocTask"])))
                    .DisplayName;
            }
            else if (plan)
            {
                taskName = UtilCommons.NullToString(drT["activityPlanName"], "");
            }
            else
            {
                taskName = GetTaskNameForDefault(drT, idTask);
            }

            return taskName;
        }

        /// <summary>
        /// Prefers the CurrentTask column of the task row and otherwise loads the task definition
        /// by id for its display name.
        /// </summary>
        private string GetTaskNameForDefault(DataRow drT, int idTask)
        {
            string taskName;
            if (drT.Table.Columns.Contains("CurrentTask"))
            {
                taskName = drT["CurrentTask"].ToString();
            }
            else
            {
                taskName = new CProcessDefinition().getTask(idTask).DisplayName;
            }

            return taskName;
        }

        /// <summary>
        /// A CASECLOSED value of 0 means open. The value must not be DBNull, because Convert.ToByte
        /// cannot convert it. Without the column, the workflow business object is asked per case.
        /// </summary>
        private static bool IsCaseOpen(DataRow row, CItemWFBiz wfBiz, int idCase)
        {
            if (row.Table.Columns.Contains("CASECLOSED"))
            {
                return (Convert.ToByte(row["CASECLOSED"]) == 0);
            }
            else
            {
                return wfBiz.IsCaseOpen(idCase);
            }
        }

        /// <summary>
        /// With a cache, the case is looked up in the favorites prefetched for the credential's
        /// user, and idUser is not used. Without one, the facade is asked about this one case for
        /// idUser.
        /// </summary>
        private static IsFavoriteInfo GetFavoriteStatus(int idUser, FavoritesHandlerFacade fac, int idCase,
            List<CaseFavoriteInfo> favoriteCache)
        {
            //Must distinguish between user favorites
            if (favoriteCache != null)
            {
                var caseFavoriteInfo = favoriteCache.Find(fav => fav.IdCase == idCase);
                return caseFavoriteInfo != null
                    ? new IsFavoriteInfo {IsFavorite = true, GuidFavorite = caseFavoriteInfo.IdFavorite.ToString()}
                    : new IsFavoriteInfo(false, string.Empty);
            }

            return fac.IsFavorite(idCase.ToString(), FavoritesTypes.CASES, idUser);
        }

        /// <summary>
        /// Returns one pair per special column that exists in the row's table. A DateTime value is
        /// written with _jsonDateTimeFormat; any other value uses ToString, so DBNull becomes an
        /// empty string.
        /// </summary>
        private List<Tuple<string, string>> SetDataSpecialColumns(DataRow row)
        {
            return _columnsByCase.Where(columnsString => row.Table.Columns.Contains(columnsString))
                .Select(columnsString =>
                    new Tuple<string, string>(columnsString, row[columnsString] is DateTime
                        ? Convert.ToDateTime(row[columnsString]).ToString(_jsonDateTimeFormat)
                        : row[columnsString].ToString())).ToList();
        }

        /// <summary>
        /// Case-insensitive membership test against the four per-task special columns.
        /// </summary>
        private bool IsColumsEspecial(string key)
        {
            return _columnsByCase.Any(column => column.Equals(key, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Flattens the per-task lists and keeps every value stored under key, in task order.
        /// Example: two tasks with CurrentFullname values give a two-item list.
        /// </summary>
        private List<string> FilterColumnsByKey(IEnumerable<List<Tuple<string, string>>> especiaList, string key)
        {
            return (from tuples in especiaList.SelectMany(tuples => tuples)
                    where tuples.Item1.Equals(key, StringComparison.OrdinalIgnoreCase)
                    select tuples.Item2)
                .ToList();
        }

        /// <summary>
        /// For each created-case statistic, the localized class name is paired with its
        /// description, form render version and offline flags. Classes without a process definition
        /// are skipped. Requires the workflow manager from the two-argument constructor.
        /// </summary>
        public List<WFClassInfo> GetRecentProcesses(List<UserStatisticsCreatedCase> recentProcess)
        {
            var lista = new List<WFClassInfo>();
            foreach (UserStatisticsCreatedCase proccessStatistic in recentProcess)
            {
                int idWFClass = proccessStatistic.IdWFClass;
                string displayName = proccessStatistic.WFClass.DisplayName;

                displayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(proccessStatistic.WFClass.Guid, "DisplayName", displayName);

                string description = proccessStatistic.WFClass.Description;
                CProcessDefinition proccessDefinition = CProcessDefinitionManager.getProcessDefinition(_credential, idWFClass);
                if (proccessDefinition == null)
                    continue;

                var hasOfflineForm = HasOffLineForm(idWFClass);
                // Whether the offline form is forced is derived from whether the class has an
                // offline form at all.
                var isOfflineForcedForm = _wfManager.GetForceOffline(hasOfflineForm);

                var info = new WFClassInfo(idWFClass, displayName, description, Convert.ToInt32(proccessDefinition.FormsRenderVersion), hasOfflineForm, isOfflineForcedForm);
                lista.Add(info);
            }

            return lista;
        }

        /// <summary>
        /// Rows are taken in table order. Repeated class ids and classes without a definition are
        /// skipped, and the loop stops once numberOfProcess entries are collected. A
        /// numberOfProcess of 0 or less still returns one entry, because the limit is checked after
        /// each add. The display name is localized before the duplicate check, so every row needs a
        /// valid guidWFClass.
        /// </summary>
        public List<WFClassInfo> GetRecentProcesses(DataTable dt, int numberOfProcess)
        {
            var lista = new List<WFClassInfo>();

            List<int> idWFClassAdded = new List<int>();
            foreach (DataRow dr in dt.Rows)
            {
                int idWFClass = Convert.ToInt32(dr["idwfclass"]);
                string displayName = Convert.ToString(dr["wfclsdisplayname"]);
                displayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(new Guid(UtilCommons.NullToString(dr["guidWFClass"], "")), "DisplayName", displayName);
                string description = Convert.ToString(dr["wfClsDescription"]);
                if (!idWFClassAdded.Contains(idWFClass))
                {
                    CProcessDefinition processDefinition = CProcessDefinitionManager.getProcessDefinition(_credential,
                                                                                                          idWFClass);
                    if (processDefinition != null)
                    {
                        var hasOfflineForm = HasOffLineForm(idWFClass);
                        var isOfflineForcedForm = _wfManager.GetForceOffline(hasOfflineForm);

                        var info = new WFClassInfo(idWFClass, displayName, description, Convert.ToInt32(processDefinition.FormsRenderVersion), hasOfflineForm, isOfflineForcedForm);
                        lista.Add(info);
                        idWFClassAdded.Add(idWFClass);
                        if (lista.Count >= numberOfProcess)
                        {
                            break;
                        }

                    }
                }
            }
            return lista;
        }

        /// <summary>
        /// Collects the wfVersion text of every row in table order, repeats included, under the
        /// given class id.
        /// </summary>
        public VersionVO GetProcessVersion(int idWFClass, DataTable dt)
        {
            var lstVersions = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                string wfVersion = Convert.ToString(dr["wfVersion"]);
                lstVersions.Add(wfVersion);
            }

            var version = new VersionVO(idWFClass, lstVersions);

            return version;
        }

        /// <summary>
        /// On mobile devices, user-interaction and automatic tasks are listed only when
        /// tskMobileAccess is set. Other task types, and every task on other devices, are always
        /// listed. Each row must carry idTask, tskDisplayName, tskMobileAccess and idTaskType.
        /// </summary>
        public List<TasksInfoVO> GetTaskInfo(DataTable dt, bool isMobileDevice)
        {
            var lstTasks = new List<TasksInfoVO>();
            foreach (DataRow dr in dt.Rows)
            {
                int idTask = Convert.ToInt32(dr["idTask"]);
                string tskDisplayName = Convert.ToString(dr["tskDisplayName"]);
                bool tskMobileAccess = Convert.ToBoolean(dr["tskMobileAccess"]);
                int idTaskType = Convert.ToInt32(dr["idTaskType"]);
                if (isMobileDevice)
                {
                    if (idTaskType == (int)ETaskType.UserInteraction ||
                        idTaskType == (int)ETaskType.Automatic)
                    {
                        if (tskMobileAccess)
                        {
                            var task = new TasksInfoVO { IdTask = idTask, TaskName = tskDisplayName };
                            lstTasks.Add(task);
                        }
                        continue;

                    }

                }

                var taskInfo = new TasksInfoVO { IdTask = idTask, TaskName = tskDisplayName };
                lstTasks.Add(taskInfo);
            }

            return lstTasks;
        }

        /// <summary>
        /// Flattens the cases into one CasesReturn per task, so a case with three tasks appears
        /// three times and a case with no tasks not at all. Page and TotalPages come from the last
        /// case seen. numberOfFields caps the copied columns (-1 means no cap), and task lists are
        /// skipped without counting. Example: values A, task list, B, C with a cap of 2 give A and
        /// B.
        /// </summary>
        public CasesList GetCases(CustomizedColumnsData customizedColumnsData, int numberOfFields)
        {
            var casesList = new CasesList();
            casesList.Cases = new List<CasesReturn>();
            foreach (var item in customizedColumnsData.Data)
            {
                var keyState = item.Key;
                var customizedValues = item.Value;
                casesList.Page = keyState.CurrentPage;
                casesList.TotalPages = keyState.TotalPages;
                foreach (var task in keyState.TaskInfoList)
                {
                    var caseReturn = new CasesReturn();
                    caseReturn.IdCase = keyState.IdCase;
                    caseReturn.ProcessName = keyState.ProcessName;
                    caseReturn.DueDate = keyState.DueDate;
                    caseReturn.IsFavorite = keyState.IsFavorite;
                    caseReturn.GuidFavorite = keyState.GuidFavorite;
                    caseReturn.IdWorkitem = task.IdWorkitem;
                    caseReturn.IdTask = task.IdTask;
                    caseReturn.ActivityName = task.TaskName;
                    caseReturn.IdWfClass = item.Key.IdWfClass;
                    caseReturn.CustomizedColumns = new Dictionary<string, object>();
                    int counter = 0;
                    foreach (var customizedValue in customizedValues)
                    {
                        if ((numberOfFields == -1) || (numberOfFields > counter))
                        {
                            //Se ignora el objeto especial de tareas, esto para los casos que se usan desde diferentes consultas
                            if ((customizedValue.Value as List<TasksInfoVO>) != null)
                                continue;

                            caseReturn.CustomizedColumns.Add(customizedValue.Key, customizedValue.Value);
                            counter++;
                        }
                    }
                    casesList.Cases.Add(caseReturn);
                }
            }
            return casesList;
        }

        /// <summary>
        /// A non-empty column-header property wins. Otherwise the case-list caption for the column
        /// name is used.
        /// </summary>
        public string GetHeaderName(DataColumn dcCol)
        {
            if (dcCol.ExtendedProperties.ContainsKey(QueryConsts.ColumnHeaderProperty))
            {
                if (dcCol.ExtendedProperties[QueryConsts.ColumnHeaderProperty].ToString().Length > 0)
                {
                    return dcCol.ExtendedProperties[QueryConsts.ColumnHeaderProperty].ToString();
                }
            }

            return GetHeaderName(dcCol.ColumnName);
        }

        /// <summary>
        /// When no caption exists, the column name itself is returned. Callers rely on this: a
        /// header equal to the column name means the column has no readable header.
        /// </summary>
        public string GetHeaderName(string columnName)
        {
            var headerName = CCaseList.GetColumnCaption(columnName);
            if (headerName == null)
                headerName = columnName;
            if (headerName.Length == 0)
                headerName = columnName;
            return headerName;
        }

        /// <summary>
        /// A non-empty attribute type is parsed into EDataType by name or number. Otherwise the id
        /// selects an internal column: user columns map to VarChar, date columns to DateTime,
        /// name-like columns to NVarChar. idTask and any unlisted internal column give an empty
        /// string, which callers treat as an unsupported column.
        /// </summary>
        private string GetDataType(string attribType, string idAttrib)
        {
            var attrib = string.Empty;
            // Es un atributo
            if (attribType.Length > 0)
            {
                var datatype = (EDataType)Enum.Parse(typeof(EDataType), attribType);
                attrib = datatype.ToString();
            }
            else
            // Es una columna interna
            {
                var intColumn = (EInternalColumns)Enum.Parse(typeof(EInternalColumns), idAttrib);
                switch (intColumn)
                {
                    case EInternalColumns.UserLocation:
                    case EInternalColumns.CurrentUserFullName:
                    case EInternalColumns.CurrentUserName:
                        attrib = EDataType.VarChar.ToString();
                        break;
                    case EInternalColumns.idTask:
                        attrib = string.Empty;
                        break;
                    case EInternalColumns.SolutionDate:
                        attrib = EDataType.DateTime.ToString();
                        break;
                    case EInternalColumns.ExpiryDate:
                        attrib = EDataType.DateTime.ToString();
                        break;
                    case EInternalColumns.CreationDate:
                        attrib = EDataType.DateTime.ToString();
                        break;
                    case EInternalColumns.CurrentTask:
                    case EInternalColumns.CaseBAWorkflowClass:
                    case EInternalColumns.CaseCategory:
                    case EInternalColumns.RadNumber:
                    case EInternalColumns.TaskState:
                        attrib = EDataType.NVarChar.ToString();
                        break;
                }
            }

            return attrib;
        }

        /// <summary>
        /// Rebuilds each case's value dictionary with only the keys of lstMd, in lstMd order. A
        /// value is found under the key itself, or through the metadata field name and its lstCC
        /// header, or through a column whose alias equals that field name. Keys known to the
        /// metadata but without a value get null; unknown keys are dropped. IsNew is set here, true
        /// when any task is Active, so it stays at its default when lstMd is empty.
        /// </summary>
        private Dictionary<KeyStateVO, Dictionary<string, object>> SortVO(Dictionary<KeyStateVO, Dictionary<string, object>> lst, Dictionary<string, string> lstMd, Dictionary<int, MetadataVO> metadata, Dictionary<string, Tuple<string, string>> lstCC)
        {
            var keys = new Dictionary<KeyStateVO, Dictionary<string, object>>();

            foreach (var item in lst)
            {
                var idCase = item.Key.IdCase;
                var radNumber = item.Key.RadNumber;
                var idWorkFlow = item.Key.IdWorkFlow;
                var idWfClass = item.Key.IdWfClass;
                var taskState = item.Key.TaskState;
                var currentPage = item.Key.CurrentPage;
                var totalPages = item.Key.TotalPages;
                var isFavorite = item.Key.IsFavorite;
                var guidFavorite = item.Key.GuidFavorite;
                var isOpen = item.Key.IsOpen;
                var isAborted = item.Key.IsAborted;
                var processName = item.Key.ProcessName;
                var dueDate = item.Key.DueDate;
                var taskInfoList = item.Key.TaskInfoList;
                var newVO = taskInfoList.Any(obj => obj.WorkItemState == EWorkItemState.Active.ToString());
                var valuesItems = item.Value;

                var subItems = new Dictionary<string, object>();
                foreach (var metaItem in lstMd)
                {
                    var orderKey = metaItem.Key;

                    if (valuesItems.ContainsKey(orderKey) || existsInMetadata(orderKey, metadata))
                    {

                        object value = null;

                        if (valuesItems.ContainsKey(orderKey))
                        {
                            value = valuesItems[orderKey];
                        }
                        //Comparar en el caso de ordenar por columnas que representan campos calculados
                        else
                        {
                            string fieldName = GetMetadataName(orderKey, metadata);
                            if (lstCC.ContainsKey(fieldName))
                            {
                                var uniqueKey = lstCC[fieldName].Item2;
                                if (valuesItems.Keys.Contains(uniqueKey))
                                {
                                    value = valuesItems[uniqueKey];
                                }
                            }
                            else
                            {
                                var fieldValue = lstCC.Values.FirstOrDefault(obj => obj.Item1 == fieldName);
                                if(fieldValue != null && valuesItems.Keys.Contains(fieldValue.Item2))
                                {
                                    value = valuesItems[fieldValue.Item2];
                                }
                            }
                        }
                        subItems.Add(orderKey, value);
                    }
                }

                keys.Add(new KeyStateVO
                {
                    IdCase = idCase,
                    RadNumber = radNumber,
                    IdWfClass = idWfClass,
                    IdWorkFlow = idWorkFlow,
                    TaskState = taskState,
                    CurrentPage = currentPage,
                    TotalPages = totalPages,
                    IsFavorite = isFavorite,
                    GuidFavorite = guidFavorite,
                    IsOpen = isOpen,
                    IsAborted = isAborted,
                    ProcessName = processName,
                    DueDate = dueDate,
                    TaskInfoList = taskInfoList,
                    IsContextualized = item.Key.IsContextualized,
                    IsActivityPlan = item.Key.IsActivityPlan,
                    IdAdhocProcess = item.Key.IdAdhocProcess,
                    IsNew = newVO,
                }, subItems);
            }

            return keys;
        }

        /// <summary>
        /// Classifies a date against the current time. Before now is "Red", later today (up to
        /// 23:59:59) is "Yellow", and after that moment is "Green". A null date, or one exactly
        /// equal to now or to the end of today, gives an empty string. Example: at 10:00, a date of
        /// 15:00 the same day gives "Yellow". The end of today is built as text and parsed in the
        /// current culture.
        /// </summary>
        public string GetState(DateTime? estimatedSolutionDate)
        {
            if (!estimatedSolutionDate.HasValue)
                return string.Empty;

            const string strSpanDate = " 23:59:59";

            var dateToday = DateTime.Now;
            var dateTomorrow = Convert.ToDateTime(DateTime.Today.ToShortDateString() + strSpanDate);
            var taskState = string.Empty;
            if (estimatedSolutionDate < dateToday)
                taskState = "Red";
            else if (estimatedSolutionDate > dateToday && estimatedSolutionDate < dateTomorrow)
                taskState = "Yellow";
            else if (estimatedSolutionDate > dateTomorrow)
                taskState = "Green";
            else if (CWorkflowManager.ExtendedDurationEnabled && (estimatedSolutionDate < dateToday))
                taskState = "Black";

            return taskState;
        }

        /// <summary>
        /// The case state is parsed by enum name or number, ignoring case, and invalid text throws.
        /// Aborted, cancelled and compensation states get their own labels, and any other state,
        /// such as a normally closed case, reads "lock".
        /// </summary>
        private string GetCaseCloseState(string idCaseState)
        {
            string state = "";
            switch ((EProcessState)Enum.Parse(typeof(EProcessState), idCaseState, true))
            {
                case EProcessState.Aborted:
                    state = "aborted";
                    break;
                case EProcessState.Cancelled:
                    state = "cancelled";
                    break;
                case EProcessState.CancelledByCompensation:
                    state = "compensation";
                    break;
                default:
                    state = "lock";
                    break;
            }
            return state;
        }

        /// <summary>
        /// An ATTRIBDATATYPE property, parsed by enum name, wins. Otherwise the column's .NET type
        /// name is mapped: integers and Single give Numeric, Decimal and Double give Float, String
        /// gives NVarChar, DateTime and TimeSpan give DateTime. Any unlisted type, such as Guid,
        /// stays Numeric. GetFilterFieldType maps strings and unknown types to VarChar instead.
        /// </summary>
        private string GetDataType(DataColumn dc)
        {
            EDataType type = EDataType.Numeric;
            if (dc.ExtendedProperties["ATTRIBDATATYPE"] != null)
            {
                type = (EDataType)Enum.Parse(typeof(EDataType), dc.ExtendedProperties["ATTRIBDATATYPE"].ToString());
            }
            else
            {
                string typeVarchar = dc.DataType.Name;
                switch (typeVarchar)
                {
                    case "Boolean":
                        type = EDataType.Boolean;
                        break;
                    case "Byte":
                        type = EDataType.TinyInt;
                        break;
                    case "Char":
                        type = EDataType.Char;
                        break;
                    case "DateTime":
                        type = EDataType.DateTime;
                        break;
                    case "Decimal":
                        type = EDataType.Float;
                        break;
                    case "Double":
                        type = EDataType.Float;
                        break;
                    case "Int16":
                        type = EDataType.Numeric;
                        break;
                    case "Int32":
                        type = EDataType.Numeric;
                        break;
                    case "Int64":
                        type = EDataType.Numeric;
                        break;
                    case "SByte":
                        type = EDataType.Numeric;
                        break;
                    case "Single":
                        type = EDataType.Numeric;
                        break;
                    case "String":
                        type = EDataType.NVarChar;
                        break;
                    case "TimeSpan":
                        type = EDataType.DateTime;
                        break;
                    case "UInt16":
                        type = EDataType.Numeric;
                        break;
                    case "UInt32":
                        type = EDataType.Numeric;
                        break;
                    case "UInt64":
                        type = EDataType.Numeric;
                        break;
                }
            }

            return type.ToString();
        }

        /// <summary>
        /// Maps the upper-case names of the six internal case columns to their internal-column ids.
        /// The match is exact and case-sensitive; any other name gives 0, which marks a plain
        /// column.
        /// </summary>
        private int GetIdAttrib(DataColumn dc)
        {
            switch (dc.ColumnName)
            {
                case "RADNUMBER":
                    return Convert.ToInt32(EInternalColumns.RadNumber);
                case "WFCLSDISPLAYNAME":
                    return Convert.ToInt32(EInternalColumns.CaseBAWorkflowClass);
                case "CASCREATIONDATE":
                    return Convert.ToInt32(EInternalColumns.CreationDate);
                case "CASSOLUTIONDATE":
                    return Convert.ToInt32(EInternalColumns.SolutionDate);
                case "CURRENTTASK":
                    return Convert.ToInt32(EInternalColumns.CurrentTask);
                case "WIESTIMATEDSOLUTIONDATE":
                    return Convert.ToInt32(EInternalColumns.ExpiryDate);
            }

            return 0;
        }

        /// <summary>
        /// Same six columns as GetIdAttrib, each giving the internal prefix plus its enum name. Any
        /// other column gives an empty string.
        /// </summary>
        private string GetNameAttrib(DataColumn dc)
        {
            switch (dc.ColumnName)
            {
                case "RADNUMBER":
                    return MagicFormDefs.pfxInternal + EInternalColumns.RadNumber.ToString();
                case "WFCLSDISPLAYNAME":
                    return MagicFormDefs.pfxInternal + EInternalColumns.CaseBAWorkflowClass.ToString();
                case "CASCREATIONDATE":
                    return MagicFormDefs.pfxInternal + EInternalColumns.CreationDate.ToString();
                case "CASSOLUTIONDATE":
                    return MagicFormDefs.pfxInternal + EInternalColumns.SolutionDate.ToString();
                case "CURRENTTASK":
                    return MagicFormDefs.pfxInternal + EInternalColumns.CurrentTask.ToString();
                case "WIESTIMATEDSOLUTIONDATE":
                    return MagicFormDefs.pfxInternal + EInternalColumns.ExpiryDate.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Same six columns, matched ignoring case, each giving the enum name used as its filter
        /// name. Other columns get an empty filter name and so can never be marked as filtered.
        /// </summary>
        private string GetFilterFieldName(string columnName)
        {
            switch (columnName.ToUpper())
            {
                case "RADNUMBER":
                    return CustomColumnsInternal.RadNumber.ToString();
                case "WFCLSDISPLAYNAME":
                    return CustomColumnsInternal.CaseBAWorkflowClass.ToString();
                case "CASCREATIONDATE":
                    return CustomColumnsInternal.CreationDate.ToString();
                case "CASSOLUTIONDATE":
                    return CustomColumnsInternal.SolutionDate.ToString();
                case "CURRENTTASK":
                    return CustomColumnsInternal.CurrentTask.ToString();
                case "WIESTIMATEDSOLUTIONDATE":
                    return CustomColumnsInternal.ExpiryDate.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Maps a .NET type name to the data type used for filtering. Strings and unknown types
        /// fall back to VarChar.
        /// </summary>
        private string GetFilterFieldType(string columnType)
        {
            switch (columnType)
            {
                case "String":
                    return EDataType.VarChar.ToString();
                case "Boolean":
                    return EDataType.Boolean.ToString();
                case "Byte":
                    return EDataType.TinyInt.ToString();
                case "Char":
                    return EDataType.Char.ToString();
                case "DateTime":
                case "TimeSpan":
                    return EDataType.DateTime.ToString();
                case "Decimal":
                case "Double":
                    return EDataType.Float.ToString();
                case "Int16":
                case "Int32":
                case "Int64":
                case "SByte":
                case "Single":
                case "UInt16":
                case "UInt32":
                case "UInt64":
                    return EDataType.Numeric.ToString();
            }

            return EDataType.VarChar.ToString();
        }
        /// <summary>
        /// A case without a plan counts as contextualized. Otherwise the plan is loaded through the
        /// cached plan manager, and idPlan must hold a valid Guid string.
        /// </summary>
        private bool IsContextualizedPlan(DataRow dr)
        {
            if (dr["idPlan"] == DBNull.Value)
                return true;

            var plan = PlanManager.GetPlan(Guid.Parse(dr["idPlan"].ToString()));
            return plan.Contextualized;
        }

        private bool IsActivityPlan(DataRow dr)
        {
            return !(dr["idPlan"] == DBNull.Value);
        }

        /// <summary>
        /// Returns null when the column is absent or empty. Otherwise the text must be a valid
        /// Guid.
        /// </summary>
        private Guid? IdAdhocProcess(DataRow dr)
        {
            if (!(dr.Table.Columns.Contains("guidAdhocProcess") && dr["guidAdhocProcess"] != DBNull.Value))
                return null;

            return new Guid(dr["guidAdhocProcess"].ToString());
        }

        /// <summary>
        /// A plan takes precedence over an ad hoc process, and both over a workflow id. A
        /// non-positive workflow id with neither guid set gives null, and the caller then skips the
        /// row.
        /// </summary>
        private CProcessDefinition GetProcessDefinition(int idWorkflow, Guid idPlan, Guid IdAdhocProcess, int idWorkFlowParentPlan, CCredential workingCredential)
        {
            CProcessDefinition processDefinition = null;
            if (idPlan != Guid.Empty)
                processDefinition = CProcessDefinitionManager.GetPlanDefinition(idPlan, idWorkFlowParentPlan);

            else if (IdAdhocProcess != Guid.Empty)
                processDefinition = CProcessDefinitionManager.GetAdhocProcessDefinition(IdAdhocProcess);

            else if (idWorkflow > 0)
                processDefinition = CProcessDefinitionManager.GetExactProcessDefinition(workingCredential, idWorkflow);

            return processDefinition;
        }

        /// <summary>
        /// Strips the first two characters and compares the rest with the known internal select
        /// expressions, each of which yields the internal sort prefix plus a fixed key. Any other
        /// path starting with the internal prefix gives an empty sort key. Everything else becomes
        /// the sort prefix plus the full path, dots replaced by double underscores and cut before "
        /// AS ". Example: "Customer.Address.City" gives the sort prefix plus
        /// "Customer__Address__City". Paths shorter than two characters make Substring throw.
        /// </summary>
        public string GetInternalFieldFromPath(string sAttributePath)
        {
            var sAttribPath = sAttributePath.Substring(2);
            if (sAttribPath == "idCase AS idCase")
                return $"{MagicFormDefs.pfxInternalSort}IDCASE";
            if (sAttribPath == "radNumber AS radNumber")
                return $"{MagicFormDefs.pfxInternalSort}RADNUMBER";
            if (sAttribPath == "casCreationDate AS casCreationDate")
                return $"{MagicFormDefs.pfxInternalSort}CREATIONDATE";
            if (sAttribPath == "wiEstimatedSolutionDate AS wiEstimatedSolutionDate" || sAttribPath == "wiEstimatedSolutionDate AS TaskState")
                return $"{MagicFormDefs.pfxInternalSort}EXPIRYDATE";
            if (sAttribPath == "wiEntryDate AS wiEntryDate")
                return $"{MagicFormDefs.pfxInternalSort}TASKCREATIONDATE";
            if (sAttribPath == "casSolutionDate AS casSolutionDate")
                return $"{MagicFormDefs.pfxInternalSort}SOLUTIONDATE";
            if (sAttribPath == "appDisplayName AS appDisplayName")
                return $"{MagicFormDefs.pfxInternalSort}IDAPPLICATION";
            if (sAttribPath == "wfClsDisplayName AS wfClsDisplayName")
                return $"{MagicFormDefs.pfxInternalSort}IDWFCLASS";
            if (sAttribPath == "catDisplayName AS catDisplayName")
                return $"{MagicFormDefs.pfxInternalSort}IDCATEGORY";
            if (sAttribPath == "tskDisplayName AS CurrentTask")
                return $"{MagicFormDefs.pfxInternalSort}IDTASK";
            if (sAttribPath == "fullName AS CurrentUser")
                return $"{MagicFormDefs.pfxInternalSort}IDUSER";
            if (sAttribPath == "userName AS CurrentUserName")
                return $"{MagicFormDefs.pfxInternalSort}USERLOGINNAME";
            if (sAttribPath == "fullName AS CurrentFullName")
                return $"{MagicFormDefs.pfxInternalSort}USERFULLNAME";
            if (sAttribPath == "locName AS CurrentLocation")
                return $"{MagicFormDefs.pfxInternalSort}USERLOCATION";
            if (sAttribPath == "posName AS CurrentPosition")
                return $"{MagicFormDefs.pfxInternalSort}USERPOSITION";
            if (sAttribPath == "fullName AS Creator")
                return $"{MagicFormDefs.pfxInternalSort}IDCREATOR";
            if (sAttribPath == "userName AS CreatorUserName")
                return $"{MagicFormDefs.pfxInternalSort}CREATORLOGINNAME";
            if (sAttribPath == "fullName AS CreatorFullName")
                return $"{MagicFormDefs.pfxInternalSort}CREATORFULLNAME";
            if (sAttribPath == "posName AS CreatorPosition")
                return $"{MagicFormDefs.pfxInternalSort}CREATORPOSITION";
            if (sAttribPath == "idWorkitem AS idWorkitem")
                return $"{MagicFormDefs.pfxInternalSort}IDWORKITEM";
            if (sAttribPath == "atRiskTime AS atRiskTime")
                return $"{MagicFormDefs.pfxInternalSort}ATRISKTIMEMIN";
            if (sAttributePath.StartsWith(MagicFormDefs.pfxInternal))
                return string.Empty;

            var path = $"{MagicFormDefs.pfxSort}{sAttributePath.Replace(".", "__")}";
            if (path.Contains(" AS "))
                path = path.Substring(0, path.ToString().IndexOf(" AS "));

            return path;
        }

        /// <summary>
        /// Gives the result column name of an internal column. Mapped select expressions keep their
        /// part before " AS " and are upper-cased, so UserLocation gives "LOCNAME". CurrentTask,
        /// RadNumber and TaskState return fixed names, while idTask and unlisted columns give an
        /// empty string.
        /// </summary>
        private string GetFieldName(EInternalColumns column)
        {
            string value = string.Empty;
            switch (column)
            {
                case EInternalColumns.UserLocation:
                    value = "locName AS CurrentLocation";
                    break;
                case EInternalColumns.CurrentUserFullName:
                    value = "fullName AS CurrentFullName";
                    break;
                case EInternalColumns.CurrentUserName:
                    value = "userName AS CurrentUserName";
                    break;
                case EInternalColumns.idTask:
                    return string.Empty;
                case EInternalColumns.SolutionDate:
                    value = "casSolutionDate AS casSolutionDate";
                    break;
                case EInternalColumns.ExpiryDate:
                    value = "wiEstimatedSolutionDate AS wiEstimatedSolutionDate";
                    break;
                case EInternalColumns.CreationDate:
                    value = "casCreationDate AS casCreationDate";
                    break;
                case EInternalColumns.CurrentTask:
                    return "CurrentTask".ToUpper();
                case EInternalColumns.CaseBAWorkflowClass:
                    value = "wfClsDisplayName AS wfClsDisplayName";
                    break;
                case EInternalColumns.CaseCategory:
                    value = "catDisplayName AS catDisplayName";
                    break;
                case EInternalColumns.RadNumber:
                    return "RADNUMBER";
                case EInternalColumns.TaskState:
                    return "TASKSTATE";
            }
            if (value.Contains(" AS "))
                value = value.Substring(0, value.ToString().IndexOf(" AS "));
            return value.ToUpper();
        }

        /// <summary>
        /// Searches CASETABLE first and then TASKTABLE; a missing table is passed as null and
        /// yields no match. With isOrderSignificant false, the header alone has to match.
        /// </summary>
        private string GetColumnNameByHeader(string header, DataSet ds, int order, bool? isOrderSignificant = true)
        {
            string value = string.Empty;
            value = GetColumnnNameByHeader(header, ds.Tables["CASETABLE"], order, isOrderSignificant);
            if (value.Length == 0)
                value = GetColumnnNameByHeader(header, ds.Tables["TASKTABLE"], order, isOrderSignificant);

            return value;
        }

        /// <summary>
        /// The first column whose COLUMNHEADER equals header wins, with its OUTPUTORDER also
        /// required to equal order unless order is ignored. The scan returns empty as soon as it
        /// meets a column lacking either property, so only the leading run of columns carrying both
        /// is searched.
        /// </summary>
        private string GetColumnnNameByHeader(string header, DataTable dt, int order, bool? isOrderSignificant = true)
        {
            if (dt != null)
            {
                foreach (DataColumn dc in dt.Columns)
                {
                    if ((dc.ExtendedProperties["COLUMNHEADER"] != null) && (dc.ExtendedProperties["OUTPUTORDER"] != null))
                    {
                        if ((dc.ExtendedProperties["COLUMNHEADER"].ToString() == header) &&
                            (!isOrderSignificant.Value || ((Convert.ToInt32(dc.ExtendedProperties["OUTPUTORDER"].ToString()) == order) && (isOrderSignificant.Value))))
                        {
                            return dc.ColumnName;
                        }
                    }
                    else
                        return string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The first column whose INTERNALALIAS equals internalName wins. As in the header search,
        /// the scan ends with an empty result at the first column without an alias.
        /// </summary>
        private string GetColumnNameByInternalName(string internalName, DataTable dt)
        {
            if (dt != null)
            {
                foreach (DataColumn dc in dt.Columns)
                {
                    if ((dc.ExtendedProperties["INTERNALALIAS"] != null))
                    {
                        if ((dc.ExtendedProperties["INTERNALALIAS"].ToString() == internalName))
                        {
                            return dc.ColumnName;
                        }
                    }
                    else
                        return string.Empty;
                }
            }
            return string.Empty;
        }

        private string GetColumnnNameByOrder(int order, DataTable dt)
        {
            foreach (DataColumn dc in dt.Columns)
            {
                if (dc.ExtendedProperties["OUTPUTORDER"] != null)
                {
                    if (Convert.ToInt32(dc.ExtendedProperties["OUTPUTORDER"].ToString()) == order)
                    {
                        return dc.ColumnName;
                    }
                }
                else
                    return string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// Matches a key against each entry's field value, display name or alias exactly, then
        /// against the field value or display name ignoring case. One matching entry is enough.
        /// </summary>
        private bool existsInMetadata(string Key, Dictionary<int, MetadataVO> metadata)
        {
            foreach (var item in metadata)
            {
                if (item.Value.FieldValue == Key)
                {
                    return true;
                }
                if (item.Value.DisplayName == Key)
                {
                    return true;
                }
                if (item.Value.Alias == Key)
                {
                    return true;
                }
                // Validar sin importar mayusculas y minusculas

                if (string.Compare(item.Value.FieldValue, Key, true) == 0)
                {
                    return true;
                }
                if (string.Compare(item.Value.DisplayName, Key, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same checks as the other overload except the alias, which this overload does not
        /// compare.
        /// </summary>
        private bool existsInMetadata(string Key, SortedDictionary<int, MetadataVO> metadata)
        {
            foreach (var item in metadata)
            {
                if (item.Value.FieldValue == Key)
                {
                    return true;
                }
                if (item.Value.DisplayName == Key)
                {
                    return true;
                }
                // Validar sin importar mayusculas y minusculas

                if (string.Compare(item.Value.FieldValue, Key, true) == 0)
                {
                    return true;
                }
                if (string.Compare(item.Value.DisplayName, Key, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the field value of the first entry whose field value, display name or alias
        /// equals the key exactly, or an empty string. SortVO uses it to go from a requested key to
        /// a column name.
        /// </summary>
        private string GetMetadataName(string Key, Dictionary<int, MetadataVO> metadata)
        {
            foreach (var item in metadata)
            {
                if (item.Value.FieldValue == Key)
                {
                    return item.Value.FieldValue;
                }
                if (item.Value.DisplayName == Key)
                {
                    return item.Value.FieldValue;
                }
                if (item.Value.Alias == Key)
                {
                    return item.Value.FieldValue;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Appends one space per collision until the name is unused. With "Status" and "Status "
        /// taken, the result is "Status" followed by two spaces.
        /// </summary>
        private string NewFieldValue(string fieldValue, Dictionary<string, object> lstSubData)
        {
            string newFieldValue = fieldValue;
            if (lstSubData.ContainsKey(fieldValue))
            {
                // verificar nombre columna no repetido
                newFieldValue = newFieldValue + " ";
                newFieldValue = NewFieldValue(newFieldValue, lstSubData);
            }
            return newFieldValue;
        }

        /// <summary>
        /// Same space-appending rule, applied to the header-to-type map built in
        /// GetCustomizedFields.
        /// </summary>
        private string NewFieldValue(string fieldValue, Dictionary<string, string> lstSubData)
        {
            string newFieldValue = fieldValue;
            if (lstSubData.ContainsKey(fieldValue))
            {
                // verificar nombre columna no repetido
                newFieldValue = newFieldValue + " ";
                newFieldValue = NewFieldValue(newFieldValue, lstSubData);
            }
            return newFieldValue;
        }

        /// <summary>
        /// Interleaves both sources by their order keys, with additional columns placed before
        /// custom columns that have an equal or larger order. Leftover additional columns follow,
        /// then leftover custom ones, and keys are renumbered from 0. Example: custom {1: A, 3: B}
        /// and additional {2: X, 5: Y} give A, X, B, Y. With no additional columns, the custom
        /// columns are only re-sorted and keep their keys.
        /// </summary>
        private SortedDictionary<int, MetadataVO> MergeAndSortDictionaries(
            IQueryOutputResults wiQuery,
            Dictionary<int, MetadataVO> custFieldsOrder,
            Dictionary<int, MetadataVO> custFieldsOrderAditionals)
        {
            if (custFieldsOrderAditionals.Count == 0)
            {
                return new SortedDictionary<int, MetadataVO>(custFieldsOrder);
            }

            var mergedColumns = new SortedDictionary<int, MetadataVO>();

            var customColumsFields = new SortedDictionary<int, MetadataVO>(custFieldsOrder);
            var aditionalColumsFields = new SortedDictionary<int, MetadataVO>(custFieldsOrderAditionals);

            int[] customColumnIds = new int[customColumsFields.Keys.Count];
            customColumsFields.Keys.CopyTo(customColumnIds, 0);

            int[] aditionalColumnIds = new int[aditionalColumsFields.Keys.Count];
            aditionalColumsFields.Keys.CopyTo(aditionalColumnIds, 0);

            int i = 0;

            foreach (int currentColumnId in customColumnIds)
            {
                bool added = false;

                //Si NO hay columnas a mergear simplemente agregue a la lista resultado
                if (aditionalColumsFields.Count == 0)
                {
                    mergedColumns.Add(i, customColumsFields[currentColumnId]);
                    i++;
                    customColumsFields.Remove(currentColumnId);
                }
                else
                {
                    //Ahora toca comparar la columnas de los array customColumnIds y
                    //aditionalColumnIds para mergear sus valores según intensión de ordenamiento
                    foreach (int currentAditionalColumnId in aditionalColumnIds)
                    {
                        if (currentColumnId < currentAditionalColumnId)
                        {
                            if (customColumsFields.ContainsKey(currentColumnId))
                            {
                                mergedColumns.Add(i, customColumsFields[currentColumnId]);
                                i++;
                                customColumsFields.Remove(currentColumnId);
                                added = false;
                            }
                        }
                        else if (currentColumnId == currentAditionalColumnId)
                        {
                            if (customColumsFields.ContainsKey(currentColumnId))
                            {
                                if (aditionalColumsFields.ContainsKey(currentAditionalColumnId))
                                {
                                    mergedColumns.Add(i, aditionalColumsFields[currentAditionalColumnId]);
                                    i++;
                                    aditionalColumsFields.Remove(currentAditionalColumnId);
                                    added = true;
                                }
                                mergedColumns.Add(i, customColumsFields[currentColumnId]);
                                customColumsFields.Remove(currentColumnId);
                                i++;
                                added = false;
                            }
                        }
                        else if (currentColumnId > currentAditionalColumnId)
                        {
                            if (aditionalColumsFields.ContainsKey(currentAditionalColumnId))
                            {
                                mergedColumns.Add(i, aditionalColumsFields[currentAditionalColumnId]);
                                i++;
                                aditionalColumsFields.Remove(currentAditionalColumnId);
                                added = true;
                            }
                        }
                    }
                    if (added && customColumsFields.ContainsKey(currentColumnId))
                    {
                        mergedColumns.Add(i, customColumsFields[currentColumnId]);
                        i++;
                        customColumsFields.Remove(currentColumnId);
                    }
                }
            }
            if (aditionalColumsFields.Count > 0)
            {
                foreach (var item in aditionalColumsFields)
                {
                    mergedColumns.Add(i, item.Value);
                    i++;
                }
            }
            //Si aún quedan datos en el array de columnsCustom los adicionamos al final
            if (customColumsFields.Count > 0)
            {
                foreach (var item in customColumsFields)
                {
                    mergedColumns.Add(i, item.Value);
                    i++;
                }
            }
            return mergedColumns;
        }

        /// <summary>
        /// Encodes the bytes as Base64, or returns null when there are none.
        /// </summary>
        public string GetPhotoAsString(byte[] fileBytes)
        {
            string imageResult = null;

            if (fileBytes != null)
            {
                imageResult = Convert.ToBase64String(fileBytes);
            }

            return imageResult;
        }

        /// <summary>
        /// Evalua a través de el proceso engine si el wfClass selecionado tiene su form offline prendido.
        /// </summary>
        /// <param name="idWfClass">WfClass a evaluar.</param>
        /// <returns>Booleano indicador de funcionamiento.</returns>
        private bool HasOffLineForm(int idWfClass)
        {
            // Requires the workflow manager passed to the two-argument constructor.
            return _wfManager.HasOfflineForm(idWfClass);
        }

    }
}
