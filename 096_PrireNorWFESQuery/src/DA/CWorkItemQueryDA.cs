using PrireNor.Authentication;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Interfaces.CustomSource;
using PrireNor.Globalization;
using Prirenor.UtilCommon;
using PrireNor.WFES;
using PrireNor.WFES.Definition;
using PrireNor.WFES.Query.Engine;
using Prirenor.BusinessEntities;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Expression;
using Prirenor.Injection;
using Prirenor.Interfaces;
using Prirenor.Metadata;
using PrireNor.WFES.Query.DA.Ods;
using Prirenor.UtilCommon;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Organization.UserDelegate;
using LanguageExt;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
namespace PrireNor.WFES.Query.DA
{
    /// <summary>
    /// Workitem query implementation
    /// </summary>
    internal partial class CWorkItemQueryDA : IDisposable
    {
        #region Variables and properties

        public const int MAX_COUNT = 10000;
        /// <summary>
        /// Quoted so it can be dropped straight into SQL text. Character i here maps to character i
        /// of CHANGETO (48 letters each, lowercase block then uppercase). Edit both together or the
        /// positions shift.
        /// </summary>
        public const string CHANGEFROM = "'áéíóúàèìòùãõâêîôûäëïöüñçÁÉÍÓÚÀÈÌÒÙÃÕÂÊÎÔÛÄËÏÖÜÇÑ'";
        public const string SUFIX_FROM = "**FROM**";
        /// <summary>
        /// Must stay the same length and order as CHANGEFROM. For example, position 1 'á' pairs
        /// with 'a', and the trailing 'Ç','Ñ' pair with 'C','N'.
        /// </summary>
        public const string CHANGETO = "'aeiouaeiouaoaeiouaeiouncAEIOUAEIOUAOAEIOUAEIOUCN'";
        public const string SUFIX_TO = "**TO**";
        private readonly IUserDelegationManager _userDelegationManager;
        /// <summary>
        /// Prefix for open workitem tables
        /// </summary>
        protected const string AppOpenTablePrefix = "PV";

        /// <summary>
        /// Alias of the open workitem tables
        /// </summary>
        protected const string PVTableAlias = "MAINTABLEALIAS";

        /// <summary>
        /// Prefix for closed workitem tables
        /// </summary>
        protected const string AppClosedTablePrefix = "PVCL";

        /// <summary>
        /// Application info mame
        /// </summary>
        protected const string AppInfoTable = "APP";

        /// <summary>
        /// Category info mame
        /// </summary>
        protected const string CatInfoTable = "CATEGORY";

        /// <summary>
        /// Token replaced when looking for prefixes of tables
        /// </summary>
        protected const string PVPrefixToken = "<PV>";

        /// <summary>
        /// Token replaced when looking for tables
        /// </summary>
        protected const string PVTableToken = "<TableName>";

        /// <summary>
        /// Name of the temporal table where user id's will be stored for querying tasks of users and its delegates
        /// </summary>
        protected const string UserIDsTempTable = "#UserIDs";

        /// <summary>
        /// Query token event type
        /// </summary>
        protected const string TypeEventToken = "<TypeEvent>";

        /// <summary>
        /// Query token delegate
        /// </summary>
        protected const string DelegateToken = "<Delegate>";

        /// <summary>
        /// SQL Query parameter name
        /// </summary>
        public const string SQLQueryParamName = "@QP";

        /// <summary>
        /// Query engine
        /// </summary>
        protected SortedList m_slOpenSelect;
        protected SortedList m_slTaskSelect;
        protected SortedList m_slClosedSelect;

        protected SortedList m_slOrder;

        /// <summary>
        /// Query strings
        /// </summary>
        protected StringBuilder m_sbOpenSelect;
        protected StringBuilder m_sbClosedSelect;
        protected StringBuilder m_sbOpenFromJoin;
        protected StringBuilder m_sbClosedFromJoin;
        protected StringBuilder m_sbClosedCasesFromJoin;
        protected StringBuilder m_sbOpenWhere;
        protected StringBuilder m_sbClosedWhere;
        protected StringBuilder m_sbClosedCasesWhere;
        protected StringBuilder m_sbOpenGroup;
        protected StringBuilder m_sbClosedGroup;
        protected StringBuilder m_sbOrder;

        protected Hashtable m_htslOpenAppSelect;
        protected Hashtable m_htslClosedAppSelect;
        protected Hashtable m_htslTaskSelect;

        protected Hashtable m_htsbOpenAppSelect;
        protected Hashtable m_htsbClosedAppSelect;

        protected Hashtable m_htsbOpenAppGroup;
        protected Hashtable m_htsbClosedAppGroup;

        protected Dictionary<int, StringBuilder> m_htsbOpenAppJoin;
        protected Dictionary<int, StringBuilder> m_htsbClosedAppJoin1;
        protected Dictionary<int, StringBuilder> m_htsbClosedAppJoin2;
        protected Dictionary<int, StringBuilder> m_htsbClosedCasesAppJoin1;
        protected Dictionary<int, StringBuilder> m_htsbClosedCasesAppJoin2;

        protected Hashtable m_htsbOpenAppWhere;
        protected Hashtable m_htsbClosedAppWhere;
        protected Hashtable m_htsbClosedCasesAppWhere;

        protected DataTable m_dtAppInfo;

        /// <summary>
        /// String that holds the query expression in case that ids to check are too many ids
        /// </summary>
        protected string m_sUserIDsExpression;

        protected string m_sOriginalApplicationClause = string.Empty;
        protected string m_sFixedApplicationClause = string.Empty;
        protected List<SQLQueryParam> m_arrSQLParam;

        /// <summary>
        /// Indicates whether the number of results exceeds the maximun or not
        /// </summary>
        protected bool m_bTooMuchResults;

        /// <summary>
        /// Indicates whether the use can fulfill the query without result restrictions
        /// </summary>
        protected bool m_bAllowAllResults;

        /// <summary>
        /// Indicates automatic restart, show ignored instances
        /// </summary>
        protected bool m_showDisabledInstances;
        protected string m_sWFUSERCloseAlias = "WFUSER";

        /// <summary>
        /// Workitem query result
        /// </summary>
        public bool TooMuchResults
        {
            get
            {
                return m_bTooMuchResults;
            }
        }

        /// <summary>
        /// Workitem query result
        /// </summary>
        public bool OnlyInstancesFoundInExtSource
        {
            // Holds the value passed to the latest Query call; true before any call.
            get
            {
                return m_onlyInstancesFoundInExtSource;
            }
        }

        /// <summary>
        /// Show ignored instances flag
        /// </summary>
        public bool ShowDisabledInstances
        {
            get
            {
                return m_showDisabledInstances;
            }
        }
        /// <summary>
        /// Defaults to true and is overwritten at the start of each Query call.
        /// </summary>
        protected bool m_onlyInstancesFoundInExtSource = true;

        private System.Collections.Generic.HashSet<int> htPVJoined = new System.Collections.Generic.HashSet<int>();

        /// <summary>
        /// Variable que controla la creación de tablas temporales en la base de datos con alcance de la sesión
        /// </summary>
        private readonly TemporalTableManager _tableManager;

        /// <summary>
        /// Instance Data Columns
        /// </summary>
        private const string CURRENT_FULL_NAME_COLUMN = "CurrentFullName";
        private const string CURRENT_USER_NAME_COLUMN = "CurrentUserName";
        private const string CURRENT_LOCATION_COLUMN = "CurrentLocation";

        /// <summary>
        /// C# unescapes this to a single backslash between single quotes, ready to use as an SQL
        /// literal.
        /// </summary>
        private const string BackSlashs = "'\\'";

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public CWorkItemQueryDA()
        {
            // Instance query engine variables
            m_sbOpenSelect = new StringBuilder("");
            m_sbClosedSelect = new StringBuilder("");
            m_sbOpenFromJoin = new StringBuilder("");
            m_sbClosedFromJoin = new StringBuilder("");
            m_sbClosedCasesFromJoin = new StringBuilder("");
            m_sbOpenWhere = new StringBuilder("");
            m_sbClosedWhere = new StringBuilder("");
            m_sbClosedCasesWhere = new StringBuilder("");
            m_sbOpenGroup = new StringBuilder("");
            m_sbClosedGroup = new StringBuilder("");
            m_sbOrder = new StringBuilder("");

            m_slOpenSelect = new SortedList();
            m_slClosedSelect = new SortedList();
            m_slTaskSelect = new SortedList();
            m_slOrder = new SortedList();

            m_arrSQLParam = new List<SQLQueryParam>();

            // Reads the application information
            m_dtAppInfo = CApplicationUtils.GetApplicationData(-1);

            //Crear tablas temporales
            _tableManager = new TemporalTableManager
                            {
                                TemporalTableBuilder = TemporalTableFactory.GetTableBuilder(CConfiguration.DefaultConfiguration),
                                TemporalTables = new List<string>()
                            };

            _userDelegationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service;
        }
        #endregion

        #region Auxiliary methods

        /// <summary>
        /// Destructor
        /// </summary>
        ~CWorkItemQueryDA()
        {
            // Free resources
            Dispose();
        }

        /// <summary>
        /// Free resources
        /// </summary>
        public void Dispose()
        {
            // Repeated calls are harmless. The flag only stops a second SuppressFinalize, and no
            // other resource is released here.
            if (!m_bDisposed)
            {
                // Set disposed state
                m_bDisposed = true;

                // Once disposed explicitly, the finalizer no longer runs, so Dispose is not
                // reached twice from the GC.
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Disposed control variable
        /// </summary>
        private bool m_bDisposed;

        #endregion

        /// <summary>
        /// This function will execute the query iterating on Applications and Entities.
        /// </summary>
        /// <param name="Page">Number of the chunk to recover</param>
        /// <param name="PageSize">Query page size</param>
        /// <param name="bOpenCases">Indicates whether the query will include the open cases or not</param>
        /// <param name="bClosedCases">Indicates whether the query will include the closed cases or not</param>
        /// <param name="bAllAppsSearch">indicates whether the query is gonig to be executed in all apps</param>
        /// <param name="bOnlyAdhoc">Only retrieve Adhoc tasks</param>
        /// <param name="queryType">The type of query to do</param>
        /// <param name="idRootEntity">The id of the root entity as starting point of the query</param>
        /// <param name="iMaxAppLevel">The inheritance level of the application with more levels</param>
        /// <param name="idCase">Case Id parameter</param>
        /// <param name="CaseGUID">The case GUID</param>
        /// <param name="RadNumber">The case radication number(id)</param>
        /// <param name="idApp">The application id</param>
        /// <param name="idWFClass">The workflow class id</param>
        /// <param name="liveProcessGuid">The workflow class GUID</param>
        /// <param name="ETaskState">The task state</param>
        /// <param name="RadDate">The task radication date</param>
        /// <param name="ExpiryDate">The task expiry date</param>
        /// <param name="ExtendedExpiryDate">The task extended expiry date</param>
        /// <param name="SolutionDate">The task solution date</param>
        /// <param name="idTask">The task id</param>
        /// <param name="TaskCreationDate">The date in which the task was created</param>
        /// <param name="idPrevTask">The previous task id</param>
        /// <param name="idUser">The assigned user id</param>
        /// <param name="idUserDelegates">The assigned user delegates id</param>
        /// <param name="UserLoginName">The user login name</param>
        /// <param name="UserFullName">The full name of the user</param>
        /// <param name="UserPosition">The user position</param>
        /// <param name="idCreator">The creator user id</param>
        /// <param name="CreatorLoginName">The creator user login name</param>
        /// <param name="CreatorFullName">The user creator fullname</param>
        /// <param name="CreatorPosition">The creator user position</param>
        /// <param name="idPrevAssigned">The previous assigned user id</param>
        /// <param name="PrevAssignedLoginName">The previous assigned user login name</param>
        /// <param name="PrevAssignedFullName">The fullname of the user previously assigned</param>
        /// <param name="PrevAssignedPosition">The user postion of the previous assigned user</param>
        /// <param name="idCategory">The category id</param>
        /// <param name="htEntityQueryParam">Hash table with the entity query parameters</param>
        /// <param name="CaseClosed">has the case been closed</param>
        /// <param name="wiSolutionDate">The workitem solution date</param>
        /// <param name="wiEstimatedSolutionDate">The workitem estimated solution date</param>
        /// <param name="CaseState">The state of the case</param>
        /// <param name="bDelegatesAdded">User delegates other tasks added</param>
        /// <param name="AncestorPath">The ancestor path</param>
        /// <param name="UserLocation">The user location of the assigned user</param>
        /// <param name="Amount">Instance Amount</param>
        /// <param name="CasePath">The cases path</param>
        /// <param name="bCasesQuery">was the query rooted on the cases app?</param>
        /// <param name="idOrganizations">list of organizations of the users</param>
        /// <param name="caseAccessUserId">User id list to get cases to wich an user has access</param>
        /// <param name="UserRole">Declared role in an adhoc task</param>
        /// <param name="UserSkill">Declared skill in an adhoc task</param>
        /// <param name="UserLocations">Declared location in an adhoc task</param>
        /// <param name="wfClsName">The process name</param>
        /// <param name="wfClsDisplayName">The process label</param>
        /// <param name="appName">The application name</param>
        /// <param name="guidWFClass"> WF Class IDLiveProcess </param>
        /// <param name="guidTask"> Task GUID </param>
        /// <param name="idWorkflow"> Workflow or Plan identifier</param>
        /// <param name="queryParams">Optimization params</param>
        /// <param name="avoidPlans">Do not show plans</param>
        /// <param name="avoidLiveProcesses">Do not show live processes</param>
        /// <param name="showDisabledInstances">Shows automatic restart instances, ignored</param>
        ///<param name="bGetEventsAsTasks">execute find related, true to count tasks false to count cases</param>  
        /// /// <param name="useODS">Use ODS</param>  
        /// <returns>Query results</returns>
        internal virtual DataTable Query(
            Double Page,
            Int32 PageSize,
            Boolean bOpenCases,
            Boolean bClosedCases,
            Boolean bAbortedCases,
            Boolean bAllAppsSearch,
            Boolean bGetEventsAsTasks,
            Boolean bOnlyUserInteractionTasks,
            EQuerySearchType queryType,
            Int32 idRootEntity,
            Byte iMaxAppLevel,
            CQueryParam idCase,
            CQueryParam CaseGUID,
            CQueryParam RadNumber,
            CQueryParam idApp,
            CQueryParam idWFClass,
            CQueryParam liveProcessGuid,
            CQueryParam ETaskState,
            CQueryParam RadDate,
            CQueryParam ExpiryDate,
            CQueryParam ExtendedExpiryDate,
            CQueryParam SolutionDate,
            CQueryParam idTask,
            CQueryParam TaskCreationDate,
            CQueryParam idPrevTask,
            CQueryParam idUser,
            CQueryParam idUserDelegates,
            CQueryParam UserLoginName,
            CQueryParam UserFullName,
            CQueryParam UserPosition,
            CQueryParam idCreator,
            CQueryParam CreatorLoginName,
            CQueryParam CreatorFullName,
            CQueryParam CreatorPosition,
            CQueryParam idPrevAssigned,
            CQueryParam PrevAssignedLoginName,
            CQueryParam PrevAssignedFullName,
            CQueryParam PrevAssignedPosition,
            CQueryParam idCategory,
            CEntityQueryParamHashTable htEntityQueryParam,
            CQueryParam CaseClosed,
            CQueryParam wiSolutionDate,
            CQueryParam wiEstimatedSolutionDate,
            CQueryParam CaseState,
            Boolean bDelegatesAdded,
            CQueryParam AncestorPath,
            CQueryParam UserLocation,
            CQueryParam Amount,
            CQueryParam CasePath,
            Boolean bCasesQuery,
            ArrayList idOrganizations,
            CQueryParam caseAccessUserId,
            CQueryParam UserRole,
            CQueryParam UserSkill,
            CQueryParam UserLocations,
            CQueryParam guidWFClass,
            CQueryParam guidTask,
            CQueryParam idWorkflow,
            QueryOptimizationParams queryParams,
            bool avoidPlans,
            bool avoidLiveProcesses,
            CQueryParam wfClsName,
            CQueryParam wfClsDisplayName,
            CQueryParam appName,
            Boolean showDisabledInstances,
            Boolean useODS,
            CQueryParam idWorkitem = null,
            CQueryParam idTaskDisplay = null,
            CQueryParam adRiskLambdaMin = null,
            bool onlyInstancesFoundInExtSource = true,
            bool isSmartFolder = false)
        {
            try
            {

                // Only output ordering counts here, not filter values. A user filter with no user
                // column in the output leaves this false.
                var isTask = (idUser.OutputOrder > 0 ||
                              UserLoginName.OutputOrder > 0 ||
                              UserFullName.OutputOrder > 0 ||
                              UserPosition.OutputOrder > 0 ||
                              UserLocation.OutputOrder > 0);

                var taskQueryValues = (ETaskState.OutputOrder > 0 ||
                ExpiryDate.OutputOrder > 0 ||
                ExtendedExpiryDate.OutputOrder > 0 ||
                idTask.OutputOrder > 0 ||
                TaskCreationDate.OutputOrder > 0);
                // True when task columns are output or the query is not rooted on cases. A
                // task-rooted query always builds task clauses even with no task column selected.
                var isTaskQueryValues = taskQueryValues || !bCasesQuery;

                // A new instance per call, so decryption state never carries over between queries.
                var _queryDecryption = new QueryDecryptionService();

                // Stored before the clauses are built. The public properties then report the flags
                // of the latest Query call, or the defaults before any call.
                m_onlyInstancesFoundInExtSource = onlyInstancesFoundInExtSource;
                m_showDisabledInstances = showDisabledInstances;

                // Build common clauses
                BuildInternalQueryClauses(
                    bOpenCases,
                    bClosedCases,
                    bAbortedCases,
                    bOnlyUserInteractionTasks,
                    queryType,
                    idCase,
                    CaseGUID,
                    RadNumber,
                    idApp,
                    idWFClass,
                    liveProcessGuid,
                    ETaskState,
                    RadDate,
                    ExpiryDate,
                    ExtendedExpiryDate,
                    SolutionDate,
                    idTask,
                    TaskCreationDate,
                    idPrevTask,
                    idUser,
                    idUserDelegates,
                    UserLoginName,
                    UserFullName,
                    UserPosition,
                    idCreator,
                    CreatorLoginName,
                    CreatorFullName,
                    CreatorPosition,
                    idPrevAssigned,
                    PrevAssignedLoginName,
                    PrevAssignedFullName,
                    PrevAssignedPosition,
                    CaseClosed,
                    wiSolutionDate,
                    wiEstimatedSolutionDate,
                    CaseState,
                    bDelegatesAdded,
                    AncestorPath,
                    UserLocation,
                    Amount,
                    CasePath,
                    isTaskQueryValues,
                    idOrganizations,
                    bGetEventsAsTasks,
                    caseAccessUserId,
                    UserRole,
                    UserSkill,
                    UserLocations,
                    guidWFClass,
                    guidTask,
                    avoidPlans,
                    avoidLiveProcesses,
                    wfClsName,
                    wfClsDisplayName,
                    appName,
                    idWorkitem,
                    idTaskDisplay,
                    adRiskLambdaMin,
                    idCategory,
                    idWorkflow);

                if ((ETaskState.Count > 0) ||
                    (ExpiryDate.Count > 0) ||
                    (ExtendedExpiryDate.Count > 0) ||
                    (idTask.Count > 0) ||
                    (TaskCreationDate.Count > 0) ||
                    (UserLoginName.Count > 0) ||
                    (UserFullName.Count > 0) ||
                    (UserPosition.Count > 0) ||
                    (UserLocation.Count > 0))
                {
                    // This runs after BuildInternalQueryClauses, so the shared clauses were built
                    // with the caller's bClosedCases and only RunQuery sees the cleared flag. Any
                    // value in a task or assigned-user filter (state, dates, task, login, full
                    // name, position, location) drops closed cases from the run.
                    bClosedCases = false;
                }

                // Calculate the maximun application level
                if (idApp.Count > 0)
                {
                    // Keeps the highest inheritance level among the requested applications,
                    // starting from the caller's value. Example: incoming 2, apps at levels 1 and
                    // 4, result 4. Convert.ToByte throws if a level is negative or above 255.
                    foreach (int id in idApp)
                    {
                        Byte auxLevel = Convert.ToByte(CApplicationUtils.GetMaxApplicationLevel(id));
                        iMaxAppLevel = (auxLevel > iMaxAppLevel) ? auxLevel : iMaxAppLevel;
                    }
                }
                else
                {
                    // Use all the applications to get the max level value
                    iMaxAppLevel = Convert.ToByte(
                        CApplicationUtils.GetMaxApplicationLevel(-1));
                }

                /* 	Build the portion of the query The next method checks mainly if the order output params are contained in any entity dependant anymore
                    This method calls the method that builds the property mapping for records table
                    Oddity: This method must be put together with BuildEntityClauses because is contained on it logic */
                if (NeedsJoin(idCategory))
                {
                    BuildCategoryClauses(idCategory, iMaxAppLevel, NeedsJoin(idApp));
                }
                addWhereClauseByOrderByCurrentFullName(); //add cases and tasks with not current user, just with the query

                // This method must be put here because it also contains a portion of logic we need to analyse if at least one of the output order columns are located in any entity property query
                BuildEntityClauses(htEntityQueryParam, bAllAppsSearch, idRootEntity, idApp, idCase, _queryDecryption, idWFClass, isSmartFolder);

                // True only for an all-apps search that carries entity filters; RunQuery gets it
                // as its entity-filter flag.
                bool bFilteredEntised = bAllAppsSearch && htEntityQueryParam.Count > 0;

                // idApp is cleared only after the level loop and BuildEntityClauses have read it.
                // An all-apps search with no entity filters therefore passes null to RunQuery.
                // Moving this earlier would change the level and entity clauses.
                if (bAllAppsSearch && (htEntityQueryParam.Count == 0))
                {
                    idApp = null;
                }

                // Its negation goes to RunQuery, so sorting by an entity property changes how the
                // page is built.
                bool outParmsEntity = CheckSortByEntityParams(htEntityQueryParam);

                // A case-rooted query returns here, so the task branch below is never evaluated
                // for it, whatever columns are requested.
                if (bCasesQuery)
                {
                    DataTable dt = RunQuery(
                                    Page,
                                    PageSize,
                                    bOpenCases,
                                    bClosedCases,
                                    bAbortedCases,
                                    bFilteredEntised,
                                    false,
                                    bGetEventsAsTasks,
                                    !outParmsEntity,
                                    idApp,
                                    idUser,
                                    queryParams,
                                    queryType,
                                    useODS);
                    // Decryption runs on the page already fetched and uses the same service
                    // instance that BuildEntityClauses received.
                    _queryDecryption.DecryptData(dt);
                    return dt;
                }

                // The task-level run happens only with open cases, and only when a user or task
                // column is part of the output (OutputOrder > 0).
                if ((isTask || taskQueryValues) && bOpenCases)
                {
                    DataTable dt = RunQuery(
                                     Page,
                                     PageSize,
                                     bOpenCases,
                                     bClosedCases,
                                     bAbortedCases,
                                     bFilteredEntised,
                                     true,
                                     bGetEventsAsTasks,
                                     !outParmsEntity,
                                     idApp,
                                     idUser,
                                     queryParams,
                                     queryType,
                                     useODS);
                    _queryDecryption.DecryptData(dt);
                    return dt;
                }
            }
            finally
            {
                // Runs on every exit, including exceptions and the null return, so temporary
                // tables live only for a single Query call. Dispose does not drop them.
                _tableManager.DropTemporalTables();
            }

            // Reached when the query is not case-rooted and either no user or task column is in
            // the output or open cases were not requested. For example, a task query over closed
            // cases only returns null rather than an empty table.
            return null;
        }

        /// <summary>
        /// Returns the application info
        /// </summary>
        /// <returns>The application info</returns>
        public virtual DataTable GetAppInfo()
        {
            return m_dtAppInfo;
        }

        /// <summary>
        /// Returns the root entity id associated to a Form
        /// </summary>
        /// <param name="idQueryForm">query form id</param>
        /// <returns>Root entity id</returns>
        public virtual int GetEntityFromQueryForm(int idQueryForm)
        {
            // idQueryForm is an int, so concatenating it yields only digits.
            string sSQLQuery = "SELECT FORMCLASS.idEnt" +
                                            " FROM FORM INNER JOIN FORMCLASS ON FORMCLASS.idFormClass = FORM.idFormClass INNER JOIN QUERYFORM" +
                                            " ON FORM.idForm = QUERYFORM.idForm" +
                                            " WHERE QUERYFORM.idQueryForm = " + idQueryForm;
            using(var _odsDP = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.PostgreSQL, CConfiguration.DefaultConfiguration)) // Always get application info
            {
                DataSet dsResult = _odsDP.RunQuery(sSQLQuery, "ENT");
                DataTable dt = dsResult.Tables[0];

                // Zero rows or more than one row both give -1, so an ambiguous form maps to no
                // entity.
                if (dt.Rows.Count == 1)
                {
                    return Convert.ToInt32(dt.Rows[0]["idEnt"]);
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Returns the number of applications
        /// </summary>
        /// <returns>the number of applications</returns>
        public virtual int GetAppCount()
        {
            string sSQLQuery = "SELECT COUNT(idApplication) FROM APPLICATION";
            using (var _odsDP = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.PostgreSQL, CConfiguration.DefaultConfiguration)) // Always get application info
            {
                // COUNT always yields one scalar, so the conversion sees a number even with no
                // applications (0).
                return Convert.ToInt32(_odsDP.RunQueryScalar(sSQLQuery));
            }
        }

        /// <summary>
        /// Returns the applications renders with a specific attribute
        /// </summary>
        /// <param name="idAttrib">the attribute id</param>
        /// <param name="bExact">if true just the renders in wich the attribe is the attribute itselftext otherwise look if the attribute is contained in any of its parents</param>
        /// <returns>Datatable containing the renders</returns>
        public virtual DataTable GetRendersForAttrib(int idAttrib, bool bExact)
        {
            string sSQLQuery = "";

            if (bExact)
            {
                sSQLQuery = @"SELECT RENDER.idRender, RENDER.idForm, RENDER.rdrDisplayName, RENDER.rdrType, 
                    RENDER.idDisplayForm, RENDER.idAttrib, RENDER.XPath, RENDER.idDisplayAttrib,
                    ATTRIB.attribName, ATTRIB.attribDisplayName, DISPLAYATTRIB.attribName AS displayAttribName 
                    FROM RENDER LEFT OUTER JOIN ATTRIB ON RENDER.idAttrib = ATTRIB.idAttrib 
                    LEFT OUTER JOIN ATTRIB DISPLAYATTRIB ON RENDER.idDisplayAttrib = DISPLAYATTRIB.idAttrib WHERE 
                    ((RENDER.idAttrib = @idAttrib) OR (RENDER.idDisplayAttrib = @idAttrib))";
            }
            else
            {
                // Unlike the exact query, this uses an INNER JOIN to ATTRIB. A render matched only
                // through idDisplayAttrib, with no valid idAttrib, is dropped. It also adds the
                // RENDEREX.rdrXML column.
                sSQLQuery = @"SELECT RENDER.idRender, RENDER.idForm, RENDER.rdrDisplayName, RENDER.rdrType, 
                    RENDER.idDisplayForm, RENDER.idAttrib, RENDER.XPath, RENDER.idDisplayAttrib,
                    ATTRIB.attribName, ATTRIB.attribDisplayName, DISPLAYATTRIB.attribName AS displayAttribName, RENDEREX.rdrXML
                    FROM RENDER LEFT OUTER JOIN RENDEREX ON RENDER.idRender = RENDEREX.idRender
                    INNER JOIN ATTRIB ON RENDER.idAttrib = ATTRIB.idAttrib LEFT OUTER JOIN ATTRIB DISPLAYATTRIB ON RENDER.idDisplayAttrib = DISPLAYATTRIB.idAttrib WHERE 
                    ((RENDER.idAttrib = @idAttrib) OR (RENDER.idDisplayAttrib = @idAttrib))";
            }
            // The leading space keeps it separate from the closing parenthesis. The OR above is
            // wrapped in parentheses so this AND limits both branches to renders that embed no
            // other form.
            sSQLQuery += " AND RENDER.idDisplayForm IS NULL ";

            using(var _odsDP = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.PostgreSQL, CConfiguration.DefaultConfiguration)) // Always get application info
            {
                // One parameter feeds both sides of the OR.
                _odsDP.AddParameter("@idAttrib", EDataType.Numeric, 0, idAttrib);

                DataSet dsResult = _odsDP.RunQuery(sSQLQuery, "RENDERS");
                return dsResult.Tables[0];
            }
        }

        /// <summary>
        /// Returns the customized result columns bound to an attribute. The LEFT JOIN keeps columns
        /// whose attribute row is missing, with null name columns. Here displayAttribName is the
        /// attribute's own display name, not a second attribute's name as in the render queries.
        /// </summary>
        public virtual DataTable GetCustomizedColumnssForAttrib(int idAttrib)
        {
            string sSQLQuery = @"SELECT CUSTOMIZEDRESULTCOLUMN.idCustomizedResultColumn, CUSTOMIZEDRESULTCOLUMN.custResultColumnDisplayName,
                    CUSTOMIZEDRESULTCOLUMN.idAttribute, CUSTOMIZEDRESULTCOLUMN.custResultColumnPath,
                    ATTRIB.attribName, ATTRIB.attribDisplayName AS displayAttribName 
                    FROM CUSTOMIZEDRESULTCOLUMN
                    LEFT OUTER JOIN ATTRIB ON CUSTOMIZEDRESULTCOLUMN.idAttribute = ATTRIB.idAttrib WHERE 
                    (CUSTOMIZEDRESULTCOLUMN.idAttribute = @idAttrib)";

            using (var _odsDP = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.PostgreSQL, CConfiguration.DefaultConfiguration)) // Always get application info
            {
                _odsDP.AddParameter("@idAttrib", EDataType.Numeric, 0, idAttrib);

                DataSet dsResult = _odsDP.RunQuery(sSQLQuery, "CUSTOMIZEDRESULTCOLUMNS");
                return dsResult.Tables[0];
            }
        }
        /// <summary>
        /// Returns the applications renders with a specific attribute
        /// </summary>
        /// <param name="idForm">the form id</param>
        /// <returns>Datatable containing the renders</returns>
        public virtual DataTable GetRendersForForm(int idForm)
        {
            string sSQLQuery = @"SELECT RENDER.idRender, RENDER.idForm, RENDER.rdrDisplayName, RENDER.rdrType, 
                    RENDER.idDisplayForm, RENDER.idAttrib, RENDER.XPath, RENDER.idDisplayAttrib,
                    ATTRIB.attribName, ATTRIB.attribDisplayName, DISPLAYATTRIB.attribName AS displayAttribName, RENDEREX.rdrXML
                    FROM RENDER LEFT OUTER JOIN ATTRIB ON RENDER.idAttrib = ATTRIB.idAttrib 
                    LEFT OUTER JOIN ATTRIB DISPLAYATTRIB ON RENDER.idDisplayAttrib = DISPLAYATTRIB.idAttrib 
                    LEFT OUTER JOIN RENDEREX ON RENDER.idRender = RENDEREX.idRender
                    WHERE (RENDER.idForm = @idForm)";

            using(var _odsDP = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.PostgreSQL, CConfiguration.DefaultConfiguration)) // Always get application info
            {
                _odsDP.AddParameter("@idForm", EDataType.Numeric, 0, idForm);

                DataSet dsResult = _odsDP.RunQuery(sSQLQuery, "RENDERS");
                DataTable dtRenders = dsResult.Tables[0];
                // Clone copies only the schema. Rows are added through ImportRow, so result rows
                // are copies, detached from the fetched table.
                DataTable dtResultRenders = dtRenders.Clone();
                foreach (DataRow dr in dtRenders.Rows)
                {
                    int idDisplayForm = UtilCommons.NullToInt(dr["idDisplayForm"], 0);

                    if (idDisplayForm > 0)
                    {
                        // Embedded forms are expanded recursively, so the result holds leaf
                        // renders of nested forms, not the embedding render itself.
                        foreach (DataRow drTemp in this.GetRendersForForm(idDisplayForm).Rows)
                        {
                            string sXPathParent = UtilCommons.NullToString(dr["XPath"], "");
                            string sXPathChild = UtilCommons.NullToString(drTemp["XPath"], "");

                            // A child with no XPath falls back to its attribute name, but this
                            // value is written back only when the parent path is non-empty too.
                            if (sXPathChild.Length == 0)
                            {
                                sXPathChild = UtilCommons.NullToString(drTemp["attribName"], "");
                            }

                            if (sXPathParent.Length > 0 && sXPathChild.Length > 0)
                            {
                                // Child paths are prefixed with the embedding render's path.
                                // Example: parent "Customer", child "Address.City" gives
                                // "Customer.Address.City". If either side is empty, the child row
                                // is imported unchanged.
                                drTemp["XPath"] = string.Format("{0}.{1}", sXPathParent, sXPathChild);
                            }
                            dtResultRenders.ImportRow(drTemp);
                        }
                    }
                    else
                    {
                        string sXPath = UtilCommons.NullToString(dr["XPath"], "");

                        if (sXPath.Length == 0)
                        {
                            sXPath = UtilCommons.NullToString(dr["attribName"], "");
                            // Written back into the source row before ImportRow, so the copied row
                            // carries the attribute-name fallback.
                            dr["XPath"] = sXPath;
                        }
                        dtResultRenders.ImportRow(dr);
                    }
                }
                return dtResultRenders;
            }
        }

        /// <summary>
        /// Tries to recover a path from a form to another
        /// </summary>
        /// <param name="sRenderPath">the path recovered</param>
        /// <param name="idForm">the form from which we need to recorver the path</param>
        /// <param name="idQueryForm">the form wich we must recover the path to</param>
        /// <returns>true if a valid path was found, false otherwise</returns>
        public virtual Boolean GetPathFromRender(ref string sRenderPath, int idForm, int idQueryForm)
        {
            // Same form means an empty hop, and sRenderPath is returned untouched.
            if (idForm == idQueryForm)
            {
                return true;
            }

            // Finds the forms that embed idForm through a render. Each such render is one step up
            // toward idQueryForm.
            string sSQLQuery = @"SELECT RENDER.idForm, RENDER.XPath, ATTRIB.attribName FROM RENDER LEFT OUTER JOIN ATTRIB ON RENDER.idAttrib = ATTRIB.idAttrib 
				                    WHERE (idDisplayForm = @idForm)";

            using(var _odsDP = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.PostgreSQL, CConfiguration.DefaultConfiguration)) // Always get application info
            {
                _odsDP.AddParameter("@idForm", EDataType.Numeric, 0, idForm);

                DataSet dsResult = _odsDP.RunQuery(sSQLQuery, "FORMS");
                DataTable dt = dsResult.Tables[0];

                if (dt.Rows.Count > 0)
                {
                    // Each candidate parent starts from the path as it was on entry, so a failed
                    // branch does not leak its prefix into the next attempt.
                    string sPath = sRenderPath;
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (!UtilCommons.IsNull(dr["attribName"]))
                        {
                            // Prepends the embedding attribute. Example: "City" under attribute
                            // "Address" becomes "Address.City". A render with no attribute adds no
                            // segment.
                            sRenderPath = dr["attribName"].ToString() + "." + sPath;
                        }
                        else
                        {
                            sRenderPath = sPath;
                        }

                        int idFormNew = Convert.ToInt32(dr["idForm"]);
                        if (idFormNew == idQueryForm)
                        {
                            return true;
                        }
                        else if (this.GetPathFromRender(ref sRenderPath, idFormNew, idQueryForm))
                        {
                            return true;
                        }
                    }
                    // On false, sRenderPath is left holding the last attempted path, not the value
                    // passed in.
                    return false;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
