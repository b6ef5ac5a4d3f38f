/*
 * Completes the current work item of a case. It gathers the action and constructor definitions
 * stored as JSON in the current scope's key values and, when asked, force-closes the work item's
 * active plan. It then hands the work item, scope, chosen transitions, actions and constructors to
 * the workflow facade. Failures other than validation, response and plan-state exceptions are
 * wrapped in a BaseException with a localized message. The context's process is refreshed only
 * after processing succeeds.
 */
#region using

using PrireNor.PAL;
using PrireNor.Render.JQuery.Facade;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.WFES;
using PrireNor.WFES.ProcessEngine.PlanBoard;
using Prirenor.Injection;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Plans;
using System;

using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using PrireNor.WFES.ExceptionManagement.Interfaces;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.Defs;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.EntityManager;
using PrireNor.Web.Interfaces.Plans.Model;
using BaseException = PrireNor.Render.JQuery.ExceptionManagement.BaseException;
#endregion using

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    /// <summary>
    /// Class PerformCaseProcessor
    /// </summary>    
    internal class PerformCaseProcessor : ActionHandler
    {
        /// <summary>
        /// The wfe facade
        /// </summary>
        private readonly IWFEFacade _wfeFacade;
        /// <summary>
        /// Used only to reset the plan cache after a forced plan closure.
        /// </summary>
        private readonly IPlanManager _planManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="PerformCaseProcessor"/> class.
        /// </summary>
        /// <param name="wfeFacade">The wfe facade.</param>
        internal PerformCaseProcessor(IWFEFacade wfeFacade, IPlanManager planManager)
        {
            _wfeFacade = wfeFacade;
            _planManager = planManager;
        }

        #region Methods

        /// <summary>
        /// Performs the current work item of the case.
        /// </summary>
        /// <param name="requestInfo">The request information.</param>
        /// <returns>RequestInfo object.</returns>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            IScopeable entity = requestInfo.RequestContext.CurrentScopeContext.CurrentScope;
            var actions = new List<ActionTO>();
            var constructors = new List<ConstructorTO>();

            if (entity != null)
            {
                // Get all the scope Keys
                var keyValues = entity.getXPath("@KeyValue.All") as Hashtable;

                // Deserialize all the action scopes
                actions = Deserialize<ActionTO>(keyValues, "Action_");
                constructors = Deserialize<ConstructorTO>(keyValues, "Constructor_");
            }

            // Load context to perform
            CaseScopeContext caseContext = requestInfo.RequestContext.CurrentScopeContext as CaseScopeContext;
            // The process instance is fetched again by the context's process id, and the work item
            // by its id within that case; a missing IdWorkItem is passed as 0. The as-cast expects
            // a CaseScopeContext.
            CProcess caseInstance = CProcessManager.getProcessInstance(requestInfo.Credential, caseContext.Process.Id);
            CWorkItem workItem = _wfeFacade.GetWorkItem(requestInfo.Credential, caseInstance.Id, caseContext.IdWorkItem.GetValueOrDefault());
            if (workItem == null)
            {
                throw new ArgumentNullException();
            }

            try
            {
                // Validate if the request is for force the completion of the plan on the Closure task. 
                if (requestInfo.RequestContext.ContextValues.ContainsKey("h_forceplancompletion") && Convert.ToBoolean(requestInfo.RequestContext.ContextValues["h_forceplancompletion"]))
                {
                    // Runs only when the context values contain h_forceplancompletion and
                    // Convert.ToBoolean reads it as true. A value Convert.ToBoolean cannot read
                    // throws inside the try and comes out wrapped in BaseException.
                    PlanManagerDA planMgrDA = new PlanManagerDA();
                    Plan plan = planMgrDA.GetActivePlan(workItem.Id);
                    ClosePlan(requestInfo, planMgrDA, plan);
                }

                // Perform the Work Item
                var transitions = requestInfo is ProcessRequestInfo ? ((ProcessRequestInfo)requestInfo).Transitions : null;
                // Transitions come only from a ProcessRequestInfo; other request types pass null.
                _wfeFacade.ProcessCase(workItem, entity, transitions, actions, constructors);
            }
            catch (Exception ex)
            {
                // These exception types are rethrown with their original type and stack.
                // Everything else is wrapped, with the original kept as the inner exception.
                if (ex is CValidationException || ex is ResponseErrorException || ex is WaitForCompletionPlanException || ex is InvalidPlanStateException)
                {
                    throw;
                }

                // The format string is looked up by key in the assembly that holds CEntity, and
                // the original exception's message is filled into {0}.
                throw new BaseException(string.Format(Prirenor.UtilCommon.CResources.GetResourceStringFromAssembly("PerformCaseProcessor_UnableToProcessTheCase", typeof(CEntity).Assembly, "Unable to process the case: {0}"), ex.Message), ex);
            }
            

            // Load the current process
            caseContext.Process = caseInstance;
            
            return requestInfo;
        }

        /// <summary>
        /// Closes a plan depth-first. Its chain of sub-plans is closed first, then the plan's case
        /// if it has one; finally the plan state is set to CLOSED and its cache entry is reset.
        /// Example: plan A with sub-plan B, whose sub-plan is C, closes C, then B, then A.
        /// </summary>
        private void ClosePlan(RequestInfo requestInfo, PlanManagerDA planManagerDA, Plan plan)
        {
            // close any subplans
            Plan subplan = planManagerDA.GetSubPlan(plan.Id);
            if (subplan != null)
            {
                ClosePlan(requestInfo, planManagerDA, subplan); //recursion
            }

            // close plan case if exists
            if (planManagerDA.GetIdCasePlan(plan.Id) > 0)
            {
                // Only a case id above 0 leads to closing a plan case.
                CWorkflowManager.WfManager.ClosePlanCase(requestInfo.Credential, planManagerDA.GetIdCasePlan(plan.Id));
            }

            // close current plan & reset cach 
            var plansToClose = new List<Guid>() { plan.Id };
            planManagerDA.ChangePlanState(plansToClose, PrireNor.Web.Interfaces.Plans.Model.PlanState.CLOSED);
            _planManager.ResetCachePlan(plan.Id.ToString());
        }

        /// <summary>
        /// Deserializes the specified scope keys.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="scopekeys">The scopekeys.</param>
        /// <param name="prefix">The prefix.</param>
        /// <returns>List of T objects converted.</returns>
        private static List<T> Deserialize<T>(Hashtable scopekeys, string prefix)
        {
            // Collects every entry whose key starts with the prefix and concatenates the JSON
            // arrays they hold, in the Hashtable's enumeration order, which is not defined.
            // Example: Action_a holding two actions and Action_b holding one give three ActionTO
            // objects. Null values are skipped, and keys must be strings for the cast. JSON that
            // does not parse as a list of T throws.
            List<T> scopes = new List<T>();
            List<T> whole_scopes = new List<T>();

            // Deserialize all the constructor_ scopes
            if (scopekeys != null)
            {
                foreach (DictionaryEntry pair in scopekeys)
                {
                    if (((string)pair.Key).StartsWith(prefix))
                    {
                        if (pair.Value != null)
                        {
                            scopes = JsonConvert.DeserializeObject<List<T>>(pair.Value.ToString());
                            whole_scopes.AddRange(scopes);
                        }
                    }
                }
            }

            return whole_scopes;
        }

        #endregion Methods
    }
}
