/*
 * Holds pushed JSON events in a thread-safe first-in, first-out collection and hands them out in
 * batches.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.Diagnostics.Collector.Cloud.OMS
{
    public class QueueService
    {
        public BlockingCollection<JObject> Events;

        public QueueService()
        {
            Events = new BlockingCollection<JObject>();
        }

        public bool Any()
        {
            return Events.Any();
        }

        public void Queue(JObject evn)
        {
            Events.Add(evn);
        }

        public IEnumerable<JObject> Dequeue(int size = 100)
        {
            List<JObject> batch = new List<JObject>();

            // Takes up to size items and stops early when empty: with 42 queued and size 100, all
            // 42 are returned, and a size of 0 returns an empty list.
            for (int count = 0; count != size; count++)
            {
                JObject element;
                if (!Events.TryTake(out element)) break;
                batch.Add(element);
            }

            return batch;
        }
    }

}
