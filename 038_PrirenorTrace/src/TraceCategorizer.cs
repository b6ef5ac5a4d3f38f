/*
 * Maps each PrireNorTraces key to the broad category it is reported under, grouping keys by their
 * prefix. Workflow and render keys go under Execution, connector keys under Connectors, and
 * likewise for Rpa, Rules, Api, Ecm and Triggers.
 */
namespace Prirenor.Trace
{
    public class TraceCategorizer
    {
        /// <summary>
        /// Has no state, so one instance can be shared; the result depends only on the key passed
        /// in.
        /// </summary>
        public PrirenorTraceCategory GetTraceCategory(PrireNorTraces prireNorTrace)
        {
            switch (prireNorTrace)
            {
                // Workflow and Render keys resolve to Execution here, the same category the
                // default branch returns.
                case PrireNorTraces.Workflow : case PrireNorTraces.Workflow_Assignment: case PrireNorTraces.Workflow_Interfaces:
                case PrireNorTraces.Workflow_DocumentTemplates : case PrireNorTraces.Render : case PrireNorTraces.Render_Forms:
                        return PrirenorTraceCategory.Execution;

                // Every connector key goes to Connectors, including the interface, SOAP, SAP, SAP
                // cloud and external connector keys and their transformed variants; e.g.
                // Connectors_SAPCloud_ExportTransformed returns Connectors.
                case PrireNorTraces.Connectors : case PrireNorTraces.Connectors_Interfaces : case PrireNorTraces.Connectors_Interfaces_Request : 
                case PrireNorTraces.Connectors_Interfaces_RequestTransformed : case PrireNorTraces.Connectors_Interfaces_Response : 
		        case PrireNorTraces.Connectors_Interfaces_ResponseTransformed:  case PrireNorTraces.Connectors_Interfaces_Soap_Request : 
				case PrireNorTraces.Connectors_Interfaces_Soap_Response : case PrireNorTraces.Connectors_Interfaces_requestMapping :
				case PrireNorTraces.Connectors_Interfaces_responseMapping : case PrireNorTraces.Connectors_SAP: 
				case PrireNorTraces.Connectors_SAP_Import : case PrireNorTraces.Connectors_SAP_ImportTransformed:
                case PrireNorTraces.Connectors_SAP_Export : case PrireNorTraces.Connectors_SAP_ExportTransformed : 
                case PrireNorTraces.Connectors_ExternalConnectors : case PrireNorTraces.Connectors_ExternalConnectors_Inputs : 
                case PrireNorTraces.Connectors_ExternalConnectors_InputsTransformed : case PrireNorTraces.Connectors_ExternalConnectors_Outputs :
                case PrireNorTraces.Connectors_ExternalConnectors_OutputsTransformed : case PrireNorTraces.Connectors_ExternalConnectors_ConnectorLogic:
                case PrireNorTraces.Connectors_SAPCloud: case PrireNorTraces.Connectors_SAPCloud_Import : case PrireNorTraces.Connectors_SAPCloud_ImportTransformed :
                case PrireNorTraces.Connectors_SAPCloud_Export : case PrireNorTraces.Connectors_SAPCloud_ExportTransformed :
                        return PrirenorTraceCategory.Connectors;

                // Rpa keys, including the monitoring jobs key, return Rpa.
                case PrireNorTraces.Rpa: case PrireNorTraces.Rpa_Request: case PrireNorTraces.Rpa_RequestTransformed : case PrireNorTraces.Rpa_Response : 
				case PrireNorTraces.Rpa_ResponseTransformed : case PrireNorTraces.Rpa_MonitoringJobs:
                        return PrirenorTraceCategory.Rpa;

                case PrireNorTraces.Rules : case PrireNorTraces.Rules_Custom: 
                        return PrirenorTraceCategory.Rules;

                // Api covers the PrirenorApi root and each Soa sub-key for entity manager,
                // workflow engine and query, requests and responses alike.
                case PrireNorTraces.PrirenorApi : case PrireNorTraces.PrirenorApi_Soa : case PrireNorTraces.PrirenorApi_Soa_EntityManager : 
                case PrireNorTraces.PrirenorApi_Soa_EntityManager_Request : case PrireNorTraces.PrirenorApi_Soa_EntityManager_Response : 
                case PrireNorTraces.PrirenorApi_Soa_WorkflowEngine : case PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Request : 
                case PrireNorTraces.PrirenorApi_Soa_WorkflowEngine_Response : case PrireNorTraces.PrirenorApi_Soa_Query : 
                case PrireNorTraces.PrirenorApi_Soa_Query_Request : case PrireNorTraces.PrirenorApi_Soa_Query_Response:
                        return PrirenorTraceCategory.Api;

                // The Ecm root, request and response keys return Ecm.
                case PrireNorTraces.Ecm : case PrireNorTraces.Ecm_Request: case PrireNorTraces.Ecm_Response:
                        return PrirenorTraceCategory.Ecm;

                // Triggers and its email sub-keys return Triggers.
                case PrireNorTraces.Triggers: case PrireNorTraces.Triggers_Email: case PrireNorTraces.Triggers_Email_ProcessingAndMonitoring:
                    return PrirenorTraceCategory.Triggers;

                // Any key not listed, including a PrireNorTraces member that has no case here,
                // falls back to Execution rather than failing.
                default:
                        return PrirenorTraceCategory.Execution;
            }          
        }
    }
}
