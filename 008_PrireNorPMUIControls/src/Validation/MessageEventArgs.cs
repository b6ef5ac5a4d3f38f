/*
 * Wraps one validation Message for an event; the struct is copied in, and the read-only property
 * hands out a copy.
 */
using System;

namespace PrireNor.PM.UI.Controls.Validation
{
    public class MessageEventArgs : EventArgs
    {
        private Message message;

        public MessageEventArgs(Message message)
        {
            this.message = message;
        }

        public Message Message
        {
            get { return this.message; }
        }
    }
}
