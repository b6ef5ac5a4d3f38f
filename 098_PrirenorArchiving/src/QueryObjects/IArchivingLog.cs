/*
 * Declares a log that records success or error for each case within a package and for whole
 * packages, with Start, Stop and an IsLogging state.
 */
using System;
using System.Collections.Concurrent;

namespace Prirenor.Archiving.QueryObjects
{
    public interface IArchivingLog
    {
        void LogSuccess(Guid packageId, Guid caseId);

        void LogError(Guid packageId, Guid caseId, string errorMessage);

        void LogPackageSuccess(Guid packageId);

        void LogPackageError(Guid packageId, string errorMessage);

        void Start();

        void Stop();

        bool IsLogging { get; }
    }
}
