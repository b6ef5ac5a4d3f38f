namespace Prirenor.Interfaces.Cache {

    /// <summary>
    /// Contains cache Keys.
    /// </summary>
    public class CacheKey {

        #region Constants & Structs

        /// <summary>
        /// EntityManagerAssembly key
        /// </summary>
        public const string EntityGeneratedAssembly = "PrireNor.Generated";

        /// <summary>
        /// List of format string functions key
        /// </summary>
        public const string RuleFunctionsList = "FunctionsList";

        /// <summary>
        /// EntityManagerAssembly key
        /// </summary>
        public const string EntityManagerAssembly = "PrireNor.EntityManager";

        /// <summary>
        /// WSEncoding key
        /// </summary>
        public const string WSEncoding = "WSEncoding";

        /// <summary>
        /// WSSecurityType key
        /// </summary>
        public const string WSSecurityType = "WSSecurityType";

        /// <summary>
        /// Window that allows users to access even when is out of maintence window mode key.
        /// </summary>
        public const string MaintenanceWindow = "MaintenanceWindow";

        /// <summary>
        /// Key that indicates if maintenance window mode is enabled or not.
        /// </summary>
        public const string MaintenanceWindowMode = "MaintenanceWindowMode";

        /// <summary>
        /// Task Catalog key
        /// </summary>
        public const string TASK_CATALOG = "TSK_CAT";

        /* RPA Cache keys */
        public const string RPA_PROCESS_INSTANCE_TASK = "RPA_PROC_INSTANCE_TASK";

        /// <summary>
        /// Keys are plain strings, so any two keys that share a value point to the same cache
        /// entry.
        /// </summary>
        public const string RPA_PROCESS_INSTANCE = "RPA_PROC_INSTANCE";

        public const string RPA_PROCESS = "RPA_PROCESS";

        public const string RPA_CONNECTION = "RPA_CONN";

        public const string RPA_TOKEN = "RPA_TOKEN";

        /// <summary>
        /// Cache keys for RPA.
        /// </summary>
        public const string RPA_AA_VERSION = "RPA_AA_VERSION";
        /* RPA Cache keys */

        /* SAP CLOUD Cache Keys */
        public const string SAP_CLOUD_INSTANCE = "SAP_CLOUD_INSTANCE";

        /// <summary>
        /// Cache keys for SAP Cloud.
        /// </summary>
        public const string SAP_CLOUD_ACTION = "SAP_CLOUD_ACTION";

        public const string SAP_CLOUD_CONFIGURATION = "SAP_CLOUD_CONFIGURATION";
        /* SAP CLOUD Cache Keys */

        /* Forms Recognizer Cache keys */
        public const string FORMS_RECOGNIZER_INSTANCE = "FORMS_RECOGNIZER_INSTANCE";

        /// <summary>
        /// Cache keys for Forms Recognizer.
        /// </summary>
        public const string FORMS_RECOGNIZER_ACTION = "FORMS_RECOGNIZER_ACTION";

        public const string FORMS_RECOGNIZER_CONFIGURATION = "FORMS_RECOGNIZER_CONFIGURATION";
        /* Forms Recognizer Cache keys */

        /// <summary>
        /// LocalizedAttributes key
        /// </summary>
        public const string LOCALIZED_ATTRIBUTES = "LOCALIZED_ATTRIBUTES";

        /// <summary>
        /// WORKSPACE key
        /// </summary>
        public const string WORKSPACE_ID = "WORKSPACEGUID";

        /// <summary>
        /// MultiLanguage Default Language key
        /// </summary>
        public const string DEFAULT_LANGUAGE = "DEFAULT_LANGUAGE";

        /// <summary>
        /// MultiLanguage ActiveLanguages key
        /// </summary>

        public const string ACTIVE_LANGUAGES = "ACTIVE_LANGUAGES";

        /// <summary>
        /// Workflow interfaceInstance Parent
        /// </summary>
        public const string INTERFACEINSTANCE_PARENT = "INTERFACEINSTANCE_PARENT";

        /// <summary>
        /// Workflow interfaceInstance system
        /// </summary>
        public const string INTERFACEINSTANCE_SYSTEM = "INTERFACEINSTANCE_SYSTEM";

        /// <summary>
        /// Multilanguage All cultures
        /// </summary>
        public const string MULTILANGUAGE_CULTURE = "MULTILANGUAGE_CULTURE";

        /// <summary>
        /// Component library key
        /// </summary>
        public const string COMPONENT_LIBRARY_FLAG = "COMPONENT_LIBRARY_FLAG";

        /// <summary>
        /// LDAP synch key
        /// </summary>
        public const string LDAP_SYNC_RUNNING = "LDAP_SYNCHRONIZATION_RUNNING";

        /// <summary>
        /// WebApp connector key
        /// </summary>
        public const string CLEAN_WEB_APP_CONNECTOR_DATA = "CLEAN_WEB_APP_CONNECTOR_DATA";

        /// <summary>
        /// Replication key
        /// </summary>
        public const string CLEAN_REPLICATION_DATA = "CLEAN_REPLICATION_DATA";

        /// <summary>
        /// Multilanguage identifiers
        /// </summary>
        public const string MULTILANGUAGE_RD = "RESOURCES_DICTIONARY";
        /// <summary>
        /// Context of the active language.
        /// </summary>
        public const string MULTILANGUAGE_CONTEXT = "LANGUAGE_CONTEXT";
        /// <summary>
        /// Global culture.
        /// </summary>
        public const string MULTILANGUAGE_GLOBALCULTURE = "ML_GC";
        /// <summary>
        /// Build marker of the multilanguage resources.
        /// </summary>
        public const string MULTILANGUAGE_BUILD = "ML_BUILD";

        /// <summary>
        /// Global proxy settings.
        /// </summary>
        public const string GLOBAL_PROXY = "GLOBAL_PROXY";

        #endregion
    }
}
