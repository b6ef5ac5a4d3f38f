/*
 * Appends one timestamped entry per call to a text file. Per-case success is not recorded because
 * LogSuccess is empty, while case errors, package successes and package errors are. Start and Stop
 * only toggle the IsLogging flag.
 */
using Prirenor.Archiving.DA.PersistenceServiceImpl;
using Prirenor.DA;
using System;
using System.Security;


namespace Prirenor.Archiving.QueryObjects.Log
{
    public class FileLog : IArchivingLog
    {
        private bool _inProcess;
        private string _logFileName = String.Empty;

        public FileLog(String logFileName)
        {
            _logFileName = logFileName;
        }

        public void LogSuccess(Guid packageId, Guid caseId)
        {
        }

        public void LogError(Guid packageId, Guid caseId, String errorMessage)
        {
            LogEvent(String.Format("Package {0}, Case {1}, Error {2} ", packageId, caseId, errorMessage));
        }

        public void LogPackageSuccess(Guid packageId)
        {
            LogEvent(String.Format("Success Package {0} ", packageId));
        }

        public void LogPackageError(Guid packageId, string errorMessage)
        {
            LogEvent(String.Format("Package {0}, {1}", packageId, errorMessage));

        }

        public void Start()
        {
            _inProcess = true;
        }

        public void Stop()
        {
            _inProcess = false;
        }

        public bool IsLogging { get { return _inProcess; } }

        private void LogEvent(String message)
        {
            // Each entry has the form [time] : message and ends with a newline, so successive
            // entries land on separate lines.
            var entry = String.Format("[{0}] : {1}{2}", DateTime.Now, message, System.Environment.NewLine);

            FileUtil.AppendTextToFile(_logFileName, entry);
        }
    }
}
