/*
 * Observer that appends each trace message and error to a daily upgrader log file. The path is
 * resolved on the first write and then kept in a static field shared by all instances and by
 * WriteOnLogFile. A run crossing midnight therefore keeps writing to the first day's file. Each
 * write opens, appends to and closes the file.
 */
using Prirenor.Studio.Trace.Observers;
using Prirenor.Studio.Trace.Objects;
using Prirenor.Settings;
using System;
using System.IO;

namespace Prirenor.MD.Upgrade
{
    public class UpgraderLogManager : ObserverBase
    {
        private const string TraceName = "Prirenor_Upgrader";
        private static string _logFile = string.Empty;
        private static MessageSettings _messageSettings = new MessageSettings(true);

        public UpgraderLogManager() : base(_messageSettings) { }

        #region Properties
        /// <summary>
        /// Empty until the first write resolves the path.
        /// </summary>
        public static string LogFile => _logFile;
        #endregion

        public static void WriteOnLogFile(string message, MessageType logLevel)
        {
            if (string.IsNullOrEmpty(_logFile))
            {
                _logFile = GetLogFile();
            }

            string processTime = DateTime.Now.ToString("yyyy'-'MM'-'dd' 'HH':'mm':'ss");
            // Line shape: "yyyy-MM-dd HH:mm:ss PRIRENOR UPGRADER LOG ----- LEVEL -- message" with
            // a CRLF ending; the level name is upper-cased.
            string logMessage = $"{processTime} PRIRENOR UPGRADER LOG ----- {logLevel.ToString().ToUpper()} -- {message}\r\n";
            // AppendAllText creates the file when missing, but not the HomeTrace folder.
            File.AppendAllText(_logFile, logMessage);
        }

        private static string GetLogFile()
        {
            string homeTrace = CPathManager.PrireNorPaths.HomeTrace;
            const string fileName = "{0}_{1}.log";
            // The name is Prirenor_Upgrader_ followed by yyyyMMdd and .log, inside the HomeTrace
            // folder.
            return Path.Combine(homeTrace, string.Format(fileName, TraceName, DateTime.Now.ToString("yyyyMMdd")));
        }

        protected override void HandleNext(MessageType type, string message)
        {
            WriteOnLogFile(message, type);
        }

        /// <summary>
        /// Errors are logged at LOGERROR with only the exception message; stack trace and inner
        /// exceptions are not written.
        /// </summary>
        protected override void HandleError(Exception ex, MessageSettings settings)
        {
            WriteOnLogFile(ex.Message, MessageType.LOGERROR);
        }
    }
}
