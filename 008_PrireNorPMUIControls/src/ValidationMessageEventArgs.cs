/*
 * Carries one ValidationMessage as event data; the struct is copied in at construction and read
 * back through Message.
 */
using System;

namespace PrireNor.PM.UI.Controls
{
    public class ValidationMessageEventArgs : System.EventArgs
    {
        private ValidationMessage message;

        public ValidationMessageEventArgs(ValidationMessage message)
        {           
            this.message = message;
        }

        public ValidationMessage Message { get { return this.message; } }
    }
}
