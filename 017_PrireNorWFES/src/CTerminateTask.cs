/*
 * Ends a case, or the part of a case running inside a module, and hands control back to whatever
 * started it. Entry closes the work item and then calls terminateProcess. Inside a module, that
 * exits the module's work items, queues the work item for deletion and advances the module work
 * item. Otherwise it closes the process and, when a parent case waits on it, maps results back and
 * either counts down a multi-instance parent through checkForCompletion or advances the parent
 * work item. Counting is immediate or deferred to operation-cache lists depending on the
 * UseDecreaseMultiInstanceBySch setting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.Log;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.Rules;
using Prirenor.Diagnostics.Collector;
using Prirenor.DA;
using PrireNor.ContextManager;
using PrireNor.Log.Extended;
using PrireNor.WFES.DA;
using static Prirenor.DataServices.DataContext;
using Prirenor.Injection;
using Prirenor.Scheduler.Framework;
using PrireNor.UI.Util;
using PrireNor.Web.Interfaces.BusinessRules;
using Prirenor.Settings;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES
{
    public class CTerminateTask : CTask
    {
        #region Constructors
        public CTerminateTask() : base()
        { }
        #endregion

        #region Methods
        /// <summary>
        /// Both helpers are also used separately by CTokenCollectorTask, which only closes on entry
        /// and terminates later when no tokens remain.
        /// </summary>
        public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            closeWorkItem(workItem);
            terminateProcess(workItem);
        }

         /// <summary>
         /// The false argument is passed through to processExit unchanged.
         /// </summary>
         internal static void closeWorkItem(CWorkItem workItem)
         {
             workItem.processExit(false);
         }

        /// <summary>
        /// The flag lets a caller skip all work when the enclosing module work item is already
        /// Completed, so the module is not exited a second time; CTokenCollectorTask forwards its
        /// isExternalInvocation value here.
        /// </summary>
        internal static void terminateProcess(CWorkItem workItem, bool isTryingToCloseFromAccumulatedTokenCollectorsInModule = false)
        {

            if (workItem != null)
            {
                CProcess p = workItem.Process;
                CWorkItem parentWorkItem = null;

                // A ParentWorkItemId of 0 or less means no enclosing work item, so the module
                // branch cannot be taken.
                if (workItem.ParentWorkItemId > 0)
                {
                    parentWorkItem = CWorkItemManager.getParentWorkItem(p, workItem.ParentWorkItemId);
                }

                //se sale de la transaccion si hace parte de un modulo
                if (parentWorkItem != null && parentWorkItem.Task.TaskType == ETaskType.Module)
                {
                    //solo sal los wi de un modulo si no se intento antes cerrar el modulo y el wi esta cerado
                    if (isTryingToCloseFromAccumulatedTokenCollectorsInModule && parentWorkItem.WorkItemState == EWorkItemState.Completed)
                    {
                        return;
                    }

                    // The module's work items are exited and this one is queued for deletion
                    // before the module work item itself is advanced.
                    exitFromModuleWorkitems(parentWorkItem, p);
                    addWoritemsToDelete(workItem);
                   
                    //se sigue la transision del modulo
                    p.doWorkItemById(parentWorkItem);
                }
                else
                {
                    // Outside a module the whole case is closed, not as an abort and with no
                    // reason, and bDoWorkItem is true so a waiting parent work item may advance.
                    terminateProcess(workItem, p, false, null, true);
                }

            }
            
            // Reached on both branches except the early return. Process trigger registers for the
            // case are disabled unless the work item sits inside a module; IsParentModuleTask
            // repeats the parent lookup to decide.
            if (!IsParentModuleTask(workItem))
	        {
                ProcessTriggerDataFacade.DisableAllRegistersByCase(workItem.Process.Id);
            }
        }

        /// <summary>
        /// One shared id list lives under WITD/WORKITEMSTODELETE in the operation cache and is
        /// created on first use; ids are appended with no duplicate check.
        /// </summary>
        private static void addWoritemsToDelete(CWorkItem workItem)
        {
            List<long> workitemsToDelete = (List<long>)CCacheManager.OperationCache.GetData("WITD", "WORKITEMSTODELETE");
            if (workitemsToDelete == null)
            {
                workitemsToDelete = new List<long>();
                CCacheManager.OperationCache.Add("WITD", "WORKITEMSTODELETE",
                    workitemsToDelete);
            }
            workitemsToDelete.Add(workItem.Id);
        }

        private static void exitFromModuleWorkitems(CWorkItem parentWorkitem, CProcess p)
        {
            p.exitFromModuleWorkitems(parentWorkitem);
        }

        /// <summary>
        /// Returns false for a null work item, a missing parent id, or a parent that cannot be
        /// found.
        /// </summary>
        private static bool IsParentModuleTask(CWorkItem workItem)
        {
            bool blnIsParentModuleTask = false;

            if (workItem != null)
            {
                CProcess p = workItem.Process;
                CWorkItem parentWorkItem = null;
                if (workItem.ParentWorkItemId > 0)
                {
                    parentWorkItem = CWorkItemManager.getParentWorkItem(p, workItem.ParentWorkItemId);
                }
                //Module Task Type is ETaskType.MODULE_TASK
                if (parentWorkItem != null)
                {
                    blnIsParentModuleTask = parentWorkItem.Task.TaskType == ETaskType.Module;
                }   
            }
            return blnIsParentModuleTask;
        }

        /// <summary>
        /// Closes case p and, if a parent case's work item started it, returns control to that work
        /// item. bDoWorkItem is forced false on abort, so an aborted child never calls
        /// doWorkItemById on its parent, though the parent's count is still decremented.
        /// </summary>
        internal static void terminateProcess(CWorkItem workItem, CProcess p, bool bIsAbort, string sAbortReason, bool bDoWorkItem)
        {
            bDoWorkItem = bDoWorkItem && !bIsAbort;

            // The extended log section for the parent case opens only for subprocesses and is
            // closed at the end with End and logExitSub.
            if (p.ParentProcessId != 0)
            {
                ExtendedLog.Start("parentProcess processId=\"" + p.ParentProcessId + "\"", "");
            }
            p.closeProcess(bIsAbort, sAbortReason);
            CProcess parentProcess = null;
            CWorkItem parentWorkItem = null;
            // Parent case and parent work item load only for positive ids; with SubProcessType
            // TASK the parent work item stays null even when its id is set.
            if (p.ParentProcessId > 0)
                parentProcess = CProcessManager.getProcessInstance(p.WorkingCredential, p.ParentProcessId);
            if (p.ParentWorkItemId > 0 && p.SubProcessType != ESubProcessType.TASK)
                parentWorkItem = CWorkItemManager.getWorkItemById(parentProcess, p.ParentWorkItemId);


            // Control goes back to the parent only when the subprocess type is ANY_VALID or the
            // parent's task is a sequential MultiInstanceTask; otherwise the method ends after
            // closing the case.
            if (p.SubProcessType == ESubProcessType.ANY_VALID
                || (parentWorkItem != null && parentWorkItem.Task as MultiInstanceTask != null && parentWorkItem.Task as MultiInstanceTask != null
                    && ((MultiInstanceTask)parentWorkItem.Task).IsSequential))
            {
                if (workItem != null)
                {
                    // Values are mapped only when the parent task is not a MultiInstanceTask,
                    // using the mapping type of the parent's CSubProcessTask. The parent case then
                    // persists its properties, with the child work item id passed along.
                    if (!(parentWorkItem.Task is MultiInstanceTask))
                        mapProperties(parentWorkItem, workItem, ((CSubProcessTask)parentWorkItem.Task).SubProcessMappingTypeO);
                    parentProcess.persistProperties(workItem.Id);
                }
                if (parentWorkItem != null)
                {
                    // The parent work item takes the parent case's scope and is stored in the work
                    // item cache and under WKI with its id; decreaseMemMultiInstanceCurrentCount
                    // later updates that WKI copy.
                    parentWorkItem.Scope = parentProcess.caseScope;
                    _workItemCache.AddOrUpdateWorkItem(parentWorkItem);
                    CCacheManager.OperationCache.Add("WKI", parentWorkItem.Id.ToString(), parentWorkItem);
                    // Token collector parents are counted down through checkForCompletion; any
                    // other parent is advanced directly only when bDoWorkItem holds.
                    if (parentWorkItem.Task.TaskType == ETaskType.TokenCollector)
                    {
                        checkForCompletion(parentWorkItem, bDoWorkItem, bIsAbort);
                    }
                    else if (bDoWorkItem)
                    {
                        parentProcess.doWorkItemById(p.ParentWorkItemId);
                    }
                }
            }
            if (p.ParentProcessId != 0)
            {
                ExtendedLog.End("parentProcess", p.ParentProcessId);
                ExtendedLog.logExitSub(p.ParentProcessId);
            }
        }

        /// <summary>
        /// Copies values from a finished child case back to its parent. For a multi-instance
        /// subprocess in a case with scopes, the child's copy of its list element first replaces
        /// the matching element in the parent's collection fact. The mapping type then decides what
        /// else is copied.
        /// </summary>
        protected static void mapProperties(CWorkItem parentWorkItem, CWorkItem childWorkitem, ESubProcessMappingType mappingType)
        {
            //agrega el fact multiinstance con la posicion del fid seleccionado
            if (parentWorkItem.Process.ProcessDefinition.SupportsScopes && parentWorkItem.Task is CSubProcessMultiInstanceTask)
            {
                string factXpath = string.Empty;
                int factId = ((CSubProcessMultiInstanceTask)parentWorkItem.Task).MultiInstanceFactId;
                CFact fact = null;
                // A fact id of 0 means no collection fact, so the element replacement is skipped.
                if (factId != 0)
                {
                    fact = parentWorkItem.Process.ApplicationEntity.FactsID[factId] as CFact;
                    factXpath = fact.Name;
                    // The child's scope holds the element under the fact's right entity surrogate
                    // key, and its id locates the same element in the parent's list.
                    BaseEntity destFact = (BaseEntity)childWorkitem.Scope.getXPath(fact.RightEntity.SurrogateKey);
                    ArrayList arrFact = null;
                    object itemPosition = null;

                    arrFact = BAPropertyUtils.getValueAsCollection(parentWorkItem.Scope.getXPath(factXpath));
                    object item = parentWorkItem.Scope.getXPath(factXpath + "[id=" + destFact.getId() + "]");
                    itemPosition = parentWorkItem.Scope.getXPath("index-of("+factXpath + ".id, " + destFact.getId() + ")");
                    if (itemPosition != null && ((ArrayList)itemPosition).Count>0)
                    {
                        // index-of returns a 1-based position, hence pos-1. Example: parent ids
                        // [7, 9, 12] and child element id 9 give position 2, so index 1 is removed
                        // and the child's element is inserted there.
                        int pos = (int)((ArrayList)itemPosition)[0];
                        arrFact.RemoveAt(pos-1);
                        arrFact.Insert(pos-1, destFact);
                        parentWorkItem.Scope.setXPath(factXpath, arrFact);
                    }
                }
            }
            switch (mappingType)
            {
                // MapAll gathers child values into a table first, then writes each one that the
                // parent can take.
                case ESubProcessMappingType.MapAll:
                    Hashtable ht = new Hashtable();
                    IScopeable scopeChild = null;
                    IScopeable scopeParent = null;
                    if (parentWorkItem.Process.ProcessDefinition.SupportsScopes)
                        scopeParent = parentWorkItem.Scope;

                    if (childWorkitem.Process.ProcessDefinition.SupportsScopes)
                    {
                        scopeChild = childWorkitem.Scope;
                        foreach (ScopeItemDefinition itDef in scopeChild.Definition.getItems())
                        {
                            string itmName = itDef.getName();
                            // idCase and names that are facts of the child's application entity
                            // are skipped, so only plain attributes are copied.
                            if (itmName != "idCase" && !childWorkitem.Process.ApplicationEntity.Facts.Contains(itmName))
                                ht[itmName] = scopeChild.GetPropertyValue(itmName);
                        }
                    }
                    else
                    {
                        foreach (CAttribute attr in childWorkitem.Process.ApplicationEntity.Attributes.Values)
                        {
                            ht[attr.Name] = attr.Value;
                        }
                    }
                    foreach (string attrName in ht.Keys)
                    {
                        object sAttrValue = ht[attrName];
                        // With scopes, a value is set only when the parent scope has the attribute
                        // and it is not a CaseInfo entity. Without scopes, the parent attribute of
                        // the same name is set directly.
                        if (scopeParent != null)
                        {
                            if (scopeParent.containsAttribute(attrName) && !IsEntityCaseInfo(scopeParent, attrName))
                                scopeParent.setXPath(attrName, sAttrValue);
                        }
                        else
                            parentWorkItem.Process.ApplicationEntity.Attributes[attrName].Value = sAttrValue;
                    }
                    break;
                // Each output mapping's Source runs as a temporary rule against the child work
                // item and its properties, and the result is written to Target in the parent.
                case ESubProcessMappingType.UserDefinedMapping:
                    ArrayList arrOutputSubProcess = ((CSubProcessTask)parentWorkItem.Task).SubProcessMappingSet.OutputMappings;
                    object oAttrValue = null;
                    foreach(CSubProcessMapping outputSubProcess in arrOutputSubProcess)
                    {
                        CRule aRule = new CRule(
                            99999,
                            "Aux Rule",
                            "Aux Rule",
                            "Aux Rule",
                            "",
                            outputSubProcess.Source);
                        oAttrValue = CRuleEngine.processRule(aRule, new object[] { childWorkitem.APIWorkItem, childWorkitem.Process.Properties }, null);
                        if (parentWorkItem.Process.ProcessDefinition.SupportsScopes)
                        {
                            parentWorkItem.Scope.setXPath(outputSubProcess.Target, oAttrValue);
                        }
                        else
                        {
                            parentWorkItem.Process.ApplicationEntity.Attributes[outputSubProcess.Target].Value = oAttrValue;
                        }
                    }
                    break;
                case ESubProcessMappingType.None:
                    break;
            }
        }

        /// <summary>
        /// True when the named property resolves to a NonGeneratedEntity of type CaseInfo; MapAll
        /// uses this to leave such parent properties untouched.
        /// </summary>
        private static bool IsEntityCaseInfo(IScopeable destination, string name)
        {
            var entityCase = BAPropertyUtils.getPropertyXPath(destination, name) as NonGeneratedEntity;
            return entityCase != null && entityCase.getEntityType() == (int) Prirenor.Interfaces.Entities.EntityType.CaseInfo;
        }

        /// <summary>
        /// Overload for callers that are not aborting.
        /// </summary>
        protected static void checkForCompletion(CWorkItem parentWorkItem, bool bDoWorkItem)
        {
            checkForCompletion(parentWorkItem, bDoWorkItem, false);
        }

        /// <summary>
        /// Counts one finished instance off a multi-instance parent and decides whether to advance
        /// it. Exit mode and rule come from either MultiInstanceTask or
        /// CSubProcessMultiInstanceTask; any other parent task type makes the cast throw.
        /// </summary>
        protected static void checkForCompletion(CWorkItem parentWorkItem, bool bDoWorkItem, bool bIsAbort)
        {
            EMutiInstanceExitMode termMode;
            Guid termRule;
            if (parentWorkItem.Task is MultiInstanceTask)
            {
                MultiInstanceTask task = (MultiInstanceTask)parentWorkItem.Task;
                termMode = task.MultiInstanceExitMode;
                termRule = task.MultiInstanceExitRule;
            }
            else
            {
                CSubProcessMultiInstanceTask task = (CSubProcessMultiInstanceTask)parentWorkItem.Task;
                termMode = task.multiInstanceExitMode;
                termRule = task.iMultiInstanceExitRule;
            }
            if (parentWorkItem.Task is MultiInstanceTask)
            {
                MultiInstanceTask task = (MultiInstanceTask)parentWorkItem.Task;
                // A sequential parent starts its next child here, except on abort or when the
                // parent case is neither Running nor Aborted.
                if (task.IsSequential)
                {
                    if ((parentWorkItem.Process.ProcessState == EProcessState.Running
                        || parentWorkItem.Process.ProcessState == EProcessState.Aborted))
                    {
                        if (!bIsAbort)
                        {
                            task.createNextSequentialSubProcess(parentWorkItem);
                        }
                    }
                }
            }


            // With the setting on, modes One and Variable defer their work to operation-cache
            // lists, and only when bDoWorkItem holds. Every other case decrements the stored count
            // now and persists the parent work item.
            bool bUseDecreaseMultiInstanceBySch =
                CSettingsFactory.Settings.GetBoolean("UseDecreaseMultiInstanceBySch", false);

            if (bUseDecreaseMultiInstanceBySch)
            {
                if (termMode == EMutiInstanceExitMode.One)
                {
                    if (bDoWorkItem)
                    {
                        scheduleDecreaseMultiInstanceCount(parentWorkItem);
                    }
                }
                else if (termMode == EMutiInstanceExitMode.Variable)
                {
                    if (bDoWorkItem)
                    {
                        scheduleValidateAndAdvanceParentCase(parentWorkItem);
                    }
                }
                else
                {
                    decreaseMemMultiInstanceCurrentCount(parentWorkItem);
                    parentWorkItem.persistWorkItem(false);
                }
            }
            else
            {
                decreaseMemMultiInstanceCurrentCount(parentWorkItem);
                parentWorkItem.persistWorkItem(false);
            }

            // Cardinality advances whenever bDoWorkItem holds. Rule advances only if the exit rule
            // is true and the parent is Assigned or Active. Variable advances only if the parent
            // is Active. One, and any other mode, advances only when counting was immediate and
            // the count reached 0.
            switch (termMode)
            {
                case EMutiInstanceExitMode.Cardinality:
                    if (bDoWorkItem)
                    {
                        // Example: 5 instances with 2 still running give a count of 2 and true;
                        // after the last instance, a count of 0 gives false.
                        bool bEvalExitRule = parentWorkItem.MultiInstanceCurrentCount != 0;
                        parentWorkItem.Process.doWorkItemById(parentWorkItem.Id, bEvalExitRule);
                    }
                    break;
                case EMutiInstanceExitMode.Rule:
                    if (ServiceLocator.GlobalLazyComponentForLegacyCode<IRuleManager>.Service.EvaluateRule(termRule,
                        new object[] { parentWorkItem.APIWorkItem, parentWorkItem.Process.Properties })
                        && bDoWorkItem
                        && (parentWorkItem.WorkItemState == EWorkItemState.Assigned ||
                        parentWorkItem.WorkItemState == EWorkItemState.Active))
                    {
                        parentWorkItem.Process.doWorkItemById(parentWorkItem.Id);
                    }
                    break;
                case EMutiInstanceExitMode.Variable:
                    if (bDoWorkItem && parentWorkItem.WorkItemState == EWorkItemState.Active)
                    {
                        parentWorkItem.Process.doWorkItemById(parentWorkItem.Id);
                    }
                    break;
                case EMutiInstanceExitMode.One:
                default:
                    if (!bUseDecreaseMultiInstanceBySch && parentWorkItem.MultiInstanceCurrentCount == 0
                            && bDoWorkItem)
                    {
                        parentWorkItem.Process.doWorkItemById(parentWorkItem.Id);
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds one to a pending per-parent decrement in the DMIC list, creating the list and the
        /// entry on first use. Example: three children of parent 40 finishing in one operation
        /// leave a single entry for 40 with NumberOfTokensToDecrement 3.
        /// </summary>
        private static void scheduleDecreaseMultiInstanceCount(CWorkItem parentWorkItem)
        {
            List<CMultiInstanceDecrement> lstOptimizedUpdate = (List<CMultiInstanceDecrement>)CCacheManager.OperationCache.GetData("DMIC", "DMIC");
            CMultiInstanceDecrement optimizedUpdate = null;
            if (lstOptimizedUpdate == null)
            {
                lstOptimizedUpdate = new List<CMultiInstanceDecrement>();
                optimizedUpdate = new CMultiInstanceDecrement
                {
                    Workitem = parentWorkItem,
                    NumberOfTokensToDecrement = 0
                };
                lstOptimizedUpdate.Add(optimizedUpdate);

            }
            else
            {
                optimizedUpdate = lstOptimizedUpdate.Find(obj => obj.Workitem.Id == parentWorkItem.Id);
                if (optimizedUpdate == null)
                {
                    optimizedUpdate = new CMultiInstanceDecrement
                    {
                        Workitem = parentWorkItem,
                        NumberOfTokensToDecrement = 0
                    };
                    lstOptimizedUpdate.Add(optimizedUpdate);
                }
            }
            optimizedUpdate.NumberOfTokensToDecrement = optimizedUpdate.NumberOfTokensToDecrement + 1;
            CCacheManager.OperationCache.Add("DMIC", "DMIC",
                                              lstOptimizedUpdate);
        }

        /// <summary>
        /// Queues the parent under MIVST for a later check; the same parent can be queued more than
        /// once.
        /// </summary>
        private static void scheduleValidateAndAdvanceParentCase(CWorkItem parentWorkItem)
        {
            var listOfParentWorkItemsInMultiInstancePercentage = CCacheManager.OperationCache.AddOrGetData("MIVST", "MIVST", () => new System.Collections.Generic.List<CWorkItem>());
            listOfParentWorkItemsInMultiInstancePercentage.Add(parentWorkItem); 
        }

        /// <summary>
        /// Shared work item cache into which terminateProcess writes the updated parent.
        /// </summary>
        private static readonly IWorkItemCacheService _workItemCache = WorkItemCacheFactory.GetInstance();
 
        /// <summary>
        /// Decrements the parent's count by one through a stored procedure, then copies the
        /// returned count into this object and into the WKI copy in the operation cache so the two
        /// agree.
        /// </summary>
        protected static void decreaseMemMultiInstanceCurrentCount(CWorkItem parentWorkItem)
        {
            // On the scheduler, if no lock is cached yet, one named after this parent id is taken
            // and kept in the operation cache for the rest of the operation.
            AppLockObject appLockObject = (AppLockObject)CCacheManager.OperationCache.GetData("MULTIINSTANCE_APPLOCK", "WKI");
            if (WFEExecutionContext.IsProcessingOnScheduler && appLockObject == null)
            {
                appLockObject = AppLockManager.GetAppLockManager(CConfiguration.DefaultConfiguration.ProviderType).GetLock(
                    String.Format("TL_{0}_", parentWorkItem.Id), 1000);
                CCacheManager.OperationCache.Add("MULTIINSTANCE_APPLOCK", "WKI",
                    appLockObject);
            }

            parentWorkItem.MultiInstanceCurrentCount = parentWorkItem.decreaseMultiInstanceCurrentCountUsingSP(1);

            CWorkItem currentParentWorkItem = (CWorkItem)CCacheManager.OperationCache.GetData("WKI", parentWorkItem.Id.ToString());

            if (currentParentWorkItem != null)
            {
                currentParentWorkItem.MultiInstanceCurrentCount = parentWorkItem.MultiInstanceCurrentCount;
            }
        }
        #endregion
    }
}
