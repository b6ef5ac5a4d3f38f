using System;

namespace PrireNor.WFES.Messaging
{
    /// <summary>
    /// Event arguments to evtParseTemplete event
    /// </summary>
    public class CMessageTemplateEventArgs: EventArgs
    {

        /// <summary>
        /// The messages
        /// </summary>
        public CMessageDeprecated Message;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Message for event</param>
        public CMessageTemplateEventArgs(CMessageDeprecated message)
        {
            // Handlers of the template parse event receive this message instance and may change
            // it.
            Message = message;
        }
     
    }
}
