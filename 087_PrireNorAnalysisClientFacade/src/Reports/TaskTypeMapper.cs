/*
 * Classifies workflow task types into four categories (Event, Activity, Gateway, Artifact) through
 * one dictionary built in the constructor. Callers read the map through DefinitionTypes. A task
 * type that was never added has no entry, so an indexer lookup throws KeyNotFoundException while
 * TryGetValue returns false.
 */
using System.Collections.Generic;
using Prirenor.BusinessEntities.Processes;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Mapper for workflow tasks types
    /// </summary>
    internal class TaskTypeMapper
    {
        /// <summary>
        /// Built once per instance and never replaced; the property below hands out this same
        /// dictionary, so changes made through it affect later lookups on this mapper.
        /// </summary>
        private readonly Dictionary<TaskType, WorkflowDefinitionType> _definitionTypes;

        /// <summary>
        /// Task definition types map
        /// </summary>
        public Dictionary<TaskType, WorkflowDefinitionType> DefinitionTypes => _definitionTypes;

        /// <summary>
        /// Task definition types map
        /// </summary>
        public TaskTypeMapper()
        {
            // Dictionary.Add throws ArgumentException on a repeated key, so each TaskType may be
            // listed only once or construction fails.
            _definitionTypes = new Dictionary<TaskType, WorkflowDefinitionType>();

            // Events elements
            _definitionTypes.Add(TaskType.ThrowMessage, WorkflowDefinitionType.Event);
            // Each of these lines adds a type to the Event category; their order has no effect on
            // lookups.
            _definitionTypes.Add(TaskType.ErrorEvent, WorkflowDefinitionType.Event);
            _definitionTypes.Add(TaskType.Fail, WorkflowDefinitionType.Event);
            _definitionTypes.Add(TaskType.Finalization, WorkflowDefinitionType.Event);
            _definitionTypes.Add(TaskType.InterruptingEscalationCatch, WorkflowDefinitionType.Event);
            _definitionTypes.Add(TaskType.InterruptingMailReceiveEvent, WorkflowDefinitionType.Event);
            _definitionTypes.Add(TaskType.InterruptingMessageReceiveEvent, WorkflowDefinitionType.Event);
            _definitionTypes.Add(TaskType.InterruptingTimerEvent, WorkflowDefinitionType.Event);
            _definitionTypes.Add(TaskType.NoneInterruptingEscalationCatch, WorkflowDefinitionType.Event);
            _definitionTypes.Add(TaskType.NoneInterruptingEvent, WorkflowDefinitionType.Event);
            _definitionTypes.Add(TaskType.NoneInterruptingMailReceiveEvent, WorkflowDefinitionType.Event);
            _definitionTypes.Add(TaskType.NoneInterruptingMessageReceiveEvent, WorkflowDefinitionType.Event);
            _definitionTypes.Add(TaskType.NoneInterruptingTimerEvent, WorkflowDefinitionType.Event);
            _definitionTypes.Add(TaskType.Message, WorkflowDefinitionType.Event);
            _definitionTypes.Add(TaskType.Start, WorkflowDefinitionType.Event);
            _definitionTypes.Add(TaskType.Timer, WorkflowDefinitionType.Event);
            _definitionTypes.Add(TaskType.Failure, WorkflowDefinitionType.Event);

            // Activities elements
            _definitionTypes.Add(TaskType.Pending, WorkflowDefinitionType.Activity);
            _definitionTypes.Add(TaskType.PendingManual, WorkflowDefinitionType.Activity);
            _definitionTypes.Add(TaskType.PendingPhysicalMail, WorkflowDefinitionType.Activity);
            _definitionTypes.Add(TaskType.PendingUser, WorkflowDefinitionType.Activity);
            _definitionTypes.Add(TaskType.Code, WorkflowDefinitionType.Activity);
            _definitionTypes.Add(TaskType.Email, WorkflowDefinitionType.Activity);
            _definitionTypes.Add(TaskType.SubProcess, WorkflowDefinitionType.Activity);
            _definitionTypes.Add(TaskType.UserTask, WorkflowDefinitionType.Activity);
            _definitionTypes.Add(TaskType.Manual, WorkflowDefinitionType.Activity);
            // TaskType.Event is classed as an Activity here, so grouping by category puts it with
            // the activities, not the events.
            _definitionTypes.Add(TaskType.Event, WorkflowDefinitionType.Activity);
            _definitionTypes.Add(TaskType.PendingCode, WorkflowDefinitionType.Activity);

            // Gateways elements
            _definitionTypes.Add(TaskType.ComplexBranch, WorkflowDefinitionType.Gateway);
            // Branch and merge pairs both count as gateways.
            _definitionTypes.Add(TaskType.ComplexMerge, WorkflowDefinitionType.Gateway);
            _definitionTypes.Add(TaskType.EvaluateRule, WorkflowDefinitionType.Gateway);
            _definitionTypes.Add(TaskType.ExclusiveDataBasedGateway, WorkflowDefinitionType.Gateway);
            _definitionTypes.Add(TaskType.ExclusiveEventBasedGateway, WorkflowDefinitionType.Gateway);
            _definitionTypes.Add(TaskType.InclusiveBranch, WorkflowDefinitionType.Gateway);
            _definitionTypes.Add(TaskType.InclusiveMerge, WorkflowDefinitionType.Gateway);
            _definitionTypes.Add(TaskType.ParallelBranch, WorkflowDefinitionType.Gateway);
            _definitionTypes.Add(TaskType.ParallelMerge, WorkflowDefinitionType.Gateway);
            _definitionTypes.Add(TaskType.Switch, WorkflowDefinitionType.Gateway);

            // Artifacts and connection objects
            _definitionTypes.Add(TaskType.Text, WorkflowDefinitionType.Artifact);
            // Text items and flowcharts count as artifacts.
            _definitionTypes.Add(TaskType.TextObject, WorkflowDefinitionType.Artifact);
            _definitionTypes.Add(TaskType.Flowchart, WorkflowDefinitionType.Artifact);

            // Listed after the artifacts, but this one maps to Activity.
            _definitionTypes.Add(TaskType.ProcessCompleter, WorkflowDefinitionType.Activity);
            // FrozenActivity maps to Event, not to Activity.
            _definitionTypes.Add(TaskType.FrozenActivity, WorkflowDefinitionType.Event);
        }
    }
}
