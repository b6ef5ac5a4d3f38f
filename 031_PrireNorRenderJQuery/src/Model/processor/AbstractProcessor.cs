/*
 * Base class for processors that evaluate rules for a rendered control against whichever work item
 * context is available. Subclasses implement Process, and the protected helpers choose the context
 * in this order: an initial scope API (only in the Guid rule overload), the user's work item, then
 * a process loaded from the scope's case id. The chosen work item gets a context at the base XPath
 * joined with the container XPath before the rule is evaluated. If no work item is found, the rule
 * is evaluated with no work item at all. Scope, work item and credential come from the constructor
 * but can be replaced through the properties, and the helpers always read the current values.
 */
using PrireNor.Authentication;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.Facade;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Trace;
using PrireNor.WFES;
using System;
using System.Collections.Generic;

namespace PrireNor.Render.JQuery.Model.processor
{
    public abstract class AbstractProcessor
    {
         #region Attributes

        /// <summary>
        /// These names are compared with the short runtime type name of Scope (GetType().Name), so
        /// renaming one of those scope classes stops it from matching.
        /// </summary>
        private const string SCOPE_TYPE_ADMIN_SCOPE = "AdminScope";
        private const string SCOPE_TYPE_INITIAL_PROCESS_SCOPE = "InitialProcessScope";
        private const string SCOPE_TYPE_METADATA_SCOPE = "MetadataScope";

        /// <summary>
        /// Static, so one trace instance is shared by every processor.
        /// </summary>
        private static RenderTrace _log = new RenderTrace(typeof(AbstractProcessor));
        private IXPathable _scope;
        private CCredential _credential;

        private CWorkItem _workitem;
        #endregion

        #region Properties
        public IXPathable Scope
        {
            set
            {
                this._scope = value;
            }
            get
            {
                return this._scope;
            }
        }
        public CWorkItem Workitem
        {
            set
            {
                this._workitem = value;
            }
            get
            {
                return this._workitem;
            }
        }

        public CCredential Credential
        {
            set
            {
                this._credential = value;
            }
            get
            {
                return this._credential;
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Processes the control.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="contextXPath">The context xpath.</param>
        /// <param name="containerXPath">The container xpath.</param>
        public abstract bool Process(BasicControl control, string contextXPath, string containerXPath);

        public abstract bool Process(BasicControl control, string contextXPath, string containerXPath, Dictionary<string, object> pageCacheParameters);

        /// <summary>
        /// Any argument may be null; a null work item is what enables the process-based and
        /// initial-scope fallbacks below.
        /// </summary>
        public AbstractProcessor(IXPathable scope, CWorkItem workitem, CCredential credential)
        {
            _scope = scope;
            _workitem = workitem;
            _credential = credential;
        }

        /// <summary>
        /// Returns null when there is no work item and the scope is not IScopeable. createContext
        /// is called only on a non-null result.
        /// </summary>
        protected ICAPIWorkItem GetAPIWorkItem(string xpathBase)
        {
            _log.LogParameters("GetAPIWorkItem");

            ICAPIWorkItem apiWorkItem = null;

            // User workitem...
            if (_workitem != null)
            {
                apiWorkItem = _workitem.APIWorkItem;
            }
            // The workitem is not available but user is running a process...
            else if (Scope is IScopeable)
            {
                // This branch is reached only when _workitem is null, and it can still yield null.
                apiWorkItem = CreateAPIWorkItemFromProcess();
            }

            if (apiWorkItem != null)
            {
                apiWorkItem.createContext(xpathBase);
            }

            _log.LogReturnValue("GetAPIWorkItem", apiWorkItem);
            return apiWorkItem;
        }

        private ICAPIWorkItem CreateAPIWorkItemFromProcess()
        {
            ICAPIWorkItem apiWorkItem = null;

            // There is a process selected in the dhtml...
            int idCase = ((IScopeable)Scope).IdCase;
            // For example, IdCase 0 or -1 gives null, so ProcessRule falls back to evaluating the
            // rule without a work item.
            if (idCase > 0)
            {
                // The process is fetched with this processor's credential.
                apiWorkItem = new CAPIWorkItem(WFEFacade.GetInstance().GetProcess(_credential, idCase));
            }

            return apiWorkItem;
        }

        protected object ProcessRule(int idRule, string baseXPath, string containerXPath)
        {
            _log.LogParameters("ProcessRule", idRule, baseXPath);

            // Instance the rule facade...
            RuleFacade ruleFacade = new RuleFacade(this._credential);

            // Evaluate the rule...
            string xpathCurrent = XPathUtil.ConcatXPath(baseXPath, containerXPath);
            // The context is already created at xpathCurrent here, and the same path is passed
            // again to the evaluation.
            ICAPIWorkItem apiWorkItem = GetAPIWorkItem(xpathCurrent);

            object result;
            if (apiWorkItem != null)
            {
                result = ruleFacade.EvalContainerRule(idRule, xpathCurrent, string.Empty, apiWorkItem);
            }
            else
            {
                // This fallback gets only the rule id; the credential and XPath are not used.
                result = RuleFacade.ProcessRule(idRule);
            }

            _log.LogReturnValue("ProcessRule", result);
            return result;
        }

        protected object ProcessRule(Guid guidRule, string baseXPath, string containerXPath)
        {
            _log.LogParameters("ProcessRule", guidRule, baseXPath);
            // Instance the rule facade...
            RuleFacade ruleFacade = new RuleFacade(this._credential);

            // Evaluate the rule...
            string xpathCurrent = XPathUtil.ConcatXPath(baseXPath, containerXPath);

            object result;
            // Unlike the int overload, this overload checks for an initial scope first, so admin,
            // initial-process and metadata scopes without a work item never reach GetAPIWorkItem.
            if (MustCreateInitialScopeAPI())
            {
                result = ruleFacade.EvalContainerRule(guidRule, xpathCurrent, String.Empty, CreateInitialScopeAPI(xpathCurrent));
            }
            else
            {
                ICAPIWorkItem apiWorkItem = GetAPIWorkItem(xpathCurrent);

                if (apiWorkItem != null)
                {
                    result = ruleFacade.EvalContainerRule(guidRule, xpathCurrent, String.Empty, apiWorkItem);
                }
                else
                {
                    result = RuleFacade.ProcessRule(guidRule);
                }
            }

            _log.LogReturnValue("ProcessRule", result);
            return result;
        }

        /// <summary>
        /// Verify the scope is an initial process scope
        /// </summary>
        protected bool MustCreateInitialScopeAPI()
        {
            // If there isn't any scope then it isn't an initial scope
            if (Scope == null)
            {
                // A null scope never gets an initial scope API.
                return false;
            }

            // Get the scope type
            string scopeType = Scope.GetType().Name;

            // If the scope is an allowed type and there is not an workitem then we must create an initial scope
            return (
                        string.Equals(scopeType, SCOPE_TYPE_ADMIN_SCOPE , StringComparison.InvariantCulture)
                        || string.Equals(scopeType, SCOPE_TYPE_INITIAL_PROCESS_SCOPE, StringComparison.InvariantCulture)
                        || string.Equals(scopeType, SCOPE_TYPE_METADATA_SCOPE, StringComparison.InvariantCulture)
                    ) 
                    && 
                    _workitem == null;
        }

        /// <summary>
        /// Creates the initial scope API
        /// </summary>
        protected ICAPIWorkItem CreateInitialScopeAPI(string fullXpath = null)
        {
            // The cast throws InvalidCastException if Scope does not implement IScopeable; the
            // type-name check does not test for that.
            ICAPIWorkItem workItem = new InitialScopeAPI(Credential, ((IScopeable)Scope));
            // With the default null, no context is created; ProcessRule always passes the
            // concatenated path.
            if (fullXpath != null)
            {
                workItem.createContext(fullXpath);
            }
            return workItem;
        }
        #endregion
    }
}
