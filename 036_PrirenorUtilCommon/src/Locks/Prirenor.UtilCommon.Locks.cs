/*
 * Scoped reader/writer locking over a ReaderWriterLock: constructing a CReadLock or CWriteLock
 * acquires the lock and Dispose releases it, so they belong in using blocks. A write lock
 * requested while the same thread holds the read lock is upgraded rather than acquired outright.
 * On Dispose it is downgraded, which hands the read lock back to that thread.
 */
using System;
using System.Threading;

namespace Prirenor.UtilCommon.Locks
{
	public abstract class CBaseLock : IDisposable
	{
		protected CReaderWriterLockManager m_oLockMgr;

		public abstract void Dispose();

		protected CBaseLock(CReaderWriterLockManager oLockMgr)
		{
			m_oLockMgr = oLockMgr;
		}

	}

	public class CReadLock : CBaseLock
	{
		private bool m_bAlreadyHasWriterLock;

		public CReadLock(CReaderWriterLockManager oLockMgr) : base(oLockMgr)
		{
			// Waits up to one second. On timeout ReaderWriterLock throws ApplicationException and
			// the object is never created.
			this.m_bAlreadyHasWriterLock = m_oLockMgr.GetReadLock();
		}

        public override void Dispose()
		{
			m_oLockMgr.ReleaseReadLock(m_bAlreadyHasWriterLock);
			// Clearing the manager makes a second Dispose throw NullReferenceException, so each
			// lock must be disposed exactly once.
			m_oLockMgr = null;
			GC.SuppressFinalize(this);
		}
	}

	public class CWriteLock : CBaseLock
	{
		private CUpgradeReaderToWriterLockCookie m_oUpgradeLockCookie;

		private bool IsUpgradeFromReaderToWriter
		{
			get
			{
				return m_oUpgradeLockCookie != null;
			}
		}

		public CWriteLock(CReaderWriterLockManager oLockMgr) : base(oLockMgr)
		{
			// Reader ownership is tracked per thread, so the upgrade path is taken only when this
			// thread holds the read lock. The cookie saved there is required to restore that read
			// lock on Dispose.
			if(! m_oLockMgr.IsReaderLockHeld)
				m_oLockMgr.GetWriteLock();
			else
			{
				this.m_oUpgradeLockCookie = new CUpgradeReaderToWriterLockCookie();
				m_oLockMgr.GetUpgradedWriteLock(ref this.m_oUpgradeLockCookie.m_oLockCookie);
			}
		}

		public override void Dispose()
		{
			if(! IsUpgradeFromReaderToWriter)
			{
				m_oLockMgr.ReleaseWriteLock();
			}
			else
			{
				m_oLockMgr.ReleaseUpgradedWriteLock(ref m_oUpgradeLockCookie.m_oLockCookie);
			}

			m_oLockMgr = null;
			GC.SuppressFinalize(this);
		}
	}

	// simple class to contain a LockCookie
	internal class CUpgradeReaderToWriterLockCookie
	{
        public LockCookie m_oLockCookie;
	}

	public class CReaderWriterLockManager
	{
        [NonSerialized]
		private ReaderWriterLock m_oLockMgr = new ReaderWriterLock();
		/// <summary>
		/// Timeouts are in milliseconds: 1 s for readers and 3 s for writers, while upgrades use
		/// their own 6 s.
		/// </summary>
		const int m_iReadersTimeout = 1000;
		const int m_iWritersTimeout = 3000;

        public bool IsReaderLockHeld
        {
            get
            {
                return m_oLockMgr.IsReaderLockHeld;
            }
        }
        public bool IsWriterLockHeld
        {
            get
            {

                return m_oLockMgr.IsWriterLockHeld;
            }
        }

		public CReaderWriterLockManager()
		{}

		public bool GetReadLock()
		{          

			bool bAlreadyHasWriterLock =false;          
         
			m_oLockMgr.AcquireReaderLock(m_iReadersTimeout);
			return bAlreadyHasWriterLock;
		}
		public void ReleaseReadLock(bool bAlreadyHasWriterLock)
		{
		    m_oLockMgr.ReleaseReaderLock();
		}

		public void GetWriteLock()
		{
			m_oLockMgr.AcquireWriterLock(m_iWritersTimeout);
		}

		public void ReleaseWriteLock()
		{
			m_oLockMgr.ReleaseWriterLock();
		}

		public void GetUpgradedWriteLock(ref LockCookie oLockCookie)
		{
			oLockCookie = m_oLockMgr.UpgradeToWriterLock(6000);
		}

		public void ReleaseUpgradedWriteLock(ref LockCookie oLockCookie)
		{
			m_oLockMgr.DowngradeFromWriterLock(ref oLockCookie);
		}
	}
}
