using System;

using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;

using BPMN12Task = PrireNor.PM.BusinessEntities.BPMN.Task;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.Tasks
{
    /// <summary>
    /// Concrete mapper for the BPMN 2.0 BusinessRule task element to its
    /// BPMN 1.2 counterpart.
    /// 
    /// BPMN 1.2 element name is: Task
    /// BPMN 2.0 element name is: BusinessRuleTask
    /// </summary>
    internal class BusinessRuleTaskMapper : IConcreteTaskMapperToBpmn12
    {
        /// <summary>
        /// Transforms a BPMN 2.0 element into its BPMN 1.2 counterpart.
        /// </summary>
        /// <remarks>
        /// WARN: BusinessRuleTask element in 2.0 is not supported by BPMN 1.2.
        /// Due to this, it is mapped as NoneTask element.
        /// </remarks>
        /// <param name="bpmn20Task">
        /// The element to be mapped.
        /// </param>
        /// <returns>
        /// NoneTask object.
        /// </returns>
        public BPMN12Task ToBpmn12(PrireNor.PM.BusinessEntities.BPMN20.Task bpmn20Task)
        {
            // Null is rejected before the cast so the caller gets ArgumentNullException instead of
            // a cast failure.
            if (bpmn20Task == null)
            {
                throw new ArgumentNullException("bpmn20Task");
            }

            // WARN: BusinessRuleTask in BPMN 2.0 is not supported by BPMN 1.2.
            UtilCommon.CastTo<BusinessRuleTask>(bpmn20Task);
            // The 1.2 notation has no business-rule task, so a plain NoneTask is returned and no
            // task properties are copied.
            return new NoneTask();
        }
    }
}
