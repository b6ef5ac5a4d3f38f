/*
 * Names the three cloud log tables and keeps a shared map of which are enabled; all start true,
 * and CloudLogConsumer switches one off when its table is missing.
 */
using System.Collections.Generic;

namespace Prirenor.UtilCommon.Logger.CloudLog
{
    public static class CloudLogServiceStatus
    {
        public const string BaTraceDetailTableName = "BATraceDetail";
        public const string BaEventEntry = "BAEventEntry";
        public const string TraceFileTableName = "BATraceFile";

        public static Dictionary<string, bool> isEnabledTables = new Dictionary<string, bool>()
            {{TraceFileTableName, true}, {BaTraceDetailTableName, true}, {BaEventEntry, true}};
    }
}
