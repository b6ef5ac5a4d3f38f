/*
 * Converts task activities between BPMN 2.0 and BPMN 1.2 by casting the incoming activity to a
 * task and passing it to the concrete task mapper that the injected factory picks for the task's
 * element type. The class keeps no state between calls and has no references to link afterwards,
 * so both association passes do nothing. Two static helpers translate a task's implementation
 * setting between the BPMN 1.2 enum and the BPMN 2.0 text form.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.Commons;
using BpmnModelElement = PrireNor.PM.BusinessEntities.BPMN;
using Bpmn20ModelElement = PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.Tasks;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities
{
    internal class TaskMapper : IConcreteActivityMapper
    {
        private readonly IConcreteTaskMapperFactory _concreteTaskMapperFactory;
        public TaskMapper(IConcreteTaskMapperFactory concreteTaskMapperFactory)
        {
            _concreteTaskMapperFactory = concreteTaskMapperFactory;
        }

        public void AssociateBpmn12Elements(List<BpmnModelElement.GraphicalElement> allElements)
        {
            // Nothing to do for this class
        }

        public BpmnModelElement.Activity ToBpmn12(Bpmn20ModelElement.Activity bpmn20Activity)
        {
            if (bpmn20Activity == null)
            {
                throw new ArgumentNullException("bpmn20Activity");
            }

            // The argument must be a BPMN 2.0 task. This method only selects the concrete mapper
            // by element type; the actual conversion happens in that mapper.
            var bpmn20Task = UtilCommon.CastTo<Bpmn20ModelElement.Task>(bpmn20Activity);

            IConcreteTaskMapperToBpmn12 concreteTaskMapper = _concreteTaskMapperFactory.GetMapperFromBpmn20(bpmn20Task.ElementType);
            BpmnModelElement.Task task = concreteTaskMapper.ToBpmn12(bpmn20Task);
            return task;
        }

        public Bpmn20ModelElement.Activity ToBpmn20(BpmnModelElement.Activity bpmn12Activity)
        {
            if (bpmn12Activity == null)
            {
                throw new ArgumentNullException("bpmn12Activity");
            }

            // Same pattern in the other direction: the BPMN 1.2 task's element type selects the
            // mapper, which builds the BPMN 2.0 task.
            var bpmn12Task = UtilCommon.CastTo<BpmnModelElement.Task>(bpmn12Activity);

            IConcreteTaskMapperToBpmn20 concreteTaskMapper = _concreteTaskMapperFactory.GetMapperFromBpmn12(bpmn12Task.ElementType);
            Bpmn20ModelElement.Task task = concreteTaskMapper.ToBpmn20(bpmn12Task);
            return task;
        }

        public void AssociateBpmn20Elements(List<Bpmn20ModelElement.GraphicalElementBase> allElements, ElementCollection<Bpmn20ModelElement.Resource> resources)
        {
            // Nothing to do here
        }

        /// <summary>
        /// Gets Bpmn20 Implementation from a Bpmn12 Implementation
        /// </summary>
        public static string GetBpmn20Implementation(BpmnModelElement.Implementation bpmn12Implementation)
        {
            // Values are matched by enum member name: the BPMN 1.2 value's name is parsed as a
            // BPMN 2.0 Implementation member, so Enum.Parse throws ArgumentException for a name
            // with no BPMN 2.0 counterpart.
            Bpmn20ModelElement.Implementation bpmn20Implementation = (Bpmn20ModelElement.Implementation)Enum.Parse(typeof(Bpmn20ModelElement.Implementation), bpmn12Implementation.ToString());
            return BPMN20ModelUtil.GetImplementationTextFromImplementation(bpmn20Implementation);
        }
        /// <summary>
        /// Gets Bpmn12 Implementation Description from a Bpmn20 Implementation Type.
        /// </summary>
        public static BpmnModelElement.Implementation GetBpmn12Implementation(string bpmn20Implementation)
        {
            // This is the result for any text other than the two recognised values, including
            // null. Matching is exact and case-sensitive, so "##WebService" yields WebService
            // while "webservice" yields None.
            BpmnModelElement.Implementation implementation = BpmnModelElement.Implementation.None;

            switch (bpmn20Implementation)
            {
                case "##WebService":
                    implementation = BpmnModelElement.Implementation.WebService;
                    break;
                case "##Other":
                    implementation = BpmnModelElement.Implementation.Other;
                    break;
            }

            return implementation;
        }
    }
}
