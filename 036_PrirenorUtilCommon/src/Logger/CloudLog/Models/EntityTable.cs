/*
 * Defines the entities written to the cloud log table store: each subclass sets its table name and
 * exposes its keys and a JSON body through the IEntityTable methods. EventEntry and TraceFile take
 * their keys from StorageUtil time values, and TraceDetail partitions by file name. The two
 * categorized TraceFile subclasses copy a trace file into rows partitioned by category and keyed
 * by date or by name. TraceDetailSingleton is a lazily created factory for TraceDetail.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using Prirenor.Settings;
using System;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prirenor.UtilCommon.Logger.CloudLog.Util;

namespace Prirenor.UtilCommon.Logger.CloudLog.Models
{
    public abstract class EntityTable
    {
        /// <summary>
        /// JsonIgnore keeps the table name out of bodies serialized from the object, such as
        /// TraceFile.GetJsonStruct.
        /// </summary>
        [JsonIgnore] public String TableStorageName { get; protected set; }

        public String PartitionKey { get; set; }
        public String RowKey { get; set; }

        protected EntityTable()
        {
        }

        /// <summary>
        /// Reads the named property by reflection and builds an equality filter:
        /// MakeFilter("RowKey") with RowKey abc gives (RowKey eq 'abc'). A null value gives empty
        /// quotes. A name that matches no public property makes GetProperty return null, and the
        /// call then throws NullReferenceException.
        /// </summary>
        public String MakeFilter(String propName)
        {
            String propValue = GetType().GetProperty(propName).GetValue(this, null)?.ToString() ?? "";
            return  $"({propName} eq '{propValue}')";
        }
    }
}

namespace Prirenor.UtilCommon.Logger.CloudLog.Models
{
    public class EventEntry : EntityTable, IEntityTable
    {
        public EventLogEntryType EventType { get; set; }

        public string LogEntry { get; set; }

        public string Source { get; set; }

        /// <summary>
        /// Both keys are set at construction from StorageUtil, so each new entry gets fresh keys;
        /// the table name is fixed.
        /// </summary>
        public EventEntry()
        {
            TableStorageName = "BAEventEntry";
            RowKey = StorageUtil.UniqueTicksBackDateTime();
            PartitionKey = StorageUtil.TicksBackDate();
        }

        public string GetRowKey()
        {
            return RowKey;
        }

        public string GetPartitionKey()
        {
            return PartitionKey;
        }

        public string GetTableStorageName()
        {
            return TableStorageName;
        }

        /// <summary>
        /// The event type is written as its enum name under Type, for example Error.
        /// </summary>
        public JObject GetJsonStruct()
        {
            // {"PartitionKey" : "P1", "RowKey" : "R1", "MessageLog" : "Message1"}
            return new JObject(
                new JProperty("PartitionKey", GetPartitionKey()),
                new JProperty("RowKey", GetRowKey()),
                new JProperty("LogEntry", LogEntry),
                new JProperty("Source", Source),
                new JProperty("Type", EventType.ToString()));
        }
    }
}

namespace Prirenor.UtilCommon.Logger.CloudLog.Models
{
    public class TraceDetail : EntityTable, IEntityTable
    {
        /// <summary>
        /// Chosen once, when the type is first used, from the CloudTraceDetailSortOldestFirst
        /// setting (default false). Changing the setting later has no effect in a running process.
        /// </summary>
        static readonly Func<String> rowKeyFunc = GetRowFunctionForEnvironment();

        public String FileName { get; set; }

        public String MessageLog { get; set; }

        private static Func<String> GetRowFunctionForEnvironment()
        {
            if (CSettingsFactory.GetBoolean("CloudTraceDetailSortOldestFirst", false))
            {
                return StorageUtil.TicksDate;
            }
            else
            {
                return StorageUtil.UniqueTicksBackDateTime;
            }
        }
        public TraceDetail(String fileName, String messageLog, String groupSuffix)
        {
            FileName = fileName;
            MessageLog = messageLog;
            TableStorageName = "BATraceDetail";
            // A semicolon is appended to every generated row key.
            RowKey = rowKeyFunc.Invoke() + ";";
        }

        public string GetRowKey()
        {
            return RowKey;
        }

        /// <summary>
        /// The partition is the file name, not the inherited PartitionKey property, which this
        /// class never sets. The JSON body uses the same value, so all messages of one file share a
        /// partition.
        /// </summary>
        public string GetPartitionKey()
        {
            return FileName;
        }

        public string GetTableStorageName()
        {
            return TableStorageName;
        }

        public Newtonsoft.Json.Linq.JObject GetJsonStruct()
        {
            // {"PartitionKey" : "P1", "RowKey" : "R1", "MessageLog" : "Message1"}
            return new Newtonsoft.Json.Linq.JObject(
                new Newtonsoft.Json.Linq.JProperty("PartitionKey", GetPartitionKey()),
                new Newtonsoft.Json.Linq.JProperty("RowKey", GetRowKey()),
                new Newtonsoft.Json.Linq.JProperty("MessageLog", MessageLog));
        }
    }
}

namespace Prirenor.UtilCommon.Logger.CloudLog.Models
{
    public class TraceDetailSingleton
    {
	    private static volatile TraceDetailSingleton instance;
	    private static readonly object padlock = new object();

	    TraceDetailSingleton() {}

	    public static TraceDetailSingleton Instance
	    {
	    	get 
		    {
			    // Checked without the lock as a fast path, then again under the lock so only one
			    // instance is ever created. The field is volatile, so the fast read sees a fully
			    // built object.
			    if (instance != null ) return instance;
		
			    lock (padlock)
			    {
				    if (instance == null)
				    {
					    instance = new TraceDetailSingleton();
				    }
					return instance;
			    }
		    }
	    }

	    public TraceDetail CreateTraceDetail(String fileName, String messageLog, String groupSuffix)
	    {
	        return new TraceDetail(fileName, messageLog, groupSuffix );
	    }
    }
}

namespace Prirenor.UtilCommon.Logger.CloudLog.Models
{
    public class TraceFileCategorizedDate : TraceFile
    {
        public const string DatePrefix = "date";

        /// <summary>
        /// Copies a trace file into its category's partition with row key date_ plus the source row
        /// key, and creates a new time key when the source has none. For example, RowKey 123 in
        /// category Execution gives partition Execution, row date_123. A missing ModificationDate
        /// is also filled from StorageUtil.
        /// </summary>
        public static TraceFileCategorizedDate GetNewInstance(TraceFile baseTraceFile)
        {
            var dateRow = baseTraceFile.RowKey ?? StorageUtil.UniqueTicksBackDateTime();

            return new TraceFileCategorizedDate
            {
                PartitionKey = baseTraceFile.Category,
                RowKey = DatePrefix + "_" + dateRow,
                ModificationDate = baseTraceFile.ModificationDate ?? StorageUtil.TicksBackDateTime(),
                Category = baseTraceFile.Category,
                Name = baseTraceFile.Name
            };
        }
    }

    public class TraceFileCategorizedName : TraceFile
    {
        public const string NamePrefix = "name";

        /// <summary>
        /// Same copy, but keyed by name: Name run1 in category Execution gives row name_run1. Two
        /// files with the same name and category therefore map to the same row.
        /// </summary>
        public static TraceFileCategorizedName GetNewInstance(TraceFile baseTraceFile)
        {
            return new TraceFileCategorizedName
            {
                PartitionKey = baseTraceFile.Category,
                RowKey = NamePrefix + "_" + baseTraceFile.Name,
                ModificationDate = baseTraceFile.ModificationDate ?? StorageUtil.TicksBackDateTime(),
                Category = baseTraceFile.Category,
                Name = baseTraceFile.Name
            };
        }
    }

}

namespace Prirenor.UtilCommon.Logger.CloudLog.Models
{
    public class TraceFile : EntityTable, IEntityTable
    {
        public string Name { get; set; }
        /// <summary>
        /// Defaults to Execution, and GetNewInstance and both categorized copies carry the value
        /// over unchanged.
        /// </summary>
        public string Category { get; set; } = "Execution";
        public string ModificationDate { get; set; }

        public TraceFile() {
            TableStorageName = "BATraceFile";
        }

        public string GetRowKey()
        {
            return RowKey;
        }

        public string GetPartitionKey()
        {
            return PartitionKey;
        }

        public string GetTableStorageName()
        {
            return TableStorageName;
        }

        /// <summary>
        /// Keeps only Category and Name from the source. Both keys and the modification date are
        /// generated fresh, so the source's own keys are not reused.
        /// </summary>
        public static TraceFile GetNewInstance(TraceFile baseTraceFile)
        {
            return new TraceFile
            {
                PartitionKey = StorageUtil.TicksBackDate(),
                RowKey = StorageUtil.UniqueTicksBackDateTime(),
                ModificationDate = StorageUtil.TicksBackDateTime(),
                Category = baseTraceFile.Category,
                Name = baseTraceFile.Name
            };
        }

        /// <summary>
        /// JObject.FromObject serializes every public property except the ignored table name:
        /// PartitionKey, RowKey, Name, Category and ModificationDate.
        /// </summary>
        public JObject GetJsonStruct()
        {
            return JObject.FromObject(this);
        }
    }
}
