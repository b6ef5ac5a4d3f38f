/*
 * Holds string constants, in two classes, named as prefixes and keys for a cache, so every caller
 * shares one spelling of each. CachePrefix groups its values by area under region and comment
 * headers, while CacheKey holds whole key names and two assembly names. Nothing here builds a key
 * or checks that values are distinct, so uniqueness across both classes is kept only by hand.
 * Several values begin with the full text of another, as noted at each case. Every member is a
 * const except QueryEngineConfiguration, which is a writable static field.
 */
using System;

namespace PrireNor.Defs
{
    /// <summary>
    /// Prefix for cache keys. Ensure a type safe way to avoid problems in comparing prefixes
    /// </summary>
    public class CachePrefix
    {
        /// <summary>
        /// EE is the leading text of EnabledEntityInstanceCount (EEC), and EI likewise begins EIR,
        /// EIC and EIDONEXT, so a key search that matches on leading text alone would also return
        /// keys built from those longer values.
        /// </summary>
        public const string EmptyEntity = "EE";
        public const string EntityTable = "ET";
        public const string EntityInstanceRow = "EIR";
        public const string EntityInstance = "EI";
        /// <summary>
        /// EC is the leading text of ECM and of every value that begins with ECM, so a match on EC
        /// alone cannot tell these apart.
        /// </summary>
        public const string EntityInstanceCount = "EC";
        public const string EnabledEntityInstanceCount = "EEC";
        public const string EntityKeyAttribs = "EKA";
        /// <summary>
        /// EK is the leading text of EntityKeyAttribs (EKA).
        /// </summary>
        public const string EntityKey = "EK";
        public const string EntityAttribsMetadata = "EAM";
        public const string EntityFactChildEntities = "EFCE";
        public const string ProviderMetadata = "PRM";
        public const string BaseEntityInstance = "BEI";
        public const string EntityInstanceCache = "EIC";
        public const string VirtualEntityDeploymentState = "EVDS";
        public const string AllowEntityManagerCache = "EMAC";
        public const string EntityProcessesById = "EPD";

        //parameter from admin panel
        public const string AdminEntities = "AE";

        public const string BusinessKeyEntityCache = "BKEC";

        /// <summary>
        /// As with every const in both classes, this string is copied into referring code when that
        /// code compiles, so a changed value reaches only the callers that are rebuilt.
        /// </summary>
        public const string CurrentWorkitemId = "CWI";
        public const string CurrentUserId = "CUS";
        public const string CurrentTaskId = "CTI";
        public const string CurrentRuleId = "CRI";
        public const string CurrentDAClasses = "DAH";
        public const string CurrentProvDACls = "PRVDA";
        public const string CurrentEntityDACls = "ENTDA";
        public const string CurrentReplicDACls = "REPDA";
        public const string ExtSrcInstancesTable = "XSIT";
        public const string ExtSrcGlobalCacheDate = "XSGD";
        public const string ClassInterface = "CLSINT";
        public const string CompositeKeyAttributeColumns = "CKAC";
        public const string AttribsIds = "ATTBIDS";
        public const string EntityManagerGenerated = "EMGEN";
        /// <summary>
        /// ME is the leading text of ODATA_METADATA_MODEL (METADATAMODEL).
        /// </summary>
        public const string MasterEntities = "ME";
        public const string ProcessEntitiesRelations = "PER";
        public const string ProcessClass = "PROCSCLASS"; //PE
        public const string Process = "PROCSS"; //PE
        public const string ProcessProperties = "PROCPROP";

        /// <summary>
        /// USR is the leading text of USERMANAGER (USRMGR).
        /// </summary>
        public const string USER = "USR";
        public const string HOLIDAY = "HOL";
        /// <summary>
        /// WTS begins both WTSD and WTSUD, so the three WTS values share a leading text.
        /// </summary>
        public const string WTSCHEMA = "WTS";
        public const string WTSCHEMADATA = "WTSD";
        public const string WTSCHEMAUSERDATA = "WTSUD";
        public const string WTDATA = "WTD";
        /// <summary>
        /// APP is the leading text of APPLICDATA, APPD, APPAUTH and APPWFCLS.
        /// </summary>
        public const string APP = "APP";
        public const string APPDATA = "APPLICDATA";
        public const string CATEGORY = "CAT";
        public const string RULE = "RUL";
        /// <summary>
        /// LBLRUL begins with LIBRARYLOADER's value LBL.
        /// </summary>
        public const string LIBRARYRULE = "LBLRUL";
        public const string ASSIGRULE = "ASR";
        public const string ASSIGNEE = "ASE";
        /// <summary>
        /// PDF is the leading text of PROCDEFBYTASK (PDFBYT).
        /// </summary>
        public const string PROCDEF = "PDF";
        public const string PROCDEFBYTASK = "PDFBYT";
        public const string PROCDEFCLASS = "PCL";
        public const string PROCDEFCONF = "PCN";
        public const string PROCSTATE = "PST";
        /// <summary>
        /// TSK is the leading text of TASKACTIONS (TSKACTS) and of CacheKey.TASK_CATALOG (TSK_CAT).
        /// </summary>
        public const string TASK = "TSK";
        public const string MULTIINSTANCEPROPERTY = "MIK";
        /// <summary>
        /// TRA is the leading text of TRAP, TRANSEVENT, TRACOUNCLO and TRANSSUBPROCEXCEPTION.
        /// </summary>
        public const string TRANSITION = "TRA";
        public const string TASKEVENT = "TEV";
        public const string FUNCAREA = "FCA";
        public const string PHASE = "PHA";
        public const string ASSIGLOG = "ASL";
        public const string CURRASSIG = "CAS";
        /// <summary>
        /// WIM is the leading text of WORKITEMSAHP (WIMAHP).
        /// </summary>
        public const string WORKITEMS = "WIM";
        public const string WORKITEMSAHP = "WIMAHP";
        public const string LIBRARYLOADER = "LBL";

        public const string USER_NAME_ID = "UNI";
        public const string WISL_LAST_ENTRY_DATE = "WLD";
        public const string CSL_LAST_ENTRY_DATE = "CLD";
        /// <summary>
        /// UAC is the leading text of USER_ASSIGN_CHANGED (UACH).
        /// </summary>
        public const string USER_ASSIGN_COUNT = "UAC";
        public const string USER_ASSIGN_CHANGED = "UACH";
        public const string CASE_OPENED = "CSOP";
        public const string CURRENT_CASE = "CCS";
        public const string CURRENT_CASE_ID = "CCID";
        public const string WORKITEM = "WKI";

        public const string USERMANAGER = "USRMGR";
        public const string ALLDOMAINS = "ALLDOM";
        public const string AUTHOPTIONS = "AUTHOPT";
        public const string BIZCONFIGOAUTH2 = "BIZCONFIGOAUTH2";

        public const string BATRANSACTION = "BAT";
        public const string JOINSEARCHDIALOG = "JSD";
        public const string ASYNCHWORKITEM = "AWI"; //Asynchronous WorkItems
        public const string BAUSERGROUP = "BAG";
        public const string BAUSERROLE = "BAR";
        /// <summary>
        /// ACI is the leading text of ACTIVITYITEMS (ACIP).
        /// </summary>
        public const string AUTHZCONFIGID = "ACI";
        public const string INTERFACEINSTANCE = "ITI";
        public const string INTERFACE = "ITC";
        public const string ANDSPLIT_TRANS = "AST";
        public const string WFCLASSVERSIONS = "WFCV";
        public const string SOAINTERNALINVOKE = "SII"; //SOA INTERNAL INVOKE
        public const string ABORTTRANSITIONS = "ABTRANS";
        public const string TransactionalSubprocessException = "TRANSSUBPROCEXCEPTION";
        public const string CONDITIONALTASKSNOTRANSITIONSTO = "CTNTTO";

        //ASP.Net web success authentication
        public const string REQUIRE_UPDATE_FEDERATION_FILE = "REQUIREUPDATEFEDERATIONFILE";
        public const string WSFEDERATION_AUTHENTICATION_ATTEMPTS = "WSFEDERATIONAUTHENTICATIONATTEMPTS";

        public const string DECREASE_MI_COUNT = "DMIC";
        public const string MI_VALIDATE_SINGLETOKEN = "MIVST";
        public const string CHECK_TOKENCOLLECTOR_CLOSEPROCESS = "CTCCP";
        public const string SYNCRONIZEDTASKS = "SYNTRN";

        //ASP.Net forms authentication
        //This setting, if true causes it a huge penalty in performance, due to modifying web.Config files.
        public const string REQUIRE_UPDATE_FORMS_AUTHENTICATION_FILE = "REQUIREUPDATEFORMSAUTHENTICATIONFILE";
        
        #region Query Engine Configuration

        /// <summary>
        /// Unlike its neighbours, this is a writable static field rather than a const. Any code can
        /// reassign it at run time, its current value is read at each use instead of being copied
        /// into callers, and it cannot appear in a switch case label or an attribute argument.
        /// </summary>
        public static string QueryEngineConfiguration = "QUERY_OPT";
        /// <summary>
        /// All six PE_ values share the leading text PE_, so a match on that text covers every one
        /// of them. PE_IdTask keeps mixed case.
        /// </summary>
        public const string PE_Assignations = "PE_ASSIGNATIONS";
        public const string PE_ACTIVITY_ACTIONS = "PE_ACTIVITYACTIONS";
        public const string PE_WORK_CALENDAR = "PE_WORKCALENDAR";
        public const string PE_CASE_NUMBER = "PE_CASENUMBER";
        public const string PE_SEQUENCES = "PE_SEQUENCES";
        public const string PE_IdTask = "PE_IdTask";
        public const string QueryInfo = "QINF";
        public const string ResultColumns = "RCLS";
        public const string UserField = "USFL";
        //Save grids Validations Info
        public const string FormGridValidationsInfo = "FGVI";

        // DATA
        public const string APPLICATIONSDATA = "APPD";
        public const string QueryDataSet = "QDS";
        public const string QueryAssociatedDataTable = "QAD";
        public const string QueryFormList = "QFL";

        #region Results
        public const string QueryFormPermissions = "QFPS";
        /// <summary>
        /// QFU is the leading text of QFUSERNEW (QFUN).
        /// </summary>
        public const string QFUSER = "QFU";
        public const string QFUSERNEW = "QFUN";
        
        #endregion

        #endregion

        #region UI Render

        /// <summary>
        /// URDR shares UR with URVA, URVS, URBV, URAC and URAT, but none of these values begins
        /// with the full text of another.
        /// </summary>
        public const string UIForm = "UFRM";
        public const string UIRender = "URDR";

        public const string UIRenderVal = "URVA";
        public const string UIRenderValSrv = "URVS";
        public const string UIRenderBvr = "URBV";
        
        public const string UIRenderAct = "URAC";
        public const string UIRenderActTgt = "URAT";

        public const string UICategory = "UCAT";
        public const string UIMessageTemplate = "UMSGT";
        
        public const string UIEditableGrids = "UEDGR";

        // this key is used for to send to client the cache prefixes whenever the system is updated
        public const string UIRenderVersion = "UIRVS";

        //RenderJQueryForm.cs CacheKey.Definition
        public const string UIRenderJQueryForm = "RJQF";
        public const string UIRenderUsersPreferences = "RUP";
        public const string UIRenderUserAdminForm = "RUAF";
        public const string UIRenderAdminEntity = "RAE";//for Administrator

        public const string UIRenderJLanguageResources = "RJLN";

        /// <summary>
        /// RTE is the leading text of EntityTemplate (RTEDATA).
        /// </summary>
        public const string UIRenderTemplateEntity = "RTE";

        #endregion
        public const string FormCatalogMetadata = "FCMt";

        public const string FormCatalogMetadataByParentTask = "FCMDPT";

        // this key is used for get specific form
        public const string SPECIFIC_FORM = "SpecificForm";
        public const string HasOfflineForm = "HasOfflineForm";

        public const string OrgUserProps = "OUPR";

        // Implementations
        public const string Implementation = "IMP";

        // User Authorization
        public const string UserAuthorization = "UAUTH";
        public const string UserGroupsData = "USGRPDT";
        /// <summary>
        /// USGRP is the leading text of UserGroupsData (USGRPDT).
        /// </summary>
        public const string UserGroups = "USGRP";
        /// <summary>
        /// WFCLS begins WFCLSAUTH, WFCLSAUTH_AsyncWI and WFCLSWKW. WfClassAll is in mixed case and
        /// does not begin with it under a case-sensitive comparison.
        /// </summary>
        public const string WfClass = "WFCLS";
        public const string WfClassAll = "WfClassAll";

        public const string AppAuthorization = "APPAUTH";
        public const string WfClassesAuthorized = "WFCLSAUTH";
        public const string WfClassesAuthorizedAsyncWI = "WFCLSAUTH_AsyncWI";

        /// <summary>
        /// This value is the leading text of AuthorizedItemsVSubProcAll.
        /// </summary>
        public const string AuthorizedItemsVSubProc = "AuthorizedItemsVSubProc";
        public const string AuthorizedItemsVSubProcAll = "AuthorizedItemsVSubProcAll";


        //RadicationNumber.cs
        public const string UserIPrincipalCookie = "UAUTHUserPrincipalEncryptDataCookie";

        public const string AccessTokenCookie = "UAUTHAccessDataEncryptDataCookie";
        public const string AmountCurrentSessions = "UAUTHAmountCurrentSession";

        //UserCredential.cs
        public const string UserCredential = "UAUTHUserCredential";

        public const string PrirenorConfig = "UAUTHPrirenorConfig";

        //AuthenticatePrincipal.cs and CultureManagerModule
        public const string CurrentUICulture = "UAUTHCurrentUICulture";

        public const string CurrencyCulture = "UAUTHCurrencyCulture";

        public const string OldRestActionContext = "OldRestActionContext";

        public const string RestActionContext = "RestActionContext";

        //SecurityLayer.cs
        public const string DecryptedDataCookie = "UAUTHDecryptedDataCookie";

        //CSecurityLayer.cs
        public const string EncryptedDataDomainAndUsername = "UAUTHEncryptedDataDomainAndUsername";

        //CSecurityLayer.cs
        public const string ApplicationUrl = "UAUTHGetApplicationUrl";

        //UrlSessionHandler.cs
        public const string BasicAuthenticationUsername = "UAUTHBasicAuthenticationUsername";

        //CSessionManager.cs
        public const string OAuth2ServerApplication = "OAuth2ServerApplication";

        public const string OAuth2ServerToken = "OAuth2ServerToken";

        public const string EncryptedDataAccessToken = "OAuth2EncryptedDataAccessToken";

        public const string AssertionSessionHandler = "AssertionSessionHandler";

        //InfoHandler.cs
        public const string Saml2Configuration = "Saml2Configuration";

        //Codes for Log
        public const string LogManagerThread = "LMTH";
        public const string ExtendedLog = "ELOG";
        public const string XPathLog = "XLOG";
        public const string SOALOGGER = "SLOG";
        public const string GQUserCulture = "GQUC";
        public const string GQUserGlobalization = "GQUG";

        public const string WorkPortal = "WKPL";

        //CSecuenceDataAccess
        public const string Sequences = "SEQU";

        public const string RadicationNumber = "RDNB";

        // NavBarHandler.cs
        public const string NavigationBar = "NABA";
        public const string SmartFolderHRef = "SFHR";

        // ExecutionMode.cs
        public const string EXECMODE = "EXMD";

        // Scope.cs
        public const string Methods = "RFMETH";
        /// <summary>
        /// SPE is the leading text of SPEDEF, SPEITMDEF and SPEVER. CSPEDEF and ASPEDEF do not
        /// begin with it.
        /// </summary>
        public const string SCOPE = "SPE";
        public const string SCOPEDEF = "SPEDEF";
        public const string SCOPEITEMDEF = "SPEITMDEF";
        public const string CASESCOPEDEF = "CSPEDEF";
        public const string AUTOSCOPEDEF = "ASPEDEF";
        public const string SCOPEVERSION = "SPEVER";
        public const string OBJECTCACHEMANAGER = "OBJCACH";

        public const string HISTORYLOG = "HISTLOG";
        public const string ENTITYPERSISTENCE = "ENTPERS";
        public const string REFLECTION = "REFLEC";
        /// <summary>
        /// POL is the leading text of POLGUID, POL_RULE and POLICY_RULE_TABLE's value.
        /// </summary>
        public const string POLICY = "POL";
        public const string POLICYGUID = "POLGUID";
        /// <summary>
        /// DEF is the leading text of DEFAULT_FILTER and DEFAULTLANGUAGE.
        /// </summary>
        public const string DEFINITION = "DEF";
        public const string CONTEXT = "CTX";
        public const string CONSTANT_DEFINITIONS = "CTDEF";
        public const string POLICIES = "PLS";
        public const string POLICYVERSIONS = "PVER";
        public const string APPLICATION_WFCLASS = "APPWFCLS";
        public const string WFCLASS_WORKFLOW = "WFCLSWKW";
        public const string POLICY_RULE = "POL_RULE";
        public const string POLICY_RULE_TABLE = "POL_ RULETBL";
        public const string DECISION_TABLE = "DCSNTBL";
        public const string PRECONDITIONS = "PRECDTNS";
        public const string POLICY_RULE_INT = "_INT_POL_RULE";
        public const string POLICY_RULE_TABLE_INT = "INT_POL_ RULETBL";
        public const string DECISION_TABLE_INT = "INT_DCSNTBL";
        public const string PRECONDITIONS_INT = "INT_PRECDTNS";

        // TESTER
        public const string TESTER = "TST";

        public const string NOLOG = "NL";
        public const string ZONEINFO = "ZI";
        public const string OLSONTIMEZONE = "OTZ";
        public const string CASENOTE = "NOTE";
        /// <summary>
        /// ECM is the leading text of ECMMetadat, ECMFiles, ECMFolders and ECMUploade.
        /// </summary>
        public const string ECM = "ECM";
        public const string ECMMetadataStatus = "ECMMetadat";
        public const string ECMFiles = "ECMFiles";
        public const string ECMFolders = "ECMFolders";

        //Scheduler
        public const string STARTTIMER = "STARTTIMER";
        /// <summary>
        /// Scheduler is the leading text of SchedulerAsAServiceAgent and SchedulerWebAppCache.
        /// </summary>
        public const string JobScheduler = "Scheduler";
        public const string SCHEDULERASASERVICEAGENT = "SchedulerAsAServiceAgent";
        public const string SCHEDULER_WEBAPP_CACHE = "SchedulerWebAppCache";

        //Time domain
        public const string DAYOFWEEK = "DAYOFWEEK";

        //Documents
        public const string DTBINDINGS = "DTBIDNG";
        public const string DTDOCUMENTS = "DTDOCS";
        public const string DOCUMENT_ID = "DOCID";
        public const string DOCUMENT_IS_PROCESSING = "DOCISP";

        // References Cache
        public const string IdWorkFlow = "IdWorkFlow";
        public const string IdSummaryForm = "IdSummaryF";
        public const string CategoryName = "CategoryNa";
        public const string IdCategory = "IdCategory";
        public const string WFClassId = "WFClassId";
        public const string IdWorkItem = "IdWorkItem";
        public const string TaskName = "TaskName";
        public const string WFClassName = "WFClassNam";
        public const string IdTaskType = "IdTaskType";
        public const string GuidWorkFlow = "GuidWorkFl";
        public const string RiskTimeInterval = "RiskTimeIn";

        public const string GuidStakeholder = "GuidStakeholder";
        public const string GuidWFClass = "GuidWFClass";
        public const string StakeholderAssociatedUser = "Stakeholders";

        public const string GuidEntity = "GuidEntity";
        public const string GuidInstance = "GuidInstance";
        public const string IdToGuidEntityMapper = "IdEntMpper";

        public const string USERPHOTO = "USERPHOTO";

        public const string DATA_CATALOG = "DATA_CATALOG";

        public const string ECMUploadedFile = "ECMUploade";
        public const string RetriveImageUpload = "RetriveImageUpload";

        //GUI control controls definition
        public const string CONTROLDEFINITIONS = "CONTROLDEF";
        //For Mapping using JSON data
        public const string MAPPINGJSON = "MAPPINGJSO";
        //For Mapping using the ImportMapping.xml
        public const string FROMBROWSEXML = "FROMBROWSE";

        // Start form
        public const string STARTFORM = "STARTFORM";

        // Multilanguage
        public const string MULTILANGUAGEALL = "MLNGALL";
        public const string MULTILANGUAGEDEFAULTS = "MLNGDEFAULTS";
        public const string MULTILANGUAGERESOURCES = "MLNGRD";
        public const string MULTILANGUAGESERVER = "MLNGSRV";
        public const string MULTILANGUAGECLIENT = "MLNGCLT";
        /// <summary>
        /// MULTILANGUAGE is the leading text of CacheKey.MULTILANGUAGE_CULTURE.
        /// </summary>
        public const string MULTILANGUAGE = "MULTILANGUAGE";
        public const string DEFAULTLANGUAGE = "DEFAULTLANGUAGE";

        //Workspace
        public const string WORKSPACE = "WORKSPACE";

        //XLS Generator
        public const string XLSGuidForm = "GUIDForm";

        public const string SapConnection = "SAPCON";
        
        //Themes
        public const string THEMES = "THM";
        //For Template rules: Functions
        public const string EntityActions = "EntityActions";
        //For Template rules: Template
        public const string EntityTemplate = "RTEDATA";
        //For Entity Constructor
        public const string EntityConstructors = "EntityConstructors";

        //For internal data triggers
        public const string DATA_TRIGGERS = "DATA_TRIGG";
        public const string InternalDataTrigger = "InternalDataTrigger";

        //For shortcuts
        public const string Shortcuts = "Shortcuts";

        // Plan
        public const string PLAN = "PLAN";
        // Activity Item in Plans
        public const string ACTIVITY = "ACTP";
        public const string TRANSITIONSPLAN = "TRAP";
        // Activity items for plan activities
        public const string ACTIVITYITEMS = "ACIP";
        // Flag to indicate if a plan is not attached to a case
        public const string IS_DECONTEXTUALIZED_PLAN = "isDecontextualizedPlan";

        //virtual collections attributes
        public const string VIRTUAL_COLLECTIONS = "VIRTUAL_COLLECTIONS";
        public const string FACT_COLLECTIONS = "FACT_COLLECTIONS";
        public const string ICON = "Icon";

        // MySearches
        public const string MySearches = "MySearches";
        public const string SEARCHES = "SEARCHES";
        #region Connectors
        public const string CONNECTOR_ACTION_INSTANCE = "CONACTINS";
        public const string CONNECTOR_SYSTEM_ENVIRONMENT = "CONSYSENV";
        public const string CONNECTOR = "CONNECTOR";
        public const string LDAPCONF = "LDAPCONF";
        public const string CONNECTOR_AUTHENTICATION = "CONAUTH";
        public const string EMAILINTEGRATIONDONEXTONWFCASE = "EIDONEXT";
        #endregion

        //ProcessTrigger Cache Prefix
        public const string PROCESSTRIGGER = "PTMTD";

        public const string COLLECTIONS_MANAGER = "CollectionsManager";

        public const string TransitionsEvents = "TRANSEVENT";

        //Interfaces - Proxies
        public const string InterfacesProxyAssembly = "INTPROXYAS";
        public const string InterfacesProxyConfigPath = "INTPXYCPTH";
        public const string InterfacesProxyConfig = "INTPROXYCF";
        public const string InterfacesWSDLPath = "INTWSDLPAT";
        public const string InterfacesProxyPath = "INTPROXYPA";

        //Created Asynchronous WorkItem
        public const string CreatedAsynchWorkitem = "CREATEDASY";
        public const string AsynchWorkitems_Constants = "ASWI_CONST";

        //Render Page
        public const string PageCacheMap = "PGCHMAP";

        public const string PageCacheData = "PGCHDATA";

        //Render Hints
        public const string HINT = "HINT";
        public const string DEFAULT_FILTER = "DEFAULT_FILTER";

        // Stakeholders
        public const string STAKEHOLDERCONTEXT = "STAKEHOLDERCONTEXT";

        // Features
        public const string USERPROPERTY = "UserProperty";
        public const string MIGRATEUSERS = "MIGRATEUSERS";
        public const string TASKACTIONS = "TSKACTS";

        //AdhocProcess Cache Prefix
        public const string ADHOC_PROCESS = "ADHOCPROC";

        //Adhoc Task Cache Prefix
        public const string ADHOC_TASK = "ADHOCTASK";

        // OData
        public const string ATTRIBUTEMD = "ATTRIBUTEMD";
        public const string PROVIDER = "PROVIDER";
        public const string ASSEMBLYCLASS = "ASSEMBLYCLASS";
        public const string ASSEMBLY = "ASSEMBLY";

        public const string ODATA_ENTITIES_MODEL = "ODATAMODEL";
        public const string ODATA_METADATA_MODEL = "METADATAMODEL";
        public const string ODATA_DATA_MODEL = "DATAMODEL";
        public const string ODATA_TEMPLATE = "ODATATEMPL";

        public const string ELEMENT_PATH = "ELEMENT_PATH";

        public const string WFUSERFACTS = "WFUSERFACTS";

        public const string BOOLEANEXPRESSION = "BOOLEANEXPRESSION";

        public const string NOTIFICATION_HUB = "HUB";

        //Delegation data for authorized users
        public const string DELEGATION_DATA = "DELEGATIONDATA";

        public const string DIMENSIONS = "DIMENSIONS";

        public const string TRANSITIONCOUNTEDWITOCLOSE = "TRACOUNCLO";
        public const string WITD = "WITD";
        public const string TokenCollectorLock = "TOKCOLLOCK";
        /// <summary>
        /// This value is not equal to CacheKey.MaintenanceWindow in either spelling or case, so the
        /// two constants name separate keys.
        /// </summary>
        public const string MAINTENTANCE_WINDOW = "MAINTENTANCE_WINDOW";
        public const string ONLYONEUSER = "ONLY_ONE_USER";
        public const string CORS = "CORS";

        // RPA ProcessInstanceId goes in this key
        public const string RPA_PROCESS_INSTANCES = "RPA_PROC_INSTNCES";
        public const string XPATH_PARAMETER_STACK = "XPATH_PARAMETER_STACK";
        public const string ENTITY_FILTER_PARAMETER_STACK = "ENTITY_FILTER_PARAMETER_STACK";
		public const string FLAG_FILE = "FLAG_FILE";

        public const string TRACE_OPTIONS = "TRACEOPT";

        public const string AUTHENTICATION_UNLOAD = "Authentication";

        public const string ENVIRONMENT = "Environment";
    }

    #region Cache key

    /// <summary>
    /// Holds whole key names and assembly names rather than leading parts, in the same text space
    /// as CachePrefix. For example, TSK_CAT begins with TASK's TSK, so uniqueness must be checked
    /// across both classes.
    /// </summary>
    public class CacheKey
    {
        /// <summary>
        /// This is the assembly generated for the entities.
        /// </summary>
        public const string EntityGeneratedAssembly = "PrireNor.Generated";
        public const string RuleFunctionsList = "FunctionsList";
        /// <summary>
        /// Both assembly-name values begin with the same text up to the dot and differ only after
        /// it.
        /// </summary>
        public const string EntityManagerAssembly = "PrireNor.EntityManager";
        public const string WSEncoding = "WSEncoding";
        public const string WSSecurityType = "WSSecurityType";
        public const string MaintenanceWindow = "MaintenanceWindow";
        public const string MaintenanceWindowMode = "MaintenanceWindowMode";

        //Collections Manager
        public const string TASK_CATALOG = "TSK_CAT";

        /// <summary>
        /// Not equal to CachePrefix.RPA_PROCESS_INSTANCES (RPA_PROC_INSTNCES), so the two constants
        /// name different keys.
        /// </summary>
        public const string RPA_PROCESS_INSTANCE = "RPA_PROC_INSTANCE";
        public const string RPA_PROCESS = "RPA_PROCESS";
        public const string RPA_CONNECTION = "RPA_CONN";
        public const string RPA_BP = "RPA_BP";
        /// <summary>
        /// RPA_AA is the leading text of RPA_AA_TOKEN.
        /// </summary>
        public const string RPA_AA = "RPA_AA";
        public const string RPA_UIP = "RPA_UIP";
        public const string RPA_AA_TOKEN = "RPA_AA_TOKEN";
        public const string LOCALIZED_ATTRIBUTES = "LOCALIZED_ATTRIBUTES";
        public const string WORKSPACE_ID = "WORKSPACEGUID";
        /// <summary>
        /// The underscore makes this distinct from CachePrefix.DEFAULTLANGUAGE.
        /// </summary>
        public const string DEFAULT_LANGUAGE = "DEFAULT_LANGUAGE";
        public const string ACTIVE_LANGUAGES = "ACTIVE_LANGUAGES";
        public const string INTERFACEINSTANCE_PARENT = "INTERFACEINSTANCE_PARENT";
        public const string INTERFACEINSTANCE_SYSTEM = "INTERFACEINSTANCE_SYSTEM";
        public const string MULTILANGUAGE_CULTURE = "MULTILANGUAGE_CULTURE";
        public const string COMPONENT_LIBRARY_FLAG = "COMPONENT_LIBRARY_FLAG";
    }

    #endregion Cache key
}
