/*
 * Fans each entry out to every log in the list it was given, in list order. The list is held by
 * reference, so later changes to it change where entries go, and an exception from one log keeps
 * the entry from reaching the rest.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Archiving.QueryObjects.Log
{
    public class ManagerLog : IArchivingLog
    {
        private bool _inProcess = false;
        private List<IArchivingLog> _log;

        public ManagerLog(List<IArchivingLog> log)
        {
            _log = log;
        }

        public void LogSuccess(Guid packageId, Guid caseId)
        {
            foreach (var log in _log)
            {
                log.LogSuccess(packageId, caseId);
            }
        }

        public void LogError(Guid packageId, Guid caseId, String errorMessage)
        {
            foreach (var log in _log)
            {
                log.LogError(packageId, caseId, errorMessage);
            }
        }

        public void LogPackageSuccess(Guid packageId)
        {
            foreach (var log in _log)
            {
                log.LogPackageSuccess(packageId);
            }
        }

        public void LogPackageError(Guid packageId, string errorMessage)
        {
            foreach (var log in _log)
            {
                log.LogPackageError(packageId, errorMessage);
            }
        }

        /// <summary>
        /// Start, Stop and IsLogging use this object's own flag and are not passed on to the inner
        /// logs.
        /// </summary>
        public void Start()
        {
            _inProcess = true;
        }

        public void Stop()
        {
            _inProcess = false;
        }

        public bool IsLogging { get { return _inProcess; } }
    }
}
