/*
 * Holds the latest message, warning and error, and pushes each new value to every subscribed
 * observer, in subscription order, as soon as it is set.
 */
using System;
using System.Collections.Generic;
using Prirenor.Studio.Trace.Objects;
using Prirenor.Studio.Trace.Observers;

namespace Prirenor.Studio.Trace
{
    /// <summary>
    /// Progress status without a window: each message, warning or error set on it is sent to the
    /// subscribed observers.
    /// </summary>
    public class LightProgressStatus
    {
        private readonly List<ObserverBase> _observers = new List<ObserverBase>();
        private string _message;
        private string _warning;
        private Exception _error;

        public void Subscribe(ObserverBase observer)
        {
            // Subscribing the same observer twice makes it receive every notification twice, and
            // nothing here removes observers.
            _observers.Add(observer);
        }

        public string Message
        {
            get { return _message; }
            // Observers are notified on every assignment, even when the value is unchanged or
            // null. The field is set first, so an observer that reads the property sees the new
            // value.
            set { _message = value; _observers.ForEach(o => o.OnNext(MessageType.INFO, value)); }
        }

        public string Warning
        {
            get { return _warning; }
            set { _warning = value; _observers.ForEach(o => o.OnNext(MessageType.WARNING, value)); }
        }

        public Exception Error
        {
            get { return _error; }
            set { _error = value; _observers.ForEach(o => o.OnError(value)); }
        }
    }
}
