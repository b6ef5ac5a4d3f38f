/*
 * Maps receive tasks in both directions between BPMN 1.2 and BPMN 2.0 entities, building a new
 * task each time. The implementation goes through TaskMapper's conversion helpers and the
 * Instantiate flag is copied as it is. The message is converted by the injected message mapper
 * only when it is present.
 */
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.Common;
using System;
using BPMN = PrireNor.PM.BusinessEntities.BPMN;
using BPMN20 = PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.Tasks
{
    internal class ReceiveTaskMapper : IConcreteTaskMapper
    {
        private readonly IMessageMapper _messageMapper;

        public ReceiveTaskMapper(IMessageMapper messageMapper)
        {
            _messageMapper = messageMapper;
        }

        /// <summary>
        /// Throws ArgumentNullException for null input. The cast requires a BPMN 1.2 ReceiveTask.
        /// </summary>
        public BPMN20.Task ToBpmn20(BPMN.Task bpmn12Task)
        {
            if (bpmn12Task == null)
            {
                throw new ArgumentNullException("bpmn12Task");
            }

            var bpmn12ReceiveTask = UtilCommon.CastTo<BPMN.ReceiveTask>(bpmn12Task);

            var bpmn20ReceiveTask = new PrireNor.PM.BusinessEntities.BPMN20.ReceiveTask();

            bpmn20ReceiveTask.Implementation = TaskMapper.GetBpmn20Implementation(bpmn12ReceiveTask.Implementation);
            
            bpmn20ReceiveTask.Instantiate = bpmn12ReceiveTask.Instantiate;

            // A missing message reference leaves Message unset instead of going to the message
            // mapper.
            if (bpmn12ReceiveTask.MessageRef != null)
            {
                bpmn20ReceiveTask.Message = _messageMapper.ToBpmn20(bpmn12ReceiveTask.MessageRef);
            }

            return bpmn20ReceiveTask;
        }

        /// <summary>
        /// Mirrors ToBpmn20: it throws on null, requires a BPMN 2.0 ReceiveTask and maps the
        /// message only when there is one.
        /// </summary>
        public BPMN.Task ToBpmn12(BPMN20.Task bpmn20Task)
        {
            if (bpmn20Task == null)
            {
                throw new ArgumentNullException("bpmn20Task");
            }

            var bpmn20ReceiveTask = UtilCommon.CastTo<BPMN20.ReceiveTask>(bpmn20Task);

            var bpmn12ReceiveTask = new BPMN.ReceiveTask();

            bpmn12ReceiveTask.Implementation = TaskMapper.GetBpmn12Implementation(bpmn20ReceiveTask.Implementation);

            bpmn12ReceiveTask.Instantiate = bpmn20ReceiveTask.Instantiate;

            if (bpmn20ReceiveTask.Message != null)
            {
                bpmn12ReceiveTask.MessageRef = _messageMapper.ToBpmn12(bpmn20ReceiveTask.Message);
            }
            return bpmn12ReceiveTask;
        }
    }
}
