/*
 * Defines the numeric identifiers for trace instances, the categories that group traces, the
 * configuration sets, and the contract to read the trace configuration tree and save it from JSON.
 * Trace identifiers are explicit values laid out in blocks. Each block opens with a round base
 * such as Workflow = 1000, and its members follow at the next numbers, such as Workflow_Assignment
 * = 1001. The audit event classes return members of the System block from this enum as their trace
 * types.
 */
namespace Prirenor.Trace
{
	/// <summary>
	/// Trace intances
	/// </summary>
    public enum PrireNorTraces
	{
		/// <summary>
		/// Every value is set explicitly, so reordering or inserting members never shifts existing
		/// numbers; a new member needs an unused value in its block.
		/// </summary>
		Workflow = 1000,
		Workflow_Assignment = 1001,
		Workflow_Interfaces = 1002,
		Workflow_DocumentTemplates = 1003,		

        // Connectors
	    Connectors = 1004,	     
        
	    //Connectors --> Interfaces
	    Connectors_Interfaces = 1500,
	    /// <summary>
	    /// The connector groups share one run from 1500 to 1529, with each group base directly
	    /// followed by its members, so Connectors_FormsRecognizer = 1525 owns 1526 through 1529.
	    /// </summary>
	    Connectors_Interfaces_Request = 1501,
	    Connectors_Interfaces_RequestTransformed = 1502,
	    Connectors_Interfaces_Response = 1503,
	    Connectors_Interfaces_ResponseTransformed = 1504,
	    Connectors_Interfaces_Soap_Request = 1505,
	    Connectors_Interfaces_Soap_Response = 1506,
	    Connectors_Interfaces_requestMapping = 1507,
	    Connectors_Interfaces_responseMapping = 1508,

	    //Connectors --> SAP
	    Connectors_SAP = 1509,
	    Connectors_SAP_Import = 1510,
	    Connectors_SAP_ImportTransformed = 1511,
	    Connectors_SAP_Export = 1512,
	    Connectors_SAP_ExportTransformed = 1513,

	    //Connectors --> External connectors
	    Connectors_ExternalConnectors = 1514,
	    Connectors_ExternalConnectors_Inputs = 1515,
	    Connectors_ExternalConnectors_InputsTransformed = 1516,
	    Connectors_ExternalConnectors_Outputs = 1517,
	    Connectors_ExternalConnectors_OutputsTransformed = 1518,
	    Connectors_ExternalConnectors_ConnectorLogic = 1519,

	    //Connectors --> SAP Cloud
	    Connectors_SAPCloud = 1520,
	    Connectors_SAPCloud_Import = 1521,
	    Connectors_SAPCloud_ImportTransformed = 1522,
	    Connectors_SAPCloud_Export = 1523,
	    Connectors_SAPCloud_ExportTransformed = 1524,

        //Connectors --> Forms Recognizer
        Connectors_FormsRecognizer = 1525,
	    Connectors_FormsRecognizer_Import = 1526,
	    Connectors_FormsRecognizer_ImportTransformed = 1527,
	    Connectors_FormsRecognizer_Export = 1528,
	    Connectors_FormsRecognizer_ExportTransformed = 1529,

        //Connectors --> RPA
	    Rpa = 1800,
	    /// <summary>
	    /// The RPA block runs from 1800 up to RpaInterop at 1807.
	    /// </summary>
	    Rpa_Request = 1801,
	    Rpa_RequestTransformed = 1802,
	    Rpa_Response = 1803,
        Rpa_ResponseTransformed = 1804,
	    Rpa_MonitoringJobs = 1805,
	    // The UiPath and Automation Anywhere logs (039); the next free numbers of this group.
	    UIPATH_INTERFACE = 1806, RpaInterop = 1807,

        Render = 2000,
		Render_Forms = 2001,

		Rules = 3000,
		Rules_Custom = 3001,

		PrirenorApi = 3500,
		PrirenorApi_Soa = 3501,
		PrirenorApi_Soa_EntityManager = 3502,
		PrirenorApi_Soa_EntityManager_Request = 3503,
		PrirenorApi_Soa_EntityManager_Response = 3504,
		PrirenorApi_Soa_WorkflowEngine = 3505,
		PrirenorApi_Soa_WorkflowEngine_Request = 3506,
		PrirenorApi_Soa_WorkflowEngine_Response = 3507,
		PrirenorApi_Soa_Query = 3508,
		PrirenorApi_Soa_Query_Request = 3509,
		PrirenorApi_Soa_Query_Response = 3510,

        /// <summary>
        /// Declaration order is not numeric order: Ecm at 4500 comes before Scheduler at 4000, and
        /// LDAP at 5000 comes after EntityManager at 200000.
        /// </summary>
        Ecm = 4500,
        Ecm_Request = 4501,
        Ecm_Response = 4502,

        Scheduler = 4000,
        Scheduler_EmailIntegration = 4001,
        // Case generation of the email integration (039 EmailIntegrationProcessor).
        TRACE_GENERATE_CASE_DOC = 4002,

        Replication = 4100,

        /// <summary>
        /// Values up to 700002 fit the default int underlying type with ample room.
        /// </summary>
        Authentication = 100000,
        Authentication_UserRequest = 100001,
        Authentication_SessionRequest = 100002,

        /// <summary>
        /// AuthorizationEvent returns 101002, PermissionChangesEvent returns 101003 and
        /// SystemChangesEvent returns 101004 from this block.
        /// </summary>
        System = 101000,
        System_AdministratorActivity = 101001,
		System_AccessAuthorizationValidation = 101002,
        System_PermissionChanges = 101003,
        System_SystemEvents = 101004,

        EntityManager = 200000,
		EntityManager_MD = 200001,

		LDAP = 5000,

        Triggers = 6000,
        Triggers_Email = 6001,
        Triggers_Email_ProcessingAndMonitoring = 6002,

        Process = 300000,
		Process_Template = 300001,
		Process_Attributes = 300002,
		Process_BusinessRules = 300003,

		Entity = 301000,
		Entity_Attributes = 301001,
		Entity_Query = 301002,
		Entity_EntityManager = 301003,
		Entity_EntityManagerMD = 301004,

		Expressions = 302000,

		Forms = 303000,

		Organization = 304000,
		Organization_WTS = 304001,
		Organization_Position = 304002,
		Organization_Location = 304003,
		Organization_Area = 304004,
		Organization_Role = 304005,
		Organization_Skill = 304006,
		Organization_UserProperties = 304007,
		Organization_UserGroup = 304008,
		/// <summary>
		/// Organization members run consecutively from 304001 to 304011, so the next free member
		/// number is 304012.
		/// </summary>
		Organization_HollidaySchema = 304009,
		// User synchronization logs (101 SCIMv2Service, 072 UserHandlerFacade).
		SCIMServiceTrace = 304010, UserSync = 304011,

		Systems = 305000,
		Systems_Provider = 305001,
		Systems_Interface = 305002,

		Analysis = 306000,
		Analysis_Dimension = 306001,

		Workportal = 307000,
		Workportal_Localization = 307001,

        Security = 308000,
        Security_Authentication = 308001,
        Security_Authorization = 308002,
        Security_LDAP = 308003,
        // OAUTH2 and PRIRENOR_IDP (named by 019): the next free numbers of this group.
        OAUTH2 = 308004,
        /// <summary>
        /// PRIRENOR_IDP at 308005 is the highest Security member, which leaves 308006 as the next
        /// free number.
        /// </summary>
        PRIRENOR_IDP = 308005,

        Execute = 309000,
        Execute_Wizard = 309001,

        ManagementConsole = 400000,

        ServerOperationsService = 500000,

        Cache = 501000,

        FormsMigration = 600000,

        /// <summary>
        /// Metadata, StartUp and TracesService take 700000 to 700002, the highest values in the
        /// enum.
        /// </summary>
        Metadata = 700000,
        StartUp = 700001,
        TracesService = 700002
	}

	/// <summary>
	/// Used to group traces by categories
	/// </summary>
	public enum PrirenorTraceCategory
	{
		/// <summary>
		/// Categories run continuously from Api = 0 to Work = 10, so a new one would take 11.
		/// </summary>
		Api = 0,
		Connectors = 1,
        Ecm = 2,
		Execution = 3,
        Rpa = 4,
		Rules = 5,
        Triggers = 6,
        // Named by 039's trace properties and loggers.
        InterfaceStatistics = 7, RPAMapping = 8, RPA_LOG = 9, Work = 10
	}

	/// <summary>
	/// Trace configurastion sets
	/// </summary>
	public enum TraceSet
	{
		/// <summary>
		/// Execution = 0 is also the default value of an uninitialized TraceSet.
		/// </summary>
		Execution = 0,
		Common = 1,
		Configuration = 2,

		/// <summary>
		/// All is a plain member with value 3. The enum has no Flags attribute, so All is not built
		/// by combining the other sets.
		/// </summary>
		All = 3
	}

    /// <summary>
    /// Handles Traces configuration.
    /// </summary>
    public interface ITraceConfigurationManager
    {
        /// <summary>
        /// Gets the trace configuration.
        /// </summary>
        Model.TreeTrace GetTraceConfiguration();

        /// <summary>
        /// Save the trace configuration in database.
        /// </summary>
        /// <param name="jsonTree">The json which represents a TreeTrace object.</param>
        void SaveTraceConfiguration(string jsonTree);
    }
}
