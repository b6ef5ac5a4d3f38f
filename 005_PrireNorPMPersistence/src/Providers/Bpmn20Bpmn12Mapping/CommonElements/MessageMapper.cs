/*
 * Maps a message between the BPMN 2.0 and BPMN 1.2 models by copying only its Id and its display
 * name, which BPMN 1.2 keeps in Name. The class is marked as the default IMessageMapper
 * implementation, and service tasks and message event definitions use it for their message
 * references.
 */
#region Using

using System;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using Message = PrireNor.PM.BusinessEntities.BPMN.Message;

#endregion

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements
{
    [DefaultInterfaceImplementation]
    internal class MessageMapper : IMessageMapper
    {
        public Message ToBpmn12(BusinessEntities.BPMN20.Message bpmn20Message)
        {
            if (bpmn20Message == null)
            {
                throw new ArgumentNullException("bpmn20Message");
            }
            // Nothing else is copied, so a round trip through both models keeps only the Id and
            // the name.
            var retValue = new Message
            {
                Id = bpmn20Message.Id, 
                Name = bpmn20Message.DisplayName
            };

            return retValue;
        }


        public BusinessEntities.BPMN20.Message ToBpmn20(Message bpmn12Message)
        {
            if (bpmn12Message == null)
            {
                throw new ArgumentNullException("bpmn12Message");
            }
            var retValue = new BusinessEntities.BPMN20.Message
                               {
                                   Id = bpmn12Message.Id, 
                                   DisplayName = bpmn12Message.Name
                               };


            return retValue;
        }
    }
}
