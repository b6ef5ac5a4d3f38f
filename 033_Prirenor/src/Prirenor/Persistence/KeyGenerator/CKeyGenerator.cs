namespace Prirenor.Persistence.KeyGenerator
{
    using System;
    using Prirenor.DA;
    using Prirenor.DA.Defs;
    using Prirenor.UtilCommon;
    using Prirenor.UtilCommon.Locks;

    /// <summary>
    /// Generates a unique key for Int or String identifiers
    /// </summary>
    public class CKeyGenerator
    {
        #region Fields
        /// <summary>
        /// Maintains a list of the already generated keys
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, KeyObject> m_odKeys = new System.Collections.Generic.Dictionary<string, KeyObject>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Count of Keys generated in the same Tick
        /// </summary>
        private static short m_iLastCount = short.MinValue;

        /// <summary>
        /// Stores the last tick that generated a key
        /// </summary>
        private static long m_iLastTime = System.DateTime.Now.Ticks;

        /// <summary>
        /// Size of the stack to be created for each query executed
        /// </summary>
        private static int m_iSTACK_SIZE;

        /// <summary>
        /// Semaphore to control queries
        /// </summary>
        private static CReaderWriterLockManager m_oRWLockMgr = new CReaderWriterLockManager();

        /// <summary>
        /// Generator instance
        /// </summary>
        private static CKeyGenerator m_oInstance = CreateInstance();

        /// <summary>
        /// Sync control obj
        /// </summary>
        private static readonly object m_oToLock = new object();

        /// <summary>
        /// Flag to note If the static unique value is already set or not
        /// </summary>
        private static bool m_bHostUniqueSet;

        /// <summary>
        /// Variable to store an int number unique to the SERVER (machine) hosting the IPS
        /// </summary>
        private static int m_iHostUnique;
        /// <summary>
        /// Variable to store an int number for the Unique
        /// </summary>
        private static int m_iUnique;
        /// <summary>
        /// Variable to store the time stamp to generate the Unique ID
        /// </summary>
        private static long m_iTime;
        /// <summary>
        /// Variable to store the counter
        /// </summary>
        private static short m_iCount;
        #endregion

        #region Private methods

        /// <summary>
        /// Creates a singleton instance of the Key Generator
        /// </summary>
        /// <returns>Unique instance of the class</returns>
        private static CKeyGenerator CreateInstance()
        {
            // Assigned here as well as by the field initializer, so the singleton exists before
            // the stack size is read.
            m_oInstance = new CKeyGenerator();
            // A missing ID_STACK_SIZE setting falls back to blocks of 50 ids; a present value must
            // convert to Int32 or type initialization fails.
            if (Prirenor.Settings.CSettingsFactory.Settings["ID_STACK_SIZE"] == null)
                m_iSTACK_SIZE = 50;
            else
                m_iSTACK_SIZE = Convert.ToInt32(Prirenor.Settings.CSettingsFactory.Settings["ID_STACK_SIZE"]);

            return m_oInstance;
        }
        /// <summary>
        /// Private so the only instance is the one built by CreateInstance.
        /// </summary>
        private CKeyGenerator()
        {
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Get an unique ID using a timestamp and a counter of keys per tick
        /// </summary>
        /// <returns>Key</returns>
        public static int GetKey()
        {
            lock (m_oToLock)
            {
                // The host value is drawn once per process and then reused for every key.
                if (!m_bHostUniqueSet)
                {
                    Random rnd = new Random();
                    m_iHostUnique = rnd.Next();
                    m_bHostUniqueSet = true;
                }

                m_iUnique = m_iHostUnique;

                //
                // Prepare next timestamp
                //

                if (m_iLastCount == Int16.MaxValue)
                {
                    // When the per-tick counter is used up, this waits until at least 65536 ticks
                    // have passed since the last stamp, then restarts the counter at
                    // short.MinValue.
                    bool IsOk = false;

                    while (!IsOk)
                    {
                        // Espera por mil milisegundos en caso de tenerse el ritmo de los ticks
                        long l_actiongTime = DateTime.Now.Ticks;
                        // 65536 ticks is about 6.6 ms, so a single one-second sleep is normally
                        // enough to pass this check.
                        if (l_actiongTime < m_iLastTime + 65536)
                        {
                            System.Threading.Thread.Sleep(1000);
                        }
                        else
                        {
                            m_iLastTime = l_actiongTime;
                            m_iLastCount = short.MinValue;
                            IsOk = true;
                        }
                    }
                }

                //
                // Create Unique ID from timestamp & count
                //
                m_iTime = m_iLastTime;
                // Post-increment: the current count is used and the stored counter moves on, so
                // the first key of a stamp uses short.MinValue.
                m_iCount = m_iLastCount++;

                // The tick count is truncated to its low 32 bits before the count is added.
                // Math.Abs throws OverflowException if the sum is exactly int.MinValue.
                return Math.Abs((int)m_iTime + m_iCount);
            }
        }

        /// <summary>
        /// Generates a unique key
        /// </summary>
        /// <returns>Unique key</returns>
        public static long GetKey(string generatorName)
        {
            // If the generator name has a '.' in it, assume that the name is <prefix>.name
            // and use just 'name' as the name. The search starts from the right because
            // <prefix> can have one or more '.' in it.
            int index = generatorName.LastIndexOf(".");
            // With "a.b.Case" only "Case" is kept. A name ending in '.' becomes empty.
            if (index > -1) generatorName = generatorName.Substring(index + 1);
            return m_oInstance.GetNextId(generatorName);
        }

        /// <summary>
        /// Drops every cached block, so the next request per generator reserves a fresh block from
        /// the database.
        /// </summary>
        public static void ResetKeyGenerator()
        {
            using (new CWriteLock(m_oRWLockMgr))
            {
                m_odKeys.Clear();
            }
        }

        /// <summary>
        /// Creates a new key stack to assign ids
        /// </summary>
        /// <param name="sGeneratorName">Generator name</param>
        /// <returns>First available key value</returns>
        private static KeyObject CreateKey(string sGeneratorName)
        {
            string sUGeneratorName = sGeneratorName.ToUpper();
            string sTableName;
            string sTablePK;

            CKeyGeneratorDA loKeyGeneratorDA = new CKeyGeneratorDA();            
            EntityMetadata metadata;

            // Entity metadata takes precedence. Otherwise the generator name is taken as the table
            // name, and the PK column is read from the schema; it may come back empty.
            if (loKeyGeneratorDA.TryGetEntityMetadata(sUGeneratorName, out metadata))
            {
                sTableName = metadata.TableName;
                sTablePK = metadata.PkColumn;
            }
            else
            {
                sTableName = sUGeneratorName;
                sTablePK = loKeyGeneratorDA.GetTablePK(sTableName);
            }

            // Returns the first id of the block reserved for this host.
            long lStart = CreateKey(sGeneratorName, sTableName, sTablePK);
            return new KeyObject(sGeneratorName, lStart, sTableName, sTablePK);
        }
        /// <summary>
        /// Reserves one block of m_iSTACK_SIZE ids and returns its first id. The increment and the
        /// read-back share one transaction, so the stored value marks the end of this host's block.
        /// </summary>
        private static long CreateKey(string sGeneratorName, string sTableName, string sTablePK)
        {

            string sUGeneratorName = sGeneratorName.ToUpper();
            CKeyGeneratorDA loKeyGeneratorDA = new CKeyGeneratorDA();

            try
            {
                loKeyGeneratorDA.BeginTransaction();

                // True means the row was newly inserted with -1, so it is reseeded from the
                // table's current maximum instead.
                if (loKeyGeneratorDA.SetNextSequenceValueConcurrentSafe(sUGeneratorName, m_iSTACK_SIZE, long.MaxValue, long.MinValue, -1))
                {
                    // Calculates next value for the sequence
                    long lNextValue;
                    if (!string.IsNullOrEmpty(sTableName) && !string.IsNullOrEmpty(sTablePK))
                    {
                        // It's a persisted entity
                        bool bMaxIsNull;
                        long lMaxNumberForTable = loKeyGeneratorDA.GetMaximumTablePKValue(sTableName, sTablePK, out bMaxIsNull);
                        if (bMaxIsNull)
                        {
                            // An empty table gives a stored value of 50 (with the default size),
                            // so the block is 1..50.
                            lNextValue = m_iSTACK_SIZE;
                        }
                        else
                        {
                            // Example with size 50 and max id 1200: stored 1250, block 1201..1250.
                            // Near Int64.MaxValue the value becomes Int64.MinValue, so the
                            // addition cannot overflow.
                            lNextValue = (lMaxNumberForTable < Int64.MaxValue - m_iSTACK_SIZE) ? lMaxNumberForTable + m_iSTACK_SIZE : Int64.MinValue;
                        }
                    }
                    else
                    {
                        lNextValue = m_iSTACK_SIZE;
                    }

                    loKeyGeneratorDA.UpdateSequenceValue(sUGeneratorName, lNextValue);
                }

                bool bIsNull;

                long lStart = loKeyGeneratorDA.GetSequenceValue(sUGeneratorName, out bIsNull);

                // The sequence must exist at this point
                if (bIsNull)
                {
                    throw new Exception(string.Format("The sequence '{0}' does not exist.", sUGeneratorName));
                }

                // The stored value is the last id of the block. The first id is stored - size + 1;
                // for example 1250 - 50 + 1 = 1201.
                lStart = lStart - m_iSTACK_SIZE;

                loKeyGeneratorDA.Commit();
                return lStart + 1;
            }
            catch (System.Exception)
            {
                if (loKeyGeneratorDA != null)
                {
                    loKeyGeneratorDA.Rollback();
                }

                // The connection is reset after a rollback so that a retry starts on a fresh
                // connection.
                loKeyGeneratorDA.RestartConnnection();
                throw;
            }
        }

        private long GetNextId(string sGeneratorName)
        {
            // The read lock covers the cache lookup. The write lock is taken only for a miss, and
            // the dictionary is checked again under it, because another thread may have added the
            // entry in the meantime.
            using (new CReadLock(m_oRWLockMgr))
            {
                KeyObject keyObject;

                if (!m_odKeys.TryGetValue(sGeneratorName, out keyObject))
                {
                    using (new CWriteLock(m_oRWLockMgr))
                    {
                        if (!m_odKeys.TryGetValue(sGeneratorName, out keyObject))
                        {
                            int iCurrentTry = 0;
                            bool bSu = false;

                            while (!bSu)
                            {
                                try
                                {
                                    keyObject = CreateKey(sGeneratorName);
                                    m_odKeys.Add(sGeneratorName, keyObject);
                                    bSu = true;
                                }
                                catch (Exception)
                                {
                                    iCurrentTry++;
                                    bSu = false;

                                    // Up to 100 attempts 50 ms apart, about 5 s in total, before
                                    // the last exception is passed to the caller.
                                    if (iCurrentTry >= 100)
                                    {
                                        throw;
                                    }

                                    System.Threading.Thread.Sleep(50);
                                } // try/catch
                            } // while
                        } // keyObject == null
                    } // lock
                }

                return keyObject.NextId();
            } // lock
        }
        #endregion

        /// <summary>
        /// Holds the current block for one generator and hands out ids from it in sequence, one at
        /// a time.
        /// </summary>
        private class KeyObject
        {
            #region Fields
            private long m_iId;
            private int m_iUpdates = 0;
            private string m_sGeneratorName;
            private string m_sTableName;
            private string m_sTablePK;
            #endregion

            #region Setters / Getters
            public KeyObject(string generatorName, long id, string sTableName, string sTablePK)
            {
                m_iId = id;
                m_sGeneratorName = generatorName;
                m_iUpdates = 0;
                m_sTableName = sTableName;
                m_sTablePK = sTablePK;
            }

            public long NextId()
            {
                long result = -1;

                lock (this)
                {
                    int currentTry = 0;
                    bool su = false;

                    while (!su)
                    {
                        try
                        {
                            // -1 marks a failed refill. The next call retries the reservation
                            // before handing out an id.
                            if (m_iId == -1)
                            {
                                AttemptToCreateKey();
                            }

                            result = m_iId;
                            m_iId++;
                            m_iUpdates++;

                            // After m_iSTACK_SIZE ids the next block is reserved at once, so this
                            // call pays the database cost rather than the following one.
                            if (m_iUpdates >= m_iSTACK_SIZE)
                            {
                                AttemptToCreateKey(); // Try to create a new key
                                // If the new block starts at the id just returned, that id is
                                // skipped so it is not handed out twice.
                                if (result.Equals(m_iId)) m_iId++; // If the new key equals the last one returned, skip it to AVOID DUPLICATION
                            }

                            su = true;
                        }
                        catch (Exception)
                        {
                            currentTry++;
                            su = false;

                            if (currentTry >= 100)
                            {
                                throw;
                            }

                            System.Threading.Thread.Sleep(50);
                        }
                    }
                }

                return result;
            }

            private void AttemptToCreateKey()
            {
                // The counter is reset before the call, so a failed refill still starts a fresh
                // count on retry.
                m_iUpdates = 0;

                try
                {
                    m_iId = CKeyGenerator.CreateKey(this.m_sGeneratorName, m_sTableName, m_sTablePK);
                }
                catch
                {
                    // Leaves the object marked for a retry on the next NextId call.
                    m_iId = -1;
                    throw;
                }
            }
            #endregion
        }
    }
}
