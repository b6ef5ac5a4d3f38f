using System.IO;
using Prirenor.AutoTesting.Scenario.Model;
using Vision.Settings;
using Newtonsoft.Json;

namespace Prirenor.AutoTesting
{
    /// <summary>
    /// Holds the shared constants: the scenario format version, names of internal variables, keys
    /// of serialized request and response properties, configuration setting names and content
    /// types.
    /// </summary>
    public class Definition
    {
        /// <summary>
        /// Legacy version 1.2 which allows various asserts after the execution 
        /// </summary>
        internal const string CurrentVersion = "1.2";

        /// <summary>
        /// Internal variable for data exclusions
        /// </summary>
        internal const string VarContainerDataExclusions = "DataExlusions";

        /// <summary>
        /// Internal variable for scenario version
        /// </summary>
        internal const string VarContainerScenarioVersion = "ScenarioVersion";

        /// <summary>
        /// Internal serialized properties: Request
        /// </summary>
        internal const string PAGECACHEID = "h_pageCacheId";
        /// <summary>
        /// Request-side keys mostly carry an "h_" prefix; the same concept on the response side
        /// uses a different key, such as IDCASE "h_idCase" against OUT_IDCASE "idCase".
        /// </summary>
        internal const string PREVIOUS_PAGECACHEID = "previousPageCacheId";
        internal const string REQUESTED_FORM = "h_requestedForm";
        internal const string SEARCH_FORM = "p_searchForm";
        internal const string ACTION = "h_action";
        internal const string IDCASE = "h_idCase";
        internal const string ISREFRESH = "h_isRefresh";
        internal const string IDWORKITEM = "h_idWorkitem";
        internal const string IDTASK = "h_idTask";
        internal const string PROPERTYNAME = "h_propertyName";
        internal const string ACTIONS = "h_actions";

        // Tag that identifies the requested XML entity e.g. <BEXECUTEACTIVITY>
        internal const string TAG = "h_tag";

        /// <summary>
        /// Internal serialized properties:  Response
        /// </summary>
        internal const string OUT_PAGE_CACHEID = "pageCacheId";
        /// <summary>
        /// Response keys are unprefixed and cased differently from their request counterparts, so
        /// the two sets cannot be interchanged.
        /// </summary>
        internal const string OUT_IDCASE = "idCase";
        internal const string OUT_IDWORKITEM = "idWorkItem";
        internal const string OUT_IDTASK = "idTask";
        internal const string WORKITEMS = "workItems";
        internal const string SUBPROCESSES = "subProcesses";
        internal const string SUBPROCESSINDEX = "subProcessIndex";
        internal const string IDPARENTCASE = "idParentCase";
        internal const string GRID_DATA = "gridData";
        internal const string ID_ENTITY = "idEntity";

        /// <summary>
        /// XPath and render keys used to locate records and rendered elements within a request.
        /// </summary>
        internal const string RECORD_XPATH = "h_recordXPath";
        internal const string XPATH_CONTEXT = "h_xpathContext";
        internal const string XPATH = "h_xpath";
        internal const string ID_RENDER = "h_idRender";

        /// <summary>
        /// Path to the directory to save the generated files.
        /// </summary>
        public const string GeneratedFilesPath = "AutoTestingFilesPath";

        /// <summary>
        /// Enable logging
        /// </summary>
        public const string LoggingEnabled = "AutoTestingLoggingEnabled";

        /// <summary>
        /// Log folder where ExecuteScenario service will generate the log file
        /// </summary>
        public const string FolderForExecutionLog = "AutoTesting.Log.FolderForExecution";

        /// <summary>
        /// Log folder where RecordScenario service will generate the log file
        /// </summary>
        public const string FolderForRecordingLog = "AutoTesting.Log.FolderForRecording";

        /// <summary>
        /// The supported scenario versions
        /// </summary>
        internal static string[] SupportedScenarioVersions = new[] { "1.0.1", "1.0.2", "1.0.3", "1.1", "1.2" };

        /// <summary>
        /// The JSON content type 
        /// </summary>
        internal const string ContentTypeJson = "text/json";

        /// <summary>
        /// The x-www-form-urlencoded content type 
        /// </summary>
        internal const string ContentTypeUrlencoded = "application/x-www-form-urlencoded";

        /// <summary>
        /// The xml content type 
        /// </summary>
        internal const string ContentTypeXml = "text/xml; charset=utf-8";

        /// <summary>
        /// The Soap XML content type 
        /// </summary>
        internal const string ContentTypeSoapXml = "application/soap+xml; charset=utf-8";

        /// <summary>
        /// The plain text content type 
        /// </summary>
        internal const string ContentTypeText = "text/plain";

        /// <summary>
        /// SOAP 1.1 namespace
        /// </summary>
        internal const string Soap11Namespace = "http://schemas.xmlsoap.org/soap/envelope/";

        /// <summary>
        /// SOAP 1.2 namespace
        /// </summary>
        internal const string Soap12Namespace = "http://www.w3.org/2003/05/soap-envelope";

    }
}
