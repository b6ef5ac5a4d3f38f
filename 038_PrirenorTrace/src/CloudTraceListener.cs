using Prirenor.UtilCommon.Logger.CloudLog;
using Prirenor.UtilCommon.Logger.CloudLog.Models;
using Prirenor.UtilCommon.Logger.CloudTrace;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Prirenor.Settings;
using Prirenor.Trace.Formatters;

namespace Prirenor.Trace
{
    /// <summary>
    /// Cloud Log listener
    /// </summary>
    public class CloudTraceListener : TraceListener
    {
        #region Fields
        /// <summary>
        /// Category used when a caller passes a null or empty one, taken from the enum name of
        /// Execution.
        /// </summary>
        private static readonly string DefaultCategory = PrirenorTraceCategory.Execution.ToString("G");
        #endregion

        #region Properties
        /// <summary>
        /// File to write
        /// </summary>
        public string FileName { get; private set; }

        #endregion

        #region Private Properties
        private string _serviceUrl = string.Empty;
        /// <summary>
        /// Upper bound in characters for each piece sent to the cloud log; longer messages are
        /// split into several requests.
        /// </summary>
        private const int MAX_LENGTH_PER_REQUEST = 10000;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CloudTraceListener" /> class.
        /// </summary>
        /// <param name="fileName">Name of the log file</param>
        public CloudTraceListener(string fileName)
        {
            FileName = fileName;
            _serviceUrl = ServiceUrl();
        }
        #endregion

        #region Trace listener overrides
        /// <summary>
        /// Writes the entry.
        /// </summary>
        /// <param name="message">The message.</param>
        public override void Write(string message)
        {
            AddTraceEntry(message);
        }

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="message">The message.</param>
        public override void WriteLine(string message)
        {
            AddTraceEntry(message);
        }

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void AddTraceEntry(string fileName, string message, String category = null)
        {
            // File names are lower-cased so the same file is always registered under one name
            // regardless of caller casing; a null name throws here.
            fileName = fileName.ToLower();
            if (string.IsNullOrEmpty(category))
            {
                category = DefaultCategory;
            }

            // The file is registered before any detail is sent, so each detail refers to a file
            // already known to the service.
            AddTraceFiles(new TraceFile
            {
                Name = fileName,
                Category = category
            });

            // A message of 25000 characters becomes three parts of at most 10000 each, all sharing
            // the same short guid.
            var messageParts = TextFormatter.GetMessagePartitions(message, MAX_LENGTH_PER_REQUEST);

            //An identifier of each message fragment is generated because some tools 
            //support the concatenation of various fragments that work with this identifier. 
            var guid = String.Format("{0}", Guid.NewGuid()).Substring(0, 5);

            foreach (var messagePart in messageParts)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<ICloudLogService>.Service
                    .AddTraceDetail(TraceDetailSingleton.Instance.CreateTraceDetail(fileName, messagePart, guid));
            }
        }

        /// <summary>
        /// Adds the trace files.
        /// </summary>
        /// <param name="traceFile">The trace file.</param>
        public static void AddTraceFiles(TraceFile traceFile)
        {
            ServiceLocator.GlobalLazyComponentForLegacyCode<ICloudLogService>.Service.AddTraceFile(traceFile);
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Instance path: no category, no lower-casing and no splitting, so the message goes as one
        /// detail under FileName.
        /// </summary>
        private void AddTraceEntry(string message)
        {
            //Create TraceFile.
            var traceFile = new TraceFile
            {
                Name = FileName
            };

            //An identifier of each message fragment is generated because some tools 
            //support the concatenation of various fragments that work with this identifier. 
            var guid = String.Format("{0}", Guid.NewGuid()).Substring(0, 5);

            AddTraceFiles(traceFile);
            ServiceLocator.GlobalLazyComponentForLegacyCode<ICloudLogService>.Service
                .AddTraceDetail(TraceDetailSingleton.Instance.CreateTraceDetail(FileName, message, guid));
        }


        /// <summary>
        /// Returns an empty string when the setting is absent, never null.
        /// </summary>
        private string ServiceUrl()
        {
            if (CSettingsFactory.Settings["ManagementConsoleServiceUrl"] != null)
            {
                return CSettingsFactory.Settings["ManagementConsoleServiceUrl"];
            }
            return string.Empty;
        }
        #endregion
    }
}
