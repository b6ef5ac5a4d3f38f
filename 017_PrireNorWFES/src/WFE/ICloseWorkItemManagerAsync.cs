/*
 * Closes a case's work items asynchronously, with retry, deadlock detection and stop.
 */
using System;

namespace PrireNor.WFES.WFE
{
    public interface ICloseWorkItemManagerAsync
    {
        bool EnableRetryAsync();

        bool IsDeadLockException(Exception ex);

        void MarkAllWorkitemsAsClosedForCaseAsync(long idCase);

        void Stop();
    }
}
