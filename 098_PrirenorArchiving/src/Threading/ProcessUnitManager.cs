/*
 * Runs queued process units in parallel, at most _maxThreads at a time, on the calling thread's
 * Parallel.ForEach. Units are held in a ConcurrentBag, so they are not processed in the order they
 * were added. StartProcess blocks until the bag is empty or StopProcess clears InProcess. The
 * status flags are plain fields read across threads.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Prirenor.Archiving.Threading
{
    internal class ProcessUnitManager<TProcessService> : IProcessUnitManager<TProcessService> where TProcessService : IProcessUnit
    {
        private readonly int _maxThreads;

        protected bool InProcess;
        protected bool IsProcessAlive;
        protected bool DoCancelProcess;
        /// <summary>
        /// A bag has no ordering, so packages run in no fixed sequence.
        /// </summary>
        protected ConcurrentBag<TProcessService> ProcessUnitQueue = new ConcurrentBag<TProcessService>();

        public ProcessUnitManager(int maxThreads)
        {
            _maxThreads = maxThreads;
        }

        public bool IsInProcess()
        {
            return InProcess;
        }

        public bool Add(TProcessService processUnit)
        {
            lock (ProcessUnitQueue)
            {
                ProcessUnitQueue.Add(processUnit);
            }
            return true;
        }


        public void StartProcess()
        {
            InProcess = true;
            StartProcessingUnits();
        }

        public void StopProcess()
        {
            InProcess = false;
        }

        public void CancelProcess()
        {
            DoCancelProcess = true;
        }

        public bool IsAlive() => IsProcessAlive;

        /// <summary>
        /// The NoBuffering partitioner hands out one unit at a time, so units added during the run
        /// are picked up while the bag is not yet empty. MaxDegreeOfParallelism must be positive or
        /// -1, so a maxThreads of 0 throws ArgumentOutOfRangeException.
        /// </summary>
        protected virtual void StartProcessingUnits()
        {
            IsProcessAlive = true;
            var parallelResult = Parallel.ForEach(Partitioner.Create(TakeUnits(), EnumerablePartitionerOptions.NoBuffering), new ParallelOptions { MaxDegreeOfParallelism = _maxThreads }, (unit, state) =>
            {
                unit?.DoProcess();
                // Checked after each unit: once StopProcess has run, units in progress finish but
                // no new ones start.
                if (!InProcess) state.Stop();
                return;
            });

            InProcess = false;
            IsProcessAlive = false;
        }

        /// <summary>
        /// Ends the enumeration as soon as a TryTake finds the bag empty.
        /// </summary>
        private IEnumerable<TProcessService> TakeUnits()
        {
            while (ProcessUnitQueue.TryTake(out var unit))
                yield return unit;
        }
    }
}
