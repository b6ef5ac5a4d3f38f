/*
 * Converts a manual task between the BPMN 1.2 and BPMN 2.0 models. Both directions reject null and
 * pass the input through UtilCommon.CastTo without using its result. Each returns a fresh, empty
 * task of the other model and copies no data from the input.
 */
using System;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using BPMN12 = PrireNor.PM.BusinessEntities.BPMN;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.Tasks
{
    class ManualTaskMapper : IConcreteTaskMapper
    {
        #region IConcreteTaskMapperToBpmn20 Members
        public Task ToBpmn20(BPMN12.Task bpmn12Task)
        {
            if (bpmn12Task == null)
                throw new ArgumentNullException("bpmn12Task");
            UtilCommon.CastTo<BPMN12.ManualTask>(bpmn12Task);
            return new BusinessEntities.BPMN20.ManualTask();
        }
        #endregion

        #region IConcreteTaskMapperToBpmn12 Members
        public BPMN12.Task ToBpmn12(Task bpmn20Task)
        {
            if (bpmn20Task == null)
                throw new ArgumentNullException("bpmn20Task");
            UtilCommon.CastTo<ManualTask>(bpmn20Task);
            return new BPMN12.ManualTask();
        }
        #endregion
    }
}
