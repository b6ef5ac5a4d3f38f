/*
 * Central list of string prefixes for cache item keys, sorted by regions and short comments into
 * subsystems. It has no methods and no instance state: every member is a public const string
 * except QueryEngineConfiguration, which is a mutable static field. Const values are copied into
 * each calling assembly at compile time, so a changed value only reaches code rebuilt against it.
 * No two members share a value, but many short values are the opening characters of longer ones.
 * Any lookup that matches keys by their start, such as StartsWith, therefore also reaches the
 * longer families. A few values mix case, for example FCMt, PE_IdTask and isDecontextualizedPlan.
 */
namespace Prirenor.Interfaces.Cache
{
    /// <summary>
    /// Set the allowed prefixes for cache stored items
    /// </summary>
    public class CachePrefix
    {
        #region Entity
        /// <summary>
        /// "EE" is the start of EnabledEntityInstanceCount's "EEC", so StartsWith("EE") also
        /// matches keys that begin "EEC".
        /// </summary>
        public const string EmptyEntity = "EE";
        /// <summary>
        /// "ET" opens EntityDataProvider's "ETDP", so a leading-"ET" match takes those keys as
        /// well.
        /// </summary>
        public const string EntityTable = "ET";
        public const string EntityDataProvider = "ETDP";
        public const string EntityInstanceRow = "EIR"; // required for business key lookup values as well for optimizing runtime execution
        /// <summary>
        /// "EI" opens three other values: "EIR", "EIC" and EMAILINTEGRATIONDONEXTONWFCASE's
        /// "EIDONEXT", so matching keys by a leading "EI" also catches all three of those families.
        /// </summary>
        public const string EntityInstance = "EI";
        /// <summary>
        /// "EC" opens every ECM value ("ECM", "ECMMetadat", "ECMFiles", "ECMFolders",
        /// "ECMUploade"), so a leading-"EC" match reaches all of them too.
        /// </summary>
        public const string EntityInstanceCount = "EC";
        public const string EnabledEntityInstanceCount = "EEC";
        public const string EntityKeyAttribs = "EKA";
        /// <summary>
        /// "EK" is the start of EntityKeyAttribs' "EKA".
        /// </summary>
        public const string EntityKey = "EK";
        public const string EntityAttribsMetadata = "EAM";
        public const string EntityFactChildEntities = "EFCE";
        public const string ProviderMetadata = "PRM";
        public const string BaseEntityInstance = "BEI";
        /// <summary>
        /// EntityInstanceCache uses "EIC", unlike EntityInstanceCount's "EC" and EntityInstance's
        /// "EI", even though the three names are close; check the value, not the name, when reusing
        /// one.
        /// </summary>
        public const string EntityInstanceCache = "EIC";
        public const string VirtualEntityDeploymentState = "EVDS";
        public const string AllowEntityManagerCache = "EMAC";
        public const string EntityProcessesById = "EPD";
        public const string AdminEntities = "AE";
        public const string BusinessKeyEntityCache = "BKEC";
        #endregion

        public const string CurrentWorkitemId = "CWI";
        public const string CurrentUserId = "CUS";
        public const string CurrentTaskId = "CTI";
        public const string CurrentRuleId = "CRI";
        /// <summary>
        /// The four data-access-class keys use "DAH", "PRVDA", "ENTDA" and "REPDA". Only the first
        /// begins with DA, while the other three end with it, so no common leading part groups
        /// them.
        /// </summary>
        public const string CurrentDAClasses = "DAH";
        public const string CurrentProvDACls = "PRVDA";
        public const string CurrentEntityDACls = "ENTDA";
        public const string CurrentReplicDACls = "REPDA";

        // external sources
        public const string ExtSrcInstancesTable = "XSIT";
        /// <summary>
        /// Both external-source values begin "XS", and that is all they share.
        /// </summary>
        public const string ExtSrcGlobalCacheDate = "XSGD";

        public const string ClassInterface = "CLSINT";
        public const string CompositeKeyAttributeColumns = "CKAC";
        public const string AttribsIds = "ATTBIDS";
        public const string EntityManagerGenerated = "EMGEN";
        /// <summary>
        /// "ME" is also the start of ODATA_METADATA_MODEL's "METADATAMODEL".
        /// </summary>
        public const string MasterEntities = "ME";

        public const string ProcessEntitiesRelations = "PER";
        public const string ProcessClass = "PROCSCLASS";
        /// <summary>
        /// ProcessClass, Process, ProcessProperties and ProcessOverrideProperties all begin "PROC".
        /// "PROCSS" is not the start of "PROCSCLASS", since they part at the sixth character, so
        /// each can be matched on its own.
        /// </summary>
        public const string Process = "PROCSS";
        public const string ProcessProperties = "PROCPROP";
        public const string ProcessOverrideProperties = "PROCOVERRPROP";

        public const string MetadataEntityList = "MTEL";
        /// <summary>
        /// "USR" opens USERMANAGER's "USRMGR"; USERPHOTO's value "USERPHOTO" does not begin with
        /// it.
        /// </summary>
        public const string USER = "USR";
        public const string HOLIDAY = "HOL";
        /// <summary>
        /// "WTS" opens "WTSD" and "WTSUD", but WTDATA's "WTD" does not begin with it.
        /// </summary>
        public const string WTSCHEMA = "WTS";
        public const string WTSCHEMADATA = "WTSD";
        public const string WTSCHEMAUSERDATA = "WTSUD";
        public const string WTDATA = "WTD";
        /// <summary>
        /// "APP" opens four other values: "APPLICDATA", "APPD", "APPAUTH" and "APPWFCLS".
        /// </summary>
        public const string APP = "APP";
        public const string APPDATA = "APPLICDATA";
        public const string CATEGORY = "CAT";
        public const string RULE = "RUL";
        /// <summary>
        /// "LBLRUL" begins with LIBRARYLOADER's "LBL" further down, so a leading-"LBL" match covers
        /// both.
        /// </summary>
        public const string LIBRARYRULE = "LBLRUL";
        public const string ASSIGRULE = "ASR";
        public const string ASSIGNEE = "ASE";
        /// <summary>
        /// "PDF" is the start of PROCDEFBYTASK's "PDFBYT".
        /// </summary>
        public const string PROCDEF = "PDF"; //process definition
        public const string PROCDEFBYTASK = "PDFBYT"; //process definition by task
        public const string PROCDEFCLASS = "PCL"; //PROCDEFCLASS
        public const string PROCDEFCONF = "PCN";//process definition configuration
        public const string PROCSTATE = "PST";
        public const string TASK = "TSK";
        public const string MULTIINSTANCEPROPERTY = "MIK"; //Multiple Instance key
        /// <summary>
        /// "TRA" opens five other values: "TRANSSUBPROCEXCEPTION", "TRAP", "TRANSEVENT",
        /// "TRACOUNCLO" and "TRACEOPT".
        /// </summary>
        public const string TRANSITION = "TRA";
        public const string TASKEVENT = "TEV";
        public const string FUNCAREA = "FCA";
        public const string PHASE = "PHA";
        public const string ASSIGLOG = "ASL";
        public const string CURRASSIG = "CAS";
        /// <summary>
        /// "WIM" opens WORKITEMSAHP's "WIMAHP"; WORKITEM below uses the unrelated "WKI".
        /// </summary>
        public const string WORKITEMS = "WIM";
        public const string WORKITEMSAHP = "WIMAHP";
        public const string LIBRARYLOADER = "LBL";
        public const string USER_NAME_ID = "UNI";
        public const string WISL_LAST_ENTRY_DATE = "WLD";
        public const string CSL_LAST_ENTRY_DATE = "CLD";
        /// <summary>
        /// "UAC" is the start of USER_ASSIGN_CHANGED's "UACH" on the next line.
        /// </summary>
        public const string USER_ASSIGN_COUNT = "UAC";
        public const string USER_ASSIGN_CHANGED = "UACH";

        public const string CASE_OPENED = "CSOP";
        public const string CURRENT_CASE = "CCS";
        /// <summary>
        /// "CCID" and CURRENT_CASE's "CCS" share only "CC", so neither is the start of the other.
        /// </summary>
        public const string CURRENT_CASE_ID = "CCID";

        //Work Item 
        public const string WORKITEM = "WKI";

        //Security
        public const string USERMANAGER = "USRMGR";
        public const string ALLDOMAINS = "ALLDOM";
        /// <summary>
        /// "AUTHOPT" is the ending of seven values that follow ("BIZAUTHOPT", "CUSTOMAUTHOPT",
        /// "LDAPAUTHOPT", "WINAUTHOPT", "SAMLAUTHOPT", "WSFEDAUTHOPT", "OAUTHOPT") but the start of
        /// none. These keys therefore group by suffix, not prefix.
        /// </summary>
        public const string AUTHOPTIONS = "AUTHOPT";
        public const string BIZAGIAUTHOPTIONS = "BIZAUTHOPT";
        public const string CUSTOMAUTHOPTIONS = "CUSTOMAUTHOPT";
        public const string LDAPAUTHOPTIONS = "LDAPAUTHOPT";
        public const string WINDOWSAUTHOPTIONS = "WINAUTHOPT";
        public const string SAMLAUTHOPTIONS = "SAMLAUTHOPT";
        public const string WSFEDERATEAUTHOPTIONS = "WSFEDAUTHOPT";
        public const string OAUTHOPTIONS = "OAUTHOPT";
        /// <summary>
        /// "MULTOPT" and "MULTAUTH" both begin "MULT", as does MULTILANGUAGE's value further down.
        /// </summary>
        public const string MULTIPLEOPTIONS = "MULTOPT";
        public const string MULTIPLEAUTH = "MULTAUTH";
        public const string BIZCONFIGOAUTH2 = "BIZCONFIGOAUTH2";

        // Session
        public const string BATRANSACTION = "BAT";
        public const string JOINSEARCHDIALOG = "JSD";
        public const string ASYNCHWORKITEM = "AWI";
        public const string BAUSERGROUP = "BAG";
        public const string BAUSERROLE = "BAR";
        public const string AUTHZCONFIGID = "ACI"; //Authorization configuration ID

        public const string INTERFACEINSTANCE = "ITI";
        public const string INTERFACE = "ITC";

        public const string ANDSPLIT_TRANS = "AST";
        public const string WFCLASSVERSIONS = "WFCV";

        public const string SOAINTERNALINVOKE = "SII";
        public const string ABORTTRANSITIONS = "ABTRANS";
        public const string TransactionalSubprocessException = "TRANSSUBPROCEXCEPTION";
        public const string CONDITIONALTASKSNOTRANSITIONSTO = "CTNTTO";
        /// <summary>
        /// This value and the two long REQUIRE and WSFEDERATION values below are their constant
        /// names with the underscores removed.
        /// </summary>
        public const string REQUIRE_UPDATE_FEDERATION_FILE = "REQUIREUPDATEFEDERATIONFILE";
        public const string WSFEDERATION_AUTHENTICATION_ATTEMPTS = "WSFEDERATIONAUTHENTICATIONATTEMPTS";

        public const string DECREASE_MI_COUNT = "DMIC";
        public const string MI_VALIDATE_SINGLETOKEN = "MIVST";
        public const string CHECK_TOKENCOLLECTOR_CLOSEPROCESS = "CTCCP";
        public const string SYNCRONIZEDTASKS = "SYNTRN";
        public const string REQUIRE_UPDATE_FORMS_AUTHENTICATION_FILE = "REQUIREUPDATEFORMSAUTHENTICATIONFILE";

        #region Process Execution

        /// <summary>
        /// All six Process Execution values begin "PE_", so a "PE_" leading match selects exactly
        /// this region; PE_IdTask is the only one in mixed case.
        /// </summary>
        public const string PE_Assignations = "PE_ASSIGNATIONS";
        public const string PE_ACTIVITY_ACTIONS = "PE_ACTIVITYACTIONS";
        public const string PE_WORK_CALENDAR = "PE_WORKCALENDAR";
        public const string PE_CASE_NUMBER = "PE_CASENUMBER";
        public const string PE_SEQUENCES = "PE_SEQUENCES";
        public const string PE_IdTask = "PE_IdTask";

        #endregion

        //Queries
        public const string QueryInfo = "QINF";
        public const string ResultColumns = "RCLS";
        public const string UserField = "USFL";
        public const string FormGridValidationsInfo = "FGVI";
        /// <summary>
        /// "APPD" begins with APP's "APP" and parts from APPDATA's "APPLICDATA" at the fourth
        /// character.
        /// </summary>
        public const string APPLICATIONSDATA = "APPD";
        public const string QueryDataSet = "QDS";
        public const string QueryAssociatedDataTable = "QAD";
        public const string QueryFormList = "QFL"; // based on AllFormsSql
        public const string QueryFormPermissions = "QFPS";
        /// <summary>
        /// "QFU" is the start of QFUSERNEW's "QFUN".
        /// </summary>
        public const string QFUSER = "QFU";
        public const string QFUSERNEW = "QFUN";

        //UI
        public const string UIForm = "UFRM"; // based of UIFormId

        /// <summary>
        /// UIRender and the five UIRender keys that follow all start with "UR". UIRenderVersion
        /// uses "UIRVS", and the later UIRender keys all start with "R", so the render family has
        /// no single leading part.
        /// </summary>
        public const string UIRender = "URDR";
        public const string UIRenderVal = "URVA"; // based of UIFormId
        public const string UIRenderValSrv = "URVS"; // based of UIFormId
        public const string UIRenderBvr = "URBV"; // based of UIFormId
        public const string UIRenderAct = "URAC"; // based of UIFormId
        public const string UIRenderActTgt = "URAT"; // based of UIFormId
        public const string UICategory = "UCAT";
        public const string UIMessageTemplate = "UMSGT"; // based of UIFormId
        public const string UIEditableGrids = "UEDGR";

        public const string UIRenderVersion = "UIRVS";

        public const string UIRenderJQueryForm = "RJQF";

        //User's Preferences

        public const string UIRenderUsersPreferences = "RUP";

        // User Admin Form

        public const string UIRenderUserAdminForm = "RUAF";

        //Admin Entity Form

        public const string UIRenderAdminEntity = "RAE";

        public const string UIRenderJLanguageResources = "RJLN";

        /// <summary>
        /// "RTE" is the start of EntityTemplate's "RTEDATA" further down.
        /// </summary>
        public const string UIRenderTemplateEntity = "RTE";

        //Radicate Form
        public const string FormCatalogMetadata = "FCMt";

        //Root forms by parent task
        public const string FormCatalogMetadataByParentTask = "FCMDPT";

        //Specific form of a task
        public const string SPECIFIC_FORM = "SpecificForm";

        //Return true if at least one task of a workflow has a form in offline mode
        public const string HasOfflineForm = "HasOfflineForm";

        //return if control is combo or radio button
        public const string IsComboControl = "IsComboCntrl";

        //Organization
        public const string OrgUserProps = "OUPR";
        public const string Implementation = "IMP";

        //Security
        public const string UserAuthorization = "UAUTH";
        /// <summary>
        /// "USGRPDT" begins with UserGroups' "USGRP" on the next line.
        /// </summary>
        public const string UserGroupsData = "USGRPDT";
        public const string UserGroups = "USGRP";
        /// <summary>
        /// Upper-case "WFCLS" opens "WFCLSAUTH", "WFCLSAUTH_AsyncWI" and WFCLASS_WORKFLOW's
        /// "WFCLSWKW". WfClassAll's mixed-case "WfClassAll" does not begin with it.
        /// </summary>
        public const string WfClass = "WFCLS";
        public const string WfClassAll = "WfClassAll";
        public const string AppAuthorization = "APPAUTH";

        /// <summary>
        /// "WFCLSAUTH" is the start of "WFCLSAUTH_AsyncWI" on the next line.
        /// </summary>
        public const string WfClassesAuthorized = "WFCLSAUTH";
        public const string WfClassesAuthorizedAsyncWI = "WFCLSAUTH_AsyncWI";
        /// <summary>
        /// "AuthorizedItemsVSubProc" is the start of the next value, "AuthorizedItemsVSubProcAll".
        /// </summary>
        public const string AuthorizedItemsVSubProc = "AuthorizedItemsVSubProc";
        public const string AuthorizedItemsVSubProcAll = "AuthorizedItemsVSubProcAll";
        /// <summary>
        /// This value and every one down to BasicAuthenticationUsername begin with
        /// UserAuthorization's "UAUTH", except OldRestActionContext and RestActionContext. A
        /// leading-"UAUTH" match therefore takes all the others in this block.
        /// </summary>
        public const string UserIPrincipalCookie = "UAUTHUserPrincipalEncryptDataCookie";
        public const string AccessTokenCookie = "UAUTHAccessDataEncryptDataCookie";
        public const string AmountCurrentSessions = "UAUTHAmountCurrentSession";
        public const string UserCredential = "UAUTHUserCredential";
        public const string PrirenorConfig = "UAUTHPrirenorConfig";
        public const string CurrentUICulture = "UAUTHCurrentUICulture";
        public const string CurrencyCulture = "UAUTHCurrencyCulture";
        /// <summary>
        /// "RestActionContext" on the next line is the ending of this value, not its start.
        /// </summary>
        public const string OldRestActionContext = "OldRestActionContext";
        public const string RestActionContext = "RestActionContext";
        public const string DecryptedDataCookie = "UAUTHDecryptedDataCookie";
        public const string EncryptedDataDomainAndUsername = "UAUTHEncryptedDataDomainAndUsername";
        public const string ApplicationUrl = "UAUTHGetApplicationUrl";
        public const string AuthenticationCookieExpiration = "UAUTHAuthenticationCookieExpiration";
        public const string BasicAuthenticationUsername = "UAUTHBasicAuthenticationUsername";

        public const string OAuth2ServerApplication = "OAuth2ServerApplication";
        public const string OAuth2ServerToken = "OAuth2ServerToken";
        /// <summary>
        /// All four OAuth2 entries begin "OAuth2", including this one, whose constant name does
        /// not.
        /// </summary>
        public const string EncryptedDataAccessToken = "OAuth2EncryptedDataAccessToken";
        public const string OAuth2AccessTokenExpirationTime = "OAuth2AccessTokenExpirationTime";

        public const string AssertionSessionHandler = "AssertionSessionHandler";
        public const string Saml2Configuration = "Saml2Configuration";

        public const string LogManagerThread = "LMTH"; // Refers to the instance of Log Manager for a thread

        //Log
        public const string ExtendedLog = "ELOG";
        public const string XPathLog = "XLOG";
        public const string SOALOGGER = "SLOG";

        public const string GQUserCulture = "GQUC";
        public const string GQUserGlobalization = "GQUG";
        public const string WorkPortal = "WKPL";

        //Sequences
        public const string Sequences = "SEQU"; // based on sequence names
        public const string RadicationNumber = "RDNB";

        public const string NavigationBar = "NABA";

        public const string SmartFolderHRef = "SFHR";

        public const string EXECMODE = "EXMD";

        public const string Methods = "RFMETH";

        //Scope
        public const string SCOPE = "SPE";
        /// <summary>
        /// "SPEDEF" begins with SCOPE's "SPE", as do "SPEITMDEF" and "SPEVER". "CSPEDEF" and
        /// "ASPEDEF" instead carry "SPEDEF" after one leading letter.
        /// </summary>
        public const string SCOPEDEF = "SPEDEF";
        public const string SCOPEITEMDEF = "SPEITMDEF";
        public const string CASESCOPEDEF = "CSPEDEF";
        public const string AUTOSCOPEDEF = "ASPEDEF";
        public const string SCOPEVERSION = "SPEVER";

        //Cache
        public const string OBJECTCACHEMANAGER = "OBJCACH"; // Refers to the instance of the ObjectCacheManager for a thread

        //History Log
        public const string HISTORYLOG = "HISTLOG";//Refers to the history log

        //Entity Persistence
        public const string ENTITYPERSISTENCE = "ENTPERS";

        //Reflection
        public const string REFLECTION = "REFLEC";

        // BRE cache settings

        public const string POLICY = "POL";
        /// <summary>
        /// "POLGUID", "POL_RULE" and POLICY_RULE_TABLE's value all begin with POLICY's "POL".
        /// </summary>
        public const string POLICYGUID = "POLGUID";
        /// <summary>
        /// "DEF" is the start of DEFAULTLANGUAGE's "DEFAULTLANGUAGE" and DEFAULT_FILTER's
        /// "DEFAULT_FILTER".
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
        public const string VocabularyContextsPrefix = "VocabContext"; // used for business logic context
        public const string POLICY_RULE_INT = "_INT_POL_RULE";
        public const string POLICY_RULE_TABLE_INT = "INT_POL_ RULETBL";
        /// <summary>
        /// "INT_DCSNTBL" and "INT_PRECDTNS" are "INT_" followed by DECISION_TABLE's and
        /// PRECONDITIONS' values.
        /// </summary>
        public const string DECISION_TABLE_INT = "INT_DCSNTBL";
        public const string PRECONDITIONS_INT = "INT_PRECDTNS";

        // Tester Client settings
        public const string TESTER = "TST";

        // LogWS client caching
        public const string NOLOG = "NL";

        //Time Zone
        public const string ZONEINFO = "ZI";
        public const string OLSONTIMEZONE = "OTZ";

        //Casenote
        public const string CASENOTE = "NOTE";

        //ECM
        public const string ECM = "ECM";
        /// <summary>
        /// The three entries here and ECMUploadedFile below begin with ECM's "ECM", which itself
        /// begins with EntityInstanceCount's "EC".
        /// </summary>
        public const string ECMMetadataStatus = "ECMMetadat";
        public const string ECMFiles = "ECMFiles";
        public const string ECMFolders = "ECMFolders";

        #region Start Timer Event
        public const string STARTTIMER = "STARTTIMER";
        /// <summary>
        /// "Scheduler" is the start of SCHEDULER_WEBAPP_CACHE's "SchedulerWebAppCache" on the next
        /// line.
        /// </summary>
        public const string JobScheduler = "Scheduler";
        public const string SCHEDULER_WEBAPP_CACHE = "SchedulerWebAppCache";

        public const string DAYOFWEEK = "DAYOFWEEK";

        #endregion

        #region Documents

        public const string DTBINDINGS = "DTBIDNG";
        public const string DTDOCUMENTS = "DTDOCS";
        /// <summary>
        /// "DOCID" and "DOCISP" share "DOCI", but neither is the start of the other.
        /// </summary>
        public const string DOCUMENT_ID = "DOCID";
        public const string DOCUMENT_IS_PROCESSING = "DOCISP";

        #endregion Documents

        #region Report
        /// <summary>
        /// Every Report value has at most ten characters. Where the name is longer, the value is
        /// the name's first ten characters: IdSummaryForm gives "IdSummaryF" and RiskTimeInterval
        /// gives "RiskTimeIn". Shorter names are used whole.
        /// </summary>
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
        #endregion

        #region Stakeholder

        public const string GuidStakeholder = "GuidStakeholder";
        public const string GuidWFClass = "GuidWFClass";
        public const string GuidWFAccessType = "GuidWFAccessType";
        /// <summary>
        /// The value "Stakeholders" differs from this constant's name, while the three Guid entries
        /// above use their own names as values.
        /// </summary>
        public const string StakeholderAssociatedUser = "Stakeholders";

        #endregion

        public const string GuidEntity = "GuidEntity";
        public const string GuidInstance = "GuidInstance";

        public const string IdToGuidEntityMapper = "IdEntMpper";
        public const string USERPHOTO = "USERPHOTO";

        /// <summary>
        /// "DATA_CATALOG" shares "DATA_" with DATA_TRIGGERS' "DATA_TRIGG".
        /// </summary>
        public const string DATA_CATALOG = "DATA_CATALOG";

        //ECM
        public const string ECMUploadedFile = "ECMUploade";

        //Image
        public const string RetriveImageUpload = "RetriveImageUpload";

        //Form Json
        public const string CONTROLDEFINITIONS = "CONTROLDEF";
        /// <summary>
        /// MAPPINGJSON, FROMBROWSEXML and CONTROLDEFINITIONS hold their names' first ten
        /// characters, while STARTFORM uses its whole name.
        /// </summary>
        public const string MAPPINGJSON = "MAPPINGJSO";
        public const string FROMBROWSEXML = "FROMBROWSE";
        public const string STARTFORM = "STARTFORM";

        /// <summary>
        /// Five multilanguage values begin "MLNG"; MULTILANGUAGE and DEFAULTLANGUAGE below equal
        /// their own names instead.
        /// </summary>
        public const string MULTILANGUAGEALL = "MLNGALL";
        public const string MULTILANGUAGEDEFAULTS = "MLNGDEFAULTS";
        public const string MULTILANGUAGERESOURCES = "MLNGRD";
        public const string MULTILANGUAGESERVER = "MLNGSRV";
        public const string MULTILANGUAGECLIENT = "MLNGCLT";
        public const string MULTILANGUAGE = "MULTILANGUAGE";
        public const string DEFAULTLANGUAGE = "DEFAULTLANGUAGE";

        public const string WORKSPACE = "WORKSPACE";

        public const string XLSGuidForm = "GUIDForm";

        //Connectors

        public const string SapConnection = "SAPCON";
        public const string THEMES = "THM";

        public const string EntityActions = "EntityActions";
        /// <summary>
        /// "RTEDATA" begins with UIRenderTemplateEntity's "RTE".
        /// </summary>
        public const string EntityTemplate = "RTEDATA";

        public const string EntityConstructors = "EntityConstructors";

        public const string DATA_TRIGGERS = "DATA_TRIGG";

        public const string InternalDataTrigger = "InternalDataTrigger";

        public const string Shortcuts = "Shortcuts";

        public const string PLAN = "PLAN";

        //ACTIVITIES
        public const string ACTIVITY = "ACTP";

        //TRANSITIONS
        public const string TRANSITIONSPLAN = "TRAP";

        //ACTIVITY ITEMS
        public const string ACTIVITYITEMS = "ACIP";

        /// <summary>
        /// Unlike the neighbouring values, this one starts with a lower-case letter.
        /// </summary>
        public const string IS_DECONTEXTUALIZED_PLAN = "isDecontextualizedPlan";

        public const string VIRTUAL_COLLECTIONS = "VIRTUAL_COLLECTIONS";

        /// <summary>
        /// Both collection values end in "_COLLECTIONS"; COLLECTIONS_MANAGER uses
        /// "CollectionsManager" instead.
        /// </summary>
        public const string FACT_COLLECTIONS = "FACT_COLLECTIONS";

        public const string ICON = "Icon";

        //My searches
        public const string MySearches = "MySearches";

        //Searches
        public const string SEARCHES = "SEARCHES";

        /// <summary>
        /// The four connector values ("CONACTINS", "CONSYSENV", "CONNECTOR", "CONAUTH") begin
        /// "CON". So does CONTROLDEFINITIONS' "CONTROLDEF", so a leading-"CON" match also takes
        /// those keys.
        /// </summary>
        public const string CONNECTOR_ACTION_INSTANCE = "CONACTINS";

        public const string CONNECTOR_SYSTEM_ENVIRONMENT = "CONSYSENV";

        public const string CONNECTOR = "CONNECTOR";
        /// <summary>
        /// "LDAPCONF" shares "LDAP" with LDAPAUTHOPTIONS' "LDAPAUTHOPT", but neither is the start
        /// of the other.
        /// </summary>
        public const string LDAPCONF = "LDAPCONF";
        public const string CONNECTOR_AUTHENTICATION = "CONAUTH";

        public const string EMAILINTEGRATIONDONEXTONWFCASE = "EIDONEXT";

        public const string PROCESSTRIGGER = "PTMTD";

        public const string COLLECTIONS_MANAGER = "CollectionsManager";

        /// <summary>
        /// Used to access the cached transition events
        /// </summary>
        public const string TransitionsEvents = "TRANSEVENT";

        /// <summary>
        /// The five proxy and WSDL values each have exactly ten characters and begin "INT", the
        /// same start as the three "INT_" values in the BRE block.
        /// </summary>
        public const string InterfacesProxyAssembly = "INTPROXYAS";

        public const string InterfacesProxyConfigPath = "INTPXYCPTH";

        public const string InterfacesProxyConfig = "INTPROXYCF";

        public const string InterfacesWSDLPath = "INTWSDLPAT";

        public const string InterfacesProxyPath = "INTPROXYPA";

        public const string CreatedAsynchWorkitem = "CREATEDASY";

        public const string AsynchWorkitems_Constants = "ASWI_CONST";

        /// <summary>
        /// "PGCHMAP" and "PGCHDATA" share "PGCH", but neither is the start of the other.
        /// </summary>
        public const string PageCacheMap = "PGCHMAP";

        public const string PageCacheData = "PGCHDATA";

        public const string HINT = "HINT";

        /// <summary>
        /// Unlike every other member, this is a static field, not a const. Its value is read at run
        /// time from one shared slot, and any code can reassign it for the whole process. It cannot
        /// appear in switch case labels, attribute arguments or other constant expressions.
        /// </summary>
        public static string QueryEngineConfiguration = "QUERY_OPT";
        public const string DEFAULT_FILTER = "DEFAULT_FILTER";

        public const string STAKEHOLDERCONTEXT = "STAKEHOLDERCONTEXT";

        public const string USERPROPERTY = "UserProperty";

        public const string MIGRATEUSERS = "MIGRATEUSERS";

        //Tasks Actions
        public const string TASKACTIONS = "TSKACTS";

        //Adhoc
        public const string ADHOC_PROCESS = "ADHOCPROC";
        /// <summary>
        /// ADHOC_PROCESS and ADHOC_TASK both begin "ADHOC" and part right after it.
        /// </summary>
        public const string ADHOC_TASK = "ADHOCTASK";

        //ODATA
        public const string ATTRIBUTEMD = "ATTRIBUTEMD";
        public const string PROVIDER = "PROVIDER";
        public const string ASSEMBLYCLASS = "ASSEMBLYCLASS";
        /// <summary>
        /// "ASSEMBLY" is the start of ASSEMBLYCLASS's "ASSEMBLYCLASS" on the line above.
        /// </summary>
        public const string ASSEMBLY = "ASSEMBLY";
        public const string ODATA_ENTITIES_MODEL = "ODATAMODEL";
        public const string ODATA_METADATA_MODEL = "METADATAMODEL";
        /// <summary>
        /// "DATAMODEL" is the ending of both "ODATAMODEL" and "METADATAMODEL", not their start.
        /// </summary>
        public const string ODATA_DATA_MODEL = "DATAMODEL";
        public const string ODATA_TEMPLATE = "ODATATEMPL";
        /// <summary>
        /// "ATTRIBS" shares "ATTRIB" with ATTRIBUTEMD's "ATTRIBUTEMD", but they part at the seventh
        /// character.
        /// </summary>
        public const string ATTRIBS = "ATTRIBS";

        //RUID
        public const string ELEMENT_PATH = "ELEMENT_PATH";

        //WF User Facts
        public const string WFUSERFACTS = "WFUSERFACTS";

        //Boolean Expressions
        public const string BOOLEANEXPRESSION = "BOOLEANEXPRESSION";

        public const string NOTIFICATION_HUB = "HUB";

        //Delegation Data
        public const string DELEGATION_DATA = "DELEGATIONDATA";

        public const string DIMENSIONS = "DIMENSIONS";

        public const string TRANSITIONCOUNTEDWITOCLOSE = "TRACOUNCLO";

        public const string WITD = "WITD";

        public const string WICBEBEG = "WICBEBEG";

        public const string TokenCollectorLock = "TOKCOLLOCK";

        public const string CLOSEDWITOUPDATETRANSITIONCOUNTED = "CLOWITOUPTRCOUNT";

        public const string MAINTENTANCE_WINDOW = "MAINTENTANCE_WINDOW";

        public const string ONLYONEUSER = "ONLY_ONE_USER";

        public const string CORS = "CORS";

        public const string RPA = "RPA";

        /// <summary>
        /// Both parameter-stack values end in "_PARAMETER_STACK" and equal their constant names.
        /// </summary>
        public const string XPATH_PARAMETER_STACK = "XPATH_PARAMETER_STACK";

        public const string ENTITY_FILTER_PARAMETER_STACK = "ENTITY_FILTER_PARAMETER_STACK";

        public const string FLAG_FILE = "FLAG_FILE";

        public const string TRACE_OPTIONS = "TRACEOPT";

        /// <summary>
        /// The value is "Authentication", without the "_UNLOAD" part of the name, and like
        /// ENVIRONMENT's "Environment" it is a capitalised word rather than a short code.
        /// </summary>
        public const string AUTHENTICATION_UNLOAD = "Authentication";

        /// <summary>
        /// While running, the Environment unload cached data actions.
        /// </summary>
        public const string ENVIRONMENT = "Environment";

        public const string FORCE_SCHEDULER_RESTART_FLAG = "FORCE_SCHEDULER_RESTART_FLAG";

        public const string QUICKACTIONS = "QuickActions";

        public const string FORMS_RECOGNIZER = "FORMS_RECOGNIZER";
    }
}
