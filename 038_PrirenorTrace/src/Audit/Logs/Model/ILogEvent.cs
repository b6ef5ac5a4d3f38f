using System;
using System.Diagnostics;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using LanguageExt;

namespace Prirenor.Trace.Audit.Logs.Model
{
    /// <summary>
    /// Generic log event interface that represents the interaction of the user that's using Prirenor with the system
    /// </summary>
    /// <typeparam name="T">The event type (must be an enum)</typeparam>
    public interface ILogEvent<T>
    {
        /// <summary>
        /// Each event exposes an Id, its type and subtype, the content, the user and domain, and a
        /// date.
        /// </summary>
        Guid Id { get; }
        EventType EventType { get; }
        T EventSubType { get; }
        string EventContent { get; }
        string Username { get; }
        string Domain { get; }
        DateTime Date { get; }

        /// <summary>
        /// Returns the trace level, if applicable
        /// </summary>
        /// <returns>The trace level</returns>
		Option<TraceLevel> GetTraceLevel();

        /// <summary>
        /// Returns the PrireNor trace, if applicable
        /// </summary>
        /// <returns>PrireNor trace instance</returns>
        Option<PrireNorTraces> GetTraceType();
    }
}
