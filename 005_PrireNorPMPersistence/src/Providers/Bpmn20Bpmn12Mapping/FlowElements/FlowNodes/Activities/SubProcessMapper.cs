/*
 * Converts sub-process activities between the BPMN 1.2 and BPMN 2.0 models by handing each one to
 * a concrete mapper from IConcreteSubProcessMapperFactory. For 2.0 input the mapper is chosen by
 * runtime type; for 1.2 input it is chosen by the SubProcessType value. The association methods
 * map nothing themselves: they pass the child elements of sub-processes to
 * IGraphicalElementMapper, so nested diagrams are associated the same way as the top level.
 */
#pragma warning disable 1591

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities
{
    using System;
    using System.Collections.Generic;

    using PrireNor.Commons;
    using PrireNor.PM.BusinessEntities.BPMN;
    using PrireNor.PM.BusinessEntities.BPMN20;
    using PrireNor.PM.BusinessEntities.Common;
    using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.SubProcesses;

    using Activity = PrireNor.PM.BusinessEntities.BPMN20.Activity;
    using SubProcess = PrireNor.PM.BusinessEntities.BPMN20.SubProcess;
    using SubProcessType = PrireNor.PM.BusinessEntities.BPMN.SubProcessType;

    internal class SubProcessMapper : IConcreteActivityMapper
    {
        #region Constructors

        public SubProcessMapper(IConcreteSubProcessMapperFactory concreteSubProcessMapperFactory, IGraphicalElementMapper graphicalElementMapper)
        {
            this._concreteSubProcessMapperFactory = concreteSubProcessMapperFactory;
            this._graphicalElementMapper = graphicalElementMapper;
        }
        #endregion

        #region Private Fields

        private readonly IConcreteSubProcessMapperFactory _concreteSubProcessMapperFactory;
        private readonly IGraphicalElementMapper _graphicalElementMapper;
        #endregion

        #region Public Methods

        /// <summary>
        /// Only embedded sub-processes pass their children on. Other SubProcessType values are
        /// skipped, and elements that are not 1.2 sub-processes are ignored.
        /// </summary>
        public void AssociateBpmn12Elements(List<GraphicalElement> allElements)
        {
            List<GraphicalElement> graphicalSubProcesses =
                allElements.FindAll(
                    element => element is BusinessEntities.BPMN.SubProcess);

            // The loop's cast cannot fail, because FindAll kept only BPMN 1.2 SubProcess
            // instances.
            foreach (BusinessEntities.BPMN.SubProcess bpmn12SubProcess in graphicalSubProcesses)
            {
                if (bpmn12SubProcess.SubProcessType == SubProcessType.Embedded)
                {
                    // An element whose SubProcessType is Embedded must be an EmbeddedSubProcess
                    // instance, or this cast throws InvalidCastException.
                    this._graphicalElementMapper.AssociateBpmn12Elements(((BusinessEntities.BPMN.EmbeddedSubProcess)bpmn12SubProcess).GraphicalElements);
                }
            }
        }

        public BusinessEntities.BPMN.Activity ToBpmn12(Activity bpmn20Activity)
        {
            if (bpmn20Activity == null)
            {
                throw new ArgumentNullException("bpmn20Activity");
            }

            // CallActivity is accepted alongside SubProcess. Any other activity gets an
            // ArgumentException with no message.
            if (!(bpmn20Activity is SubProcess) && !(bpmn20Activity is BusinessEntities.BPMN20.CallActivity))
            {
                throw new ArgumentException();
            }

            // Chosen by runtime type, so the factory decides how SubProcess subclasses and
            // CallActivity are handled.
            var concreteSubProcessMapper =
                this._concreteSubProcessMapperFactory.GetMapperFromBpmn20(bpmn20Activity.GetType());

            return concreteSubProcessMapper.ToBpmn12(bpmn20Activity);
        }

        public Activity ToBpmn20(BusinessEntities.BPMN.Activity bpmn12Activity)
        {
            if (bpmn12Activity == null)
            {
                throw new ArgumentNullException("bpmn12Activity");
            }

            if (!(bpmn12Activity is BusinessEntities.BPMN.SubProcess))
            {
                throw new ArgumentException("The parameter must be a valid SubProcess");
            }

            var bpmnSubProcess = (BusinessEntities.BPMN.SubProcess)bpmn12Activity;
            // Chosen by the SubProcessType value, not the runtime type, so two 1.2 objects of
            // different classes with the same value get the same mapper.
            var concreteSubProcessMapper =
                this._concreteSubProcessMapperFactory.GetMapperFromBpmn12(bpmnSubProcess.SubProcessType);

            return concreteSubProcessMapper.ToBpmn20(bpmnSubProcess);
        }

        public void AssociateBpmn20Elements(List<GraphicalElementBase> allElements, ElementCollection<Resource> resources)
        {
            List<GraphicalElementBase> bpmnSubProcesses =
                allElements.FindAll(
                    element => element is SubProcess);

            // Unlike the 1.2 direction, every 2.0 SubProcess passes its children on, along with
            // the shared resources collection.
            foreach (SubProcess bpmn20SubProcess in bpmnSubProcesses)
            {
                this._graphicalElementMapper.AssociateBpmn20Elements(bpmn20SubProcess.GraphicalElements, resources);
            }
        }
        #endregion
    }
}

#pragma warning restore 1591
