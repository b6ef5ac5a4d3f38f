/*
 * Maps subprocesses between the BPMN 1.2 model and the BPMN 2.0 model, limited to embedded and
 * transaction kinds. A factory picks the concrete mapper for the subprocess kind, and that mapper
 * produces the target object. This class then fills in the target. It sets the subprocess kind or
 * the flags, maps the contained flow elements, artifacts and groups through the injected mappers,
 * and copies the BA properties one by one. GetBpmn20SubProcessType is handed to the factory as the
 * rule for choosing the BPMN 2.0 kind.
 */
using System;
using System.Collections.Generic;

using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.Artifacts;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.SubProcesses.EmbeddedSubProcesses;

using Activity = PrireNor.PM.BusinessEntities.BPMN20.Activity;
using Artifact = PrireNor.PM.BusinessEntities.BPMN20.Artifact;
using Bpmn12SubProcessType = PrireNor.PM.BusinessEntities.BPMN.SubProcessType;
using ElementType = PrireNor.PM.BusinessEntities.BPMN.ElementType;
using Group = PrireNor.PM.BusinessEntities.BPMN.Group;
using SubProcess = PrireNor.PM.BusinessEntities.BPMN.SubProcess;
using SubProcessType = PrireNor.PM.BusinessEntities.BPMN20.SubProcessType;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.SubProcesses
{
    internal class EmbeddedSubProcessMapper : IConcreteSubProcessMapper
    {
        /// <summary>
        /// Produces the kind-specific mapper that creates the target subprocess. This class only
        /// completes the object that the mapper returns.
        /// </summary>
        private readonly IConcreteEmbeddedSubProcessMapperFactory _concreteMapperFactory;
        private readonly IFlowElementsMapper _flowElementsMapper;
        private readonly IArtifactsMapper _artifactsMapper;
        private readonly IGraphicalElementsMapper _graphicalElementsMapper;
        private readonly IGroupsMapper _groupsMapper;


        public EmbeddedSubProcessMapper(IConcreteEmbeddedSubProcessMapperFactory concreteMapperFactory, IFlowElementsMapper flowElementsMapper, IArtifactsMapper artifactsMapper, IGraphicalElementsMapper graphicalElementsMapper, IGroupsMapper groupsMapper)
        {
            _concreteMapperFactory = concreteMapperFactory;
            _flowElementsMapper = flowElementsMapper;
            _artifactsMapper = artifactsMapper;
            _graphicalElementsMapper = graphicalElementsMapper;
            _groupsMapper = groupsMapper;
        }


        #region IConcreteSubProcessMapper Members

        /// <summary>
        /// Builds the BPMN 2.0 subprocess in three steps: the kind-specific mapper creates it, the
        /// content is mapped, and then the BA properties are copied.
        /// </summary>
        public Activity ToBpmn20(SubProcess bpmn12SubProcess)
        {
            if (bpmn12SubProcess == null)
                throw new ArgumentNullException("bpmn12SubProcess");
            // Null input raises ArgumentNullException, and any kind other than Embedded or
            // Transaction raises ArgumentException.
            if (bpmn12SubProcess.SubProcessType != Bpmn12SubProcessType.Embedded && bpmn12SubProcess.SubProcessType != Bpmn12SubProcessType.Transaction)
                throw new ArgumentException();

            var embeddedSubProcessMapper = _concreteMapperFactory.GetMapperFromBpmn12(bpmn12SubProcess, GetBpmn20SubProcessType);

            var bpmn20SubProcess = embeddedSubProcessMapper.ToBpmn20(bpmn12SubProcess);

            // Content is mapped only for the Embedded kind. A 1.2 Transaction subprocess gets no
            // flow elements or artifacts from this method.
            if (bpmn12SubProcess.SubProcessType == Bpmn12SubProcessType.Embedded)
            {
                var bpmn12EmbeddedSubProcess = UtilCommon.CastTo<EmbeddedSubProcess>(bpmn12SubProcess);

                MapGraphicalElementsToBpmn20(
                    bpmn20SubProcess,
                    bpmn12EmbeddedSubProcess);
            }

            // Copied after the content is mapped. BAName becomes the BPMN 2.0 Name, and ToBpmn12
            // maps it back the other way.
            bpmn20SubProcess.BACost = bpmn12SubProcess.BACost;
            bpmn20SubProcess.BADuration = bpmn12SubProcess.BADuration;
            bpmn20SubProcess.BAExitMode = bpmn12SubProcess.BAExitMode;
            bpmn20SubProcess.BAExitRuleId = bpmn12SubProcess.BAExitRuleId;
            bpmn20SubProcess.BAGroupByAttribId = bpmn12SubProcess.BAGroupByAttribId;
            bpmn20SubProcess.BAInMappingType = bpmn12SubProcess.BAInMappingType;
            bpmn20SubProcess.Name = bpmn12SubProcess.BAName;
            bpmn20SubProcess.BAOutMappingType = bpmn12SubProcess.BAOutMappingType;
            bpmn20SubProcess.BAPriority = bpmn12SubProcess.BAPriority;
            bpmn20SubProcess.BASubProcessType = bpmn12SubProcess.BASubProcessType;
            bpmn20SubProcess.BASubWorkflowGuid = bpmn12SubProcess.BASubWorkflowGuid;
            bpmn20SubProcess.BAVersion = bpmn12SubProcess.BAVersion;
            bpmn20SubProcess.BAXPath = bpmn12SubProcess.BAXPath;

            return bpmn20SubProcess;
        }

        /// <summary>
        /// A 1.2 Transaction maps to Expanded. For Embedded, the flags are checked in a fixed
        /// order. For example, an embedded subprocess with both IsATransaction and AdHoc set maps
        /// to Transaction, and one with neither flag set maps to Expanded. Any other kind throws
        /// ArgumentException.
        /// </summary>
        public static SubProcessType GetBpmn20SubProcessType(SubProcess bpmn12SubProcess)
        {
            SubProcessType bpmn20SubProcessType;

            if (bpmn12SubProcess.SubProcessType == Bpmn12SubProcessType.Transaction)
            {
                bpmn20SubProcessType = SubProcessType.Expanded;
            }
            else if (bpmn12SubProcess.SubProcessType == Bpmn12SubProcessType.Embedded)
            {
                var bpmn12EmbeddedSubProcess = UtilCommon.CastTo<EmbeddedSubProcess>(bpmn12SubProcess);
                if (bpmn12EmbeddedSubProcess.IsATransaction)
                    bpmn20SubProcessType = SubProcessType.Transaction;
                else if (bpmn12EmbeddedSubProcess.AdHoc)
                    bpmn20SubProcessType = SubProcessType.AdHoc;
                else
                    bpmn20SubProcessType = SubProcessType.Expanded;
            }
            else
            {
                throw new ArgumentException();
            }

            return bpmn20SubProcessType;
        }

        /// <summary>
        /// Converts the embedded content once, then splits it by runtime type into flow elements
        /// and artifacts. Mapped elements that are neither are not added to either list.
        /// </summary>
        private void MapGraphicalElementsToBpmn20(BusinessEntities.BPMN20.SubProcess bpmn20SubProcess, EmbeddedSubProcess bpmn12EmbeddedSubProcess)
        {
            //Mapping of flowelements in a subprocess
            ElementCollection<GraphicalElementBase> graphicalElements =
                _graphicalElementsMapper.ToBpmn20(bpmn12EmbeddedSubProcess.GraphicalElements);

            bpmn20SubProcess.FlowElements.AddRange(
                graphicalElements.FindAll(g => g is FlowElement).ConvertAll(UtilCommon.CastTo<FlowElement>));

            bpmn20SubProcess.Artifacts.AddRange(
                graphicalElements.FindAll(g => g is Artifact).ConvertAll(UtilCommon.CastTo<Artifact>));

            // Groups are held separately in 1.2, so they are converted on their own and appended
            // after the other artifacts.
            bpmn20SubProcess.Artifacts.AddRange(_groupsMapper.ToBpmn20(bpmn12EmbeddedSubProcess.Groups));
        }

        /// <summary>
        /// Reverses ToBpmn20. The factory chooses the mapper from the BPMN 2.0 kind, then the flags
        /// and content are set and the BA properties are copied.
        /// </summary>
        public SubProcess ToBpmn12(Activity bpmn20Activity)
        {
            if (bpmn20Activity == null)
                throw new ArgumentNullException("bpmn20Activity");

            var bpmn20SubProcess = UtilCommon.CastTo<BusinessEntities.BPMN20.SubProcess>(bpmn20Activity);

            var embeddedSubProcessMapper =
                _concreteMapperFactory.GetMapperFromBpmn20(bpmn20SubProcess.SubProcessType);

            var bpmn12SubProcess = embeddedSubProcessMapper.ToBpmn12(bpmn20SubProcess);

            // Only AdHoc and Transaction set a flag. For Expanded, both flags keep whatever value
            // the concrete mapper gave them.
            if (bpmn20SubProcess.SubProcessType == SubProcessType.AdHoc)
                bpmn12SubProcess.AdHoc = true;
            else if (bpmn20SubProcess.SubProcessType == SubProcessType.Transaction)
                bpmn12SubProcess.IsATransaction = true;

            MapGraphicalElementsToBpmn12(bpmn12SubProcess, bpmn20SubProcess);

            bpmn12SubProcess.BACost = bpmn20SubProcess.BACost;
            bpmn12SubProcess.BADuration = bpmn20SubProcess.BADuration;
            bpmn12SubProcess.BAExitMode = bpmn20SubProcess.BAExitMode;
            bpmn12SubProcess.BAExitRuleId = bpmn20SubProcess.BAExitRuleId;
            bpmn12SubProcess.BAGroupByAttribId = bpmn20SubProcess.BAGroupByAttribId;
            bpmn12SubProcess.BAInMappingType = bpmn20SubProcess.BAInMappingType;
            bpmn12SubProcess.BAName = bpmn20SubProcess.Name;
            bpmn12SubProcess.BAOutMappingType = bpmn20SubProcess.BAOutMappingType;
            bpmn12SubProcess.BAPriority = bpmn20SubProcess.BAPriority;
            bpmn12SubProcess.BASubProcessType = bpmn20SubProcess.BASubProcessType;
            bpmn12SubProcess.BASubWorkflowGuid = bpmn20SubProcess.BASubWorkflowGuid;
            bpmn12SubProcess.BAVersion = bpmn20SubProcess.BAVersion;
            bpmn12SubProcess.BAXPath = bpmn20SubProcess.BAXPath;

            return bpmn12SubProcess;
        }

        /// <summary>
        /// Puts flow elements and ordinary artifacts into GraphicalElements, and puts groups into
        /// the separate Groups collection.
        /// </summary>
        private void MapGraphicalElementsToBpmn12(EmbeddedSubProcess bpmn12SubProcess, BusinessEntities.BPMN20.SubProcess bpmn20SubProcess)
        {
            var bpmn12FlowElements = _flowElementsMapper.ToBpmn12(bpmn20SubProcess.FlowElements);
            bpmn12SubProcess.GraphicalElements.AddRange(bpmn12FlowElements);

            var bpmn12Artifacts = _artifactsMapper.ToBpmn12(bpmn20SubProcess.Artifacts);

            // Groups must be collected before RemoveAll deletes them from the list. Otherwise they
            // would be lost. Without the removal, they would also appear in GraphicalElements.
            var bpmn12Groups = bpmn12Artifacts.FindAll(a => a.ElementType == ElementType.Group).ConvertAll(UtilCommon.CastTo<Group>);
            bpmn12Artifacts.RemoveAll(a => a.ElementType == ElementType.Group);

            bpmn12SubProcess.Groups.AddRange(bpmn12Groups);
            bpmn12SubProcess.GraphicalElements.AddRange(bpmn12Artifacts);
        }



        #endregion



    }
}
