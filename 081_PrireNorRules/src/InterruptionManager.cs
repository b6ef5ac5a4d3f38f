using System;
using System.Diagnostics;

namespace PrireNor.Commons.Text
{
    /// <summary>
    /// State of the rule debugger (dynamic rule tracer) as the rule engine sees it: the rule and
    /// case chosen for code injection, the work item and instance of the traced run, and whether a
    /// debugging session is on. No part of the tree holds the debugger's interaction channel, so
    /// exceptions are reported to the trace.
    /// </summary>
    public static class InterruptionManager
    {
        /// <summary>Guid of the rule being traced; empty when no rule is traced.</summary>
        public static Guid IdRule { get; set; }

        /// <summary>Case of the current run.</summary>
        public static int IdCase { get; set; }

        /// <summary>Case chosen for code injection.</summary>
        public static int IdCaseToInject { get; set; }

        /// <summary>Work item the traced rule runs on.</summary>
        public static object APIWorkItem { get; set; }

        /// <summary>Instance id of the traced run.</summary>
        public static Guid GuidInstance { get; set; }

        /// <summary>True while a debugging session is on.</summary>
        public static bool InDebug { get; set; }

        public static void SendException(string message)
        {
            Trace.TraceError("Rule debugger [{0}]: {1}", GuidInstance, message);
        }
    }
}
