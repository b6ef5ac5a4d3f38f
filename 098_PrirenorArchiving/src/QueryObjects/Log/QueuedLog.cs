/*
 * Decouples logging from the caller: the Log methods only enqueue an entry under the write lock,
 * and a worker thread started by Start replays entries in arrival order against the wrapped log.
 * Stop clears the run flag and waits for the worker, which keeps draining until the queue is
 * empty. Start must run before Stop or IsLogging, because both use the thread it creates.
 */
using Prirenor.UtilCommon.Locks;
using System;
using System.Collections.Generic;
using System.Threading;


namespace Prirenor.Archiving.QueryObjects.Log
{
    using Data;

    public class QueuedLog : IArchivingLog
    {
        /// <summary>
        /// One queued call: a null CaseId marks a package-level entry, and Success together with
        /// CaseId picks which wrapped method is replayed.
        /// </summary>
        private class LogData
        {
            public Guid PackageId;
            public Guid? CaseId;
            public string Message;
            public bool Success;

            internal LogData(bool success, Guid packageId, Guid? caseId, string message)
            {
                Success = success;
                PackageId = packageId;
                CaseId = caseId;
                Message = message;
            }
        }

        private Thread _thread;
        private IArchivingLog _log;
        private Queue<LogData> _queue = new Queue<LogData>();
        private CReaderWriterLockManager lockMgr = new CReaderWriterLockManager();
        /// <summary>
        /// Read by the worker under the lock on each pass; once it is false, the worker exits after
        /// the queue is empty.
        /// </summary>
        private bool _continueProcess = true;

        public QueuedLog(IArchivingLog log)
        {
            _log = log;
        }

        public void LogSuccess(Guid packageId, Guid caseId)
        {
            using (new CWriteLock(lockMgr))
            {
                // Success entries carry no message, since the wrapped success methods take none.
                _queue.Enqueue(new LogData(true, packageId, caseId, null));
            }
        }

        public void LogError(Guid packageId, Guid caseId, String errorMessage)
        {
            using (new CWriteLock(lockMgr))
            {
                _queue.Enqueue(new LogData(false, packageId, caseId, errorMessage));
            }
        }

        public void LogPackageSuccess(Guid packageId)
        {
            using (new CWriteLock(lockMgr))
            {
                _queue.Enqueue(new LogData(true, packageId, null, null));
            }
        }

        public void LogPackageError(Guid packageId, string errorMessage)
        {
            using (new CWriteLock(lockMgr))
            {
                _queue.Enqueue(new LogData(false, packageId, null, errorMessage));
            }
        }

        public void Start()
        {
            DoStart();
        }

        public void Stop()
        {
            DoStop();
            //The thread finish all data into the queu. 
            _thread.Join();
        }

        public bool IsLogging { get { return InProcess; } }

        /// <summary>
        /// Each Start resets the flag and creates a new thread, replacing the previous thread
        /// reference.
        /// </summary>
        private void DoStart()
        {
            _continueProcess = true;

            _thread = new System.Threading.Thread(() =>
                                                    {
                                                        // data holds the entry taken on the previous pass;
                                                        // the first pass has none, so it only checks the
                                                        // flag and the queue.
                                                        LogData data = null;
                                                        bool running = true;
                                                        // The loop goes on while running is true or an entry
                                                        // is still in hand, which is how Stop drains. With
                                                        // two entries queued after Stop, each pass reads
                                                        // running as false but dequeues one entry and
                                                        // replays it, and the pass that finds the queue
                                                        // empty ends the loop.
                                                        while (running || data != null)
                                                        {
                                                            if (data != null)
                                                            {
                                                                try
                                                                {
                                                                // A case id marks a per-case entry and its absence a
                                                                // package entry, matching how the enqueueing methods
                                                                // fill it.
                                                                if (data.CaseId.HasValue)
                                                                {
                                                                    if (data.Success)
                                                                    {
                                                                        _log.LogSuccess(data.PackageId, data.CaseId.Value);
                                                                    }
                                                                    else
                                                                    {
                                                                        _log.LogError(data.PackageId, data.CaseId.Value, data.Message);
                                                                    }
                                                                }
                                                                else
                                                                {

                                                                    if (data.Success)
                                                                    {
                                                                        _log.LogPackageSuccess(data.PackageId);
                                                                    }
                                                                    else
                                                                    {
                                                                        _log.LogPackageError(data.PackageId, data.Message);
                                                                    }
                                                                }
                                                                }
                                                                catch (Exception)
                                                                {
                                                                    // A failed replay drops only this entry.
                                                                }
                                                            }
                                                            // data is reset before the queue is checked, so once
                                                            // running is false an empty queue leaves data null
                                                            // and ends the loop.
                                                            using (new CReadLock(lockMgr))
                                                            {
                                                                data = null;
                                                                running = _continueProcess;
                                                                if (_queue.Count > 0)
                                                                {
                                                                    data = _queue.Dequeue();
                                                                }
                                                            }


                                                        }
                                                    });
            _thread.Start();
        }

        private void DoStop()
        {
            _continueProcess = false;
        }

        /// <summary>
        /// True from Start until the worker has drained the queue and exited; after Stop returns,
        /// Join has already waited for that exit.
        /// </summary>
        private bool InProcess
        {
            get
            {
                return _thread.IsAlive;
            }
        }
    }
}
