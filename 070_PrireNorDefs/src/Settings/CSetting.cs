/*
 * Holds the string keys under which settings are looked up. The constants carry only names and
 * values, so the string value, not the constant name, has to match the stored setting. Several of
 * the same keys are also read elsewhere as literal strings rather than through these constants.
 */
namespace PrireNor.Defs.Settings
{
    public class CSetting
    {
        public const string SAP_DLL_VERSION = "SAPDllVersion";

        public const string CLOUD_ENDPOINT_SETTINGS_LOADER = "CloudEndpointSettingsLoader";
        public const string CLOUD_ENDPOINT_SETTINGS_LOADER_BASE = "CloudEndpointSettingsLoaderBase";
        public const string OMS_WORKSPACE_ID = "OMSWorkspaceId";
        public const string OMS_SHARED_KEY = "OMSSharedKey";
        public const string CLOUD_CUSTOMER_PROJECT_NAME = "CloudCustomerProjectName";

        public const string DIAGNOSTICS_ENABLED = "DiagnosticsEnabled";

        // Database
        public const string DATABASE_PROVIDER_TYPE = "PROVIDERTYPE";
        public const string DATABASE_CONNECTION_STRING = "DSNDB";

        // SettingsDataAccess
        public const string EXECUTION_ENVIRONMENT_TYPE = "ExecutionEnvironmentType";
        /// <summary>
        /// The value differs from the constant name. CUrlServiceValidatior reads
        /// "EngineRunningInCloud" and "ExecutionEnvironmentType" as literals, so changing either
        /// value here does not change what that reader looks up.
        /// </summary>
        public const string IS_RUNNING_IN_CLOUD = "EngineRunningInCloud";
        public const string REMOTE_CACHE_SYNCHRONIZATION_TYPE = "REMOTE_CACHE_SYNCHRONIZATION_TYPE";
        public const string DB_SYNCH_CACHE_INTERVAL = "DBSynchCacheInterval";
        public const string ENVIRONMENT_SETTING_CONNECTION_STRING = "EnvironmentSettingsConnectionString";
        /// <summary>
        /// The stored key is the value "EnableScheduleAsWebApp", which is spelled differently from
        /// the constant name.
        /// </summary>
        public const string ENABLE_SCHEDULER_AS_WEB_APP = "EnableScheduleAsWebApp";
        public const string DEFAULT_STORAGE_TYPE = "DefaultStorageType";
        /// <summary>
        /// Read by CUrlServiceValidatior.GetErrorPageUrl. When it is true, the error page becomes
        /// an absolute URL built from the Location keys below.
        /// </summary>
        public const string IS_TRIAL_ENVIRONMENT = "IsTrialEnvironment";
        public const string FORCE_OFFLINE = "ForceOffline";

        // CMIS
        public const string CMIS_CREATE_DOCUMENT_WITHOUT_NAME_PROPERTY = "CmisCreateDocumentWithoutNameProperty";

        //Email Template
        public const string HIDE_EMPTY_TABLE_ON_MESSAGE_TEMPLATE = "hide_empty_table_on_message_template";

        //Smart Inbox
        public const string SORT_BY_TASK_DUE_DATE = "SortByTaskDueDate";
        public const string SHOW_OPEN_WORKITEMS_FIRST_IN_CASE_SEARCH = "ShowOpenWorkitemsFirstInCaseSearch";

        // CheckFederateRedirectRequest setting
        public const string CHECK_FEDERATE_REDIRECT_REQUEST = "CheckFederateRedirectRequest";
        public const string SAME_SITE_OLD_BROWSER_SUPPORT = "sameSiteOldBrowserSupport";
        public const string MAX_AGE_HSTS_HEADER = "MaxAgeHSTSHeader";

        // Location
        public const string APPLICATION_PROTOCOL = "PROTOCOL";
        public const string APPLICATION_LPORT = "LPORT";
        public const string APPLICATION_NAME = "APP_NAME";
        public const string APPLICATION_SERVER_NAME = "SERVER_NAME";

        //Url service validation
        public const string WS_SECURITY_ENABLED = "wsSecurityEnabled";
        public const string WS_LEGACY_SERVICES_ENABLED = "wsLegacyEnabled";

        //sameSite strict
        public const string DISABLE_SAME_SITE_STRICT_FOR_AUTHENTICATION_COOKIES = "disableSameSiteStrictForAuthenticationCookies";

        // Machine KEY seed
        public const string MACHINE_KEY_SEED = "machineKey:seed";

        // Login when authentication is not configured
        public const string DISABLE_LOGIN_WITHOUTH_IMPORTED_PACKAGE = "DisableLoginWhenAuthenticationNotConfigured";
    }
}
