using System;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using DataType = Prirenor.DA.Defs.EDataType;

namespace Prirenor.WFES.ProcessEngine.Sequence.Data
{
    /// <summary>
    /// Must stay a singleton: the lock object is an instance field, so a second instance would hold
    /// its own lock and no longer serialize callers against the first.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal class SequenceDataManager : ISequenceDataManager
    {
        // Synchronization object lock
        private object _thisLock = new object();

        /// <summary>
        /// Loads the data for the next value of the the sequence
        /// </summary>
        /// <returns></returns>
        public int LoadNextSequenceValue(Guid guidSequence, int sequenceSeed, int sequenceIncrement)
        {
            // Each call opens its own provider on the connection configured for sequence values,
            // so the counter commits apart from any caller transaction.
            IDataProvider _provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration.GetSpecialDBConfForSequenceValues());
            try
            {
                // Start transaction to wrap the exception and the validation
                _provider.BeginTransaction();

                // Stays 0 only if the read below fails, and in that case the catch throws before
                // any return.
                int sequenceValue = 0;

                //  Lock the following block to ensure the sequence is updated/gotten 
                //  by one thread at a time
                //  this thread also occurs in the same transaction
                lock (this._thisLock)
                {
                    // Check whether the sequence already has a stored value
                    string sqlCheck = "SELECT  COUNT(1) FROM BIZSEQUENCEVALUE WHERE guidSequence = @guidSequence";
                    // Parameters are added before every statement, so each query is read as taking
                    // a fresh set of parameters.
                    _provider.AddParameter("@guidSequence", DataType.Guid, 0, guidSequence);
                    // The count decides between insert and update. The lock serializes only
                    // threads in this process; other processes can still race between this check
                    // and the write.
                    int val = Convert.ToInt32(_provider.RunQueryScalar(sqlCheck));

                    // If the sequence doesn't have any value yet, insert it
                    if (val == 0)
                    {
                        // A new row starts at the seed, so the first value handed out is the seed
                        // itself, not seed plus increment.
                        sqlCheck = "INSERT INTO BIZSEQUENCEVALUE (guidSequence,sequenceCurrentValue) VALUES (@guidSequence,@sequenceCurrentValue)";
                        _provider.AddParameter("@guidSequence", DataType.Guid, 0, guidSequence);
                        _provider.AddParameter("@sequenceCurrentValue", sequenceSeed);
                        _provider.RunQuery(sqlCheck);
                    }
                    else // Update the sequence with the provided increment
                    {
                        // The increment is applied in SQL to the stored value, so the new value
                        // depends on the row and not on a value read earlier.
                        sqlCheck = "UPDATE BIZSEQUENCEVALUE SET sequenceCurrentValue = sequenceCurrentValue + @sequenceIncrement WHERE guidSequence = @guidSequence";
                        _provider.AddParameter("@guidSequence", DataType.Guid, 0, guidSequence);
                        _provider.AddParameter("@sequenceIncrement", DataType.Int, 0, sequenceIncrement);
                        _provider.RunQuery(sqlCheck);
                    }

                    // Get the new sequence value
                    sqlCheck = "SELECT  sequenceCurrentValue FROM BIZSEQUENCEVALUE WHERE guidSequence = @guidSequence";
                    _provider.AddParameter("@guidSequence", DataType.Guid, 0, guidSequence);
                    // Read back inside the same lock and transaction, so this thread gets the
                    // value it just wrote.
                    sequenceValue = Convert.ToInt32(_provider.RunQueryScalar(sqlCheck));
                }

                // commit transaction
                _provider.Commit();
                // Returned only after commit; if the commit throws, the catch rolls back and no
                // value is handed out.
                return sequenceValue;
            }
            catch (Exception ex)
            {
                // Rollback
                _provider.Rollback(true);

                // If an error occurs, return it to the module finding the next sequence value
                throw new ApplicationException("There was an error finding out the next sequence number.", ex);
            }
        }

        /// <summary>
        /// Resets the incremental value of the sequence
        /// </summary>
        /// <param name="guidSequence"></param>
        public void ResetSequenceValue(Guid guidSequence)
        {
            // Uses the same dedicated sequence connection as LoadNextSequenceValue.
            IDataProvider _provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration.GetSpecialDBConfForSequenceValues());

            // No transaction is begun here, yet the catch still calls Rollback.
            try
            {
                //  Lock the following block to ensure the sequence is updated/gotten 
                //  by one thread at a time
                lock (this._thisLock)
                {
                    // Remove the stored sequence
                    string sqlCheck = "delete BIZSEQUENCEVALUE where guidSequence = @guidSequence";
                    // Deleting the row makes the next LoadNextSequenceValue insert it again at the
                    // seed. Deleting a sequence with no row has no effect.
                    _provider.AddParameter("@guidSequence", DataType.Guid, 0, guidSequence);
                    _provider.RunQuery(sqlCheck);
                }
            }
            catch (Exception ex)
            {
                // Rollback
                _provider.Rollback(true);

                // If an error occurs, return it to the module resetting the sequence value
                throw new ApplicationException("There was an error resetting sequence number.", ex);
            }
        }
    }
}
