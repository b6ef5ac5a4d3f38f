/*
 * Turns flat process-definition values into concrete workflow task objects. createTask switches on
 * the task type, and for some types on the asynchronous, transactional, embedded or multi-instance
 * arguments, to pick a CTask subclass and copy the shared fields onto it. CreateActivity and
 * CreateTask adapt plan activities and ad-hoc tasks into the same task model, using fixed
 * defaults. For asynchronous automatic tasks, IsTaskBot looks up the task's catalog entry through
 * the global cache (GetCatalogTask), takes its runtime JSON section (GetTaskRuntimeObject) and
 * reads the isBot flag to decide between a bot task and a retrying asynchronous task.
 * IsShowOnTimeLine reads a metadata flag for automatic tasks, and the class keeps no state of its
 * own.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

using PrireNor.Cache;
using PrireNor.Commons.DependencyInjection;
using PrireNor.Defs;
using PrireNor.Organization;
using PrireNor.Resources;
using Prirenor.Settings;
using PrireNor.UI.Util;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.WFES.WFE.Task;

using Prirenor.MD.Services;
using Prirenor.Metadata;
using Prirenor.Metadata.Process.Catalog;
using PrireNor.WFES.WFE.AdhocTask;
using Prirenor.Injection;
using Prirenor.Interfaces.MetadataManager;
using PrireNor.Web.Interfaces.Plans.Model;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES
{
    /// <summary>
    /// Summary description for CTaskFactory.
    /// </summary>
    public class CTaskFactory
    {

        #region Constructors

        /// <summary>
        /// Private constructor to avoid any instanciation
        /// </summary>
        private CTaskFactory()
        {
            // Do nothing
        }

        #endregion

        #region Methods

        /// <summary> 
        /// Creates an instance of a CTask class
        /// </summary>
        /// <param name="iId">Task identifier</param>
        /// <param name="sName">Task name</param>
        /// <param name="sDescription">Task description</param>
        /// <param name="sHelpText">Task help information</param>
        /// <param name="iEstimatedDuration">Task estimated duration</param>
        /// <param name="iProcessDefinitionClassId">Identifier of the class of the process definition that represents the definition that 
        /// contains the task</param>
        /// <param name="iProcessDefinitionId">Identifier of the process definition that contains the task</param>
        /// <param name="bAllowsReassign">Indicates if the task allows to be reassigned</param>
        /// <param name="taskType">The type of the task</param> 
        /// <param name="subProcessTypeToCreate">The type of the task</param> 
        /// <param name="processDefinition">Object that has the information of the process definition that contains the task</param>
        /// <param name="iSubProcDefClassIdToCreate">Id of the process definition class of the sub process that will be created</param>
        /// <param name="iSubProcDefIdToCreate">Id of the process definition of the sub process that will be created</param>
        /// <param name="subProcessMappingTypeI">Type of the data mapping of the input of the sub process</param>
        /// <param name="subProcessMappingTypeO">Type of the data mapping of the output of the sub process</param>                
        /// <param name="bSendNotification">Send the task notifications?</param>
        /// <param name="bSendAlarms">Send the task alarms?</param>
        /// <param name="dCost">Task Cost?</param>
        /// <param name="priority">The priority of the task</param>
        /// <param name="iWaitDelay">Time to wait before the execution of the activity.</param>
        /// <param name="iMultiInstanceFactId">Identifier of the fact that allows to create a multi-instance process.</param>
        /// <param name="iMultiInstanceGroupByAttribId">Identifier of the attribute used to create groups of instances in a multi-instance process.</param>
        /// <param name="multiInstanceExitMode">Indicates how the multi-instance wiil behave when a iteration is canceled.
        /// <param name="iMultiInstanceExitRule">Identifier of the rule that indicates when a multi-instance activity must be terminated.
        /// <param name="iTaskToSyncId">Identifier of the task to synchronize.</param>
        /// <param name="bIsRollbackPoint">Set the task as rollback point.</param>
        /// <param name="iExtendedEstimatedDuration">Identifier added by the community to allow a long estimated Duration for the Task(Activity) Metadata.</param>
        /// <param name="idForm">Guid of the Form</param>
        /// <param name="bIsAsynchWorkitem">Indicates if the task is asynchronous.</param>
        /// <param name="iNumberOfRetries">Attribute. Parameter for asynch task retry mechanism.</param>
        /// <param name="iRetryInterval">Attribute. Parameter for asynch task retry mechanism.</param>
        /// <param name="bShowFeedback">Attribute.Show result feedback of execution for asynch task.</param>
        /// <param name="bIsThrow">True if the event is an throw event or false if the event is catch</param>
        /// <param name="iTaskMessageId">Identifier of the task message (Use with Send Task)</param>
        /// <param name="iTransitionMessageId">Identifier of the transition message (User with Catch Event)</param>
        /// <param name="sCaseIdXPath">Xpath of cases</param>
        /// <returns>The new CTask object</returns>
        public static CTask createTask(int iId,
            string sName, string sDisplayName, string sDescription, string sHelpText,
            int iEstimatedDuration,
            bool bAllowsReassign,
            ETaskType taskType,
            CProcessDefinition processDefinition,
            int iSubProcDefClassIdToCreate,
            int iSubProcDefIdToCreate,
            ESubProcessType subProcessTypeToCreate,
            ESubProcessMappingType subProcessMappingTypeI,
            ESubProcessMappingType subProcessMappingTypeO,
            bool bSendNotification,
            bool bSendAlarms,
            double dCost,
            EPriority priority,
            int iWaitDelay,
            int iMultiInstanceFactId,
            int iMultiInstanceGroupByAttribId,
            EMutiInstanceExitMode multiInstanceExitMode,
            System.Guid iMultiInstanceExitRule,
            int iTaskToSyncId,
            bool bIsRollbackPoint,
            int iExtendedEstimatedDuration,
            System.Guid idForm,
            bool bIsAsynchWorkitem,
            int iNumberOfRetries,
            int iRetryInterval,
            bool bShowFeedback,
            int iTimeoutSeconds,
            Boolean transactional,
            bool compensation,
            bool embedded,
            bool scopeEnabled,
            string sHelpURL,
            int iTimerEventDuration,
            string multiInstanceXPath,
            bool bIsThrow,
            int iTaskMessageId,
            int iTransitionMessageId,
            string sCaseIdXPath,
            int idMultiInstanceProperty,
            string guidTask,
            bool mobileAccess,
            string messageAfterProcess,
            bool allowReleaseActivity,
            bool allowCancelCase,
            bool deleted
            )
        {
            // The case chosen depends on taskType. The default label shares a body with Automatic,
            // so any ETaskType value without its own case becomes an automatic task, and its
            // TaskType keeps the value that was passed rather than being changed to Automatic.
            // Every branch calls Guid.Parse on guidTask, so a null string throws
            // ArgumentNullException and a malformed one throws FormatException before any task is
            // returned. Arguments that the chosen branch does not read have no effect on the
            // result.
            switch(taskType)
            {
                // Start tasks get only the common fields: text, form, duration, cost, priority,
                // notification, compensation, timer and Guid. Rollback, scope, release, cancel and
                // asynchronous retry arguments are not copied, so a CStartTask keeps its own
                // defaults for them.
                case ETaskType.Start:
                    // Creates an instance of a StartTask class
                    return new CStartTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // User interaction tasks are the one branch here that copies Deleted. They also
                // copy the rollback, scope, release and cancel-case flags, and they can become
                // multi-instance.
                case ETaskType.UserInteraction:
                    // The variable is declared as the base user task type so that either variant
                    // can flow through the shared assignments below and be returned by a single
                    // return.
                    CUserInteractionTask userInteractionTask;

                    // A nonzero idMultiInstanceProperty chooses the multi-instance variant, and
                    // zero chooses a plain CUserInteractionTask. For example, 12 yields a
                    // UserActivityMultiInstance with IdMultiInstanceProperty 12, with
                    // MultiInstanceXPath and ExitMode copied from multiInstanceXPath and
                    // multiInstanceExitMode. With 0, all three arguments are ignored.
                    if (idMultiInstanceProperty != 0)
                    {
                        // The variable's static type hides the multi-instance members, so the next
                        // lines reach them through as-casts. These cannot give null, because the
                        // object was created as that exact type on the line above.
                        userInteractionTask = new UserActivityMultiInstance();
                        (userInteractionTask as UserActivityMultiInstance).IdMultiInstanceProperty = idMultiInstanceProperty;
                        (userInteractionTask as UserActivityMultiInstance).MultiInstanceXPath = multiInstanceXPath;
                        (userInteractionTask as UserActivityMultiInstance).ExitMode = multiInstanceExitMode;
                    }
                    else
                    {
                        // The plain variant needs no extra setup; both variants receive the same
                        // common values in the assignments that follow the if/else.
                        userInteractionTask = new CUserInteractionTask();
                    }

                    // The shared fields are set once, after the type has been chosen, so the
                    // multi-instance members assigned above are not overwritten and both variants
                    // end up with identical common data.
                    userInteractionTask.Id = iId;
                    userInteractionTask.Name = sName;
                    userInteractionTask.DisplayName = sDisplayName;
                    userInteractionTask.Description = sDescription;
                    userInteractionTask.HelpText = sHelpText;
                    userInteractionTask.HelpURL = sHelpURL;
                    userInteractionTask.Form = idForm;
                    userInteractionTask.EstimatedDuration = iEstimatedDuration;
                    userInteractionTask.AllowsReassign = bAllowsReassign;
                    userInteractionTask.TaskType = taskType;
                    userInteractionTask.SendNotification = bSendNotification;
                    userInteractionTask.SendAlarms = bSendAlarms;
                    userInteractionTask.Cost = dCost;
                    userInteractionTask.Priority = priority;
                    userInteractionTask.ExtendedEstimatedDuration = iExtendedEstimatedDuration;
                    userInteractionTask.Compensation = compensation;
                    userInteractionTask.TimerEventDuration = iTimerEventDuration;
                    // Guid.Parse runs here, after the object already exists, so a malformed
                    // guidTask throws partway through filling the task, and the task is never
                    // returned.
                    userInteractionTask.Guid = System.Guid.Parse(guidTask);
                    // Rollback point and scope come from the arguments here. In contrast, the
                    // Start, Decision, Split and join branches leave these flags at their
                    // defaults.
                    userInteractionTask.IsRollbackPoint = bIsRollbackPoint;
                    userInteractionTask.ScopeEnabled = scopeEnabled;                    
                    userInteractionTask.MobileAccess = mobileAccess;
                    userInteractionTask.MessageAfterProcess = messageAfterProcess;
                    // Release and cancel-case permissions are copied for this type. Among the
                    // other branches, only Event, PlanActivity and ConditionalTask set both of
                    // them, and Singleton sets release alone.
                    userInteractionTask.AllowReleaseActivity = allowReleaseActivity;
                    userInteractionTask.AllowCancelCase = allowCancelCase;
                    // Deleted is written only in this branch within createTask. Every other task
                    // type keeps whatever default its class gives it.
                    userInteractionTask.Deleted = deleted;

                    return userInteractionTask;
                // Automatic and all unlisted types land here. bIsAsynchWorkitem false gives a
                // synchronous CAutomaticTask. True leads to the catalog lookup that chooses
                // between CBotTask and CAutomaticAsynchTask.
                case ETaskType.Automatic:
                default:
                    // In the synchronous path no catalog lookup is made, and none of the retry,
                    // feedback or timeout arguments are read.
                    if (!bIsAsynchWorkitem)
                    {
                        // Built with an object initializer, so all listed properties are set
                        // before the timeline flag is added below.
                        CAutomaticTask task = new CAutomaticTask {
                            Id = iId,
                            Name = sName,
                            DisplayName = sDisplayName,
                            Description = sDescription,
                            HelpText = sHelpText,
                            HelpURL = sHelpURL,
                            Form = idForm,
                            EstimatedDuration = iEstimatedDuration,
                            AllowsReassign = bAllowsReassign,
                            TaskType = taskType,
                            SendNotification = bSendNotification,
                            SendAlarms = bSendAlarms,
                            Cost = dCost,
                            Priority = priority,
                            ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                            Compensation = compensation,
                            TimerEventDuration = iTimerEventDuration,
                            Guid = System.Guid.Parse(guidTask),
                            MobileAccess = mobileAccess,
                            MessageAfterProcess = messageAfterProcess
                        };

                        // The timeline flag is looked up after construction because it is keyed by
                        // the parsed Guid stored on the task. It reads the showOnTimelineDiagram
                        // property from the task's metadata.
                        task.ShowOnTimeLine = IsShowOnTimeLine(task.Guid);

                        // Creates an instance of a CAutomaticTask class
                        return task;
                    }
                    else
                    {
                        // IsTaskBot parses guidTask on its own and inspects the task's catalog
                        // runtime section. isBot true there selects CBotTask. A null catalog, a
                        // missing runtime section, a missing isBot property or isBot false all
                        // select CAutomaticAsynchTask.
                        bool isTaskBot = IsTaskBot(System.Guid.Parse(guidTask));
                        if (isTaskBot)
                        {

                            // The bot task copies WaitDelay from iWaitDelay in addition to the
                            // common fields. It receives none of the retry count, retry interval,
                            // feedback or timeout arguments, and no timeline flag is looked up for
                            // it.
                            return new PrireNor.WFES.WFE.Task.CBotTask
                            {
                                Id = iId,
                                Name = sName,
                                DisplayName = sDisplayName,
                                Description = sDescription,
                                HelpText = sHelpText,
                                HelpURL = sHelpURL,
                                Form = idForm,
                                EstimatedDuration = iEstimatedDuration,
                                AllowsReassign = bAllowsReassign,
                                TaskType = taskType,
                                SendNotification = bSendNotification,
                                SendAlarms = bSendAlarms,
                                Cost = dCost,
                                Priority = priority,
                                ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                                Compensation = compensation,
                                TimerEventDuration = iTimerEventDuration,
                                Guid = System.Guid.Parse(guidTask),
                                WaitDelay = iWaitDelay,
                                MobileAccess = mobileAccess,
                                MessageAfterProcess = messageAfterProcess
                            };

                        }
                        else
                        {
                            // The asynchronous automatic task forces IsAsynchTask true and copies
                            // the retry count, retry interval and feedback flag as given. Its
                            // timeout has a fallback: this path runs only when isTaskBot is false,
                            // so a zero iTimeoutSeconds resolves to 30 seconds. A nonzero value
                            // such as 120 is kept unchanged.
                            var task = new CAutomaticAsynchTask
                            {
                                Id = iId,
                                Name = sName,
                                DisplayName = sDisplayName,
                                Description = sDescription,
                                HelpText = sHelpText,
                                HelpURL = sHelpURL,
                                Form = idForm,
                                EstimatedDuration = iEstimatedDuration,
                                AllowsReassign = bAllowsReassign,
                                TaskType = taskType,
                                SendNotification = bSendNotification,
                                SendAlarms = bSendAlarms,
                                Cost = dCost,
                                Priority = priority,
                                ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                                Compensation = compensation,
                                TimerEventDuration = iTimerEventDuration,
                                Guid = System.Guid.Parse(guidTask),
                                IsAsynchTask = true,
                                NumberOfRetries = iNumberOfRetries,
                                RetryInterval = iRetryInterval,
                                ShowFeedback = bShowFeedback,
                                TimeoutSeconds = iTimeoutSeconds == 0 ? isTaskBot ? 300 : 30 : iTimeoutSeconds,
                                MobileAccess = mobileAccess,
                                MessageAfterProcess = messageAfterProcess
                            };

                            // As in the synchronous path, the timeline flag is read from metadata
                            // by the Guid that the initializer already parsed. This is the second
                            // place in createTask that calls IsShowOnTimeLine.
                            task.ShowOnTimeLine = IsShowOnTimeLine(task.Guid);
                            // Creates an instance of a AsynchAutomaticTask class
                            return task;
                        }
                        
                    }
                    
                // The AND join, token collector and synchronizer cases share one pattern: the
                // asynchronous argument picks the subclass and is then also stored in
                // IsAsynchTask.
                case ETaskType.AndJoin:

                    // Declared as the base join type so either subclass can receive the shared
                    // assignments below.
                    CAndJoinTask createdTask = null;
                    // false gives CAndJoinTask and true gives SynchAndJoinTask. Because
                    // IsAsynchTask is later set from the same argument, the class and the flag
                    // always agree, for example SynchAndJoinTask with IsAsynchTask true.
                    if (!bIsAsynchWorkitem)
                    {
                        // Creates an instance of a CAndJoinTask class
                        createdTask = new CAndJoinTask();
                    }
                    else
                    {
                        // Creates an instance of a SynchAndJoinTask class
                        createdTask = new SynchAndJoinTask();
                    }

                    // The common fields are assigned after the subclass choice, so both join
                    // variants are populated identically apart from their type.
                    createdTask.Id = iId;
                    createdTask.Name = sName;
                    createdTask.DisplayName = sDisplayName;
                    createdTask.Description = sDescription;
                    createdTask.HelpText = sHelpText;
                    createdTask.HelpURL = sHelpURL;
                    createdTask.Form = idForm;
                    createdTask.EstimatedDuration = iEstimatedDuration;
                    createdTask.AllowsReassign = bAllowsReassign;
                    createdTask.TaskType = taskType;
                    createdTask.SendNotification = bSendNotification;
                    createdTask.SendAlarms = bSendAlarms;
                    createdTask.Cost = dCost;
                    createdTask.Priority = priority;
                    createdTask.ExtendedEstimatedDuration = iExtendedEstimatedDuration;
                    createdTask.Compensation = compensation;
                    createdTask.TimerEventDuration = iTimerEventDuration;
                    createdTask.Guid = System.Guid.Parse(guidTask);
                    createdTask.MobileAccess = mobileAccess;
                    createdTask.MessageAfterProcess = messageAfterProcess;
                    // IsAsynchTask mirrors bIsAsynchWorkitem. No retry, interval, feedback or
                    // timeout values are copied for joins, even when the flag is true.
                    createdTask.IsAsynchTask = bIsAsynchWorkitem;

                    return createdTask;

                // Decision tasks, like Split, XOrJoin, ConditionalJoin, AndSplit, XOrSplit and
                // Option, copy only the common descriptive, cost, priority, duration,
                // notification, compensation, timer and Guid fields.
                case ETaskType.Decision:
                    // Creates an instance of a CDecisionTask class
                    return new CDecisionTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Terminate tasks copy the same common field set as the gateways. In the ad-hoc
                // path below, an ad-hoc end also becomes a CTerminateTask.
                case ETaskType.Terminate:
                    // Creates an instance of a CTerminateTask class
                    return new CTerminateTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms, Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Sub-process tasks add the class id and definition id of the process to create,
                // its sub-process type, and the input and output mapping types, on top of the
                // common fields.
                case ETaskType.SubProcess:
                    // Creates an instance of a CSubProcessTask class
                    CSubProcessTask subProcessTask = new CSubProcessTask();
                    
                    // The common fields are written one at a time rather than with an initializer.
                    // The asynchronous settings below are conditional, and the two styles give the
                    // same result.
                    subProcessTask.Id = iId;
                    subProcessTask.Name = sName;
                    subProcessTask.DisplayName = sDisplayName;
                    subProcessTask.Description = sDescription;
                    subProcessTask.HelpText = sHelpText;
                    subProcessTask.HelpURL = sHelpURL;
                    subProcessTask.Form = idForm;
                    subProcessTask.EstimatedDuration = iEstimatedDuration;
                    subProcessTask.AllowsReassign = bAllowsReassign;
                    subProcessTask.TaskType = taskType;
                    subProcessTask.SendNotification = bSendNotification;
                    subProcessTask.SendAlarms = bSendAlarms;
                    subProcessTask.Cost = dCost;
                    subProcessTask.Priority = priority;
                    subProcessTask.ExtendedEstimatedDuration = iExtendedEstimatedDuration;
                    subProcessTask.Compensation = compensation;
                    subProcessTask.TimerEventDuration = iTimerEventDuration;
                    subProcessTask.Guid = System.Guid.Parse(guidTask);
                    // The ids of the process to create are copied without a check here. Only the
                    // non-transactional Module branch rejects the case where both ids are zero.
                    subProcessTask.SubProcDefClassIdToCreate = iSubProcDefClassIdToCreate;
                    subProcessTask.SubProcDefIdToCreate = iSubProcDefIdToCreate;
                    subProcessTask.SubProcessTypeToCreate = subProcessTypeToCreate;
                    subProcessTask.SubProcessMappingTypeI = subProcessMappingTypeI;
                    subProcessTask.SubProcessMappingTypeO = subProcessMappingTypeO;
                    subProcessTask.MobileAccess = mobileAccess;
                    subProcessTask.MessageAfterProcess = messageAfterProcess;
                    // Asynchronous sub-process tasks receive the retry settings, and
                    // iTimeoutSeconds is stored unchanged. A zero timeout therefore stays zero,
                    // instead of taking the 30-second fallback used for asynchronous automatic
                    // tasks. When the argument is false, IsAsynchTask and the retry members keep
                    // their CSubProcessTask defaults.
                    if (bIsAsynchWorkitem)
                    {
                        subProcessTask.IsAsynchTask = true;
                        subProcessTask.NumberOfRetries = iNumberOfRetries;
                        subProcessTask.RetryInterval = iRetryInterval;
                        subProcessTask.ShowFeedback = bShowFeedback;
                        subProcessTask.TimeoutSeconds = iTimeoutSeconds;
                    }

                    // Return task
                    return subProcessTask;

                // Split tasks get only the common fields. Direction-specific split behaviour comes
                // from the CSplitTask class itself, not from any argument here.
                case ETaskType.Split:
                    // Creates an instance of a CSplitTask class
                    return new CSplitTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Exclusive joins copy the common fields only. The ad-hoc path maps converging
                // exclusive gateways to a separate AdhocXOrJoinTask type.
                case ETaskType.XOrJoin:
                    // Creates an instance of a CXOrJoinTask class
                    return new CXOrJoinTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Module tasks branch first on transactional and then, for transactional ones, on
                // embedded. true/true gives CSubProcessXAEmb, true/false gives
                // CSubProcessXANotEmb, and false gives a plain CModuleTask, which must name a
                // sub-process or is rejected.
                case ETaskType.Module:
                    // Declared as CModuleTask so both transactional variants can be held here and
                    // returned by the single return after the if/else. The non-transactional path
                    // returns from inside its own block.
                    CModuleTask subProcessTransactionalTask = null;
                    // On the transactional path no check is made that the sub-process ids are
                    // nonzero.
                    if (transactional)
                    {
                        // embedded decides which transactional subclass is created. The two paths
                        // differ in that only the non-embedded one receives the input and output
                        // mapping types.
                        if (embedded)
                        {
                            // The embedded transactional variant copies the sub-process ids and
                            // type, but no mapping types.
                            subProcessTransactionalTask = new CSubProcessXAEmb();
                            // Creates an instance of a CSubProcessTransactional class
                            subProcessTransactionalTask.Id = iId;
                            subProcessTransactionalTask.Name = sName;

                            // The display name in discover should be the name of the element and not the name of the process
                            subProcessTransactionalTask.DisplayName = sDisplayName;
                            subProcessTransactionalTask.Description = sDescription;
                            subProcessTransactionalTask.HelpText = sHelpText;
                            subProcessTransactionalTask.HelpURL = sHelpURL;
                            subProcessTransactionalTask.Form = idForm;
                            subProcessTransactionalTask.EstimatedDuration = iEstimatedDuration;
                            subProcessTransactionalTask.AllowsReassign = bAllowsReassign;
                            subProcessTransactionalTask.TaskType = taskType;
                            subProcessTransactionalTask.SendNotification = bSendNotification;
                            subProcessTransactionalTask.SendAlarms = bSendAlarms;
                            subProcessTransactionalTask.Cost = dCost;
                            subProcessTransactionalTask.Priority = priority;
                            subProcessTransactionalTask.ExtendedEstimatedDuration = iExtendedEstimatedDuration;
                            subProcessTransactionalTask.Compensation = compensation;
                            subProcessTransactionalTask.TimerEventDuration = iTimerEventDuration;
                            subProcessTransactionalTask.Guid = System.Guid.Parse(guidTask);
                            subProcessTransactionalTask.SubProcDefClassIdToCreate = iSubProcDefClassIdToCreate;
                            subProcessTransactionalTask.SubProcDefIdToCreate = iSubProcDefIdToCreate;
                            subProcessTransactionalTask.SubProcessTypeToCreate = subProcessTypeToCreate;
                            // Transactional is written from the argument, which is necessarily
                            // true on this path. The same holds for the assignment in the
                            // non-embedded path.
                            subProcessTransactionalTask.Transactional = transactional;
                            subProcessTransactionalTask.MobileAccess = mobileAccess;
                            subProcessTransactionalTask.MessageAfterProcess = messageAfterProcess;
                        }
                        else
                        {
                            // The non-embedded transactional variant is filled the same way as the
                            // embedded one, except that the input and output mapping types are
                            // also assigned.
                            subProcessTransactionalTask = new CSubProcessXANotEmb();
                            // Creates an instance of a CSubProcessTransactional class
                            subProcessTransactionalTask.Id = iId;
                            subProcessTransactionalTask.Name = sName;

                            // The display name in discover should be the name of the element and not the name of the process
                            subProcessTransactionalTask.DisplayName = sDisplayName;
                            subProcessTransactionalTask.Description = sDescription;
                            subProcessTransactionalTask.HelpText = sHelpText;
                            subProcessTransactionalTask.HelpURL = sHelpURL;
                            subProcessTransactionalTask.Form = idForm;
                            subProcessTransactionalTask.EstimatedDuration = iEstimatedDuration;
                            subProcessTransactionalTask.AllowsReassign = bAllowsReassign;
                            subProcessTransactionalTask.TaskType = taskType;
                            subProcessTransactionalTask.SendNotification = bSendNotification;
                            subProcessTransactionalTask.SendAlarms = bSendAlarms;
                            subProcessTransactionalTask.Cost = dCost;
                            subProcessTransactionalTask.Priority = priority;
                            subProcessTransactionalTask.ExtendedEstimatedDuration = iExtendedEstimatedDuration;
                            subProcessTransactionalTask.Compensation = compensation;
                            subProcessTransactionalTask.TimerEventDuration = iTimerEventDuration;
                            subProcessTransactionalTask.Guid = System.Guid.Parse(guidTask);
                            subProcessTransactionalTask.SubProcDefClassIdToCreate = iSubProcDefClassIdToCreate;
                            subProcessTransactionalTask.SubProcDefIdToCreate = iSubProcDefIdToCreate;
                            // The next two lines reach the mapping type properties through an
                            // explicit cast to CSubProcessTask. That cast throws
                            // InvalidCastException at run time if the object is not a
                            // CSubProcessTask.
                            subProcessTransactionalTask.SubProcessTypeToCreate = subProcessTypeToCreate;
                            ((CSubProcessTask)subProcessTransactionalTask).SubProcessMappingTypeI = subProcessMappingTypeI;
                            ((CSubProcessTask)subProcessTransactionalTask).SubProcessMappingTypeO = subProcessMappingTypeO;
                            subProcessTransactionalTask.Transactional = transactional;
                            subProcessTransactionalTask.MobileAccess = mobileAccess;
                            subProcessTransactionalTask.MessageAfterProcess = messageAfterProcess;
                        }
                    }
                    else
                    {
                        // The non-transactional module is fully built, including the Guid parse,
                        // before the id check below. A malformed guidTask therefore throws
                        // FormatException before the missing-sub-process error can be raised.
                        CModuleTask task = new CModuleTask {
                            Id = iId,
                            Name = sName,
                            DisplayName = sDisplayName,
                            Description = sDescription,
                            HelpText = sHelpText,
                            HelpURL = sHelpURL,
                            Form = idForm,
                            EstimatedDuration = iEstimatedDuration,
                            AllowsReassign = bAllowsReassign,
                            TaskType = taskType,
                            SendNotification = bSendNotification,
                            SendAlarms = bSendAlarms,
                            Cost = dCost,
                            Priority = priority,
                            ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                            Compensation = compensation,
                            TimerEventDuration = iTimerEventDuration,
                            Guid = System.Guid.Parse(guidTask),
                            MobileAccess = mobileAccess,
                            MessageAfterProcess = messageAfterProcess
                        };
                        // Both ids being zero means no sub-process or sub-module was named. For
                        // example, class id 0 with definition id 7 passes. 0 and 0 throw a
                        // WorkflowException whose message comes from the
                        // CModuleTask_NoModuleSubProc resource, with the task id inserted at {0}.
                        if (iSubProcDefClassIdToCreate == 0 && iSubProcDefIdToCreate == 0)
                        {
                            throw new WorkflowException(BaseApplicationException.ENumberError.ErrorWFE_MODULES_NotFoundProcIDFromModule, String.Format(Prirenor.UtilCommon.CResources.GetResourceString("CModuleTask_NoModuleSubProc", "No sub-process/sub-module specified to create/link (task:{0})"), iId));
                        }

                        // The sub-process ids and type are assigned only once the check has
                        // passed, so no module task is ever returned with both ids zero from this
                        // path.
                        task.SubProcDefClassIdToCreate = iSubProcDefClassIdToCreate;
                        task.SubProcDefIdToCreate = iSubProcDefIdToCreate;
                        task.SubProcessTypeToCreate = subProcessTypeToCreate;

                        // Return task
                        return task;
                    }

                    // Return task
                    return subProcessTransactionalTask;

                // Wait tasks add WaitDelay, copied from iWaitDelay. The bot branch is the only
                // other place in createTask that uses this value.
                case ETaskType.Wait:
                    // Creates an instance of a CWaitTask class
                    return new CWaitTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        WaitDelay = iWaitDelay,
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Event tasks copy the rollback-point, scope, release and cancel-case flags along
                // with the common fields. The message and signal event cases further down copy
                // none of these flags.
                case ETaskType.Event:
                    // Creates an instance of a CEventTask class
                    return new CEventTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        IsRollbackPoint = bIsRollbackPoint,
                        ScopeEnabled = scopeEnabled,
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess,
                        AllowReleaseActivity = allowReleaseActivity,
                        AllowCancelCase = allowCancelCase
                    };

                // Conditional joins copy only the common fields. Any condition data is not
                // supplied through this factory.
                case ETaskType.ConditionalJoin:
                    // Creates an instance of a CConditionalJoinTask class
                    return new CConditionalJoinTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // idMultiInstanceProperty selects between the fact-driven
                // CSubProcessMultiInstanceTask (zero) and the property-driven MultiInstanceTask
                // (nonzero). Both force Transactional to true whatever transactional was passed,
                // and both copy the exit mode, exit rule and multi-instance XPath.
                case ETaskType.SubProcessMultiInstance:
                    // Holds only the fact-driven variant. The property-driven one is returned
                    // directly from its own block, so this variable stays unassigned on that path.
                    CSubProcessMultiInstanceTask subProcessMultiInstanceTask;

                    if (idMultiInstanceProperty == 0)
                    {
                        subProcessMultiInstanceTask = new CSubProcessMultiInstanceTask();
                        subProcessMultiInstanceTask.Id = iId;
                        subProcessMultiInstanceTask.Name = sName;
                        subProcessMultiInstanceTask.DisplayName = sDisplayName;
                        subProcessMultiInstanceTask.Description = sDescription;
                        subProcessMultiInstanceTask.HelpText = sHelpText;
                        subProcessMultiInstanceTask.HelpURL = sHelpURL;
                        subProcessMultiInstanceTask.Form = idForm;
                        subProcessMultiInstanceTask.EstimatedDuration = iEstimatedDuration;
                        subProcessMultiInstanceTask.AllowsReassign = bAllowsReassign;
                        subProcessMultiInstanceTask.TaskType = taskType;
                        subProcessMultiInstanceTask.SendNotification = bSendNotification;
                        subProcessMultiInstanceTask.SendAlarms = bSendAlarms;
                        subProcessMultiInstanceTask.Cost = dCost;
                        subProcessMultiInstanceTask.Priority = priority;
                        subProcessMultiInstanceTask.ExtendedEstimatedDuration = iExtendedEstimatedDuration;
                        subProcessMultiInstanceTask.Compensation = compensation;
                        subProcessMultiInstanceTask.TimerEventDuration = iTimerEventDuration;
                        subProcessMultiInstanceTask.Guid = System.Guid.Parse(guidTask);
                        subProcessMultiInstanceTask.SubProcDefClassIdToCreate = iSubProcDefClassIdToCreate;
                        subProcessMultiInstanceTask.SubProcDefIdToCreate = iSubProcDefIdToCreate;
                        subProcessMultiInstanceTask.SubProcessTypeToCreate = subProcessTypeToCreate;
                        subProcessMultiInstanceTask.SubProcessMappingTypeI = subProcessMappingTypeI;
                        subProcessMultiInstanceTask.SubProcessMappingTypeO = subProcessMappingTypeO;
                        // The fact id and group-by attribute id drive the instances on this path.
                        // The property-driven path below does not set them and stores
                        // IdMultiInstanceProperty instead.
                        subProcessMultiInstanceTask.MultiInstanceFactId = iMultiInstanceFactId;
                        subProcessMultiInstanceTask.MultiInstanceGroupByAttribId = iMultiInstanceGroupByAttribId;
                        subProcessMultiInstanceTask.MultiInstanceExitMode = multiInstanceExitMode;
                        subProcessMultiInstanceTask.MultiInstanceExitRule = iMultiInstanceExitRule;
                        // Transactional is set to true here as a constant, not from the
                        // transactional argument. A caller passing false still gets a
                        // transactional multi-instance task.
                        subProcessMultiInstanceTask.Transactional = true;
                        subProcessMultiInstanceTask.MultiInstanceXPath = multiInstanceXPath;
                        subProcessMultiInstanceTask.MobileAccess = mobileAccess;
                        subProcessMultiInstanceTask.MessageAfterProcess = messageAfterProcess;
                        // Asynchronous settings follow the plain sub-process pattern: IsAsynchTask
                        // true, retries, interval and feedback copied, and the timeout stored
                        // unchanged even when it is zero.
                        if (bIsAsynchWorkitem)
                        {
                            subProcessMultiInstanceTask.IsAsynchTask = true;
                            subProcessMultiInstanceTask.NumberOfRetries = iNumberOfRetries;
                            subProcessMultiInstanceTask.RetryInterval = iRetryInterval;
                            subProcessMultiInstanceTask.ShowFeedback = bShowFeedback;
                            subProcessMultiInstanceTask.TimeoutSeconds = iTimeoutSeconds;
                        }
                    }
                    else
                    {
                        // The property-driven variant is filled field by field like the
                        // fact-driven one, minus the fact and group-by ids, plus
                        // IdMultiInstanceProperty.
                        var multiInstanceTask = new MultiInstanceTask();
                        multiInstanceTask.Id = iId;
                        multiInstanceTask.Name = sName;
                        multiInstanceTask.DisplayName = sDisplayName;
                        multiInstanceTask.Description = sDescription;
                        multiInstanceTask.HelpText = sHelpText;
                        multiInstanceTask.HelpURL = sHelpURL;
                        multiInstanceTask.Form = idForm;
                        multiInstanceTask.EstimatedDuration = iEstimatedDuration;
                        multiInstanceTask.AllowsReassign = bAllowsReassign;
                        multiInstanceTask.TaskType = taskType;
                        multiInstanceTask.SendNotification = bSendNotification;
                        multiInstanceTask.SendAlarms = bSendAlarms;
                        multiInstanceTask.Cost = dCost;
                        multiInstanceTask.Priority = priority;
                        multiInstanceTask.ExtendedEstimatedDuration = iExtendedEstimatedDuration;
                        multiInstanceTask.Compensation = compensation;
                        multiInstanceTask.TimerEventDuration = iTimerEventDuration;
                        multiInstanceTask.Guid = System.Guid.Parse(guidTask);
                        multiInstanceTask.SubProcDefClassIdToCreate = iSubProcDefClassIdToCreate;
                        multiInstanceTask.SubProcDefIdToCreate = iSubProcDefIdToCreate;
                        multiInstanceTask.SubProcessTypeToCreate = subProcessTypeToCreate;
                        multiInstanceTask.SubProcessMappingTypeI = subProcessMappingTypeI;
                        multiInstanceTask.SubProcessMappingTypeO = subProcessMappingTypeO;
                        multiInstanceTask.MultiInstanceExitMode = multiInstanceExitMode;
                        multiInstanceTask.MultiInstanceExitRule = iMultiInstanceExitRule;
                        // Transactional is again forced true, so the two multi-instance variants
                        // agree on this flag whatever the arguments.
                        multiInstanceTask.Transactional = true;
                        multiInstanceTask.MultiInstanceXPath = multiInstanceXPath;
                        // The nonzero id that caused this branch to be chosen is stored on the
                        // task, for example 5 gives IdMultiInstanceProperty 5.
                        multiInstanceTask.IdMultiInstanceProperty = idMultiInstanceProperty;
                        multiInstanceTask.MobileAccess = mobileAccess;
                        multiInstanceTask.MessageAfterProcess = messageAfterProcess;
                        // The asynchronous settings mirror the fact-driven path exactly, including
                        // storing a zero timeout as zero.
                        if (bIsAsynchWorkitem)
                        {
                            multiInstanceTask.IsAsynchTask = true;
                            multiInstanceTask.NumberOfRetries = iNumberOfRetries;
                            multiInstanceTask.RetryInterval = iRetryInterval;
                            multiInstanceTask.ShowFeedback = bShowFeedback;
                            multiInstanceTask.TimeoutSeconds = iTimeoutSeconds;
                        }
                        // The property-driven instance (a MultiInstanceTask, not a
                        // CSubProcessMultiInstanceTask) is returned from this branch.
                        return multiInstanceTask;
                    }

                    // Return task
                    return subProcessMultiInstanceTask;

                // Parallel splits copy only the common fields. The ad-hoc path creates
                // AdhocAndSplitTask for diverging parallel or inclusive gateways instead.
                case ETaskType.AndSplit:
                    // Creates an instance of a CAndSplitTask class
                    return new CAndSplitTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Exclusive splits copy only the common fields. Ad-hoc exclusive diverging
                // gateways use AdhocXOrSplitTask instead.
                case ETaskType.XOrSplit:
                    // Creates an instance of a CXOrSplitTask class
                    return new CXOrSplitTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Like the AND join, the asynchronous argument picks SynchTokenCollectorTask when
                // true and CTokenCollectorTask when false, and is then stored in IsAsynchTask as
                // well.
                case ETaskType.TokenCollector:
                    // Declared as the base collector type so either subclass receives the shared
                    // assignments below.
                    CTokenCollectorTask tokenCollectorTask = null;

                    if (!bIsAsynchWorkitem)
                    {
                        // Creates an instance of CTokenCollectorTask class
                        tokenCollectorTask = new CTokenCollectorTask();
                    }
                    else
                    {
                        // Creates an instance of SynchTokenCollectorTask class
                        tokenCollectorTask = new SynchTokenCollectorTask();
                    }

                    // The common fields are assigned after the subclass choice, so the two
                    // collector variants differ only in type and IsAsynchTask.
                    tokenCollectorTask.Id = iId;
                    tokenCollectorTask.Name = sName;
                    tokenCollectorTask.DisplayName = sDisplayName;
                    tokenCollectorTask.Description = sDescription;
                    tokenCollectorTask.HelpText = sHelpText;
                    tokenCollectorTask.HelpURL = sHelpURL;
                    tokenCollectorTask.Form = idForm;
                    tokenCollectorTask.EstimatedDuration = iEstimatedDuration;
                    tokenCollectorTask.AllowsReassign = bAllowsReassign;
                    tokenCollectorTask.TaskType = taskType;
                    tokenCollectorTask.SendNotification = bSendNotification;
                    tokenCollectorTask.SendAlarms = bSendAlarms;
                    tokenCollectorTask.Cost = dCost;
                    tokenCollectorTask.Priority = priority;
                    tokenCollectorTask.ExtendedEstimatedDuration = iExtendedEstimatedDuration;
                    tokenCollectorTask.Compensation = compensation;
                    tokenCollectorTask.TimerEventDuration = iTimerEventDuration;
                    tokenCollectorTask.Guid = System.Guid.Parse(guidTask);
                    tokenCollectorTask.MobileAccess = mobileAccess;
                    tokenCollectorTask.MessageAfterProcess = messageAfterProcess;
                    // IsAsynchTask mirrors the argument that chose the class. No retry or timeout
                    // values are copied for collectors.
                    tokenCollectorTask.IsAsynchTask = bIsAsynchWorkitem;

                    return tokenCollectorTask;

                // Synchronizers follow the same pattern: the asynchronous argument chooses
                // SynchSynchronizatorTask over CSynchronizatorTask. In addition, they carry
                // TaskToSyncId.
                case ETaskType.Synchronizator:

                    // Declared as the base synchronizer type so either subclass can be filled by
                    // the shared assignments.
                    CSynchronizatorTask createdTaskSync = null;
                    if (!bIsAsynchWorkitem)
                    {
                        // Creates an instance of CSynchronizatorTask class
                        createdTaskSync = new CSynchronizatorTask();
                    }
                    else
                    {
                        // Creates an instance of SynchSynchronizatorTask class
                        createdTaskSync = new SynchSynchronizatorTask();
                    }

                    createdTaskSync.Id = iId;
                    createdTaskSync.Name = sName;
                    createdTaskSync.DisplayName = sDisplayName;
                    createdTaskSync.Description = sDescription;
                    createdTaskSync.HelpText = sHelpText;
                    createdTaskSync.HelpURL = sHelpURL;
                    createdTaskSync.Form = idForm;
                    createdTaskSync.EstimatedDuration = iEstimatedDuration;
                    createdTaskSync.AllowsReassign = bAllowsReassign;
                    createdTaskSync.TaskType = taskType;
                    createdTaskSync.SendNotification = bSendNotification;
                    createdTaskSync.SendAlarms = bSendAlarms;
                    createdTaskSync.Cost = dCost;
                    createdTaskSync.Priority = priority;
                    createdTaskSync.ExtendedEstimatedDuration = iExtendedEstimatedDuration;
                    createdTaskSync.Compensation = compensation;
                    createdTaskSync.TimerEventDuration = iTimerEventDuration;
                    createdTaskSync.Guid = System.Guid.Parse(guidTask);
                    // TaskToSyncId is copied without any check, so 0 or an id not in the process
                    // is stored as given. This is the only case that reads iTaskToSyncId.
                    createdTaskSync.TaskToSyncId = iTaskToSyncId;
                    createdTaskSync.MobileAccess = mobileAccess;
                    createdTaskSync.MessageAfterProcess = messageAfterProcess;
                    // IsAsynchTask mirrors bIsAsynchWorkitem, matching the subclass chosen above.
                    createdTaskSync.IsAsynchTask = bIsAsynchWorkitem;

                    return createdTaskSync;

                // Option tasks copy the common fields only.
                case ETaskType.Option:
                    // Creates an instance of an COptionTask class
                    return new COptionTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Despite its name, this case copies only the common fields. None of the
                // multi-instance arguments, such as the fact id, the XPath or the exit mode, are
                // applied to it.
                case ETaskType.ActivityMultiInstance:
                    // Creates an instance of an CActivityMultiInstanceTask class
                    return new CActivityMultiInstanceTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Singleton tasks copy the rollback, scope and release flags, but not
                // AllowCancelCase, which keeps its class default.
                case ETaskType.Singleton:
                    // Creates an instance of CSingletonTask class
                    return new CSingletonTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        IsRollbackPoint = bIsRollbackPoint,
                        ScopeEnabled = scopeEnabled,
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess,
                        AllowReleaseActivity = allowReleaseActivity
                    };

                // ScopeEnabled is set to true here as a constant, whatever scopeEnabled was
                // passed. ConditionalTask does the same further down.
                case ETaskType.ComplexGateway:
                    // Create an instance of a CComplexGatewayTask class
                    return new CComplexGatewayTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess,
                        ScopeEnabled = true
                    };

                // Cancellation exception tasks copy only the common fields.
                case ETaskType.CancellationException:
                    // Create an instance of a CCancellationExceptionTask class
                    return new CCancellationExceptionTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Error end events copy only the common fields. No message ids, XPath or throw
                // flag are set.
                case ETaskType.ErrorEndEvent:
                    // Create an instance of a CErrorEndEventTask class
                    return new CErrorEndEventTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Manual tasks copy IsRollbackPoint and ScopeEnabled from the arguments, but not
                // the release or cancel-case permissions.
                case ETaskType.ManualTask:
                    // Create an instance of the CManualTask class
                    return new CManualTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        IsRollbackPoint = bIsRollbackPoint,
                        ScopeEnabled = scopeEnabled,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Script tasks copy only the common fields. Nothing script-specific is supplied by
                // this factory.
                case ETaskType.ScriptTask:
                    // Create an instance of a CScriptTask class
                    return new CScriptTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Send tasks copy the task message id, the transition message id and the case-id
                // XPath. Unlike the event cases that follow, they do not set IsThrow.
                case ETaskType.SendTask:
                    // Create an instance of a CSendTask class
                    return new CSendTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        TaskMessageId = iTaskMessageId,
                        TransitionMessageId = iTransitionMessageId,
                        CaseIdXPath = sCaseIdXPath,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Intermediate message events copy the message ids, the case-id XPath and IsThrow,
                // so a single class can represent both the throwing and the catching form.
                case ETaskType.MessageIntEvent:
                    // Create an instance of a CMessageEventTask class
                    return new CMessageEventTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        TaskMessageId = iTaskMessageId,
                        TransitionMessageId = iTransitionMessageId,
                        CaseIdXPath = sCaseIdXPath,
                        IsThrow = bIsThrow,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Message start events receive no message ids, case-id XPath or IsThrow from this
                // factory. Only the common fields are set.
                case ETaskType.MessageStartEvent:
                    // Create an instance of a CMessageStartEventTask class
                    return new CMessageStartEventTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Message end events copy the same message fields and IsThrow as the intermediate
                // message event.
                case ETaskType.MessageEndEvent:
                    // Create an instance of a CMessageEndEventTask class
                    return new CMessageEndEventTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        TaskMessageId = iTaskMessageId,
                        TransitionMessageId = iTransitionMessageId,
                        CaseIdXPath = sCaseIdXPath,
                        IsThrow = bIsThrow,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Receive tasks copy IsThrow as passed, as the event cases do, along with both
                // message ids and the case-id XPath.
                case ETaskType.ReceiveTask:
                    // Create an instance of the CReceiveTask class
                    return new CReceiveTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        TaskMessageId = iTaskMessageId,
                        TransitionMessageId = iTransitionMessageId,
                        CaseIdXPath = sCaseIdXPath,
                        IsThrow = bIsThrow,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Link events use the same message-related fields as the message events, including
                // IsThrow.
                case ETaskType.LinkEvent:
                    // Create an instance of a CLinkEventTask class
                    return new CLinkEventTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        TaskMessageId = iTaskMessageId,
                        TransitionMessageId = iTransitionMessageId,
                        CaseIdXPath = sCaseIdXPath,
                        IsThrow = bIsThrow,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Intermediate signal events are filled exactly like intermediate message events:
                // message ids, case-id XPath and IsThrow.
                case ETaskType.SignalIntEvent:
                    // Create an instance of a CSignalEventTask class
                    return new CSignalEventTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        TaskMessageId = iTaskMessageId,
                        TransitionMessageId = iTransitionMessageId,
                        CaseIdXPath = sCaseIdXPath,
                        IsThrow = bIsThrow,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Signal start events, like message start events, get only the common fields.
                case ETaskType.SignalStartEvent:
                    // Create an instance of a CsignalStartEventTask class
                    return new CSignalStartEventTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Signal end events copy the message ids, the case-id XPath and IsThrow.
                case ETaskType.SignalEndEvent:
                    // Create an instance of a CSignalEndEventTask class
                    return new CSignalEndEventTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        TaskMessageId = iTaskMessageId,
                        TransitionMessageId = iTransitionMessageId,
                        CaseIdXPath = sCaseIdXPath,
                        IsThrow = bIsThrow,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Plan activities reuse CUserInteractionTask with TaskType PlanActivity. Unlike
                // the UserInteraction case there is no multi-instance variant, and Deleted is not
                // copied. CreateActivity below builds the same shape from an Activity object.
                case ETaskType.PlanActivity:
                    // Create an instance of a CUserInteractionTask class
                    return new CUserInteractionTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        IsRollbackPoint = bIsRollbackPoint,
                        ScopeEnabled = scopeEnabled,
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess,
                        AllowReleaseActivity = allowReleaseActivity,
                        AllowCancelCase = allowCancelCase
                    };
                
                // Conditional events copy the common fields only.
                case ETaskType.ConditionalEvent:
                    // Create an instance of a CConditionalEventTask class
                    return new CConditionalEventTask {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess
                    };

                // Conditional tasks set ScopeEnabled to true as a constant, ignoring scopeEnabled,
                // and copy the release and cancel-case permissions from the arguments.
                case ETaskType.ConditionalTask:
                    // Create an instance of a CConditionalTask class
                    return new CConditionalTask
                    {
                        Id = iId,
                        Name = sName,
                        DisplayName = sDisplayName,
                        Description = sDescription,
                        HelpText = sHelpText,
                        HelpURL = sHelpURL,
                        Form = idForm,
                        EstimatedDuration = iEstimatedDuration,
                        AllowsReassign = bAllowsReassign,
                        TaskType = taskType,
                        SendNotification = bSendNotification,
                        SendAlarms = bSendAlarms,
                        Cost = dCost,
                        Priority = priority,
                        ExtendedEstimatedDuration = iExtendedEstimatedDuration,
                        Compensation = compensation,
                        TimerEventDuration = iTimerEventDuration,
                        Guid = System.Guid.Parse(guidTask),
                        MobileAccess = mobileAccess,
                        MessageAfterProcess = messageAfterProcess,
                        ScopeEnabled = true,
                        AllowReleaseActivity = allowReleaseActivity,
                        AllowCancelCase = allowCancelCase,
                    };
            }
        }


        /// <summary>
        /// Get object task catalog
        /// </summary>
        /// <param name="taskId">Task id</param>
        /// <returns>return the task catalog</returns>
        private static Prirenor.Metadata.Process.Catalog.FlowElementCatalog GetCatalogTask(Guid taskId)
        {
            // The cache entry is keyed under TSK by TSK_CAT followed by the lower-cased Guid text,
            // so repeated lookups for the same task id share one entry. The lambda supplies the
            // catalog element from the metadata manager for that key.
            Prirenor.Metadata.Process.Catalog.FlowElementCatalog taskCatalog =
                CCacheManager.GlobalCache.AddOrGetData(
                "TSK", "TSK_CAT" + taskId.ToString().ToLower(),
                () =>
                {
                    // The metadata manager is resolved through the service locator inside the
                    // lambda, so the resolution happens only when the cache runs the lambda.
                    var metadataManager = ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Interfaces.IMetadataManager>.Service;
                    // FullLoad requests the complete catalog element, including the Content that
                    // GetTaskRuntimeObject parses. If this yields null, the caller treats it as an
                    // empty runtime.
                    return metadataManager.GetById<Prirenor.Metadata.Process.Catalog.FlowElementCatalog>(taskId, LoadType.FullLoad);
                });
            // The result may be null. GetTaskRuntimeObject is written to accept a null catalog.
            return taskCatalog;
        }

        /// <summary>
        /// Get the catalog runtime information from the catalog task
        /// </summary>
        /// <param name="catalogTask">object catalog task</param>
        /// <returns>object JSON with runtime info</returns>
        private static Newtonsoft.Json.Linq.JObject GetTaskRuntimeObject(Prirenor.Metadata.Process.Catalog.FlowElementCatalog catalogTask)
        {
            // A null catalog skips parsing and falls through to an empty JObject, so a missing
            // catalog entry never reports isBot true.
            if (catalogTask != null)
            {
                // Content holds the catalog element's JSON text. The explicit cast requires the
                // root to be an object, so a root array throws InvalidCastException.
                var json = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(catalogTask.Content);
                // When deserialization yields null, indexing is skipped and the empty object below
                // is returned instead.
                if (json != null)
                {
                    // Value<JObject>("runtime") gives null when the property is absent, so this
                    // method can return null as well as an empty object. For example,
                    // {"runtime":{"isBot":true}} returns {"isBot":true}, while {"name":"x"}
                    // returns null.
                    return json.Value<Newtonsoft.Json.Linq.JObject>("runtime");                }
            }
            // This empty object is the fallback for a null catalog or null parse result. IsTaskBot
            // finds no isBot key in it and reports false.
            return new Newtonsoft.Json.Linq.JObject(); ;
        }

        /// <summary>
        /// Check if a task execution is bot
        /// </summary>
        private static bool IsTaskBot(Guid guidTask)
        {
            // Chains the cached catalog lookup and the runtime extraction for the task's Guid, as
            // parsed by createTask.
            Newtonsoft.Json.Linq.JObject runtimeObject = GetTaskRuntimeObject(GetCatalogTask(guidTask));

            // The null checks come before the read, because the runtime can be null and isBot can
            // be missing. A null runtime, a missing isBot, or isBot false all give false. For
            // example, runtime {"isBot":true} gives true and {} gives false.
            return runtimeObject != null && runtimeObject["isBot"] != null
                  && runtimeObject["isBot"].Value<bool>();
        }

         /// <summary>
        /// TMP: Create a new task for platform activity
        /// </summary>
        /// <param name="activity">Automatic activity</param>
        /// <param name="idParentTask">Identifier of the parent task</param>
        /// <param name="idFormParentWorkItem">Identifier of the parent task form</param>
        /// <returns>CTask. The new object</returns>
        public static CTask CreateActivity(Activity activity, int idParentTask, Guid idFormParentWorkItem)
        {
            // The plan activity becomes a PlanActivity user task. The integer Id comes from
            // idParentTask, while both Guid and IdActivity come from activity.Id. From the
            // activity come its id, name (used for both Name and DisplayName), description, edit
            // permission and notification flag. Everything else is fixed: empty help text, help
            // URL and message, zero durations and cost, Normal priority, reassign and mobile
            // access on, and alarms, compensation, rollback, scope, release and cancel off.
            return new CUserInteractionTask
            {                
                IdActivity = activity.Id,
                AllowEditionActivity = activity.AllowEdition,
		        Id = idParentTask,
		        Name = activity.Name,
		        DisplayName = activity.Name,
		        Description = activity.Description,
		        HelpText = "",
		        HelpURL = "",
		        Form = idFormParentWorkItem,
		        EstimatedDuration = 0,
		        AllowsReassign = true,
		        TaskType = ETaskType.PlanActivity,
		        SendNotification = activity.SendNotification,
		        SendAlarms = false,
		        Cost = 0,
		        Priority = EPriority.Normal,
		        ExtendedEstimatedDuration = 0,
		        Compensation = false,
		        TimerEventDuration = 0,
		        Guid = activity.Id,
		        IsRollbackPoint = false,
		        ScopeEnabled = false,
		        MobileAccess = true,
                MessageAfterProcess = "",
                AllowReleaseActivity = false,
                AllowCancelCase = false
            };
        }

        
        /// <summary>
        /// TMP: Create a new task for task adhoc
        /// </summary>
        /// <param name="adhocTask">Ad-hoc Task</param>
        /// <param name="enableAlarms">Boolean if it is true the alarm information is taken from the ad-hoc task</param>
        /// /// <returns>CActivity. The new object</returns>
        public static CTask CreateTask(Prirenor.Metadata.Process.AdHoc.AdhocTask adhocTask, bool enableAlarms)
        {
            // Assigned in every non-throwing case of the switch, so the shared assignments after
            // it always have an object to fill.
            CTask task;
            // The switch picks the subclass and workflow TaskType for each ad-hoc kind, always
            // with reassignment disabled. The fields that all ad-hoc tasks share are filled after
            // it.
            switch (adhocTask.TaskType)
            {
                // An ad-hoc start becomes AdhocStartTask with TaskType Start.
                case Prirenor.Metadata.Process.AdHoc.AdhocTaskType.AdhocStart:
                    task = new AdhocStartTask { AllowsReassign = false, TaskType = ETaskType.Start };
                    break;
                // Ad-hoc events reuse the regular CEventTask class with TaskType Event.
                case Prirenor.Metadata.Process.AdHoc.AdhocTaskType.AdhocEvent:
                    task = new CEventTask { AllowsReassign = false, TaskType = ETaskType.Event };
                    break;
                // An ad-hoc end reuses CTerminateTask with TaskType Terminate.
                case Prirenor.Metadata.Process.AdHoc.AdhocTaskType.AdhocEnd:
                    task = new CTerminateTask { AllowsReassign = false, TaskType = ETaskType.Terminate };
                    break;
                // Parallel and inclusive gateways both map to AND split or join. Diverging gives
                // AdhocAndSplitTask, and any other GatewayDirection value gives AdhocAndJoinTask.
                case Prirenor.Metadata.Process.AdHoc.AdhocTaskType.Paralel:
                case Prirenor.Metadata.Process.AdHoc.AdhocTaskType.Inclusive:
                    {
                        // Only Diverging counts as a split. Converging, and any other direction,
                        // falls to the join branch.
                        if (adhocTask.GatewayDirection == Prirenor.Metadata.Process.AdHoc.GatewayDirectionType.Diverging)
                        {
                            task = new AdhocAndSplitTask { AllowsReassign = false, TaskType = ETaskType.AndSplit };
                        }
                        else
                        {
                            task = new AdhocAndJoinTask { AllowsReassign = false, TaskType = ETaskType.AndJoin };
                        }
                    }
                    break;
                // Ad-hoc user tasks are plain CUserInteractionTask objects with TaskType
                // UserInteraction and ScopeEnabled set to true.
                case Prirenor.Metadata.Process.AdHoc.AdhocTaskType.AdhocTask:
                    task = new CUserInteractionTask { AllowsReassign = false, TaskType = ETaskType.UserInteraction, ScopeEnabled = true};
                    break;
                // Ad-hoc reception steps reuse CTokenCollectorTask with TaskType TokenCollector.
                case Prirenor.Metadata.Process.AdHoc.AdhocTaskType.AdhocReception:
                    task = new CTokenCollectorTask { AllowsReassign = false, TaskType = ETaskType.TokenCollector };
                    break;
                // Ad-hoc e-mail steps become AdhocEmailTask but carry TaskType Automatic.
                case Prirenor.Metadata.Process.AdHoc.AdhocTaskType.AdhocEmail:
                    task = new AdhocEmailTask { AllowsReassign = false, TaskType = ETaskType.Automatic };
                    break;
                // Exclusive gateways map to XOR split when Diverging and XOR join otherwise,
                // following the same direction rule as the parallel case.
                case Prirenor.Metadata.Process.AdHoc.AdhocTaskType.Exclusive:
                    {
                        if (adhocTask.GatewayDirection == Prirenor.Metadata.Process.AdHoc.GatewayDirectionType.Diverging)
                        {
                            task = new AdhocXOrSplitTask { AllowsReassign = false, TaskType = ETaskType.XOrSplit };
                        }
                        else
                        {
                            task = new AdhocXOrJoinTask { AllowsReassign = false, TaskType = ETaskType.XOrJoin };
                        }
                    }
                    break;
                // Any ad-hoc kind not listed throws NotImplementedException with the kind's name
                // formatted into the message, so no partly built task is returned.
                default:
                    throw new NotImplementedException(string.Format("{0} Task Type has not been supported", adhocTask.TaskType));
            }

            // IdAdhocTask and Guid both come from adhocTask.Id. The Guid needs an explicit cast
            // from that value.
            task.IdAdhocTask = adhocTask.Id;
            task.Guid = (Guid)adhocTask.Id;
            // Name and DisplayName both take the ad-hoc DisplayName. Description, help text, help
            // URL and message after process are set to empty strings.
            task.Name = adhocTask.DisplayName;
            task.DisplayName = adhocTask.DisplayName;
            task.Description = "";
            task.HelpText = "";
            task.HelpURL = "";
            task.Form = Guid.Empty;
            // Ad-hoc tasks always allow mobile access, whatever the subclass chosen above.
            task.MobileAccess = true;
            task.MessageAfterProcess = "";
            // A null DurationInMinutes becomes 0, while a value such as 45 is kept as 45.
            task.EstimatedDuration = adhocTask.DurationInMinutes ?? 0;
            // SendAlarms is the enableAlarms argument as passed. Nothing on the ad-hoc task itself
            // is consulted for it here.
            task.SendAlarms = enableAlarms;
            return task;
        }

        /// <summary>
        /// Wraps the boolean task-metadata lookup for the showOnTimelineDiagram property. Within
        /// this class it is called only for synchronous and asynchronous automatic tasks, after
        /// their Guid has been set.
        /// </summary>
        private static bool IsShowOnTimeLine(Guid idTask)
        {
            return WFE.CTaskMetadataHelper.GetBooleanPropertyValueFromTask(
                idTask, 
                "showOnTimelineDiagram");
        }

        #endregion

    }
}
