using System;
using System.Collections.Generic;

namespace Prirenor.UtilCommon.Logger.CloudLog.Util
{
    /// <summary>
    /// FIFO buffer of the cloud log consumer (QueueService).
    /// </summary>
    public interface IQueueService<T> where T : class
    {
        int Count { get; }
        bool Any();
        void Queue(T entity);
        IEnumerable<T> Dequeue(int size = 100);
        bool Contains(Predicate<T> predicate);
    }
}
