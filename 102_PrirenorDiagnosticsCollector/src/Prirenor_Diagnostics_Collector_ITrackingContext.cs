/*
 * Declares the tracking context for diagnostic events: a root that is opened and closed, nested
 * events entered and left on a stack, and exceptions recorded with tags. SourceType names the kind
 * of source.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Diagnostics.Collector
{
    internal interface ITrackingContext
    {        
        SourceType SourceType { get; set; }
        DiagnosticEvent GetCurrentEvent();
        DiagnosticEvent OpenRoot();
        void Enter(DiagnosticEvent evt);
        void Leave(DiagnosticEvent evt);
        void CloseRoot();
        void TrackException(Exception exception, Dictionary<string, object> tags);
        List<TrackedException> GetTrackedExceptions();
        Stack<DiagnosticEvent> GetCurrentStack();        
        string GetTracingInfo();
    }

    /// <summary>
    /// Defines the source of the track, such as web application, process or database
    /// </summary>
    public enum SourceType
    {
        WebApplication = 0,
        Scheduler = 1,
        Database
    }
}
