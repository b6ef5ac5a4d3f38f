/*
 * Holds the fields shared by every audit event and leaves the choice of trace and level to
 * subclasses, which a logger may query before storing the event.
 */
using Prirenor.Trace.Audit.Logs.Model.Enums;
using LanguageExt;
using System;
using System.Diagnostics;

namespace Prirenor.Trace.Audit.Logs.Model
{
    public abstract class LogEventBase<T> : ILogEvent<T>
    {
        public Guid Id { get; }

        public EventType EventType { get; }

        public T EventSubType { get; }

        public string EventContent { get; }

        public string Username { get; }

        public string Domain { get; }

        public DateTime Date { get; }

        protected LogEventBase(EventType eventType, T eventSubType, string eventContent, string userName, string domain = null, DateTime? date = null)
        {
            this.Id = Guid.NewGuid();
            this.EventType = eventType;
            this.EventSubType = eventSubType;
            this.EventContent = eventContent;
            this.Username = userName;
            this.Domain = domain;
            // A missing date becomes DateTime.Now, so events built without one carry the local
            // time of construction, not UTC.
            this.Date = date ?? DateTime.Now;
        }

        public abstract Option<PrireNorTraces> GetTraceType();

        public abstract Option<TraceLevel> GetTraceLevel();
    }
}
