/*
 * Read-only record of one log message from the model: id, level, text, the element it concerns and
 * the simulation time.
 */
using System;

namespace Bradetec.LSIM.Link
{
    public class LoggingEventArgs : EventArgs
    {
        public int MessageId { get; private set; }

        public string LogLevel { get; private set; }

        public string Message { get; private set; }

        public string ElementName { get; private set; }

        public string ElementFriendlyName { get; private set; }

        public string ElementType { get; private set; }

        public double Time { get; private set; }

        /// <summary>
        /// Internal constructor; each property is set once here and is read-only afterwards.
        /// </summary>
        internal LoggingEventArgs(int messageId, string logLevel, string message, string elementName,
            string friendlyName, string elementType, double time)
        {
            MessageId = messageId;
            LogLevel = logLevel;
            Message = message;
            ElementName = elementName;
            ElementFriendlyName = friendlyName;
            ElementType = elementType;
            Time = time;
        }
    }
}
