/*
 * FIFO wrapper over an unbounded BlockingCollection that producers fill and the consumer drains in
 * batches, never blocking.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.UtilCommon.Logger.CloudLog.Util
{
    public class QueueService<T> : IQueueService<T> where T : class
    {
        public BlockingCollection<T> Traces;

        public QueueService()
        {
            this.Traces = new BlockingCollection<T>();
        }

        public bool Any()
        {
            return this.Traces.Any();
        }

        public void Queue(T entity)
        {
            this.Traces.Add(entity);
        }

        public int Count => this.Traces.Count;

        /// <summary>
        /// Takes items until size is reached or the collection is empty; size 0 returns nothing,
        /// and a negative size never equals i, so it drains everything.
        /// </summary>
        public IEnumerable<T> Dequeue(int size = 100)
        {
            List<T> result = new List<T>();
            T entity;
            for (int i = 0; i != size && this.Traces.TryTake(out entity); i++)
            {
                result.Add(entity);
            }

            return result;
        }


        /// <summary>
        /// Checks a snapshot copy, so items added or taken during the check are not seen.
        /// </summary>
        public bool Contains(System.Predicate<T> predicate)
        {
            return this.Traces.ToList().Exists(predicate);
        }
    }
}
