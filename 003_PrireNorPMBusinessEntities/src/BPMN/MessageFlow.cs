/*
 * Defines a message flow connection that refers to a Message. Its element type and
 * connecting-object type are both fixed as MessageFlow. CopyFrom copies the base part and then the
 * message reference. Clone builds a fresh flow through CopyFrom.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public class MessageFlow: ConnectingObject, ICopiable, ICloneable
    {
        private Message messageRef;

        public MessageFlow()
        {
        }
        #region IBusinessEntity Members
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification="ReadOnly")]
        public override ElementType ElementType
        {
            get
            {
                return ElementType.MessageFlow;
            }
        }

        public Message MessageRef
        {
            get
            {
                return messageRef;
            }
            set
            {
                messageRef = value;
            }
        }

        #endregion

        #region IConnectingObject
        public override ConnectingObjectType ConnectingObjectType
        {
            get
            {
                return ConnectingObjectType.MessageFlow;
            }
        }
        #endregion IConnectingObject

        #region ICopiable Members

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);

            MessageFlow messageFlow = obj as MessageFlow;

            if (messageFlow != null)
            {
                // The message is shared by reference, not cloned, so both flows point to the same
                // Message and an edit made through one is seen through the other.
                // MessageEventDetail differs here: it clones its message.
                this.messageRef = messageFlow.messageRef;
            }

        }

        public override object Clone()
        {
            // A cloned flow starts empty and gets every value through CopyFrom, so a new field
            // must be copied there to survive cloning.
            MessageFlow newMessageFlow = new MessageFlow();
            newMessageFlow.CopyFrom(this);
            return newMessageFlow;
        }

        #endregion
    }
}
