/*
 * Runs plans at execution time through the plan metadata manager and the process engine. It starts
 * a pending plan as a case, closes a plan and its case, and aborts a plan together with all of its
 * descendant plans and their cases. Starting, and aborting a plan that is not closed, run inside a
 * process engine transaction that is rolled back on an exception. Exceptions caught in these paths
 * are rethrown as WorkflowException, keeping the original message and exception. Lookups of first
 * case, scope and first parent plan start by climbing to the root plan with GetIdPlanParent.
 */
using PrireNor.PAL;
using PrireNor.Web.Interfaces.Plans.Model;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.WFES.ProcessEngine.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Trace;
using Newtonsoft.Json;
using PrireNor.Defs;

namespace PrireNor.WFES.ProcessEngine.PlanBoard
{
    public class PlanExecutionManager
    {
        private readonly IPlanMetadataManager _planMetadataManager;
        private readonly IProcessEngineManager _processEngineManager;
        /// <summary>
        /// Turns the organization id stored for a root plan into its scope object.
        /// </summary>
        private readonly IScopeManager _scopeManager;

        public PlanExecutionManager(IPlanMetadataManager planMetadataManager,
            IProcessEngineManager processEngineManager,
            IScopeManager scopeManager)
        {
            _planMetadataManager = planMetadataManager;
            _processEngineManager = processEngineManager;
            _scopeManager = scopeManager;
        }

        /// <summary>
        /// Create the plan in Audit base
        /// </summary>
        /// <param name="plan"></param>
        /// <returns></returns>
        public Case ExecutePlan(Plan plan, ICredential credential)
        {
            // Declared outside the try so the catch can pass the same transaction handle to the
            // rollback.
            bool? effectiveTransaction = null;
            try
            {
                effectiveTransaction = _processEngineManager.BeginTransaction();
                // Only a pending plan is started; a null or non-pending plan rolls the transaction
                // back and returns null.
                if (plan != null && plan.CurrentState == PlanState.PENDING)
                {
                    var idParentTask = 0;
                    // A parent task id is looked up only when the parent work item maps to a
                    // non-zero task; otherwise 0 is passed.
                    if (plan.ParentWorkItem != null
                        && _planMetadataManager.GetIdTaskWorkItemPlan((Guid)plan.ParentWorkItem) != 0)
                    {
                        idParentTask = _processEngineManager.GetIdWorkFlow((Guid)plan.ParentWorkItem);
                    }

                    // The state is changed in memory before the case is created and saved only if
                    // a case comes back, yet the transaction is committed either way.
                    plan.CurrentState = PlanState.EXECUTING;

                    var caseRes = _processEngineManager.CreatePlanCase(plan.Id, credential, idParentTask,
                        plan.ParentWorkItem ?? Guid.Empty);

                    if (caseRes != null)
                    {
                        _planMetadataManager.UpdatePlan(plan);
                    }

                    _processEngineManager.CommitTransaction(effectiveTransaction, 0, null);

                    return caseRes;
                }

                _processEngineManager.RollBackTransaction(0, effectiveTransaction);
                return null;
            }
            catch (Exception exc)
            {
                _processEngineManager.RollBackTransaction(0, effectiveTransaction);
                throw new WorkflowException((BaseApplicationException.ENumberError)WorkflowException.ENumberError.NO_ENOUGH_LICENSES,
                    exc.Message, exc);
            }
        }

        /// <summary>
        /// Close the case and PlanBoard
        /// </summary>
        /// <param name="credential"></param>
        /// <param name="idPlan"></param>
        public void ClosePlan(ICredential credential, Guid idPlan)
        {
            try
            {
                // A case is closed only when the plan has one (id above zero); the CLOSED state is
                // set on this plan alone, not on its child plans.
                var idCasePlan = _planMetadataManager.GetIdCasePlan(idPlan);
                if (idCasePlan > 0)
                {
                    _processEngineManager.ClosePlanCase(credential, idCasePlan);
                }

                var idsPlan = new List<Guid> { idPlan };
                _planMetadataManager.ChangePlanState(idsPlan, PlanState.CLOSED);
                _planMetadataManager.ResetCachePlan(idPlan.ToString());
            }
            catch (Exception exc)
            {
                throw new WorkflowException((BaseApplicationException.ENumberError)WorkflowException.ENumberError.NO_ENOUGH_LICENSES,
                                                                        exc.Message, exc);
            }
        }

        /// <summary>
        /// Abort the plan and case
        /// </summary>
        /// <param name="credential"></param>
        /// <param name="idPlan"></param>
        public void AbortPlan(ICredential credential, Guid idPlan)
        {
            // A plan that is not closed has its cases and those of its descendants aborted, and
            // all their states changed, in one transaction; for a closed plan only the states are
            // set to Aborted, with no cases touched and no transaction.
            if (_planMetadataManager.GetPlan(idPlan).CurrentState != PlanState.CLOSED)
            {
                var idsPlan = new List<Guid> { idPlan };
                // The list now holds the plan itself followed by every descendant plan.
                idsPlan = GetChildrenPlan(idsPlan);
                bool? effectiveTransaction = _processEngineManager.BeginTransaction();

                try
                {
                    AbortPlanCase(credential, idsPlan);
                    _planMetadataManager.ChangePlanState(idsPlan, PlanState.Aborted);
                    _processEngineManager.CommitTransaction(effectiveTransaction, 0, null);
                }
                catch (Exception exc)
                {
                    _processEngineManager.RollBackTransaction(0, effectiveTransaction);
                    throw new WorkflowException((BaseApplicationException.ENumberError)WorkflowException.ENumberError.NO_ENOUGH_LICENSES,
                                                                            exc.Message, exc);
                }

            }
            else
            {
                try
                {
                    var idsPlan = new List<Guid> { idPlan };
                    idsPlan = GetChildrenPlan(idsPlan);

                    _planMetadataManager.ChangePlanState(idsPlan, PlanState.Aborted);
                }
                catch (Exception exc)
                {
                    throw new WorkflowException((BaseApplicationException.ENumberError)WorkflowException.ENumberError.NO_ENOUGH_LICENSES,
                                                                            exc.Message, exc);
                }
            }
        }

        /// <summary>
        /// Gets customer work items assigned to the plan
        /// </summary>
        /// <param name="idPlan"></param>
        /// <returns></returns>
        public List<WorkItemPlanInfo> GetPlanWorkItems(Guid idPlan) => _processEngineManager.GetPlanWorkItems(idPlan);

        public bool IsDecontextualizedPlanByIdCase(int idCase)
        {
            return _planMetadataManager.IsDecontextualizedPlanByIdCase(idCase);
        }

        /// <summary>
        /// Gets the parent work item information with the specified plan.
        /// </summary>
        /// <param name="idPlan"></param>
        /// <returns></returns>
        public ParentCaseInfo GetParentCaseInfoByIdPlan(Guid idPlan)
        {
            return _planMetadataManager.GetParentCaseInfo(idPlan);
        }

        /// <summary>
        /// Gets the work item detail according specified plan
        /// </summary>
        /// <param name="idPlan"></param>
        /// <returns></returns>
        public ParentCaseInfo GetInfoFirstCase(Guid idPlan)
        {
            // Climbs to the root plan first, so a child plan reports the first case of its
            // top-level plan.
            var planParent = GetIdPlanParent(idPlan);
            return _planMetadataManager.GetInfoFirstCase(planParent);
        }

        /// <summary>
        /// Gets the organization scope based on the given plan ID. It returnets the scopeable object.
        /// </summary>
        /// <param name="idPlan"></param>
        /// <returns></returns>
        public IScopeable GetPlanScope(Guid idPlan)
        {
            // The scope is taken from the root plan, so every plan in a tree resolves to the same
            // organization scope.
            var planParent = GetIdPlanParent(idPlan);
            var idOrganization = _planMetadataManager.GetPlanScope(planParent);
            return _scopeManager.getScope(idOrganization);
        }

        /// <summary>
        /// Recursively finds the parent plan of the given plan.
        /// </summary>
        /// <param name="idPlan"></param>
        /// <returns></returns>
        public Plan GetFirstParentPlan(Guid idPlan)
        {
            return _planMetadataManager.GetFirstParentPlan(GetIdPlanParent(idPlan));
        }

        /// <summary>
        /// Gets the associated case Id to the given plan.
        /// </summary>
        /// <param name="idPlan"></param>
        /// <returns></returns>
        public int GetIdCase(Guid idPlan)
        {
            return _planMetadataManager.GetIdCase(idPlan);
        }

        /// <summary>
        /// Recursively finds the list of child plan of the given plans.
        /// </summary>
        /// <param name="idchildrenPlan"></param>
        /// <returns></returns>
        private List<Guid> GetChildrenPlan(List<Guid> idchildrenPlan)
        {
            // Returns the given ids followed by all their descendants, depth first. Example: [P]
            // with child C and grandchild G gives [P, C, G]; a null child list ends that branch.
            var idPlansToFind = idchildrenPlan;

            var idAllPlans = new List<Guid>();
            idAllPlans.AddRange(idchildrenPlan);

            foreach (var idPlan in idPlansToFind)
            {
                var idPlans = _planMetadataManager.GetIdChildPlan(idPlan);

                if (idPlans != null)
                {
                    // The recursive call returns the children themselves as well as their
                    // descendants, so each is added once here.
                    idAllPlans.AddRange(GetChildrenPlan(idPlans));
                }
            }

            return idAllPlans;
        }

        /// <summary>
        /// Gets the plan parent id of any child plan.
        /// </summary>
        /// <param name="idPlan"></param>
        /// <returns></returns>
        private Guid GetIdPlanParent(Guid idPlan)
        {
            // Follows GetPlanParent until it returns Guid.Empty and keeps the last non-empty id.
            // Example: P with parent Q whose parent is R yields R; a plan with no parent yields
            // itself.
            var idParent = idPlan;
            var result = idPlan;

            while (idParent != Guid.Empty)
            {
                idParent = _planMetadataManager.GetPlanParent(idParent);
                if (idParent != Guid.Empty)
                {
                    result = idParent;
                }
            }

            return result;
        }

        /// <summary>
        /// Aborted the cases based on plan Id
        /// </summary>
        private void AbortPlanCase(ICredential credential, List<Guid> idsPlan)
        {
            // Plans without a case (id 0 or less) are skipped, and the remaining cases are aborted
            // one by one.
            var idsCasePlan = idsPlan.Select(idPlan => _planMetadataManager.GetIdCasePlan(idPlan))
                .Where(idCase => idCase > 0)
                .ToList();

            foreach (var idCasePlan in idsCasePlan)
            {
                _processEngineManager.AbortPlanCase(credential, idCasePlan);
            }
        }
    }
}
