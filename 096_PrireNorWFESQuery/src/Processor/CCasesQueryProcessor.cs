/*
 * Turns a collection of query-form parameters into a work item query, runs it through an optional
 * per-key cache, and merges task rows for work items that have several current assignees.
 * ExecuteQuery creates the query object, copies the processor's flags into it and calls
 * ConfigQuery. ConfigQuery reads the parameters in two passes: built-in case and task fields
 * first, then entity attributes once the root entity is set, with user, delegate, application and
 * access filters added between the passes. InternalExecuteQuery adds organizations, runs the query
 * and hands the result to PostProcessResults, which counts current assignees per work item in
 * batches. Parameter values are added through one CQueryParamBuilder, which records in _sorted
 * whether any sort was requested so that ConfigQuery can pick a default sort at the end.
 */
using PrireNor.Authentication;
using PrireNor.Cache.Util;
using PrireNor.Commons;
using PrireNor.Defs;
using PrireNor.Defs.SmartInbox;
using PrireNor.EntityManager;
using PrireNor.Globalization;
using PrireNor.Organization;
using PrireNor.Organization.UserDelegate;
using Prirenor.Settings;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.WFES;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.Interfaces.Settings;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.JSON;
using Prirenor.UtilCommon.Scheduler.VOs;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Query.Processor
{
    /// <summary>
    /// Builds and runs case and work item queries for one credential and culture pair. The public
    /// flags must be set before ExecuteQuery, because they are copied into the query object there.
    /// </summary>
    class CCasesQueryProcessor : IQueryProcessor
    {
        /// <summary>
        /// Backs _getEventsAsTasks. ExecuteQuery can still switch events off for a single query,
        /// through the HideEventsInQueryForms app setting or the h_HideEvents parameter.
        /// </summary>
        public bool ShowEventsAsTasks
        {
            get
            { return _getEventsAsTasks; }
            set
            { _getEventsAsTasks = value; }
        }

        public bool IncludeRecompileOption
        {
            get { return _includeRecompileOption; }
            set { _includeRecompileOption = value; }
        }

        /// <summary>
        /// Read only in ConfigQuery: when true, the current user is not added as a previous
        /// assignee for closed cases, so closed-case ownership does not widen the result.
        /// </summary>
        public bool OnlyFavorites
        {
            get
            { return _getOnlyFavorites; }
            set
            { _getOnlyFavorites = value; }
        }

        /// <summary>
        /// This flag and the ones below are plain holders that ExecuteQuery copies into the
        /// CWorkItemQuery before the query runs.
        /// </summary>
        public bool AvoidCreateTemporalcaseTable
        {
            get
            { return _avoidCreateTemporalCaseTable; }
            set
            { _avoidCreateTemporalCaseTable = value; }
        }

        public bool OnlyInstancesFoundInExtSource
        {
            get
            { return _onlyInstancesFoundInExtSource; }
            set
            { _onlyInstancesFoundInExtSource = value; }
        }

        public bool ShowDisabledInstances
        {
            get
            { return _showDisabledInstances; }
            set
            { _showDisabledInstances = value; }
        }

        /// <summary>
        /// Copied into the query settings in ExecuteQuery together with AvoidLiveProcesses.
        /// </summary>
        public bool AvoidPlans
        {
            get; set;
        }

        public bool AvoidLiveProcesses
        {
            get; set;
        }

        public bool CasesOnlyForOData
        {
            get;  set;
        }
        public bool OnlyForOData
        {
            get;  set;
        }

        public bool IsQueryForm
        {
            get;  set;
        }

        /// <summary>
        /// Passed to the query object unchanged before ConfigQuery runs.
        /// </summary>
        public SmartInboxInfo SmartInboxInfo
        {
            get;  set;
        }

        /// <summary>
        /// Initial value comes from the ShowEventsAsTasks setting, read when the instance is
        /// created, and falls back to false.
        /// </summary>
        protected bool _getEventsAsTasks = CSettingsFactory.GetBoolean("ShowEventsAsTasks", false);        
        protected bool _getOnlyFavorites;
        private bool _avoidCreateTemporalCaseTable = false;
        private bool _onlyInstancesFoundInExtSource = true;
        private bool _includeRecompileOption = false;
        private bool _showDisabledInstances = false;

        /// <summary>
        /// Prepended to every cache key built by GetCacheQueryStringKey. It is protected and
        /// writable, so a derived processor can give its cached results a key namespace of their
        /// own.
        /// </summary>
        protected string CacheProcessorPrefix = "CS_";

        /// <summary>
        /// Chunk size for ProcessCasesListIntoINClause: each IN list holds at most this many case
        /// ids.
        /// </summary>
        private int numberRowsRequest = 900;
        /// <summary>
        /// Batch size for PostProcessResults: at most this many case ids go to a single
        /// assignee-count query.
        /// </summary>
        private int numberCasesForRequest = 5000;
        
        private readonly IUserDelegationManager _userDelegationManager;
        private readonly ISettingsValueService _SettingsValueService;
        private readonly IParameterUtilServices _parameterUtilServices;
        /// <summary>
        /// Set by reference inside CQueryParamBuilder.AddParamValues when a parameter requests a
        /// sort. ConfigQuery applies its default sort only while this stays false.
        /// </summary>
        private bool _sorted;
        protected CCredential m_oCredential;
        protected IBLAuthorization m_oBLAuthorization;
        protected CultureInfo m_ciCurrentUICulture;
        protected CultureInfo m_ciCurrencyCulture;
        protected bool _useInvariantCulture;
        /// <summary>
        /// Shared by every AddParamValues call, so culture handling and the sort flag are the same
        /// for all parameters.
        /// </summary>
        private readonly CQueryParamBuilder _cQueryParamBuilder;

        /// <summary>
        /// Creates the parameter builder with invariant-culture mode off and leaves
        /// _useInvariantCulture false. The delegation, settings and parameter services come from
        /// the service locator at construction.
        /// </summary>
        public CCasesQueryProcessor(IBLAuthorization oBLAuthorization, CCredential oUser, CultureInfo currentUICulture, CultureInfo currencyCulture)
        {
            _cQueryParamBuilder = new CQueryParamBuilder(new CultureInformation(false, currentUICulture, currencyCulture), oUser);
            m_oCredential = oUser;
            m_oBLAuthorization = oBLAuthorization;
            m_ciCurrentUICulture = currentUICulture;
            m_ciCurrencyCulture = currencyCulture;
            _userDelegationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service;
            _SettingsValueService = ServiceLocator.GlobalLazyComponentForLegacyCode<ISettingsValueService>.Service;
            _parameterUtilServices = ServiceLocator.GlobalLazyComponentForLegacyCode<IParameterUtilServices>.Service;
        }

        /// <summary>
        /// Same as the other constructor, but it keeps useInvariantCulture both in the builder and
        /// in _useInvariantCulture, so the EXPIREDDAYS dates are formatted in the culture the
        /// builder parses them with.
        /// </summary>
        public CCasesQueryProcessor(IBLAuthorization oBLAuthorization, CCredential oUser, CultureInfo currentUICulture, CultureInfo currencyCulture, bool useInvariantCulture)
        {
            _cQueryParamBuilder = new CQueryParamBuilder(new CultureInformation(useInvariantCulture, currentUICulture, currencyCulture), oUser);
            m_oCredential = oUser;
            m_oBLAuthorization = oBLAuthorization;
            m_ciCurrentUICulture = currentUICulture;
            m_ciCurrencyCulture = currencyCulture;
            _useInvariantCulture = useInvariantCulture;
            _userDelegationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service;
            _SettingsValueService = ServiceLocator.GlobalLazyComponentForLegacyCode<ISettingsValueService>.Service;
            _parameterUtilServices = ServiceLocator.GlobalLazyComponentForLegacyCode<IParameterUtilServices>.Service;
        }

        /// <summary>
        /// Factory hook for the query object. ConfigQuery and ExecuteQuery cast the result to
        /// CWorkItemQuery, so an override must return that type or one derived from it, or an
        /// InvalidCastException follows.
        /// </summary>
        public virtual CBaseQuery GetQuerySettings()
        {
            return new CWorkItemQuery();
        }

        /// <summary>
        /// Fills the query from the parameters. Each key is split into a two-character prefix and
        /// an attribute name. Internal prefixes map to built-in case fields in the first pass. The
        /// user, delegate, access and application filters and the root entity are then set. Every
        /// other non-hidden prefix becomes an entity attribute parameter in the second pass. A
        /// default sort is applied last if no parameter asked for one.
        /// </summary>
        protected virtual void ConfigQuery(CBaseQuery querySettings, NameValueCollection nvKeyValuesList)
        {

            CWorkItemQuery caseQuerySettings = (CWorkItemQuery)querySettings;

            short paramOutputOrder;
            string pfx;
            string attr;
            bool userAll = false;
            bool userSelected = false;
            string paramSort;
            bool hasOpenCases = false;
            string[] queryValues;
            // Running output position for output and sort columns. It starts at 100 and is shared
            // by both passes, so entity columns are placed after the internal ones.
            short iCurOut = 100;
            bool bExplicitNullsBlanks;
            // A null collection is rejected at once; an empty collection passes, and the
            // current-user defaults below still apply.
            if (nvKeyValuesList == null)
                throw new CWIQueryException(BaseApplicationException.ENumberError.emUnknownConditionColumn, "Parameters list is empty");

            //validate empty key for workPlan
            bool hasWPFolderKey = false;
            // Case-insensitive scan for an h_WPFolder key. Its presence alone makes the second
            // pass split single values on commas and XML-decode each piece.
            foreach (var key in nvKeyValuesList)
            {
                if (string.Compare((string)key, "h_WPFolder", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    hasWPFolderKey = true;
                }
            }

            // First pass: only keys with an internal prefix change the query here. Other keys are
            // read again in the second pass, after the root entity is known.
            foreach (string sKey in nvKeyValuesList)
            {
                queryValues = nvKeyValuesList.GetValues(sKey);
                // Replaces any JSON array value with its elements, so the code below sees one
                // string per value.
                queryValues = ValidateJsonArray(queryValues);

                // Keys for which the parameter service reports no query values are skipped, and
                // they do not move iCurOut.
                if (_parameterUtilServices.HasQueryValues(sKey, queryValues))
                {
                    #region Configuring query params

                    bExplicitNullsBlanks = false;
                    // These three keys can arrive as one comma-separated value, which is expanded
                    // into separate values here.
                    if (string.Compare(sKey, "I_idWFClass", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(sKey, "I_idApplication", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(sKey, "I_CreatorLoginName", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // Example: the single value "<NULL>3%2c7" becomes "<NULL>3,7", then "3,7"
                        // with the NULLOREXACT search type, and is split into "3" and "7".
                        if (queryValues.Length == 1)
                        {
                            // The replacement runs only when "%2c" is found past the first
                            // character, because IndexOf must be greater than zero.
                            if (queryValues[0].IndexOf("%2c", StringComparison.Ordinal) > 0)
                                queryValues[0] = queryValues[0].Replace("%2c", ",");

                            // Al viene la palabra <NULL> en el valor de la lista
                            if (queryValues[0].StartsWith("<NULL>"))
                            {
                                queryValues[0] = queryValues[0].Replace("<NULL>", "");
                                bExplicitNullsBlanks = true;
                            }

                            //Se separan los diferentes valores en un vector de string.
                            queryValues = queryValues[0].Split(',');
                        }
                    }

                    // Example: "I_idWFClass" gives the prefix "I_" and the attribute "idWFClass".
                    // A double underscore in the rest of the key becomes a dot, as in a path
                    // "a__b" turning into "a.b".
                    pfx = sKey.Substring(0, 2);
                    attr = sKey.Substring(2).Replace("__", ".");
                    // Hidden-prefix keys are never query parameters in either pass. Some of them
                    // are read directly by name later, such as h_idQueryForm.
                    if (pfx != PrireNor.Defs.MagicFormDefs.pfxHidden)
                    {                        
                        QueryParamInfo oParamValueStruct = _parameterUtilServices.GetQueryParamInfoFromName(pfx, attr);
                        // Set for the <NULL> marker handled above, so the filter also matches
                        // empty values.
                        if (bExplicitNullsBlanks)
                            oParamValueStruct.sSearchType = "NULLOREXACT";

                        // Only internal prefixes are handled in this pass, and the switch below
                        // runs on the resolved path, not on the raw key.
                        if (pfx == MagicFormDefs.pfxInternal || pfx == MagicFormDefs.pfxInternalOutput || pfx == MagicFormDefs.pfxInternalSort)
                        {
                            // Plain internal filters get output order 0, which means not shown as
                            // a column. Internal output and sort keys take the current iCurOut.
                            paramOutputOrder = (pfx == MagicFormDefs.pfxInternalOutput || pfx == MagicFormDefs.pfxInternalSort) ? iCurOut : (short)0;
                            // For a sort key, the first value chooses the direction: descending
                            // only when it equals SortDescending, otherwise ascending. Keys that
                            // are not sort keys get SortNone.
                            paramSort = (pfx == MagicFormDefs.pfxInternalSort) ? queryValues[0] == MagicFormDefs.SortDescending ? MagicFormDefs.SortDescending : MagicFormDefs.SortAscending : MagicFormDefs.SortNone;

                            // The path is compared in upper case, so case differences in the
                            // attribute part of the key do not matter. Paths with no matching case
                            // are ignored, but iCurOut still advances for them.
                            switch (oParamValueStruct.sPath.ToUpper())
                            {
                                case "IDCASE":
                                    AddParamValues(caseQuerySettings.idCase, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "RADNUMBER":
                                    AddParamValues(caseQuerySettings.RadNumber, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                // Flags add up across values. Aborted also sets ClosedCases, and
                                // All sets Open and Closed and stops reading further values.
                                // Unknown values are ignored.
                                case "PROCESSSTATE":
                                    foreach (string sRow in queryValues)
                                    {
                                        if (sRow == QueryCaseState.Open.ToString())
                                        {
                                            caseQuerySettings.OpenCases = true;
                                        }
                                        else if (sRow == QueryCaseState.Closed.ToString())
                                        {
                                            caseQuerySettings.ClosedCases = true;
                                        }
                                        else if (sRow == QueryCaseState.Aborted.ToString())
                                        {
                                            caseQuerySettings.ClosedCases = true;
                                            caseQuerySettings.AbortedCases = true;
                                        }
                                        else if (sRow == QueryCaseState.All.ToString())
                                        {
                                            caseQuerySettings.OpenCases = caseQuerySettings.ClosedCases = true;
                                            break;
                                        }
                                    }
                                    break;
                                // Each recognised state name is added to the TaskState list.
                                // Unknown names are ignored.
                                case "TASKSTATE":
                                    foreach (string sRow in queryValues)
                                    {
                                        if (sRow == ETaskState.tkst_Closed.ToString())
                                        {
                                            caseQuerySettings.TaskState.Add(ETaskState.tkst_Closed);
                                        }
                                        else if (sRow == ETaskState.tkst_ToBeAssigned.ToString())
                                        {
                                            caseQuerySettings.TaskState.Add(ETaskState.tkst_ToBeAssigned);
                                        }
                                        else if (sRow == ETaskState.tkst_Assigned.ToString())
                                        {
                                            caseQuerySettings.TaskState.Add(ETaskState.tkst_Assigned);
                                        }
                                        else if (sRow == ETaskState.tkst_Suspended.ToString())
                                        {
                                            caseQuerySettings.TaskState.Add(ETaskState.tkst_Suspended);
                                        }
                                        else if (sRow == "ALL")
                                        {
                                            // "ALL" clears the states collected so far and stops
                                            // the loop, leaving an empty state list. Values after
                                            // it are not read.
                                            caseQuerySettings.TaskState.Clear();
                                            break;
                                        }
                                    }
                                    // As an internal output key, TaskState is also registered as
                                    // an output column, with no filter values and no sort.
                                    if (pfx == MagicFormDefs.pfxInternalOutput)
                                    {
                                        AddParamValues(caseQuerySettings.TaskState, null, oParamValueStruct, paramOutputOrder, MagicFormDefs.SortNone);
                                    }
                                    break;
                                case "CREATIONDATE":
                                    AddParamValues(caseQuerySettings.CreationDate, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "EXPIRYDATE":
                                    AddParamValues(caseQuerySettings.ExpiryDate, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                // Converts a day count into an ExpiryDate range. It runs only when
                                // exactly one value was sent, and a value that is not numeric
                                // makes Convert.ToInt32 throw.
                                case "EXPIREDDAYS":
                                    if (queryValues.Length == 1)
                                    {
                                        QueryParamInfo paramDateFrom = _parameterUtilServices.GetQueryParamInfoFromName(pfx, "From.ExpiryDate");
                                        QueryParamInfo paramDateTo = _parameterUtilServices.GetQueryParamInfoFromName(pfx, "To.ExpiryDate");

                                        DateTime dFromDate = new DateTime(1900, 1, 1, 0, 0, 0); ;
                                        DateTime dTodayDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                                        // A count below 10000 moves the to-date back that many
                                        // days from today at midnight; for 3, the range ends three
                                        // days before today. A larger count sets the to-date to
                                        // the fixed from-date above, so only that single day
                                        // matches.
                                        dTodayDate = (Convert.ToInt32(queryValues[0]) < 10000) ?
                                            dTodayDate.AddDays(-Convert.ToInt32(queryValues[0])) : dFromDate;

                                        // Both bounds are formatted with the short date pattern of
                                        // the culture the parameter builder parses them with.
                                        CultureInfo dateCulture = _useInvariantCulture ? CultureInfo.InvariantCulture : m_ciCurrentUICulture;
                                        string[] fromDate = { Convert.ToDateTime(dFromDate).ToString(dateCulture.DateTimeFormat.ShortDatePattern, dateCulture) };
                                        string[] toDate = { Convert.ToDateTime(dTodayDate).ToString(dateCulture.DateTimeFormat.ShortDatePattern, dateCulture) };

                                        // Both bounds go into ExpiryDate as the From and To
                                        // entries resolved above, and both share the output order
                                        // and sort of the EXPIREDDAYS key.
                                        AddParamValues(caseQuerySettings.ExpiryDate, fromDate, paramDateFrom, paramOutputOrder, paramSort);
                                        AddParamValues(caseQuerySettings.ExpiryDate, toDate, paramDateTo, paramOutputOrder, paramSort);
                                    }
                                    break;
                                case "EXTENDEDEXPIRYDATE":
                                    AddParamValues(caseQuerySettings.ExtendedExpiryDate, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "TASKCREATIONDATE":
                                    AddParamValues(caseQuerySettings.TaskCreationDate, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "SOLUTIONDATE":
                                    AddParamValues(caseQuerySettings.SolutionDate, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "IDAPPLICATION":
                                    AddParamValues(caseQuerySettings.idApplication, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "IDCATEGORY":
                                    AddParamValues(caseQuerySettings.idCategory, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "IDWFCLASS":
                                    AddParamValues(caseQuerySettings.idWFClass, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "IDTASK":
                                    AddParamValues(caseQuerySettings.idTask, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "IDTASK_ID":
                                    AddParamValues(caseQuerySettings.IdTask_Display, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "IDPREVTASK":
                                    AddParamValues(caseQuerySettings.idPrevTask, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "IDWORKITEM":
                                    AddParamValues(caseQuerySettings.IdWorkitem, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "ATRISKTIMEMIN":
                                    AddParamValues(caseQuerySettings.AtRiskTime, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "IDUSER":
                                    AddParamValues(caseQuerySettings.idUser, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "USERLOGINNAME":
                                    AddParamValues(caseQuerySettings.UserLoginName, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "USERFULLNAME":
                                    AddParamValues(caseQuerySettings.UserFullName, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "USERPOSITION":
                                    AddParamValues(caseQuerySettings.UserPosition, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "USERROLE":
                                    AddParamValues(caseQuerySettings.UserRole, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "USERSKILL":
                                    AddParamValues(caseQuerySettings.UserSkill, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "USERLOCATIONS":
                                    AddParamValues(caseQuerySettings.UserLocations, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "USERLOCATION":
                                    AddParamValues(caseQuerySettings.UserLocation, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "IDCREATOR":
                                    AddParamValues(caseQuerySettings.idCreator, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "CREATORLOGINNAME":
                                    AddParamValues(caseQuerySettings.CreatorLoginName, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "CREATORFULLNAME":
                                    AddParamValues(caseQuerySettings.CreatorFullName, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "CREATORPOSITION":
                                    AddParamValues(caseQuerySettings.CreatorPosition, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                // This case and the three previous-assignee cases below act only
                                // as filters. Under an output or sort prefix they add nothing,
                                // although iCurOut still advances.
                                case "IDPREVASSIGNED":
                                    if (pfx != MagicFormDefs.pfxInternalOutput && pfx != MagicFormDefs.pfxInternalSort) AddParamValues(caseQuerySettings.idPrevAssigned, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "PREVASSIGNEDLOGINNAME":
                                    if (pfx != MagicFormDefs.pfxInternalOutput && pfx != MagicFormDefs.pfxInternalSort) AddParamValues(caseQuerySettings.PrevAssignedLoginName, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "PREVASSIGNEDFULLNAME":
                                    if (pfx != MagicFormDefs.pfxInternalOutput && pfx != MagicFormDefs.pfxInternalSort) AddParamValues(caseQuerySettings.PrevAssignedFullName, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "PREVASSIGNEDPOSITION":
                                    if (pfx != MagicFormDefs.pfxInternalOutput && pfx != MagicFormDefs.pfxInternalSort) AddParamValues(caseQuerySettings.PrevAssignedPosition, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "WISOLUTIONDATE":
                                    // Always added with output order 0 and no sort, so it can only
                                    // filter.
                                    if (pfx != MagicFormDefs.pfxInternalOutput && pfx != MagicFormDefs.pfxInternalSort) AddParamValues(caseQuerySettings.wiSolutionDate, queryValues, oParamValueStruct, 0, MagicFormDefs.SortNone);
                                    break;
                                // "ALL" turns off the current-user default below. Any other value
                                // replaces the idUser filter with the result of ParseUserIDsQuery
                                // and marks the users as explicitly chosen, which later adds
                                // delegates.
                                case "USERS":
                                    userAll = (queryValues[0] == "ALL");
                                    if (queryValues[0] != "ALL")
                                    {
                                        caseQuerySettings.idUser.Clear();
                                        caseQuerySettings.idUser.Add(ParseUserIDsQuery(queryValues[0]));
                                        userSelected = true;
                                    }
                                    break;
                                // Only the exact value "USERINTERACTION" sets the flag; any other
                                // value clears it, and a later key of this kind overwrites an
                                // earlier one.
                                case "TASKTYPES":
                                    caseQuerySettings.bOnlyUserInteractionTasks = (queryValues[0] == "USERINTERACTION");
                                    break;
                                case "ANCESTORPATH":
                                    AddParamValues(caseQuerySettings.AncestorPath, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                // Replaces any earlier organization list. Each value must be an
                                // integer, or Convert.ToInt32 throws. InternalExecuteQuery fills
                                // this list only when it is still empty.
                                case "ORGANIZATION":
                                    caseQuerySettings.idOrganizations.Clear();
                                    foreach (string sCellValue in queryValues)
                                    {
                                        caseQuerySettings.idOrganizations.Add(Convert.ToInt32(sCellValue));
                                    }
                                    break;
                                // Only "1" enables AllowAllResults; other values leave it as it
                                // was.
                                case "ALLRESULTS":
                                    if (queryValues[0] == "1")
                                        caseQuerySettings.AllowAllResults = true;
                                    break;
                                //Recent cases / favorite cases
                                case "USERFAVORITES":
                                    // Every value must parse as an integer or Int32.Parse throws.
                                    // The ids are added to the idCase parameter as one favorites
                                    // filter.
                                    int[] idCasesFavorites = queryValues.Select(value => Int32.Parse(value)).ToArray();
                                    caseQuerySettings.idCase.Add(new FilterFavorites(idCasesFavorites));
                                    break;

                                case "GUIDADHOCPROCESS":
                                    AddParamValues(caseQuerySettings.LiveProcessGuid, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;

                                case "GUIDADHOCTASK":
                                    AddParamValues(caseQuerySettings.LiveTaskGuid, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "WFCLSNAME":
                                    AddParamValues(caseQuerySettings.wfClsName, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "WFCLSDISPLAYNAME":
                                    AddParamValues(caseQuerySettings.wfClsDisplayName, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                                case "APPNAME":
                                    AddParamValues(caseQuerySettings.appName, queryValues, oParamValueStruct, paramOutputOrder, paramSort);
                                    break;
                            }
                            // Advances once for every internal-prefix key that reached the switch,
                            // whether or not a case matched, so gaps in output order can appear.
                            iCurOut++;
                        }
                    }
                    #endregion
                }
            }

            // Ids of users who delegate to the current user. The HashSet removes repeats before
            // they are copied into the filters.
            HashSet<int> delegatesIds = new HashSet<int>();
            delegatesIds.UnionWith(_userDelegationManager.GetUsersWhoDelegateToUser(m_oCredential.UserId));
                //workItem cases tab
            bool addingWorkitemsDelegatedTOUser = false;
            caseQuerySettings.DelegatesAdded = false;
            // With no USERS key, or a USERS key of "ALL", userSelected is false. Only with no
            // USERS key at all does the current user become the default scope.
            if (!userAll && !userSelected)
            {
                // For open cases, the current user is the assignee filter, unless a
                // previous-assignee filter already exists. Delegates are then always added.
                if (caseQuerySettings.OpenCases && caseQuerySettings.idPrevAssigned.Count == 0)
                {
                    caseQuerySettings.idUser.Add(m_oCredential.UserId);
                    addingWorkitemsDelegatedTOUser = true;
                    hasOpenCases = true;
                }
                // For closed cases, the current user is added as a previous assignee, unless only
                // favorites were requested. Delegates are added only when there are any.
                if (!_getOnlyFavorites && caseQuerySettings.ClosedCases)
                {
                    caseQuerySettings.idPrevAssigned.Add(m_oCredential.UserId);
                    hasOpenCases = true;
                    if (delegatesIds.Count > 0)
                        addingWorkitemsDelegatedTOUser = true;
                }
            }
            else if (userSelected)
            {
                // Explicitly chosen users also bring in the current user's delegates. With "ALL",
                // no delegates are added.
                addingWorkitemsDelegatedTOUser = true;
            }

            // Each delegating user is added as a current assignee when open cases are requested,
            // and as a previous assignee when closed cases are requested. DelegatesAdded becomes
            // true only when at least one delegate exists.
            if (addingWorkitemsDelegatedTOUser)
            {                
                foreach (int delegatedTo in delegatesIds)
                {
                    if (caseQuerySettings.OpenCases)
                    {
                        caseQuerySettings.idUserDelegates.Add(delegatedTo);
                    }
                    
                    if (caseQuerySettings.ClosedCases)
                    {
                        caseQuerySettings.idPrevAssigned.Add(delegatedTo);
                    }
                    caseQuerySettings.DelegatesAdded = true;
                }
            }

            // A missing or empty h_idQueryForm gives 0, which means not a query form. After that,
            // a user who is not in the BAAdministrator role is limited to cases they can access,
            // unless the current-user default above was applied outside a query form.
            caseQuerySettings.IdQueryForm = UtilCommons.NullToInt(nvKeyValuesList["h_idQueryForm"], 0);
            // If we are in query forms mode, the user access can not be taken into account
            if (!hasOpenCases || caseQuerySettings.IdQueryForm > 0)
            {
                // Query returns all results to administrator
                if (!m_oCredential.IsInRole("BAAdministrator"))
                    caseQuerySettings.CaseAccessUserId.Add(m_oCredential.UserId);
            }
            // if we are in query forms, with a department selected and not clicking in "see entire department" we need to search for the id application
            if (caseQuerySettings.IdQueryForm > 0 && nvKeyValuesList["h_idEnt"] != null)
            {               
                // Applies only to query forms that carry an h_idEnt value. Without an application
                // filter, and unless h_AllAppsSearch is true, the first application whose entity
                // id matches h_idEnt is added as the filter.
                bool allAppsSearch = false;
                if (nvKeyValuesList["h_AllAppsSearch"] != null)
                    allAppsSearch = Convert.ToBoolean(nvKeyValuesList["h_AllAppsSearch"]);
                int entId = Convert.ToInt32(nvKeyValuesList["h_idEnt"]);
                // h_AllAppsSearch goes through Convert.ToBoolean, so any text other than "true" or
                // "false" in any letter case throws.
                if (!allAppsSearch && caseQuerySettings.idApplication.Count == 0)
                {
                    // Scans the rows returned for -1 and stops at the first match, so at most one
                    // application is added.
                    foreach (DataRow oRow in CApplicationUtils.GetApplicationData(-1).Rows)
                    {
                        int applicationId = Convert.ToInt32(oRow["idApplication"]);
                        int entityId = CApplicationUtils.GetApplicationEntity(applicationId).Id;
                        if (entId == entityId )
                        {
                            caseQuerySettings.idApplication.Add(applicationId);
                            break;
                        }
                    }
                }
            }

            //if no application was added to query, assign all the allowed for the user
            bool bHasApplication = true;
            // The user's authorized applications either fill an empty application filter or narrow
            // the one that was sent.
            var authorizedApps = m_oBLAuthorization.GetAuthorizedApplications(m_oCredential);
            if (caseQuerySettings.idApplication.Count == 0)
            {
                // Without an application, class or ancestor-path filter, all authorized
                // applications are added. The exception is a query form used by someone authorized
                // for every application; there the filter stays empty, and AllAppsSearch is set
                // from h_AllAppsSearch further down.
                if (caseQuerySettings.idWFClass.Count == 0 && caseQuerySettings.AncestorPath.Count == 0 && (CApplication.getApplicationCount() != authorizedApps.Count || !(caseQuerySettings.IdQueryForm > 0)))
                {
                    bHasApplication = false;
                    foreach (int appId in authorizedApps)
                    {
                        caseQuerySettings.idApplication.Add(appId);
                    }

                    // The extra -100 entry is added only when more than one application was
                    // authorized.
                    if (authorizedApps.Count > 1)
                        caseQuerySettings.idApplication.Add(-100);
                }
            }
            else
            {
                // Explicit application ids are kept only if the user is authorized for them. A
                // copy is taken first, because the list is cleared before it is refilled.
                var appTemp = (System.Collections.ArrayList)caseQuerySettings.idApplication.Values.Clone();
                caseQuerySettings.idApplication.Clear();
                foreach (int appId in appTemp)
                {
                    if (authorizedApps.Contains(appId))
                        caseQuerySettings.idApplication.Add(appId);
                }
                // If no requested application is authorized, -1 is left in the filter, so the list
                // is not empty and does not fall back to every application.
                if (caseQuerySettings.idApplication.Count == 0)
                    caseQuerySettings.idApplication.Add(-1);

            }
            // Smart folders never search all applications. Outside query forms, an installation
            // with one application always does. Otherwise the flag is set when there are several
            // applications and no application filter, or when it was already true.
            if (caseQuerySettings.IsSmartFolder())
            {
                caseQuerySettings.AllAppsSearch = false;
            }
            else
            {
                if (!(caseQuerySettings.IdQueryForm > 0))
                {
                    // In a query form, h_AllAppsSearch is followed only when the applications came
                    // from the parameters and not from the authorization fallback above.
                    if (CApplication.getApplicationCount() == 1 )
                        caseQuerySettings.AllAppsSearch = true;
                    else
                        caseQuerySettings.AllAppsSearch = (CApplication.getApplicationCount() > 1 && caseQuerySettings.idApplication.Count == 0
                            || caseQuerySettings.AllAppsSearch);
                }
                else if (nvKeyValuesList["h_AllAppsSearch"] != null)
                    caseQuerySettings.AllAppsSearch = bHasApplication && Convert.ToBoolean(nvKeyValuesList["h_AllAppsSearch"]);
            }
            if (nvKeyValuesList["I_guidApplication"] != null)
            {
                caseQuerySettings.GuidApplication.Add(nvKeyValuesList["I_guidApplication"]);
            }
            // Must run before the second pass, which uses IdRootEntity for prefix checks, data
            // types, late binding and headers.
            caseQuerySettings.SetRootEntity();
            // Needed for location search.
            CQueryForm oQueryForm = null;
            // The query form is loaded only to supply configured column headers for new entity
            // parameters.
            if (caseQuerySettings.IdQueryForm > 0)
                oQueryForm = new CQueryForm(caseQuerySettings.IdQueryForm, 0);
            // Its FlagSOA value decides whether output columns on fact paths lose their output
            // order below.
            var logger = PrireNor.EntityManager.CSOALogger.getSOALogger();
            // now all parameters will be for cases
            foreach (string sKey in nvKeyValuesList)
            {
                // Second pass: same parsing as the first pass, but only keys whose prefix is not
                // internal are turned into entity parameters.
                queryValues = nvKeyValuesList.GetValues(sKey);
                queryValues = ValidateJsonArray(queryValues);

                if (_parameterUtilServices.HasQueryValues(sKey, queryValues))
                {
                    #region Configuring query params

                    pfx = sKey.Substring(0, 2);
                    attr = sKey.Substring(2).Replace("__", ".");
                    if (pfx != PrireNor.Defs.MagicFormDefs.pfxHidden)
                    {
                        // When the first two characters belong to a real attribute name of the
                        // root entity, they are joined back onto the attribute and the prefix
                        // becomes empty. The key is then an entity filter without output or sort.
                        if (_parameterUtilServices.IsAttributeWithValidPrefix(pfx, attr, caseQuerySettings.IdRootEntity))
                        {
                            attr = pfx + attr;
                            pfx = string.Empty;
                        }

                        QueryParamInfo oParamValueStruct = _parameterUtilServices.GetQueryParamInfoFromName(pfx, attr);
                        // Internal prefixes were handled in the first pass and are skipped here.
                        if (pfx != PrireNor.Defs.MagicFormDefs.pfxInternal && pfx != PrireNor.Defs.MagicFormDefs.pfxInternalOutput && pfx != PrireNor.Defs.MagicFormDefs.pfxInternalSort)
                        {
                            // Entity output and sort keys take the next iCurOut position after the
                            // internal columns. Other prefixes only filter.
                            paramOutputOrder = (pfx == MagicFormDefs.pfxOutput || pfx == MagicFormDefs.pfxSort) ? iCurOut : (short)0;
                            paramSort = (pfx == MagicFormDefs.pfxSort) ? queryValues[0] == MagicFormDefs.SortDescending ? MagicFormDefs.SortDescending : MagicFormDefs.SortAscending : MagicFormDefs.SortNone;

                            CQueryParam oParam;
                            // if param is already in the list, get it
                            if (caseQuerySettings.EntityParams.Contains(oParamValueStruct.sPath))
                            {
                                // One CQueryParam per attribute path. A path sent under several
                                // prefixes, for example as a filter and as an output column,
                                // collects all of its settings in a single parameter.
                                oParam = caseQuerySettings.EntityParams[oParamValueStruct.sPath];
                            }
                            else
                            {
                                // if the param is not in the list, create a new one
                                oParam = new CQueryParam();
                                // For a new parameter, the data type, late binding and column
                                // header are resolved. The header comes from the query form when
                                // one was loaded, otherwise from the attribute.
                                oParam.AttributePath = oParamValueStruct.sPath;
                                // data type depends on the root entity or the application

                                if (caseQuerySettings.IdRootEntity == -1)
                                {
                                    // With no root entity, the data type is taken from the first
                                    // application's name. If no application data exists, the query
                                    // stops with CNoApplicationException.
                                    DataTable appData = CApplicationUtils.GetApplicationData(-1);
                                    if (appData == null || appData.Rows.Count == 0)
                                        throw new CNoApplicationException();

                                    string sApp = appData.Rows[0]["appname"].ToString();
                                    oParam.SetDataTypeFromPath(sApp);
                                }
                                else
                                {
                                    oParam.SetDataTypeFromPath(caseQuerySettings.IdRootEntity);
                                    oParam.SetLateBindingFromPath(caseQuerySettings.IdRootEntity);
                                }

                                //Maybe the param have a friendly name configured in the form
                                if (caseQuerySettings.IdQueryForm > 0 && oQueryForm != null)
                                    oParam.SetColumnHeaderFromPath(oParamValueStruct, oQueryForm.idForm, caseQuerySettings.IdRootEntity);
                                else
                                    oParam.SetColumnHeaderFromAttribute(oParamValueStruct, caseQuerySettings.IdRootEntity);
                            }

                            // Only when an h_WPFolder key exists: a single value is split on
                            // commas, and each piece is passed through XmlConvert.DecodeName, so
                            // "a_x0020_b" becomes "a b".
                            if (hasWPFolderKey && queryValues.Length == 1)
                            {
                                var temporaryCoalesceQuickFix = queryValues[0].Split(',');

                                for (var i = 0; i < temporaryCoalesceQuickFix.Length; i++)
                                {
                                    temporaryCoalesceQuickFix[i] = XmlConvert.DecodeName(temporaryCoalesceQuickFix[i]);
                                }

                                queryValues = temporaryCoalesceQuickFix;
                            }

                            // Check if Query has param filter and must swich from closure to the fact
                            if (!oParam.Auxiliar && paramOutputOrder > 0 && logger.FlagSOA == 1
                                && ResetParamOutputOrderFact(oParamValueStruct, caseQuerySettings.IdRootEntity))
                            {
                                // A non-auxiliary output column whose path passes through a fact
                                // loses its output order and gets sort "0" when the SOA flag is 1.
                                paramOutputOrder = 0;
                                paramSort = "0";
                            }

                            // Values are added even when the parameter already existed, so
                            // repeated keys for one path add up in the same parameter.
                            AddParamValues(oParam, queryValues, oParamValueStruct, paramOutputOrder, paramSort);

                            // Added to EntityParams only the first time the path is seen, after
                            // its localization id has been looked up.
                            if (!caseQuerySettings.EntityParams.Contains(oParamValueStruct.sPath))
                            {
                                //Try to load a id attribute for localization
                                TryLoadAttributeIdForLocalization(caseQuerySettings, oParamValueStruct, oParam);
                                caseQuerySettings.EntityParams.Add(oParam);
                            }

                            iCurOut++;
                        }
                    }
                    #endregion
                }
            }
            
            // Sort
            if (!_sorted)
            {
                // Force by workitem due date
                if (_SettingsValueService.GetSettingValue<bool>("SortByTaskDueDate", defaultValue: false))
                {
                    // Applied only when no parameter asked for a sort. The SortByTaskDueDate
                    // setting sorts by the work item estimated solution date, with output order
                    // -1. Otherwise EnableCaseNumberOrdering "1" sorts by RadNumber, and in every
                    // other case idCase is used.
                    caseQuerySettings.wiEstimatedSolutionDate.DisplayAttrib = "wiEstimatedSolutionDate";
                    caseQuerySettings.wiEstimatedSolutionDate.SortOrder = 1;
                    caseQuerySettings.wiEstimatedSolutionDate.OutputOrder = -1;
                }
                // Force by radNumber
                else if (Prirenor.Settings.CSettingsFactory.Settings["EnableCaseNumberOrdering"] == "1")
                {
                    caseQuerySettings.RadNumber.SortOrder = 1;
                }
                // Sort by caseId
                else
                {
                    caseQuerySettings.idCase.SortOrder = 1;
                }
            }
        }

        /// <summary>
        /// Sets AttributeId to the id of the display attribute of the record entity that a dotted
        /// path ends in. Nothing changes for paths without a dot, with no root entity, or when the
        /// path does not end in a record entity other than the root.
        /// </summary>
        private static void TryLoadAttributeIdForLocalization(CWorkItemQuery wiQuery, QueryParamInfo oParamValueStruct, CQueryParam oParam)
        {
            // ValueId is needed to do a correct localization in the back office when we have a record in the path.
            // E.g.: wfClassEntity.project.project.Title. /a different id that we have inthe binded attribute/
            // Prirenor Recordset Fill tag needs the record id to get information from the correct record.

            if (wiQuery.IdRootEntity > 0 && oParamValueStruct.sPath.Contains('.'))
            {
                string[] entityParts = oParamValueStruct.sPath.Split('.');
                CEntity rootEntity = CEntityManager.GetEntity(wiQuery.IdRootEntity);
                CEntity relatedEntity = rootEntity;

                // Each segment that is a relation moves the walk to the related entity. A segment
                // that is not a relation, such as the final plain attribute, leaves the current
                // entity in place.
                foreach (string attrName in entityParts)
                {
                    CAttribute attr = CEntityManager.GetAttribute(relatedEntity, attrName);

                    if (attr?.RelatedEntity != null)
                        relatedEntity = attr.RelatedEntity;
                }

                // Requires an entity other than the root and of record type. The id is read from
                // the entity's own display attribute.
                if (rootEntity != relatedEntity && relatedEntity.Type == Prirenor.Interfaces.Entities.EntityType.Record)
                {
                    oParam.AttributeId = relatedEntity.Attributes[relatedEntity.DisplayAttrib].Id.ToString();
                }
            }
        }

        /// <summary>
        /// Adds each value that parses as an integer to the set. Values that are not numeric are
        /// skipped, and repeats are merged by the HashSet.
        /// </summary>
        private static void AddWFClassIds(IEnumerable<string> arrsValues, HashSet<int> workFlowClassesInvolvedInQuery)
        {
            foreach (string val in arrsValues)
            {
                if (int.TryParse(val, out int wfClassId))
                {
                    workFlowClassesInvolvedInQuery.Add(wfClassId);
                }
            }
        }

        /// <summary>
        /// Return the parameters values only when they are JsonArray type
        /// This method transform JsonArray to strings[]
        /// </summary>
        internal static string[] ValidateJsonArray(string[] arrsValues)
        {
            
            // Null input gives null, not an empty array.
            if (arrsValues == null)
                return null;


            // Values that do not start with "[" are kept in their original order, ahead of any
            // array elements.
            string[] response = arrsValues.Where(value => !value.StartsWith("[")).ToArray();
           
            // Only the first value starting with "[" is parsed as a JSON array; later ones are
            // dropped. Example: "5" and "[1,2]" give "5", "1", "2".
            string jsonArrayValue = arrsValues.Where(value => value.StartsWith("[")).FirstOrDefault();
            List<String> newArrValues = new List<string>();
            if (jsonArrayValue != null)
            {
                JSONArray jsonArr = new JSONArray(jsonArrayValue);
                for (int i = 0; i < jsonArr.length(); i++)
                {
                    newArrValues.Add(jsonArr.get(i).ToString());
                }
            }
            // Array elements are appended after the plain values, each turned into a string.
            return response.Concat(newArrValues).ToArray();
        }

        /// <summary>
        /// Convenience overload that creates a new TimedCacheManager with 60 and 300 for each call
        /// and delegates to the overload below.
        /// </summary>
        public virtual DataSet ExecuteQuery(out CBaseQuery querySettings, NameValueCollection nvKeyValuesList)
        {
            return this.ExecuteQuery(out querySettings, nvKeyValuesList, new TimedCacheManager<DataSet>(60, 300));
        }

        /// <summary>
        /// It send a list of key and it creates the case list
        /// </summary>
        public virtual DataSet ExecuteQuery(out CBaseQuery querySettings, NameValueCollection nvKeyValuesList, IQueryCacheManager<DataSet> cacheManager)
        {
            // The same object is returned through querySettings before the query runs, so callers
            // get the configured settings together with the data.
            var caseQuerySettings = (CWorkItemQuery)GetQuerySettings();
            querySettings = caseQuerySettings;

            caseQuerySettings.OnlyForOData = OnlyForOData;
            caseQuerySettings.IsQueryForm = IsQueryForm;
            caseQuerySettings.CasesOnlyForOData = CasesOnlyForOData;
            caseQuerySettings.ShowDisabledInstances = ShowDisabledInstances;
            // TaskState is always an output column, with output order 1, before the parameters are
            // read.
            caseQuerySettings.TaskState.OutputOrder = 1;
            caseQuerySettings.Page = nvKeyValuesList["pag"] != null ? Convert.ToDouble(nvKeyValuesList["pag"]) : 1;
            caseQuerySettings.PageSize = nvKeyValuesList["h_PageSize"] != null ? Convert.ToInt32(nvKeyValuesList["h_PageSize"]) : 10;
            // Any h_CaseSearch key, whatever its value, switches the search type to case search.
            caseQuerySettings.QuerySearchType = nvKeyValuesList["h_CaseSearch"] != null ? EQuerySearchType.CaseSearch : EQuerySearchType.UserSearch;
            // ExtendedExpiryDate becomes output column 9 only when extended durations are both
            // enabled and supported.
            if (CWorkflowManager.ExtendedDurationEnabled && CWorkflowManager.WfManager.ExtendedDurationSupported)
                caseQuerySettings.ExtendedExpiryDate.OutputOrder = 9;

            caseQuerySettings.SmartInboxInfo = this.SmartInboxInfo;

            try
            {
                // Must run first: the authorization check, event flags and cache key below all
                // work on the query that ConfigQuery has filled.
                ConfigQuery(caseQuerySettings, nvKeyValuesList);
                // If there are no defined applications, then just retrieve adhoc:
                var listOfAuthorizedApplications = m_oBLAuthorization.GetAuthorizedApplications(m_oCredential);
                // With no authorized applications at all, an exact null filter on the live process
                // id is added to the query.
                if (listOfAuthorizedApplications.Count == 0)
                {
                    RetrieveLiveProcessCasesOnly(caseQuerySettings);
                }

                // The instance flags are copied after ConfigQuery, and the two checks below can
                // still turn events off for this query only.
                caseQuerySettings.GetEventsAsTasks = _getEventsAsTasks;                
                caseQuerySettings.IncludeRecompileOption = _includeRecompileOption;

                // The query has to hide all events due to a setting behavior
                if (_getEventsAsTasks && caseQuerySettings.IdQueryForm > 0 && ConfigurationManager.AppSettings["HideEventsInQueryForms"] == "1")
                {
                    caseQuerySettings.GetEventsAsTasks = false;
                }
                // The query has to hide all events due to a setting param
                if (_getEventsAsTasks && nvKeyValuesList["h_HideEvents"] != null && Convert.ToInt32(nvKeyValuesList["h_HideEvents"]) == 1)
                {
                    caseQuerySettings.GetEventsAsTasks = false;
                }

                // These flags are copied after ConfigQuery, so parameters cannot override them.
                caseQuerySettings.AvoidCreateTemporalCaseTable = this.AvoidCreateTemporalcaseTable;
                caseQuerySettings.OnlyInstancesFoundInExtSource = OnlyInstancesFoundInExtSource;
                caseQuerySettings.AvoidPlans = AvoidPlans;
                caseQuerySettings.AvoidLiveProcesses = AvoidLiveProcesses;

                DataSet dsCase = null;

                // The key combines the prefix, the raw parameters and the user id, so it does not
                // depend on the settings built above.
                var key = GetCacheQueryStringKey(nvKeyValuesList);

                // First search in cache.
                dsCase = cacheManager.GetCachedData("QDS", key);

                // A cached DataSet is not queried again; it is only paged to the requested page
                // through GetPagedQuery.
                if (dsCase == null)
                {
                    // If the cache manager keeps data for this key, the query runs under a lock
                    // object for that key, so concurrent requests with the same key run one at a
                    // time.
                    if (cacheManager.IsCachingData("QDS", key))
                    {
                        lock (_lockDict.GetOrAdd(key, new object()))
                        {
                            dsCase = InternalExecuteQuery(caseQuerySettings);
                            // Only results that pass IsThereDataToSave are stored, and the cache
                            // save is told whether this is a query form.
                            if (IsThereDataToSave(dsCase))
                            {
                                cacheManager.SaveData(dsCase, "QDS", key, caseQuerySettings.IdQueryForm > 0);
                            }
                        }
                    }
                    else
                        dsCase = InternalExecuteQuery(caseQuerySettings);
                }
                else
                {
                    dsCase = caseQuerySettings.GetPagedQuery(dsCase);
                }

                return dsCase;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Static, so every processor instance shares the same lock object for a given cache key.
        /// GetOrAdd creates that object the first time the key is used.
        /// </summary>
        private static ConcurrentDictionary<string, object> _lockDict = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// Limits the query to an exact match on a null live process id, used when the user has no
        /// authorized applications.
        /// </summary>
        private static void RetrieveLiveProcessCasesOnly(CWorkItemQuery caseQuerySettings)
        {
            caseQuerySettings.LiveProcessGuid.SearchType = ESearchType.Exact;
            caseQuerySettings.LiveProcessGuid.ParameterType = EParamType.Input;
            caseQuerySettings.LiveProcessGuid.Add(null);
        }

        /// <summary>
        /// Runs the query that ConfigQuery built, then hands the result to PostProcessResults.
        /// </summary>
        private DataSet InternalExecuteQuery(CWorkItemQuery caseQuerySettings)
        {
            DataSet dsCase;

            // Add organizations to the end criteria
            if (COrganizationManager.GetInstance().isMultiOrganization())
            {
                // In a multi-organization installation, an empty organization filter is filled
                // with every organization of the credential.
                if (caseQuerySettings.idOrganizations.Count == 0)
                {
                    caseQuerySettings.idOrganizations.Clear();
                    foreach (COrganizationVO oOrg in m_oCredential.Organizations)
                    {
                        caseQuerySettings.idOrganizations.Add(oOrg.Id);
                    }
                }

                // Checked after the filling above: a user with no organization cannot query at all
                // in this mode.
                if (m_oCredential.Organizations.Count == 0)
                    throw new CQueryUserWithoutOrganizationException();
            }

            // Query returns a DataSet whose CASETABLE and TASKTABLE tables are read by
            // PostProcessResults.
            dsCase = caseQuerySettings.Query();
            // if user is only delegatee  and doesnt have any other assignment, 
            // remove From CASETABLE the registers that it was not the current assignees
            dsCase = PostProcessResults(dsCase);

            return dsCase;
        }

        /// <summary>
        /// Caches only results with more than one row in CASETABLE, so a single-row result is run
        /// again on every request. It throws if CASETABLE is missing. Virtual, so derived
        /// processors can change the rule.
        /// </summary>
        protected virtual bool IsThereDataToSave(DataSet dsCase)
        {
            return dsCase.Tables["CASETABLE"].Rows.Count > 1;
        }

        /// <summary>
        /// Despite its name, the dictionary is keyed by idWorkItem: for the given cases it returns
        /// each work item with more than one active current assignee, mapped to the number of those
        /// assignees.
        /// </summary>
        public IDictionary<long, long> GetNumberAssigneesByCases(List<string> casesList)
        {
            IDictionary<long, long> assigneesByCases = new Dictionary<long, long>();

            // Null or empty input returns an empty dictionary without opening a connection.
            if (casesList == null || casesList?.Count == 0) 
            {
                return assigneesByCases; 
            }
            
            // The data provider is disposed when the using block ends, including on the early
            // return inside it.
            using (var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                var casesListTable = new DataTable();
                casesListTable.Columns.Add("idValue");
                // Repeated case ids are sent once. Each id must be an integer, or Convert.ToInt32
                // throws.
                foreach (var caseId in casesList.Distinct())
                {
                    casesListTable.Rows.Add(Convert.ToInt32(caseId));
                }

                //send the caseList in a table type
                var query = new StringBuilder();
                // Joins cases, work items and current assignees, counting one row per active
                // assignee of each work item.
                query.AppendLine(" SELECT VWBA_WFE_WORKITEM.idWorkItem, COUNT(VWBA_WFE_WORKITEM.idWorkItem) AS UsersCount");
                query.AppendLine(" FROM VWBA_WFE_WFCASE "); 
                query.AppendLine(" INNER JOIN VWBA_WFE_WORKITEM ");
                query.AppendLine(" ON VWBA_WFE_WFCASE.idCase = VWBA_WFE_WORKITEM.idCase ");
                query.AppendLine(" INNER JOIN CURRENTASSIGNEE ");
                query.AppendLine(" ON VWBA_WFE_WORKITEM.idWorkItem = CURRENTASSIGNEE.idWorkItem ");
                // Deleted assignees and work items whose state id is 14 are not counted.
                query.AppendLine(" WHERE CURRENTASSIGNEE.Deleted = 0 " +
                    $" AND VWBA_WFE_WORKITEM.idWorkItemState <> 14 ");
                query.AppendLine(" AND VWBA_WFE_WFCASE.idCase IN (@casesListTable) ");
                query.AppendLine(" GROUP BY VWBA_WFE_WORKITEM.idWorkItem ");
                // Keeps only work items with at least two counted assignees, so every value in the
                // result is at least 2.
                query.AppendLine(" HAVING COUNT(VWBA_WFE_WORKITEM.idWorkItem) > 1 ");

                //send the caseList tables by parameter
                dataProvider.AddParameter(ParameterFactory.CreateParameter("@casesListTable",EDataType.Table, casesListTable.Rows.Count, casesListTable));

                // Column 0 becomes the work item id key and column 1 the assignee count.
                assigneesByCases = dataProvider.RunQuery(query.ToString(), "CountAssigneesCase").Tables[0].AsEnumerable().ToDictionary(row => Convert.ToInt64(row[0]), row => Convert.ToInt64(row[1]));

                return assigneesByCases;
            }
        }

        /// <summary>
        /// Builds an OR of IN lists of at most numberRowsRequest ids each, wrapped as " AND ( ...
        /// )". templateIN must end where the id list starts, because a closing parenthesis is
        /// appended after each chunk.
        /// </summary>
        private string ProcessCasesListIntoINClause(List<string> casesList, string templateIN)
        {
            string INClause = string.Empty;
            // Number of chunks, rounded up: 2000 ids with a chunk size of 900 give 3 chunks.
            int processedTimes = (int)Math.Ceiling((decimal)casesList.Count() / numberRowsRequest);//range of times that we need in order to process the entire cases list
            for (int i=1; i <= processedTimes; i++)
            {
                // From the second chunk on, the template carries a leading " OR ", which joins the
                // IN lists.
                templateIN = i == 2 ? " OR " + templateIN: templateIN;
                // With 2000 ids, chunk 1 takes ids 0 to 899, chunk 2 takes 900 to 1799, and the
                // last chunk takes the remaining 200 from 1800.
                INClause = INClause 
                    + templateIN + string.Join(",", casesList.GetRange(i > 1 ? (i - 1) * numberRowsRequest : 0, i == processedTimes ? casesList.Count() - (i - 1) * numberRowsRequest : numberRowsRequest)) + ")";
            }

            // An empty list gives zero chunks and returns " AND (  )".
            return " AND ( "+INClause+" )";
        }

        /// <summary>
        /// For work items that have several current assignees, keeps one TASKTABLE row and sets its
        /// current-user columns to a localized resource text. The other rows for the same work item
        /// are deleted. CASETABLE must exist; if TASKTABLE is missing, nothing changes.
        /// </summary>
        protected virtual DataSet PostProcessResults(DataSet dsCase)
        {
            List<string> casesList = dsCase.Tables["CASETABLE"].AsEnumerable().Select(row => row["IdCase"].ToString()).ToList();
            var assigneesByCases = new Dictionary<long, long>();
            // Sends the case ids in batches of numberCasesForRequest, merging every batch into one
            // dictionary. Example: 12000 ids give batches of 5000, 5000 and 2000.
            while (casesList.Count > 0)
            {
                if (casesList.Count() > numberCasesForRequest)
                {
                    ProcessAssigneesByCases(casesList.Take(numberCasesForRequest).ToList(), assigneesByCases);
                    casesList.RemoveRange(0, casesList.Count() > numberCasesForRequest ? numberCasesForRequest : casesList.Count());
                }
                else
                {
                    ProcessAssigneesByCases(casesList, assigneesByCases);
                    casesList = new List<string>();
                }
            }     

            // The rewrite runs only when some work item has more than one assignee and the task
            // table exists.
            if (assigneesByCases.Any(workitem => workitem.Value > 1) && dsCase.Tables["TASKTABLE"] != null)
            {
                string currentUser = string.Empty;
                bool existColumnUserName = dsCase.Tables["TASKTABLE"].Columns.Contains("CurrentUserName");
                bool existColumnFullName = dsCase.Tables["TASKTABLE"].Columns.Contains("CurrentFullName");
                bool existColumnLocation = dsCase.Tables["TASKTABLE"].Columns.Contains("CurrentLocation");
                bool existColumnId = dsCase.Tables["TASKTABLE"].Columns.Contains("CurrentUser");
                // Without any of the four current-user columns, nothing is rewritten and no rows
                // are removed.
                bool hasCurrentUserColumns = existColumnUserName || existColumnFullName || existColumnLocation || existColumnId;

                if (existColumnUserName || existColumnFullName || existColumnLocation || existColumnId)
                {
                    // The replacement text is read from the resource catalog once and written into
                    // every current-user column that exists.
                    currentUser = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetResource("knowing-case-ownership-current-user");
                }

                // A LINQ view over the live rows. Rows are queued in rowsForRemove, because
                // removing them while this view is being enumerated would break the enumeration.
                var taskTable = dsCase.Tables["TASKTABLE"].AsEnumerable();
                //Remove duplicate records paged or removes taskUsers that has different case from the case list paged
                //we have to add in a temporal result in order to remove it because the previous rows that we are going to remove in 'taskTable' variable
                var rowsForRemove = new ArrayList(); 
                if (assigneesByCases.Count() > 0)
                {
                    if (hasCurrentUserColumns)
                    {
                        foreach (var item in assigneesByCases)//loop for the case/workitems with capacity greater than 1
                        {
                            // Rows are matched on idWorkItem, the key of the count dictionary.
                            var rows = taskTable.Where(row => Convert.ToInt64(row["idWorkItem"]) == item.Key);
                            int i = 0; 
                            foreach (var row in rows)//loop in the rows taken from the dataTable before: taskTable.Where()
                            {
                                i++;
                                #region clear currentassignee columns if the caseNumber has more than one assignee - only for all users (My Cases)
                                // The second and later rows of a work item are queued for
                                // deletion; the first row stays and gets the shared text.
                                if (i > 1)
                                {
                                    rowsForRemove.Add(row);
                                }
                                //FOR THE FIRST RECORD, the query will put these following values that define the solution event task for multiple assignments
                                else
                                {
                                    if (row != null)
                                    {
                                        if (existColumnUserName)
                                        {
                                            // Each column is written only if it exists in
                                            // TASKTABLE.
                                            row["CurrentUserName"] = currentUser;
                                        }
                                    }
                                    if (existColumnFullName)
                                    {
                                        row["CurrentFullName"] = currentUser;
                                    }
                                    if (existColumnLocation)
                                    {
                                        row["CurrentLocation"] = currentUser;
                                    }
                                    if (existColumnId)
                                    {
                                        row["CurrentUser"] = currentUser;
                                    }                                                
                                }
                                #endregion
                            }
                        }
                    }
                }

                //remove task for tables
                foreach (DataRow oRow in rowsForRemove)
                {
                    // Deletion happens after all enumeration has finished.
                    dsCase.Tables["TASKTABLE"].Rows.Remove(oRow);
                }
            }
            return dsCase;
        }

        /// <summary>
        /// Queries one batch and adds its counts to the dictionary the caller passes in.
        /// Dictionary.Add throws if a work item id is already present.
        /// </summary>
        public void ProcessAssigneesByCases(List<string> cases, IDictionary<long,long> assigneesByCases)
        {            
            var numberAssigneesByCases = GetNumberAssigneesByCases(cases);
            if (numberAssigneesByCases.Count > 0)
            {
                numberAssigneesByCases.ToList().ForEach(x => {
                    assigneesByCases.Add(x.Key,x.Value);
                });

            }
        }

        /// <summary>
        /// Hook for the USERS parameter; the value is returned unchanged and added to idUser as one
        /// entry.
        /// </summary>
        protected virtual string ParseUserIDsQuery(string sQuery)
        {
            return sQuery;
        }

        /// <summary>
        /// Delegates to the shared builder, passing _sorted by reference so that any sort request
        /// is remembered for the default-sort step in ConfigQuery.
        /// </summary>
        protected void AddParamValues(CQueryParam oParam, string[] arrsValues, QueryParamInfo stParamInfo, short iParamOutputOrder, string sParamSort)
        {
            _cQueryParamBuilder.AddParamValues(oParam, arrsValues, stParamInfo, iParamOutputOrder, sParamSort, ref _sorted);
        }

        /// <summary>
        /// The current user's id goes into the key builder together with the parameters, after the
        /// CacheProcessorPrefix.
        /// </summary>
        public string GetCacheQueryStringKey(NameValueCollection nvKeyValuesList)
        {
            return CacheProcessorPrefix + CacheUtil.GetCacheQueryStringKey(nvKeyValuesList, m_oCredential.UserId);
        }

        /// <summary>
        /// Returns true when a segment before the last one is not a relation of the entity reached
        /// so far but is one of that entity's facts. Paths with a single segment always return
        /// false.
        /// </summary>
        public bool ResetParamOutputOrderFact(QueryParamInfo stParamInfo, int idRootEntity)
        {
            bool response = false;
            string[] entityParams = stParamInfo.sPath.Split('.');

            CEntity oEntity = null;
            oEntity = CEntityManager.GetEntity(idRootEntity);

            // The last segment is the attribute itself and is never tested. Example: in "a.b.c",
            // "a" is followed if it is a relation, and "b" is then looked up in the entity that
            // "a" leads to.
            if (entityParams.Length > 1)
            {
                for (int e = 0; e < entityParams.Length - 1; e++)
                {
                    string attribute = entityParams[e];

                    // If attribute of output is para Fact, must switch the type 2 (output order) param for the query, to type = 6 (sort 3 param type output order)
                    CAttribute attrib = CEntityManager.GetAttribute(oEntity, attribute);
                    // A relation moves the walk to the related entity. Otherwise the segment is
                    // looked up in the entity's Facts, cast to Hashtable, and the walk stays on
                    // the same entity.
                    if (attrib != null && attrib.RelatedEntity != null)
                        oEntity = attrib.RelatedEntity;
                    else if (((Hashtable)oEntity.Facts).ContainsKey(attribute))
                    {
                        response = true;
                    }
                }
            }
            return response;
        }
    }
}
