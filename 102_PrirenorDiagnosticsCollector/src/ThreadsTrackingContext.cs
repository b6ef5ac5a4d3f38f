/*
 * Keeps one TrackingRoot per managed thread ID for scheduler sources. It also records which event
 * caused a root to be created, so that DisposeCreatedRoots can later remove that root even when
 * called from another thread.
 */
using System.Collections.Concurrent;
using System.Threading;

namespace Prirenor.Diagnostics.Collector
{
	internal class ThreadsTrackingContext : TrackingContextBase
	{
		private ConcurrentDictionary<int, TrackingRoot> roots = new ConcurrentDictionary<int, TrackingRoot>();
		private ConcurrentDictionary<DiagnosticEvent, int> rootCreators = new ConcurrentDictionary<DiagnosticEvent, int>();

		internal ThreadsTrackingContext()
		{
			SourceType = SourceType.Scheduler;
		}

		public override DiagnosticEvent OpenRoot()
		{
			int threadid = Thread.CurrentThread.ManagedThreadId;

			if (!roots.ContainsKey(threadid))
			{
				roots.AddOrUpdate(threadid, new TrackingRoot(), (int k, TrackingRoot v) => { return new TrackingRoot(); });
			}
			// The returned BATime is not attached to the thread's root here.
			var newEvent = new BATime("Thread");
			return newEvent;
		}

		public override TrackingRoot GetCurrentRoot()
		{
			int threadid = Thread.CurrentThread.ManagedThreadId;
			if (!roots.ContainsKey(threadid))
				return null;
			return roots[threadid];
		}

		public override TrackingRoot GetOrCreateCurrentRoot(DiagnosticEvent evt)
		{
			int threadid = Thread.CurrentThread.ManagedThreadId;

			if (!roots.ContainsKey(threadid))
			{
				roots.AddOrUpdate(threadid, new TrackingRoot(), (int k, TrackingRoot v) => { return new TrackingRoot(); });
				// Only the event that triggered creation is recorded as creator, and only if it is
				// not already recorded for another thread.
				if (!rootCreators.ContainsKey(evt))
				{
					rootCreators.AddOrUpdate(evt, threadid, (DiagnosticEvent k, int v) => { return threadid;});
				}
			}
			return roots[threadid];
		}

		public override void DisposeCreatedRoots(DiagnosticEvent evt)
		{
			// Removes the root of the thread recorded for this event, which may differ from the
			// calling thread, and then forgets the creator entry.
			if (rootCreators.ContainsKey(evt))
			{
				TrackingRoot root;
				roots.TryRemove(rootCreators[evt], out root);
				int thread;
				rootCreators.TryRemove(evt, out thread);
			}
		}

		public override void CloseRoot()
		{
			int threadid = Thread.CurrentThread.ManagedThreadId;
			TrackingRoot root;

			// While the key still exists but removal fails, it retries every 5 ms. It stops at
			// once when the thread has no root.
			while (!roots.TryRemove(threadid, out root))
			{
				if (!roots.ContainsKey(threadid))
					break;
				Thread.Sleep(5);
			}
		}
	}
}
