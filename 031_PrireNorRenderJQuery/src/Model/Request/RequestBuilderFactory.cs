/*
 * Chooses the request info builder for an incoming action. GetRequestInfoBuilder switches on the
 * action first and looks at the context type only when the action has no case of its own. Each
 * call returns a newly constructed builder that receives the type and the action unchanged. The
 * parameters and the chosen builder are written to the class trace on entry and on exit.
 */
using PrireNor.Render.JQuery.Model.Request.Context;

namespace PrireNor.Render.JQuery.Model.Request
{
    /// <summary>
    /// Tool used to create request info builders
    /// </summary>
    public class RequestBuilderFactory
    {
        static private Trace.RenderTrace _log = new Trace.RenderTrace(typeof(RequestBuilderFactory));

        /// <summary>
        /// Gets the request information builder.
        /// </summary>
        /// <param name="type">The context type.</param>
        /// <param name="action">The action.</param>
        /// <returns>The request info builder</returns>
        public static AbstractRequestInfoBuilder GetRequestInfoBuilder(ContextType type, Actions action)
        {
            // Logs the raw inputs before any branch runs, so the trace shows them even if a
            // builder constructor throws.
            _log.LogParameters("GetRequestInfoBuilder", type, action);
            AbstractRequestInfoBuilder result;
            switch (action)
            {
                case Actions.REFRESH:
                    result =  new RefreshControlRequestInfoBuilder(type, action);
                    break;
                // The property builder copies h_propertyName and containerxpath from the context
                // values into a property request info.
                case Actions.PROCESSPROPERTYVALUE:
                    result = new PropertyRequestInfoBuilder(type, action);
                    break;
                // These five relation actions share one builder. It reads h_xpath into the
                // relation request info and leaves the xpath null when the key is absent.
                case Actions.ADDRELATION:
                case Actions.ADDRELATIONWITHDATA:
                case Actions.REMOVERELATION:
                case Actions.ADDFILE:
                case Actions.EDITRELATION:
                    result = new RelationRequestInfoBuilder(type, action);
                    break;
                case Actions.DELETEUSERIMAGE:
                    result = new ImageRequestInfoBuilder(type, action);
                    break;
                case Actions.SEARCHFORM:
                    result = new SearchFormRequestInfoBuilder(type, action);
                    break;
                case Actions.QUERYFORM:
                    result = new QueryFormRequestInfoBuilder(type, action);
                    break;
                case Actions.LOADFORMOFFLINE:
                    result = new LoadOfflineFormRequestInfoBuilder(type, action);
                    break;
                case Actions.LOADSTARTFORM:
                    result = new LoadStartFormRequestInfoBuilder(type, action);
                    break;
                case Actions.LOADUSERADMINFORM:
                    result = new UserAdminFormRequestInfoBuilder(type, action);
                    break;
                case Actions.LOADUSERPREFERENCESFORM:
                    result = new UserPreferencesFormRequestInfoBuilder(type, action);
                    break;
                case Actions.LOADENTITYFORM:
                    result = new LoadEntityFormRequestInfoBuilder(type, action);
                    break;
                case Actions.LOADTEMPLATE:
                    result = new LoadTemplateRequestInfoBuilder(type, action);
                    break;
                // NEWCASE gets the process builder whatever the context type. That builder then
                // converts h_idwfclass into the workflow class id.
                case Actions.NEWCASE:
                    result = new ProcessRequestInfoBuilder(type, action);
                    break;
                case Actions.EXECUTERULE:
                    result = new RuleRequestInfoBuilder(type, action);
                    break;
                case Actions.EXECUTEINTERFACE:
                    result = new InterfaceRequestInfoBuilder(type, action);
                    break;
                case Actions.EXECUTEPIPELINE:
                    result = new PipelineRequestInfoBuilder(type, action);
                    break;
                case Actions.EXECUTESAP:
                    result = new SapRequestInfoBuilder(type, action);
                    break;
                case Actions.EXECUTESAPCLOUD:
                    result = new SapCloudRequestInfoBuilder(type, action);
                    break;
                case Actions.EXECUTECONNECTOR:
                    result = new ConnectorRequestInfoBuilder(type, action);
                    break;
                case Actions.REFRESHGRIDCELL:
                    result = new RefreshGridRequestInfoBuilder(type, action);
                    break;
                case Actions.CREATENEWCASE:
                    result = new CreateCaseRequestInfoBuilder(type, action);
                    break;
                case Actions.PROCESSPROPERTYVALUETEMPLATE:
                    result = new PropertyTemplateRequestInfoBuilder(type, action);
                    break;
                // Every action without a case, such as NEXT or TRYNEXT, is routed by context type.
                // For example, NEXT with ContextType.PROCESS gets ProcessRequestInfoBuilder, which
                // parses the h_transitions JSON array into integer transitions. The same action
                // under any other type gets EntityRequestInfoBuilder, which only copies h_idform
                // into IdFormRequested.
                default:
                    if (type == ContextType.PROCESS)
                    {
                        result = new ProcessRequestInfoBuilder(type, action);
                    }
                    else
                    {
                        result = new EntityRequestInfoBuilder(type, action);
                    }
                    break;
            }
            // Logged after the switch so the trace records the builder actually picked, including
            // the default fallback.
            _log.LogReturnValue("GetRequestInfoBuilder", result);
            return result;
        }
    }
}
