/*
 * Maps a plain BPMN 2.0 Task to a BPMN 1.2 NoneTask, and rejects subclasses with
 * InvalidCastException because it compares the exact type.
 */
using System;
using System.Threading.Tasks;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.Tasks
{
    class AbstractTaskMapper : IConcreteTaskMapperToBpmn12
    {
        public BusinessEntities.BPMN.Task ToBpmn12(PrireNor.PM.BusinessEntities.BPMN20.Task bpmn20AbstractTask)
        {
            if (bpmn20AbstractTask == null) throw new ArgumentNullException("bpmn20AbstractTask");

            if (bpmn20AbstractTask.GetType() != typeof (PrireNor.PM.BusinessEntities.BPMN20.Task))
                throw new InvalidCastException();

            return new NoneTask();
        }
    }
}
