using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Persistence;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using LanguageExt;
using static LanguageExt.Prelude;


namespace Prirenor.Persistence.KeyGenerator
{
    /// <summary>
    /// Registered as a singleton, so every caller shares one map of generators and one host-only
    /// counter.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class KeyGenerator : Prirenor.Interfaces.Persistence.IKeyGenerator
    {
        private HashMap<string, KeyObject> _keyGenerators;  
        private readonly int _stackSize;
        private bool _hasHostOnlySeq;
        private int _hostOnlySeqLastCount;
        private long _hostOnlySeqLastTime;
        private long _hostOnlySeqCurrentTime;

        private readonly ReaderWriterLockSlim _keyGeneratorMapLock;
        private readonly ReaderWriterLockSlim _hostOnlySequenceLock;
        private readonly ReaderWriterLockSlim _nextIdWithGeneratorName;

        private readonly IDataServiceFactory _databaseFactory; 

        public KeyGenerator(IDataServiceFactory databaseFactory)
        {
            _keyGenerators = HashMap<string, KeyObject>();
            _hostOnlySeqLastCount = Int16.MinValue;
            _hostOnlySeqLastTime = DateTime.Now.Ticks;
            _databaseFactory = databaseFactory;

            // ID_STACK_SIZE sets how many ids each database reservation covers; if the setting is
            // absent, 50 is used.
            var ss = GetCurrentStackSize();

            if (ss == null)
            {
                _stackSize = 50;
            }
            else
            {
                _stackSize = Convert.ToInt32(ss);
            }

            _keyGeneratorMapLock = new ReaderWriterLockSlim();
            _hostOnlySequenceLock = new ReaderWriterLockSlim();
            _nextIdWithGeneratorName = new ReaderWriterLockSlim();
        }

        private static String GetCurrentStackSize()
        {
            return CSettingsFactory.Settings["ID_STACK_SIZE"];
        }

        /// <summary>
        /// The key is the low 32 bits of the last recorded tick time plus a counter that runs from
        /// Int16.MinValue + 1 upward, with the sign removed. The write lock keeps the counter and
        /// the time consistent with each other.
        /// </summary>
        public int GetHostOnlyKey()
        {
            _hostOnlySequenceLock.EnterUpgradeableReadLock();
            try
            {
                _hostOnlySequenceLock.EnterWriteLock();
                try
                {
                        
                if (!_hasHostOnlySeq)
                {
                    if (!_hasHostOnlySeq)
                    {
                        var random = new byte[32];
                        var randomNumberGenerator = System.Security.Cryptography.RandomNumberGenerator.Create();
                        randomNumberGenerator.GetBytes(random);
                        _hasHostOnlySeq = true;
                    }
                }

                    
                    // After 65535 keys within one time slot, wait until at least 65535 ticks have
                    // passed since the slot began, so the new slot's keys cannot repeat the old
                    // slot's keys, then start a new slot with the counter reset.
                    if (_hostOnlySeqLastCount >= Int16.MaxValue)
                    {
                        // If counter exceeds, wait until new time is available
                        // Counter is used only in case of having multiple keys generated
                        // in the current time interval
                        bool generated = false;
                        while (!generated)
                        {
                            long now = DateTime.Now.Ticks;
                            if (now < _hostOnlySeqLastTime + (Int16.MaxValue - Int16.MinValue))
                            {
                                // The sleep is much longer than the 65535-tick threshold, so the
                                // loop almost always ends after one sleep.
                                Thread.Sleep(1000);
                            }
                            else
                            {
                                _hostOnlySeqLastTime = now;
                                _hostOnlySeqLastCount = Int16.MinValue;
                                generated = true;
                            }
                        }
                    }

                    _hostOnlySeqCurrentTime = _hostOnlySeqLastTime;
                    var currentSeqTime = _hostOnlySeqCurrentTime;
                    // For example, a slot time ending in ...000 gives -32767 on the first call,
                    // and the next call in the same slot gives one more.
                    var currentSeqCount = Interlocked.Increment(ref _hostOnlySeqLastCount);
                    return Math.Abs((int)(currentSeqTime + currentSeqCount));
                }
                finally
                {
                    _hostOnlySequenceLock.ExitWriteLock();
                }
            }
            finally
            {
                _hostOnlySequenceLock.ExitUpgradeableReadLock();
            }
        }

        public Guid GetKey()
        {
            return Guid.NewGuid();
        }

        /// <summary>
        /// Holds one sequence's reserved block in memory and hands out ids from it until the block
        /// is used up.
        /// </summary>
        private class KeyObject
        {
            /// <summary>
            /// Current Id that will be returned on next call to the Key generator
            /// </summary>
            long _currentId;

            /// <summary>
            /// Number of ids handed out from the current block.
            /// When it reaches the stack size, a new block of ids is reserved
            /// and the counter is reset to 0.
            /// </summary>
            int _updateAmount;

            /// <summary>
            /// The name of the key generator used as sequence name on the BAGeneratorTable
            /// </summary>
            private readonly string _generatorName;

            /// <summary>
            /// Stack Size, the amount of ids reserved on each request to the database.
            /// </summary>
            private readonly int _stackSize;

            /// <summary>
            ///  a link to the key generator instance
            /// </summary>
            private readonly Prirenor.Interfaces.Persistence.IKeyGenerator _keyGenerator;


            readonly ReaderWriterLockSlim _lock;

            /// <summary>
            /// Table whose maximum primary key seeds the sequence
            /// </summary>
            private readonly string _tableName;

            /// <summary>
            /// Primary key column of the table
            /// </summary>
            private readonly string _tablePK;

            /// <summary>
            /// Key generator constructor.
            /// It is passed all the information 
            /// that a new KeyGenerator requires and could not be immediatelly calculated.
            /// </summary>
            /// <param name="generatorName">
            /// The name of the key generator used as sequence name on the 
            /// BAGeneratorTable
            /// </param>
            /// <param name="currentId">First id of the reserved block</param>
            /// <param name="sTablePK">Primary key column of the table</param>
            /// <param name="sTableName">Table whose maximum primary key seeds the sequence</param>
            /// <param name="stackSize">Amount of ids reserved on each request</param>
            /// <param name="keyGenerator">link to the key generator instance</param>
            internal KeyObject(string generatorName, long currentId, int stackSize, string sTableName, string sTablePK, Prirenor.Interfaces.Persistence.IKeyGenerator keyGenerator)
            {
                _currentId = currentId;
                _generatorName = generatorName;
                _stackSize = stackSize;
                _updateAmount = 0;
                _keyGenerator = keyGenerator;
                _lock = new ReaderWriterLockSlim();
                _tableName = sTableName;
                _tablePK = sTablePK;
            }

            /// <summary>
            /// Returns a new id from the block defined by _currentId.
            /// When the block runs out, a new block of ids is reserved in the database.
            /// If a previous reservation failed (_currentId is -1), a new block is reserved first.
            /// Failures are retried up to 100 times.
            /// </summary>
            /// <returns>a long as next id</returns>
            public long NextId()
            {
                // -1 also means "no value". NextId either returns an id or throws after 100 failed
                // attempts.
                var value = -1L;
                _lock.EnterUpgradeableReadLock();
                try
                {
                    _lock.EnterWriteLock();
                    try
                    {
                        int tries = 0;
                        while (true)
                        {
                            try
                            {
                                // -1 marks a failed reservation, so a fresh block must be fetched
                                // before any id is handed out.
                                if (_currentId == -1)
                                {
                                        if(_currentId == -1) 
                                        {
                                        AttemptToCreateKey();
                                        }
                                }

                                // Returns the current id and then advances it. For example, with a
                                // block starting at 101, calls return 101, 102, and so on.
                                value = Interlocked.Increment(ref _currentId) - 1;
                                Interlocked.Increment(ref _updateAmount);
                                // After stackSize ids, such as 101..150 with a size of 50, the
                                // next block is reserved right away so the following call starts
                                // from it.
                                if (_updateAmount >= _stackSize && _updateAmount >= _stackSize)
                                {
                                    AttemptToCreateKey();

                                    // Skips the new block's first id if it equals the id just
                                    // returned, so the same value is never handed out twice.
                                    if (value.Equals(_currentId))
                                    {
                                        _currentId++;
                                    }
                                    
                                }

                                break;
                            }
                            catch (Exception)
                            {
                                // Each failure waits 50 ms, so at most about 5 seconds are spent
                                // before the last exception is rethrown.
                                Interlocked.Increment(ref tries);
                                if (tries >= 100)
                                    throw;
                                
                                Thread.Sleep(50);
                            }
                        }
                    }
                    finally
                    {
                        _lock.ExitWriteLock();
                    }
                }
                finally
                {
                    _lock.ExitUpgradeableReadLock();
                }
                return value;
            }

            private void AttemptToCreateKey()
            {
                // The counter is reset before the database call. On failure _currentId becomes -1,
                // which forces a new reservation on the next call.
                _updateAmount = 0;
                    try 
                    {
                        //reserve a new block of ids when the stack is empty
                        _currentId = _keyGenerator.CreateOrUpdateKeyGenerator(
                                        _generatorName,
                                        _tableName,
                                        _tablePK);
                    }
                    catch
                    {
                        _currentId = -1;
                        throw;
                    }
               
            }
        }

        /// <summary>
        /// Drops every cached block. The next GetKey for each name reserves a new block, and the
        /// ids left in old blocks are never used.
        /// </summary>
        public void ResetKeyGenerators()
        {
            _keyGeneratorMapLock.EnterUpgradeableReadLock();
            try
            {
                _keyGeneratorMapLock.EnterWriteLock();

                try
                {
                    _keyGenerators = HashMap<string, KeyObject>();
               
                }
                finally
                {
                    _keyGeneratorMapLock.ExitWriteLock();
                }
            }
            finally
            {
                _keyGeneratorMapLock.ExitUpgradeableReadLock();
            }
        }

        // Reserves a new block of ids in the sequence table
        // If this key generator hasn't a row in the table BAGeneratorTable, then it creates a new row
        // and sets its value to max(PK) + stack size of the related table, or to the stack size
        // when there is no related table or it is empty
        // The returning value is the first id of the reserved block.
        public long CreateOrUpdateKeyGenerator(string generatorName, string tableName, string tablePK)
        {
            // Sequence names are stored in upper case, so names that differ only in case share one
            // row.
            var seqName = generatorName.ToUpper();
            var keyGeneratorDA = new KeyGeneratorDA(_databaseFactory);
            //Create or update a key generator in a transaction.
            try
            {
                // Advancing, seeding and reading the row all happen in one transaction, so the
                // value read back is the block this call reserved.
                keyGeneratorDA.BeginTransaction();

                // True means the row was just inserted with -1. It is then overwritten with a seed
                // based on the entity table's highest key.
                if (keyGeneratorDA.SetNextSequenceValueConcurrentSafe(seqName, _stackSize, Int64.MaxValue, Int64.MinValue, -1))
                {
                    long newMaxValue;
                    if (!String.IsNullOrEmpty(tableName) && !String.IsNullOrEmpty(tablePK))
                    {
                        bool isNull;
                        var lastPk = keyGeneratorDA.GetMaximumTablePKValue(
                            tableName,
                            tablePK,
                            out isNull);
                        if (isNull)
                        {
                            // An empty table seeds the stack size, so the first block is
                            // 1..stackSize.
                            newMaxValue = _stackSize;
                        }
                        else
                        {
                            // For example, a max key of 1000 with a size of 50 seeds 1050, so the
                            // first block is 1001..1050. Near Int64.MaxValue the seed becomes
                            // Int64.MinValue instead of overflowing.
                            newMaxValue = lastPk < (Int64.MaxValue - _stackSize) ? lastPk + _stackSize : Int64.MinValue;
                        }
                    }
                    else
                    {
                        newMaxValue = _stackSize;
                    }
                    keyGeneratorDA.UpdateSequenceValue(seqName, newMaxValue);
                }

                bool isTableNull;
                var tableMaxValue = keyGeneratorDA.GetSequenceValue(seqName, out isTableNull);

                if (!isTableNull)
                {
                    //we subtract _stackSize from the value because the value returned 
                    //by the query is the end of the reserved block
                    tableMaxValue = tableMaxValue - _stackSize;
                }
                else
                {
                    throw new System.Exception("The sequence '" + seqName + "' does not exist.");
                }

                keyGeneratorDA.Commit();
                // The stored value is the end of the block. For example, a stored value of 150
                // with a size of 50 gives 150 - 50 + 1 = 101 as the first id.
                return tableMaxValue + 1;

            }
            catch (Exception)
            {
                // The connection is closed after the rollback, so a broken connection is not
                // reused by the next attempt.
                keyGeneratorDA.Rollback();
                keyGeneratorDA.RestartConnection();
                throw;
            }
        }

        // Creates a new KeyObject and assigns the value of the maximum key.
        private KeyObject GetKeyGenerator(string generatorName)
        {
            var sSequenceName = generatorName.ToUpper();
            var keyGeneratorDA = new KeyGeneratorDA(_databaseFactory);

            string sTableName;
            string sTablePK;

            EntityMetadata metadata;
            // Entity metadata supplies the table and key column. Without it, the sequence name is
            // used as the table name and its primary key is looked up in the schema.
            if (keyGeneratorDA.TryGetEntityMetadata(sSequenceName, out metadata)) 
            {
                sTableName = metadata.TableName;
                sTablePK = metadata.PkColumn;
            } 
            else 
            {
                sTableName = sSequenceName;
                sTablePK = keyGeneratorDA.GetTablePK(sTableName);
            }

            var nextKey = CreateOrUpdateKeyGenerator(generatorName, sTableName, sTablePK);

            var keyObject = new KeyObject(
                generatorName, nextKey, _stackSize, sTableName, sTablePK, this);

            return keyObject;
        }

        // Creates and adds a new KeyObject instance to the map or gets an existing one
        // To get a new Id from a KeyObject, use the method KeyObject.NextId()
        private long GetNextId(string generatorName)
        {
            // One lock covers both the lookup and the insert, so two callers cannot create two
            // blocks for the same name. NextId runs after the write lock is released and is
            // serialized by the block's own lock.
            _nextIdWithGeneratorName.EnterUpgradeableReadLock();
            try
            {
                _nextIdWithGeneratorName.EnterWriteLock();

                KeyObject keyObject = null;
                try
                {
                    // The map is accessed under a write lock, so two callers
                    // cannot add the same KeyGenerator at the same time.
                    // A retry is also considered when 
                    // creating key generator due to an exception
                    var selectedKeyGenerator = _keyGenerators.Find(generatorName);

                    if (selectedKeyGenerator.IsNone)
                    {
                        // Once the keygenerator is not found, it is created 
                        // and stored in the map 
                        selectedKeyGenerator = _keyGenerators.Find(generatorName);
                        keyObject = selectedKeyGenerator.IfNone(() => CreateKeyGeneratorAndStoreInCache(generatorName));

                        // The map is immutable, so the updated map must be assigned back to the
                        // field.
                        _keyGenerators = _keyGenerators.AddOrUpdate(generatorName, keyObject);

                    }
                    else
                    {
                        keyObject = selectedKeyGenerator.IfNoneUnsafe(() => _keyGenerators[generatorName]);
                    }
                }
                finally
                {
                    _nextIdWithGeneratorName.ExitWriteLock();
                }

                return keyObject.NextId();
            }
            finally
            {
                _nextIdWithGeneratorName.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Retries up to 100 times, 50 ms apart, then rethrows the last exception.
        /// </summary>
        private KeyObject CreateKeyGeneratorAndStoreInCache(string generatorName)
        {
            KeyObject keyObject = null;
            var retryTimes = 0;
            var created = false;
            while (!created)
            {
                try
                {
                    keyObject = GetKeyGenerator(generatorName);
                    // The map is immutable and the result of this Add is discarded; the map is
                    // only stored by the caller's AddOrUpdate.
                    _keyGenerators.Add(generatorName, keyObject);
                    created = true;
                }
                catch (Exception)
                {
                    retryTimes++;
                    created = false;
                    if (retryTimes >= 100)
                    {
                        throw;
                    }
                    else
                    {
                        Thread.Sleep(50);
                    }
                }
            }

            return keyObject;

        }

        /// <summary>
        /// Only the part after the last dot is used, so "Sales.Customer" and "Customer" share one
        /// sequence.
        /// </summary>
        public long GetKey(string generatorName)
        {
            var startDot =
                generatorName.LastIndexOf(".", System.StringComparison.Ordinal);
            if (startDot > -1)
            {
                generatorName = generatorName.Substring(startDot + 1);
            }
            return GetNextId(generatorName);
        }

    }
}
