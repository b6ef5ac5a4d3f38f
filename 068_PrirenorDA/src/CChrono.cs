#region

using Prirenor.DA.Common.Collections.ThreadSafe;
using Prirenor.UtilCommon.Locks;
using System;
using System.Collections.Generic;

#endregion

namespace Prirenor.DA
{
    /// <summary>
    /// Chronometer utility
    /// Allows to measure different processes by thread
    /// </summary>
    public class CChrono
    {
        /// <summary>
        /// Per-thread state keyed by ManagedThreadId. The inner dictionary maps a measurement key
        /// to milliseconds. m_htRefs holds how many extra Register calls the thread has made.
        /// </summary>
        static Dictionary<Int32, Dictionary<string, int>> m_htIdentifier = new Dictionary<Int32, Dictionary<string, int>>();
        static Dictionary<Int32, Int32> m_htRefs = new Dictionary<Int32, Int32>();        

        public static string prefixDB = "DB";

        private static CReaderWriterLockManager m_oRWLockMgr = new CReaderWriterLockManager();

        public CChrono()
        {
        }

        /// <summary>
        /// Contador utilizado por CMesures
        /// </summary>
        public static Dictionary<string, int> Counters
        {
            get
            {
                // Returns null for a thread that has not called Register, so callers must check
                // for null.
                return GetCurrentThreadCounter();
            }
        }

        /// <summary>
        /// Register initialization
        /// </summary>
        public static void RegisterInit()
        {
            // Any existing table for this thread is dropped first, so the following Register
            // starts from an empty table with a count of 0.
            using (new CWriteLock(m_oRWLockMgr))
            {
                try
                {
                    int iThreadId = (int)System.Threading.Thread.CurrentThread.ManagedThreadId;
                    if (m_htIdentifier.ContainsKey(iThreadId))
                    {
                        m_htIdentifier.Remove(iThreadId);
                        m_htRefs.Remove(iThreadId);
                    }
                }
                catch
                {
                    // If this step fails, registration is skipped entirely.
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

        /// <summary>
        /// Registrar el uso del cronómetro para el thread actual
        /// </summary>
        public static void Register()
        {
            using (new CWriteLock(m_oRWLockMgr))
            {
                try
                {
                    int iThreadId = (int)System.Threading.Thread.CurrentThread.ManagedThreadId;
                    if (!m_htIdentifier.ContainsKey(iThreadId))
                    {
                        // The first registration creates the table with a count of 0. Each further
                        // Register only increments the count and keeps the existing table.
                        m_htIdentifier.Add(iThreadId, new Dictionary<string, int>());
                        m_htRefs.Add(iThreadId, 0);
                    }
                    else
                    {
                        m_htRefs[iThreadId] += 1;
                    }
                }
                catch
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Elimina el registro del cronómetro para el thread actual
        /// </summary>
        public static void Unregister()
        {
            using (new CWriteLock(m_oRWLockMgr))
            {
                try
                {
                    int iThreadId = (int)System.Threading.Thread.CurrentThread.ManagedThreadId;
                    if (m_htIdentifier.ContainsKey(iThreadId) && m_htRefs.ContainsKey(iThreadId))
                    {
                        m_htRefs[iThreadId] -= 1;
                        if (m_htRefs[iThreadId] < 0)
                        {
                            m_htIdentifier.Remove(iThreadId);
                            m_htRefs.Remove(iThreadId);
                        }
                    }
                }
                catch
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Reinicia el estado de las mediciones
        /// </summary>
        public static void Reset(string sKey)
        {
            try
            {
                //Obtiene lista actual
                Dictionary<string, Int32> htTable = GetCurrentThreadCounter();
                // Threads without a table are ignored silently, so timing calls cost nothing when
                // measurement is not registered.
                if (htTable == null)
                {
                    return;
                }

                if (!htTable.ContainsKey(sKey))
                {
                    htTable.Add(sKey, 0);
                }
                else
                {
                    htTable[sKey] = 0;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Inicia la medición de tiempo
        /// </summary>
        public static void Start(string sKey)
        {
            try
            {
                //Obtiene lista actual
                Dictionary<string, Int32> htTable = GetCurrentThreadCounter();
                if (htTable == null)
                {
                    return;
                }

                // A new key starts at 0, so the first Start stores the current tick count.
                if (!htTable.ContainsKey(sKey))
                {
                    htTable.Add(sKey, 0);
                }

                //Resta el valor anterior si existe
                int iOldValue = htTable[sKey];

                // Tick count of milliseconds since computer start
                Int32 iTicks = Environment.TickCount;

                // Medir el tiempo contrario manera sincronizada
                // Incrementa el tiempo anterior
                // Resta el resultado anterior
                if (iOldValue <= iTicks)
                {
                    // Start and Stop both store ticks minus the stored value, so Reset, Start and
                    // Stop leave the elapsed milliseconds. Example: Reset gives 0, Start at 5000
                    // stores 5000, and Stop at 5300 stores 300. A further Start at 6000 stores
                    // 5700, and Stop at 6100 stores 400, the sum of both intervals.
                    htTable[sKey] = iTicks - iOldValue;
                }
                else
                {
                    htTable[sKey] = Int32.MaxValue - iOldValue + iTicks;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Detiene la medición de tiempo
        /// </summary>
        public static void Stop(string sKey)
        {
            try
            {
                //Obtiene lista actual
                Dictionary<string, Int32> htTable = GetCurrentThreadCounter();
                if (htTable == null)
                {
                    return;
                }

                // Stop on a key that was never started or reset does nothing.
                if (!htTable.ContainsKey(sKey))
                {
                    return;
                }

                //Valor anterior
                int iOldValue = htTable[sKey];

                // Tick count of milliseconds since computer start
                Int32 iTicks = Environment.TickCount;

                // Medir el tiempo contrario manera sincronizada
                // Incrementa el tiempo anterior
                // Resta el resultado anterior
                if (iOldValue <= iTicks)
                {
                    htTable[sKey] = iTicks - iOldValue;
                }
                else
                {
                    htTable[sKey] = Int32.MaxValue - iOldValue + iTicks;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Obtiene el diccionario con los tiempos medidos para el thread actual
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, Int32> GetCurrentThreadCounter()
        {
            // The read lock covers only the outer map. The returned table is used without a lock,
            // so each thread must touch only its own table.
            using (new CReadLock(m_oRWLockMgr))
            {
                try
                {
                    int iThreadId = (int)System.Threading.Thread.CurrentThread.ManagedThreadId;

                    Dictionary<string, Int32> htValue;
                    if (!m_htIdentifier.TryGetValue(iThreadId, out htValue))
                    {
                        htValue = null;
                    }
                    return htValue;
                }
                catch
                {
                    return null;
                }
            }
        }
    }
}
