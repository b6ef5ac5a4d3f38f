/*
 * First-in, first-out list of process units guarded by a lock on the list. Add appends at the end
 * and Next removes and returns the head.
 */
using System.Collections.Generic;

namespace Prirenor.Archiving.Threading
{
    internal class ProcessUnitList<TProcessService> where TProcessService : IProcessUnit
    {
        readonly LinkedList<TProcessService> _dataList = new LinkedList<TProcessService>();

        public void Add(TProcessService dataInfo)
        {
            lock (_dataList)
            {
                _dataList.AddLast(dataInfo);
            }
        }

        /// <summary>
        /// Returns default, which is null for reference types, when the list is empty, so callers
        /// must check before using the result.
        /// </summary>
        public TProcessService Next()
        {
            lock (_dataList)
            {
                var result = default(TProcessService);

                if (_dataList.First != null)
                {
                    result = _dataList.First.Value;
                    _dataList.RemoveFirst();
                }

                return result;
            }
        }

        /// <summary>
        /// Read without the lock, so the value may already be stale when another thread is adding
        /// or taking.
        /// </summary>
        public int Count() => _dataList.Count;
    }
}
