/*
 * Converts a service task between the BPMN 2.0 and BPMN 1.2 models. Both directions cast the
 * incoming task to the service-task type and copy the BA-prefixed execution settings one to one.
 * They translate the implementation through TaskMapper and convert the input and output messages
 * through the injected message mapper. BPMN 2.0 hangs the messages off an Operation object, while
 * BPMN 1.2 keeps them as InMessageRef and OutMessageRef on the task itself.
 */
#region Using

using System;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;
using ServiceTask = PrireNor.PM.BusinessEntities.BPMN.ServiceTask;

#endregion

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.Tasks
{
    internal class ServiceTaskMapper : IConcreteTaskMapper, IConcreteTaskMapperToBpmn12, IConcreteTaskMapperToBpmn20
    {
        private readonly IMessageMapper _messageMapper;

        public ServiceTaskMapper(IMessageMapper messageMapper)
        {
            _messageMapper = messageMapper;
        }

        public BusinessEntities.BPMN20.Task ToBpmn20(BusinessEntities.BPMN.Task bpmn12Task)
        {
            if (bpmn12Task == null)
            {
                throw new ArgumentNullException("bpmn12Task");
            }

            // The parameter is the general Task type, and CastTo narrows it to the BPMN 1.2
            // ServiceTask before any field is read.
            var bpmn12ServiceTask = UtilCommon.CastTo<ServiceTask>(bpmn12Task);

            var retValue = new BusinessEntities.BPMN20.ServiceTask();
            retValue.BACost = bpmn12ServiceTask.BACost;
            retValue.BAIsAsynchronous = bpmn12ServiceTask.BAIsAsynchronous;
            // BAName in BPMN 1.2 pairs with Name in BPMN 2.0, and ToBpmn12 applies the same
            // pairing in reverse.
            retValue.Name = bpmn12ServiceTask.BAName;
            retValue.BAPriority = bpmn12ServiceTask.BAPriority;
            retValue.BARetries = bpmn12ServiceTask.BARetries;
            retValue.BARetryInterval = bpmn12ServiceTask.BARetryInterval;
            retValue.BAShowFeedback = bpmn12ServiceTask.BAShowFeedback;
            retValue.BATimeout = bpmn12ServiceTask.BATimeout;
            retValue.Implementation = TaskMapper.GetBpmn20Implementation(bpmn12ServiceTask.Implementation);
            // An Operation is created even when neither message is set, so the converted BPMN 2.0
            // task has a non-null Operation whose messages may both be null.
            retValue.Operation = new Operation();

            if (bpmn12ServiceTask.InMessageRef != null)
            {
                // Each message reference is converted only when present; a null reference leaves
                // that side of the Operation unset.
                retValue.Operation.InMessage = _messageMapper.ToBpmn20(bpmn12ServiceTask.InMessageRef);
            }

            if (bpmn12ServiceTask.OutMessageRef != null)
            {
                retValue.Operation.OutMessage = _messageMapper.ToBpmn20(bpmn12ServiceTask.OutMessageRef);
            }

            return retValue;
        }

        public BusinessEntities.BPMN.Task ToBpmn12(BusinessEntities.BPMN20.Task bpmn20Task)
        {
            if (bpmn20Task == null)
            {
                throw new ArgumentNullException("bpmn20Task");
            }

            var bpmn20ServiceTask = UtilCommon.CastTo<BusinessEntities.BPMN20.ServiceTask>(bpmn20Task);

            var retValue = new ServiceTask();
            retValue.BACost = bpmn20ServiceTask.BACost;
            retValue.BAIsAsynchronous = bpmn20ServiceTask.BAIsAsynchronous;
            retValue.BAName = bpmn20ServiceTask.Name;
            retValue.BAPriority = bpmn20ServiceTask.BAPriority;
            retValue.BARetries = bpmn20ServiceTask.BARetries;
            retValue.BARetryInterval = bpmn20ServiceTask.BARetryInterval;
            retValue.BAShowFeedback = bpmn20ServiceTask.BAShowFeedback;
            retValue.BATimeout = bpmn20ServiceTask.BATimeout;
            retValue.Implementation = TaskMapper.GetBpmn12Implementation(bpmn20ServiceTask.Implementation);

            // Operation can be null here, for example on a BPMN 2.0 task that was not produced by
            // ToBpmn20. In that case both message references on the result stay unset.
            if (bpmn20ServiceTask.Operation != null)
            {
                if (bpmn20ServiceTask.Operation.InMessage != null)
                {
                    retValue.InMessageRef = _messageMapper.ToBpmn12(bpmn20ServiceTask.Operation.InMessage);
                }

                if (bpmn20ServiceTask.Operation.OutMessage != null)
                {
                    retValue.OutMessageRef = _messageMapper.ToBpmn12(bpmn20ServiceTask.Operation.OutMessage);
                }
            
            }
            return retValue;
        }
    }
}
