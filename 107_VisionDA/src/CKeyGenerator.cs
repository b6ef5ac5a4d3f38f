using System;


using Prirenor.UtilCommon.Locks;
using PrireNor.Commons.Collections;

using Vision.Settings;

namespace Vision.DA
{
	/// <summary>
	/// Generic key generator class.
	/// </summary>
	/// 
	/// <remarks>
	/// 
	/// The GetKey()  method  returns a leased key. The class works with two locks; the first
	/// lock  is a reader-writer  lock, the	second is a simple  locking mechanism and corresponds
	/// to  the  Monitor  class  inside  the class CKeyGenerator.KeyObject.
	///	
	///	A  new  Key  generator  instance is created each time a  new  session starts,  where  
	/// each  generator  maintains	 its  own  set of  locally  generated IDs. Each  instance
	/// of  the CKeyGenerator class maintains a cached pool of keys. When a key  GetNextId()  
	/// is  requested  from  the class, the class first calls its private  CreateKey()  
	/// method. 
	/// 
	/// - If the  key  pool has been exhausted, the method will suddenly  create  a new key, 
	///   otherwise, the method just returns thenext key. 
	///   
	/// - If the  STACKSIZE value has been exhausted, the generator  recreates  the  key.  
	///   This  mechanism  prevents  the  generator  from  running  out  of keys  when any  
	///   query returns a  enourmous  number  of  keys and the  STACKSIZE  is  not enough to 
	///   cache this few values.   
	///	
	/// Since each query increments a per entity counter, the instances of the class can 
	/// generate its own set of keys without worrying about conflicild with other
	/// generators because each generator instance has its own disjunct set of keys.
	///	
	/// When the GetKey()  method determines that it needs to create a new  key,  the  
	///instance  first contacts the next id generator in order to get  a set of keys. 
	///	
	/// Where:
	///  o STACKSIZE - The  maximum set of keys that a generator instance can  cache
	///    in memory.
	/// </remarks>
	/// 
	public class CKeyGenerator
	{
		#region Local properties		
		/// <summary>
		/// Number of keys allowed in each stack.
		/// </summary>
		static int m_iSTACK_SIZE;

		/// <summary>
		/// Temporal Key cache in order to avoid excesive creation of generator instances.
		/// </summary>
		PrireNor.Commons.Collections.CDictionary<string, CKeyGenerator.KeyObject> m_odKeys = new CDictionary<string, KeyObject>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// CThe last key obtained by this instance.
		/// </summary>
		static short m_iLastCount = Int16.MinValue;

		/// <summary>
		/// The last (long) time obtained by this instance
		/// </summary>
		static long m_iLastTime = DateTime.Now.Ticks;

		/// <summary>
		/// Generator Reader/Writer Lock manager.
		/// </summary>
		static private CReaderWriterLockManager m_oRWLockMgr = new CReaderWriterLockManager();

		/// <summary>
		///  Whether the unique key identifying this host has been set.
		/// </summary>
		static private bool m_bHostUniqueSet = false;

		/// <summary>
		///  Unique key identifying this host.
		/// </summary>
		static private int m_iHostUnique;
		
		/// <summary>
		/// Unique key identifying this host.
		/// </summary>
		static int m_iUnique;
		
		/// <summary>
		/// The last time.
		/// </summary>
		static long m_iTime;
		
		/// <summary>
		/// The amount of created keys.
		/// </summary>
		static short m_iCount;
		
		/// <summary>
		/// Variable of the instance of the singleton pattern. 
		/// </summary>
		static CKeyGenerator m_oInstance = CreateInstance();

		/// <summary>
		/// Object used to synchronize the time dependent key generation.
		/// </summary>
		private static readonly object m_oToLock = new object();
		#endregion

		#region Singleton 
		/// <summary>
		/// Loads the configuration settings associated with this instance
		/// </summary>
		static private CKeyGenerator CreateInstance()
		{
			// This runs from the static field initializer, so the stack size is read once per
			// AppDomain. Changing the setting later has no effect until the process restarts.
			m_oInstance = new CKeyGenerator();
			
			// Without an ID_STACK_SIZE setting, each reserved block holds 50 keys.
			if (CSettingsFactory.Settings["ID_STACK_SIZE"] == null)
			{
				m_iSTACK_SIZE = 50;
			}
			else
			{
				m_iSTACK_SIZE = Convert.ToInt32(CSettingsFactory.Settings["ID_STACK_SIZE"]);
			}
			return m_oInstance;
		}
		#endregion

		#region Local methods

        /// <summary>
        /// Initializates a Key Generator.
        /// </summary>
		private CKeyGenerator()
		{
			
		}
		
		/// <summary>
		/// This method generates a time dependet long and creates a  key appending
		/// a (short) number to it.
		/// </summary>
		/// <returns> A key value.</returns>
		public static int GetKey()
		{
			object oLock = m_oToLock;
			bool lockTaken = false;
			int key;
			try 
			{
				// Every field read or written below is static and shared, so all callers on all
				// threads take this one lock.
				System.Threading.Monitor.Enter(oLock, ref lockTaken);

				// create a unique host signature if it doesn't exist
				if (!m_bHostUniqueSet)
				{
					// The host value is picked at random once per process. It is stored in
					// m_iUnique but plays no part in the key returned below.
					m_iHostUnique = new Random().Next();
					m_bHostUniqueSet = true;
				}

				// unique ID per host
				m_iUnique = m_iHostUnique;

				//check for overflow...
				if (m_iLastCount == Int16.MaxValue)
				{
					//yep, that happened... wait to allow clock to change
					bool bContinue = false;
					// Once the 16-bit counter reaches its maximum, this waits until at least 65536
					// ticks past the last time base, so the new keys cannot repeat the old ones,
					// sleeping a second at a time, and then restarts the counter at Int16.MinValue.
					while (!bContinue)
					{
						long iLocalTime = DateTime.Now.Ticks;
						if (iLocalTime < m_iLastTime + (65536))
						{
							// throttle...
							System.Threading.Thread.Sleep(1000);
						}
						else
						{
							//reset state...
							m_iLastTime = iLocalTime;
							// The counter starts again at Int16.MinValue, so with the new time
							// base it gives up to 65535 more values.
							m_iLastCount = Int16.MinValue;
							bContinue = true;
						}
					}
				}

				//Time portion...
				m_iTime = m_iLastTime;

				//Continuous portion...
				m_iCount = m_iLastCount++;

				//Return the unique key
				key = ((int) m_iTime + m_iCount) & Int32.MaxValue;
				
				return key;
			}
            finally
            {
				if (lockTaken)
					System.Threading.Monitor.Exit(oLock);
			}
		}

		/// <summary>
        /// Get a key
        /// </summary>
        /// <param name="generatorName">The Generator name</param>
        /// <returns>A key</returns>
        public static int GetKey(string generatorName)
        {
            //Entity Rename 
			int lastPointSeparator = generatorName.LastIndexOf(".");
			// Only the text after the last dot is used as the generator name, so "A.B.Customer"
			// and "Customer" share one sequence.
			if (lastPointSeparator > -1) 
            {
				generatorName = generatorName.Substring(lastPointSeparator + 1);
			}
			return m_oInstance.GetNextId(generatorName);
		}

		/// <summary>
		/// Creates a new key
		/// </summary>
		/// It reads the name of the source table for an entity from the ENTITY table
        /// to get right id's for multi source entities.
        /// <param name="sGeneratorName">The generator key name</param>
		private static KeyObject CreateKey(string sGeneratorName) {
			string generatorNameUpper = sGeneratorName.ToUpper();
			string tableName;
			string tablePkName;
			CKeyGeneratorDA keyGeneratorDA = new CKeyGeneratorDA();
			EntityMetadata metadata;
			// An ENTITY row supplies the real source table and PK column; otherwise the generator
			// name is taken as the table name and its PK is looked up in BABIZAGITABLES.
			if(keyGeneratorDA.TryGetEntityMetadata(generatorNameUpper, out metadata)) {
				tableName = metadata.TableName;
				tablePkName = metadata.PkColumn;
			} else {
				tableName = generatorNameUpper;				
				tablePkName = keyGeneratorDA.GetTablePK(tableName);
			}

			int id = CreateKey(sGeneratorName, tableName, tablePkName);
			return new KeyObject(sGeneratorName, id, tableName, tablePkName);
		}
        
		/// <summary>
        /// Creates a new key getting a id
        /// </summary>
        /// <param name="sGeneratorName">The generator key name</param>
		/// <param name="sTableName">The table name</param>
		/// <param name="sTablePK">The table PK name</param>
		private static int CreateKey(string sGeneratorName, string sTableName, string sTablePK)
		{
			string sGenNameUpper = sGeneratorName.ToUpper();

			// The function will perform 3 tasks:
			// * SELECT the sequence value
			// * INSERT a new sequence if the sequence doesnt exist
			// * UPDATE (increment) the sequense value in order to reserve the key.
			CKeyGeneratorDA oCKeyGeneratorDA = new CKeyGeneratorDA();

			try
			{
				// The transaction would ensures that the operation keeps
				// isolated in a multicore enviroment.
				oCKeyGeneratorDA.BeginTransaction();
				// The call returns true when the sequence row was just inserted with the default
				// -1 and now needs a real starting value. Otherwise the stored value has already
				// been advanced by one block, or wrapped to Int32.MinValue when near the maximum.
				bool bNeedsCheckpoint = oCKeyGeneratorDA.SetNextSequenceValueConcurrentSafe(sGenNameUpper, m_iSTACK_SIZE, Int32.MaxValue, Int32.MinValue, -1);

				// Updates the sequence according to the local strategy.
				if (bNeedsCheckpoint)
				{
					int iNewValue;
					
					// The starting value is set one block past the highest existing PK, so the
					// keys handed out start just above the data already in the table.
					if (!String.IsNullOrEmpty(sTableName) && !String.IsNullOrEmpty(sTablePK))
					{
						int iDbIdentity = oCKeyGeneratorDA.GetMaximumTablePKValue(sTableName, sTablePK, out bool bIsNull);
						if (bIsNull)
						{
							iNewValue = m_iSTACK_SIZE;
						}
						else
						{
							// Example: with a maximum PK of 1000 and a block of 50, the sequence
							// is set to 1050 and the keys 1001 to 1050 are handed out. Near
							// Int32.MaxValue it wraps to Int32.MinValue instead of overflowing.
							iNewValue = iDbIdentity < Int32.MaxValue - m_iSTACK_SIZE ? iDbIdentity + m_iSTACK_SIZE : Int32.MinValue;
						}
					}
					else
					{
						iNewValue = m_iSTACK_SIZE;
					}

					//update the table
					oCKeyGeneratorDA.UpdateSequenceValue(sGenNameUpper, iNewValue);
				}

				// Now we read the current value
				int iFirstValue = oCKeyGeneratorDA.GetSequenceValue(sGenNameUpper, out bool isNull);
				if (isNull)
				{
					throw new Exception(String.Format("The sequence '{0}' does not exist.", sGenNameUpper));
				}

				// Commit the operation. 
				// Its really important to notice that this commit will be somewhat 
				// 'separated' from the upper level transactions, just like we do in here.
				oCKeyGeneratorDA.Commit();

				// Upper Level validation
				int iMinValidValue = iFirstValue - m_iSTACK_SIZE + 1;

				return iMinValidValue;
			}
			catch (Exception)
			{
				// Rollback the transaction
				if (oCKeyGeneratorDA != null)
					oCKeyGeneratorDA.Rollback();

				// Problems happen when restarting a connection, we need to be sure
				// that an exception inside a restart will not mask a previous exception
				oCKeyGeneratorDA.RestartConnnection();

				throw;
			}
		}

		/// <summary>
		/// Get the next key from the cached key pool. If the pool is exhausted, 
		/// a new pool is created with the appropiate keys.
		/// </summary>
		/// <param name="sGeneratorName">The Generator name</param>
		/// <returns>Next key</returns>
		private int GetNextId(string sGeneratorName)
		{
			KeyObject key;            
            // The write lock is taken while the read lock is still held; this relies on
            // CReaderWriterLockManager allowing that upgrade.
            using (new CReadLock(m_oRWLockMgr))
            {
				if (!m_odKeys.TryGetValue(sGeneratorName, out key))
				{
					using (new CWriteLock(m_oRWLockMgr))
					{
						// The dictionary is checked again under the write lock because another
						// thread may have created the key after the first check.
						if (!m_odKeys.TryGetValue(sGeneratorName, out key))
						{
							int retryAttempts = 0;
							bool success = false;
							// Creating the pool is tried up to 100 times with 50 ms pauses, about
							// 5 seconds in all, before the last error reaches the caller.
							while (!success)
							{
								try
								{
									key = CreateKey(sGeneratorName);
									m_odKeys.Add(sGeneratorName, key);
									// Success!
									success = true;
								}
								catch (Exception)
								{
									retryAttempts++;
									success = false;
									if (retryAttempts >= 100)
									{
										throw;
									}
									else
									{
										// Keep trying after a short pause
										System.Threading.Thread.Sleep(50);
									}
								}
							}
						}
					}
				}
				// NextId runs under the read lock only; the lock on the KeyObject keeps callers of
				// the same generator apart.
				return key.NextId();
			}
		}		
		#endregion

		#region Local classes

        /// <summary>
        /// Local Key wich has its own "time-to-live"
        /// </summary>
        private class KeyObject
        {
            private int m_iId;
            private int m_iUpdates;
            private string m_sGeneratorName;
			private string m_sTableName;
			private string m_sTablePK;

            /// <summary>
            /// Local class Key constructor.
            /// </summary>
            /// <param name="generatorName">The generator (entity) task.</param>
            /// <param name="id">The ID Value.</param>
            public KeyObject(string generatorName, int id, string sTableName, string sTablePK)
            {
                m_iId = id;
                m_sGeneratorName = generatorName;
                m_iUpdates = 0;
				m_sTableName = sTableName;
				m_sTablePK = sTablePK;
            }

            /// <summary>
            /// Looks for the next key from the database.
            /// </summary>
            /// <returns>The next id based on key algorithm. If is a new key returns the next value</returns>
            public int NextId()
            {
                int keyValue = -1;

                // In the first time when key is created
                bool success = false;
                int retryAttempts = 0;
                lock (this)
                {
                    while (!success)
                    {
                        try
                        {
                            // m_iId is -1 when an earlier block reservation failed, so a new block
                            // must be reserved before any key is handed out.
                            if (m_iId == -1)
                            {
                                this.AttemptToCreateKey();
                            }

                            // If the refill below throws, this key is handed out again on retry.
                            // Because m_iId is reset to -1, the retry takes the first key of a new
                            // block.
                            keyValue = m_iId;
                            m_iId++;
                            m_iUpdates++;
                            // Once a full block has been used, the next block is reserved at once.
                            // If that fails, m_iId becomes -1 and the retry reserves a block
                            // before handing out another key.
                            if (m_iUpdates >= CKeyGenerator.m_iSTACK_SIZE)
                            {
                                this.AttemptToCreateKey();
                            }

                            // Success!
                            success = true;
                        }
                        catch (Exception)
                        {
                            retryAttempts++;
                            success = false;
                            if (retryAttempts >= 100)
                            {
                                throw;
                            }
                            else
                            {
                                // Keep trying after a short pause
                                System.Threading.Thread.Sleep(50);
                            }
                        }
                    }
                }

                return keyValue;
            }

            /// <summary>
            ///  Tries to create a key and takes care of exceptions
            /// </summary>
            private void AttemptToCreateKey()
            {
                // The use count is reset before the database call, so after a failure the next
                // block still starts counting from zero.
                this.m_iUpdates = 0;
                try
                {
                    m_iId = CKeyGenerator.CreateKey(this.m_sGeneratorName, this.m_sTableName, this.m_sTablePK);
                }
                catch
                {
                    // m_iId is marked -1 before rethrowing so the next NextId call knows it must
                    // reserve a new block.
                    m_iId = -1;
                    throw;
                }
            }
        }
		#endregion
	}	
}
