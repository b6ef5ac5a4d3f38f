/*
 * Closes all open work items of a case in the background. Callers enqueue the ids of a case's open
 * work items, and a thread wakes every second to close up to 50 of them in batches of ten with one
 * UPDATE per batch. A batch that hits a database deadlock goes to a second queue. Another thread
 * drains that queue every two seconds, closing up to ten ids one at a time. Both queues are
 * guarded by locking on the queue object itself. Both threads exist only when the retry setting is
 * on, and Stop ends their loops.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using Prirenor;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Settings;
using PrireNor.Commons;
using PrireNor.WFES.WFE.AsynchExecution;
using System.Data.SqlClient;
using System.Linq;
using Prirenor.Injection.ServiceLocator;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.WFE
{
    /// <summary>
    /// Implementation for ICloseWorkItemManagerAsync
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class CloseWorkItemManagerAsync : ICloseWorkItemManagerAsync 
    {
        #region Instance Properties

        private Thread _managerThread;
        private Thread _managerThreadRetry;
        /// <summary>
        /// Read once from settings in the constructor. EnableRetryAsync exposes it.
        /// </summary>
        private readonly bool _isEnabledRetry;
        /// <summary>
        /// These queues are used by the caller and both threads, each under a lock on itself.
        /// </summary>
        private Queue<long> _workItemsForClose;
        private Queue<long> _workItemsForCloseRetry;
        /// <summary>
        /// Checked at the top of each loop, so a thread exits only after finishing its current
        /// sleep and pass.
        /// </summary>
        private bool _isStopping;

        #endregion Instance Properties


        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public CloseWorkItemManagerAsync()
        {
            _workItemsForClose = new Queue<long>();
            _workItemsForCloseRetry = new Queue<long>();
            // The setting defaults to true, and the worker threads are started only when it is
            // true.
            _isEnabledRetry = CSettingsFactory.GetBoolean("CloseWorkItemsAsyncIfDeadlockAppears", true);
            if (_isEnabledRetry)
            {
                Start();
            }
        }

        public void MarkAllWorkitemsAsClosedForCaseAsync(long idCase)
        {
            // Queries the open ids at once, on the caller's thread. Only the closing is deferred.
            // When none are open, the result is null and nothing is enqueued.
            var notClosedWorkitemsForCase = NotClosedWorkitemsForCase(idCase);
            if (notClosedWorkitemsForCase != null)
            {
                lock (_workItemsForClose)
                {
                    notClosedWorkitemsForCase.ForEach(cw => _workItemsForClose.Enqueue(cw));
                }
            }
        }

        public bool IsDeadLockException(Exception ex)
        {
            // Walks the exception and then its inner exceptions. The first SqlException met
            // decides the result. Other exceptions count as deadlocks when their message contains
            // "deadlock" in any letter case.
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (e.GetType().Equals(typeof(SqlException)))
                {
                    // 1205 is SQL Server's deadlock-victim error number. Any other SqlException
                    // returns false, even if a deeper message mentions deadlock.
                    return ((SqlException) e).Number == 1205;
                }

                //use string comparation for non-english data bases
                if (e.Message.IndexOf("deadlock", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    return true;
                }
            }
            return false;
        }
        

        private  void Start()
        {
            _managerThread = new Thread(Run);
            _managerThread.Start();
            _managerThreadRetry = new Thread(RunRetry);
            _managerThreadRetry.Start();
        }

        /// <summary>
        /// An exception while processing is logged and the loop goes on, so the main queue keeps
        /// being drained.
        /// </summary>
        private  void Run()
        {
            try
            {
                while (true)
                {
                    if (_isStopping)
                    {
                        break;
                    }
                    // Sleeps before each pass, so a newly enqueued id waits up to about a second.
                    Thread.Sleep(1000);
                    try
                    {
                        ProcessWorkitems();
                    }
                    catch (Exception ex)
                    {
                        // A failed pass is logged, and the loop continues with the next pass.
                        ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(
                            String.Format("Error closing workitems.\n Exception: {0}.", Defs.UtilServer.ExtractException(ex)));
                    }
                }
            }
            catch (Exception ex)
            {
               
            }
        }

        private  void RunRetry()
        {
            try
            {
                while (true)
                {
                    if (_isStopping)
                    {
                        break;
                    }
                    // This loop has no per-pass catch, but ProcessWorkitemsRetry catches errors
                    // for each id.
                    Thread.Sleep(2000);
                    ProcessWorkitemsRetry();
                }
            }
            catch (Exception ex)
            {
                
            }
        }

        private  void ProcessWorkitems()
        {
            // A quick check without the lock. The count is read again under the lock before
            // dequeuing.
            if (_workItemsForClose.Count > 0)
            {
                List<List<long>> chunks;
                lock (_workItemsForClose)
                {
                    // For example, with 120 ids queued, 50 are taken and split into five chunks of
                    // ten. The other 70 wait for the next pass.
                    var chunkCount = _workItemsForClose.Count > 50 ? 50 : _workItemsForClose.Count;
                    var chunkToProcess = Enumerable.Range(0, chunkCount).Select(i => _workItemsForClose.Dequeue()); 
                    // ChunkBy materialises the lazy Dequeue sequence, so every dequeue happens
                    // while the lock is held.
                    chunks = ChunkBy(chunkToProcess,10);
                }
                foreach (var chunk in chunks)
                {
                    
                    //Deadlock could occur due to parallel close. In this case on replyer we'll try to close workitems once again
                    try
                    {
                        CloseWorkItems(chunk);
                    }
                    catch (DeadLockException)
                    {
                        // Only a deadlock sends the chunk to the retry queue. Other database
                        // errors are logged inside CloseWorkItems, and the chunk is not retried.
                        lock (_workItemsForCloseRetry)
                        {
                            chunk.ForEach(b => _workItemsForCloseRetry.Enqueue(b));
                        }
                    }
                    
                }
            }
        }

        private  void ProcessWorkitemsRetry()
        {
            if (_workItemsForCloseRetry.Count > 0)
            {
                List<long> chunkToProcess;
                lock (_workItemsForCloseRetry)
                {
                    var chunkCount = _workItemsForCloseRetry.Count > 10 ? 10 : _workItemsForCloseRetry.Count;
                    // ToList runs the dequeues inside the lock, and at most ten are taken per
                    // pass.
                    chunkToProcess = Enumerable.Range(0, chunkCount).Select(i => _workItemsForCloseRetry.Dequeue()).ToList(); 
                }
                foreach (var idWorkitem in chunkToProcess)
                {
                    try
                    {
                        // Any failure is swallowed, including a second deadlock, so the id is not
                        // enqueued again.
                        CloseWorkItem(idWorkitem);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }

        private void CloseWorkItem(long idWorkitem)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {

                    // Marks a single work item closed, with the current time as its solution date.
                    string query = @" UPDATE WORKITEM " +
                                   @" SET wiCLOSED = 1, " +
                                   "wiSolutionDate =  @wiSolutionDate " +
                                   @" WHERE idWorkitem = @idWorkitem";

                    provider.AddParameter("@wiSolutionDate", EDataType.DateTime, 0, DateTime.Now);
                    provider.AddParameter("@idWorkitem", EDataType.BigInt, 0, idWorkitem);

                    provider.ExecuteQuery(query);
                }
                catch (ProviderException ex)
                {
                    // A deadlock is rethrown as DeadLockException for the caller. Any other
                    // provider error is logged, and the method returns normally.
                    if (IsDeadLockException(ex))
                    {
                        throw new DeadLockException(ex.Message, ex);
                    }
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(
                        String.Format("Error closing workitem {0}.\n Exception: {1}.", idWorkitem, Defs.UtilServer.ExtractException(ex)));
                }
            }
        }

        private void CloseWorkItems(List<long> idWorkitems)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // For example, ids 5, 6 and 7 become "5,6,7" inside the IN list.
                var ids = String.Join(",", idWorkitems);
                try
                {

                    string query = @" UPDATE WORKITEM " +
                                   @" SET wiCLOSED = 1, " +
                                   "wiSolutionDate =  @wiSolutionDate " +
                                   @" WHERE idWorkitem in (" + ids +")";

                    provider.AddParameter("@wiSolutionDate", EDataType.DateTime, 0, DateTime.Now);

                    provider.ExecuteQuery(query);
                }
                catch (ProviderException ex)
                {
                    if (IsDeadLockException(ex))
                    {
                        throw new DeadLockException(ex.Message, ex);
                    }
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(
                        "Error closing workitems " + ids + ".\n Exception: " + Defs.UtilServer.ExtractException(ex) + ".");
                }
            }
        }

        private IEnumerable<long> NotClosedWorkitemsForCase(long idCase)
        {
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                string query = " SELECT idWorkItem" +
                               " FROM WORKITEM WHERE idCase = @idCase AND" +
                               " wiClosed = 0";

                provider.AddParameter("@idCase", EDataType.BigInt, 0, idCase);
                var results = provider.RunQuery(query, "WORKITEMS").Tables["WORKITEMS"];

                // Returns null rather than an empty sequence when the case has no open work items.
                if (results.Rows.Count == 0)
                {
                    return null;
                }

                // The Select is lazy, but it reads rows of an in-memory DataTable, so it still
                // works after the provider is disposed.
                return results.Rows.Cast<System.Data.DataRow>()
                    .Select(r => Convert.ToInt64(r["idWorkItem"]));
            }
        }

        /// <summary>
        /// Groups the items by index / chunkSize. For example, 23 items with size 10 give chunks of
        /// 10, 10 and 3, in order.
        /// </summary>
        private static List<List<T>> ChunkBy<T>(IEnumerable<T> source, int chunkSize)
        {
            return source
                .Select((x, i) => new {Index = i, Value = x})
                .GroupBy(x => x.Index/chunkSize)
                .Select(x => x.Select(v => v.Value).ToList())
                .ToList();
        }

        public bool EnableRetryAsync()
        {
            return _isEnabledRetry;
        }

        public void Stop()
        {
            // Only sets the flag. Ids still queued are not processed after the threads exit.
            _isStopping = true;
        }
        #endregion Constructor

    }
}
