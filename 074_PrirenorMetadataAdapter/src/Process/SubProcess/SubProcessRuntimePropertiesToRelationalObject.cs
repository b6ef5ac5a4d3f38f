/*
 * Reads a sub-process's runtime settings from the JSON "runtime" object onto its task row. These
 * are cost, duration, priority, the input and output mapping types, the sub-process type, the exit
 * mode, the sub-workflow and the exit rule. Enum values arrive as names and are stored as their
 * integer values.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.SubProcess
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    internal class SubProcessRuntimePropertiesToRelationalObject : ISubProcessRuntimePropertiesToRelationalObject
    {
        private readonly IReferenceMapper _referenceMapper;
        private readonly IRelationGuidId _relationGuidId;

        public SubProcessRuntimePropertiesToRelationalObject(IReferenceMapper referenceMapper, IRelationGuidId relationGuidId)
        {
            _referenceMapper = referenceMapper;
            _relationGuidId = relationGuidId;
        }

        public void Load(TaskRelational taskRelational, IJsonObject jsonObject)
        {
            var runtimeObject = jsonObject.GetObjectProperty("runtime");

            // Without a runtime object, every runtime column on the task keeps its current value.
            if (runtimeObject == null) return;

            var cost = runtimeObject.GetPropertyValue<decimal>("cost");
            var duration = runtimeObject.GetPropertyValue<int>("duration");
            var priority = runtimeObject.GetPropertyValue<int>("priority");
            // Enum.Parse has no fallback here. A null value throws ArgumentNullException and an
            // unknown name throws ArgumentException, so both mapping types must be present and
            // valid. A numeric string is also accepted by Enum.Parse.
            var inputMappingType = (SubProcessMappingType)Enum.Parse(typeof(SubProcessMappingType), runtimeObject.GetPropertyValue<string>("inputMappingType"));
            var outputMappingType = (SubProcessMappingType)Enum.Parse(typeof(SubProcessMappingType), runtimeObject.GetPropertyValue<string>("outputMappingType"));

            taskRelational.tskCost = cost;
            taskRelational.tskDuration = duration;
            taskRelational.tskPriority = priority;
            taskRelational.idSubProcMappingTypeI = (int)inputMappingType;
            taskRelational.idSubProcMappingTypeO = (int)outputMappingType;

            var subProcType = runtimeObject.GetPropertyValue<string>("subProcessType");
            // Unlike the mapping types, an empty or missing "subProcessType" is skipped and the
            // existing idSubProcType is kept.
            if (!string.IsNullOrEmpty(subProcType))
            {
                taskRelational.idSubProcType = (int)(SubProcessType) Enum.Parse(typeof(SubProcessType), subProcType);
            }
            
            var exitMode = runtimeObject.GetPropertyValue<string>("exitMode");
            if (!string.IsNullOrEmpty(exitMode))
            {
                taskRelational.idMultiInstanceExitMode= (int)(MultiInstanceExitMode)Enum.Parse(typeof(MultiInstanceExitMode), exitMode);
            }

            var subWorkflowReferenceGuid = _referenceMapper.GetReferenceGuid(runtimeObject, "subWorkflowRef");
            // The sub-workflow id is set only when a reference exists, using GetIdIfExists.
            // Without a reference the previous idSubWorkflow remains.
            if (subWorkflowReferenceGuid != null)
            {
                taskRelational.idSubWorkflow = _relationGuidId.GetIdIfExists(subWorkflowReferenceGuid.Value, TableType.Workflow);
            }
            
            var exitRuleReferenceGuid = _referenceMapper.GetReferenceGuid(runtimeObject, "exitRuleRef");
            // Both branches assign, so guidMultiInstanceExitRule is always overwritten. A missing
            // "exitRuleRef" clears any earlier rule.
            if (exitRuleReferenceGuid != null)
            {
                taskRelational.guidMultiInstanceExitRule = exitRuleReferenceGuid;
            }
            else
            {
                taskRelational.guidMultiInstanceExitRule = null;
            }
        }
    }
}
