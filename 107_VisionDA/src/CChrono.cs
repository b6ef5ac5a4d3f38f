/*
 * Keeps named millisecond stopwatches for each thread, in a dictionary indexed by managed thread
 * id. A thread must call Register or RegisterInit before Reset, Start or Stop have any effect. For
 * an unregistered thread those three do nothing, because GetCurrentThreadCounter returns null.
 * Registration is reference counted, so nested Register and Unregister pairs share one set of
 * counters. The two shared maps are only changed under the write lock.
 */
using System;
using System.Collections.Generic;

using Vision.Defs;
using Vision.Settings;
using PrireNor.Commons.Collections;
using Prirenor.UtilCommon.Locks;

namespace Vision.DA
{
    public class CChrono
    {
        /// <summary>
        /// Maps a thread id to that thread's counters, each counter being a name and its
        /// accumulated milliseconds.
        /// </summary>
        private static CDictionary<int, CDictionary<string, int>> m_htIdentifier = new CDictionary<int, CDictionary<string, int>>();
        /// <summary>
        /// Counts extra registrations for each thread id. It is 0 after the first Register, so N
        /// Register calls need N Unregister calls before the entry is dropped.
        /// </summary>
        private static CDictionary<int, int> m_htRefs = new CDictionary<int, int>();
        public static string prefixDB = "DB";
        private static CReaderWriterLockManager m_oRWLockMgr = new CReaderWriterLockManager();

        public static CDictionary<string, int> Counters
        {
            get
            {
                return GetCurrentThreadCounter();
            }
        }

		/// <summary>
		/// Discards any counters and count left for this thread, then registers it afresh with
		/// count 0.
		/// </summary>
		public static void RegisterInit()
		{
			using (CWriteLock locker = new CWriteLock(m_oRWLockMgr))
			{
				try
				{
					int iCurrentThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;

					if (m_htIdentifier.ContainsKey(iCurrentThreadId))
					{
						m_htIdentifier.Remove(iCurrentThreadId);
						m_htRefs.Remove(iCurrentThreadId);
					}
				}
				catch
				{
					return;
				}
			}

			try
			{
				Register();
			}
			catch (Exception)
			{
				Unregister();
			}
		}

        public static void Register()
        {
			using (CWriteLock locker = new CWriteLock(m_oRWLockMgr))
			{
				try
				{
					int iCurrentThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;

					// The first registration creates empty counters with count 0. Each later one
					// only increments the count and keeps the existing counters.
					if (!m_htIdentifier.ContainsKey(iCurrentThreadId))
					{
						m_htIdentifier.Add(iCurrentThreadId, new CDictionary<string, int>());
						m_htRefs.Add(iCurrentThreadId, 0);
					}
					else
						m_htRefs[iCurrentThreadId] = m_htRefs[iCurrentThreadId] + 1;
				}
				catch
				{ return; }
			}
        }

        public static void Unregister()
        {
			using (CWriteLock locker = new CWriteLock(m_oRWLockMgr))
			{
				try
				{
					int iCurrentThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;

					if (m_htIdentifier.ContainsKey(iCurrentThreadId) && m_htRefs.ContainsKey(iCurrentThreadId))
					{
						m_htRefs[iCurrentThreadId] = m_htRefs[iCurrentThreadId] - 1;

						// The count drops below zero only on the call that matches the first
						// Register. For example, Register twice gives count 1; one Unregister
						// gives 0 and keeps the entry; a second gives -1 and removes it.
						if (m_htRefs[iCurrentThreadId] < 0)
						{
							m_htIdentifier.Remove(iCurrentThreadId);
							m_htRefs.Remove(iCurrentThreadId);
						}
					}
				}
				catch
				{ return; }
			}
        }

        public static void Reset(string sKey)
        {
            try
            {
				CDictionary<string, int> oCounter = GetCurrentThreadCounter();
                if (oCounter == null)
                    return;

                // Reset stores 0, so the next Start records the raw tick count as its start mark.
                if (!oCounter.ContainsKey(sKey))
                    oCounter.Add(sKey, 0);
                else
                    oCounter[sKey] = 0;
            }
            catch
            { } //for unregistered Identifiers
        }

        /// <summary>
        /// Start the chrono for a thread in millisecond
        /// </summary>        
        public static void Start(string sKey)
        {
            try
            {
                CDictionary<string, int> oCounter = GetCurrentThreadCounter();
                if (oCounter == null)
                    return;

                if (!oCounter.ContainsKey(sKey))
                    oCounter.Add(sKey, 0);

                //Time Calculation Operation (milliseconds)
                int iBegin = oCounter[sKey];
                // Start stores the current tick minus the stored value, so Stop's tick minus that
                // value adds the new interval to the previous total. For example, Reset stores 0,
                // Start at 1000 stores 1000, and Stop at 1250 stores 250. Then Start at 2000
                // stores 1750, and Stop at 2100 stores 350.
                int iStop = Environment.TickCount;

                // Environment.TickCount is a signed int that can wrap. When the stored value is
                // above the current tick, the other formula is used.
                if (iBegin <= iStop)
                    oCounter[sKey] = iStop - iBegin;
                else
                    oCounter[sKey] = Int32.MaxValue - iBegin + iStop;
            }
            catch
            { } //for unregistered Identifiers    
        }

        /// <summary>
        /// Stop the chrono for a thread in millisecond
        /// </summary>
        public static void Stop(string sKey)
        {
            try
            {
				CDictionary<string, int> oCounter = GetCurrentThreadCounter();
				if (oCounter == null)
					return;

				// Calling Stop with no earlier Start or Reset for this key leaves the counters
				// untouched.
				if (!oCounter.ContainsKey(sKey))
					return;

                int iBegin = oCounter[sKey];
                int iStop = Environment.TickCount;

                if (iBegin <= iStop)
                    oCounter[sKey] = iStop - iBegin;
                else
                    oCounter[sKey] = Int32.MaxValue - iBegin + iStop;
            }
            catch
            { } //for unregistered Identifiers
        }

        /// <summary>
        /// Looks up the calling thread's counters under the read lock. Returns null when the thread
        /// is not registered or when the lookup throws.
        /// </summary>
        public static CDictionary<string, int> GetCurrentThreadCounter()
        {
			using (CReadLock locker = new CReadLock(m_oRWLockMgr))
			{
				try
				{
					int iCurrentThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;

					CDictionary<string, int> oCounter;
					if (!m_htIdentifier.TryGetValue(iCurrentThreadId, out oCounter))
						oCounter = null;

					return oCounter;
				}
				catch
				{
					return null;
				}
			}
        }
    }
}
