/*
 * Converts a message event definition between BPMN 2.0 and the BPMN 1.2 message event detail. Each
 * direction accepts the general definition or detail type and requires the message-specific
 * subtype. It copies the Id and converts the attached message, if there is one, through the
 * injected message mapper.
 */
#region Using

using System;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;

#endregion

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events.EventDefinitions
{
    internal class MessageEventDefinitionMapper : IConcreteEventDefinitionMapper
    {
        #region Properties

        private readonly IMessageMapper _messageMapper;

        #endregion

        #region Constructor

        public MessageEventDefinitionMapper(IMessageMapper messageMapper)
        {
            _messageMapper = messageMapper;
        }

        #endregion


        public EventDetail ToBpmn12(EventDefinition bpmn20EventDefinition)
        {
            // A null argument also fails the as-test, so null input throws ArgumentException with
            // this message rather than ArgumentNullException.
            var bpmn20MessageEventDefinition = bpmn20EventDefinition as MessageEventDefinition;

            if (bpmn20MessageEventDefinition == null)
            {
                throw new ArgumentException("Invalid Event Definition type. MessageEventDefinition is expected.");
            }

            var messageEventDetail = new MessageEventDetail {Id = bpmn20MessageEventDefinition.Id};

            // A definition without a message produces a detail whose Message stays unset, and this
            // does not raise an error.
            if (bpmn20MessageEventDefinition.Message != null)
            {
                messageEventDetail.Message = _messageMapper.ToBpmn12(bpmn20MessageEventDefinition.Message);
            }

            return messageEventDetail;
        }


        public EventDefinition ToBpmn20(EventDetail bpmn12EventDetail)
        {
            // As in ToBpmn12, both a null argument and a wrong detail subtype end in the
            // ArgumentException below.
            var messageEventDetail = bpmn12EventDetail as MessageEventDetail;

            if (messageEventDetail == null)
            {
                throw new ArgumentException("Invalid Event Detail type. MessageEventDetail is expected.");
            }

            var messageEventDefinition = new MessageEventDefinition() {Id = messageEventDetail.Id};

            if (messageEventDetail.Message != null)
            {
                messageEventDefinition.Message = _messageMapper.ToBpmn20(messageEventDetail.Message);
            }

            return messageEventDefinition;
        }
    }
}
