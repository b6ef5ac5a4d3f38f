/*
 * Holds the message detail of an event: the message, an implementation and a flag for throwing
 * versus catching. The detail type is fixed as Message. CopyFrom deep-clones the message but
 * copies the implementation reference as it is. Clone runs CopyFrom on a fresh instance.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public class MessageEventDetail: EventDetail
    {
        #region Fields

        private Message message;
        private Implementation implementation;
        private bool isThrow;

        #endregion Fields

        public MessageEventDetail()
        {

        }

        #region IStartResult

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification="ReadOnly")]
        public override EventDetailType EventDetailType
        {
            get
            {
                return EventDetailType.Message;
            }
        }

        public Message Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
            }
        }

        public Implementation Implementation
        {
            get
            {
                return implementation;
            }
            set
            {
                implementation = value;
            }
        }

        public bool IsThrow
        {
            get
            {
                return isThrow;
            }
            set
            {
                isThrow = value;
            }
        }
        #endregion IEndResult

        #region ICopiable Members

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            MessageEventDetail eventDetail = obj as MessageEventDetail;
            if (eventDetail != null)
            {
                // The message is cloned only when the source has one. When the source has none,
                // this object's current message stays as it is. A new object from Clone starts
                // with no message, so its result matches the source.
                if (eventDetail.message != null)
                {
                    this.message = (Message) eventDetail.Message.Clone();
                }
                // The implementation is assigned, not cloned, so the source and the copy refer to
                // the same Implementation object.
                this.implementation = eventDetail.implementation;
                this.isThrow = eventDetail.isThrow;
            }
        }

        public override object Clone()
        {
            MessageEventDetail newEventDetail = new MessageEventDetail();
            newEventDetail.CopyFrom(this);
            return newEventDetail;
        }
        #endregion ICopiable Members
    }
}
