/*
 * Blocks waiting threads until Signal has been called count times; an atomic decrement spots the
 * last call, which sets a manual-reset event that releases all waiters.
 */
using System.Threading;

namespace Prirenor.Archiving.Helpers
{
    internal class CountdownLatch
    {
        private int m_remain;
        private EventWaitHandle m_event;

        /// <summary>
        /// Count must be at least one; from zero or less, Signal never reaches zero and Wait blocks
        /// forever.
        /// </summary>
        public CountdownLatch(int count)
        {
            m_remain = count;
            m_event = new ManualResetEvent(false);
        }

        public void Signal()
        {
            // The last thread to signal also sets the event.
            if (Interlocked.Decrement(ref m_remain) == 0)
                m_event.Set();
        }

        public void Wait()
        {
            m_event.WaitOne();
        }
    }
}
