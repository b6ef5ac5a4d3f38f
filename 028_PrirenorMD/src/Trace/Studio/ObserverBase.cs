using System;
using Prirenor.Studio.Trace.Objects;

namespace Prirenor.Studio.Trace.Observers
{
    /// <summary>
    /// Receives the messages and errors of the LightProgressStatus it is subscribed to.
    /// </summary>
    public abstract class ObserverBase
    {
        protected ObserverBase(MessageSettings settings)
        {
            Settings = settings;
        }

        public MessageSettings Settings { get; private set; }

        public void OnNext(MessageType type, string message)
        {
            if (Settings.Enabled)
            {
                HandleNext(type, message);
            }
        }

        public void OnError(Exception ex)
        {
            if (Settings.Enabled)
            {
                HandleError(ex, Settings);
            }
        }

        /// <summary>
        /// By default an error is passed on as an ERROR message with the exception's text.
        /// </summary>
        protected virtual void HandleError(Exception ex, MessageSettings settings)
        {
            HandleNext(MessageType.ERROR, ex.Message);
        }

        protected abstract void HandleNext(MessageType type, string message);
    }
}
