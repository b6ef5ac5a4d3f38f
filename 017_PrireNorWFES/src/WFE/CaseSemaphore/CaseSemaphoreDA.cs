/*
 * Stores a per-case semaphore as a state row in BACASESEMAPHORE: a row is created once per case, a
 * lock is taken by switching its state from 0 to 1, and release either resets it to None or marks
 * it Closed. Each call opens its own provider with the configuration for transactionless queries
 * and disposes it afterwards.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using System;
using Prirenor.Diagnostics.Collector.Attributes;

namespace PrireNor.WFES.WFE.CaseSemaphore
{
    [CollectStatistics]
    internal class CaseSemaphoreDA
    {
        public void CreateSemaphore(int idCase)
        {
            using (var provider = CreateTransactionlessProvider())
            {
                provider.AddParameter("@idCase", EDataType.Int, 0, idCase);
                provider.AddParameter("@state", EDataType.Int, 0, 0);
                // Inserts state 0 only if the case has no row, so calling it again for the same
                // case changes nothing.
                provider.ExecuteQuery("INSERT INTO BACASESEMAPHORE(idCase, csState)  SELECT @idCase,@state  WHERE NOT EXISTS (select 1 from BACASESEMAPHORE where idCase = @idCase) ");
            }
        }

        internal Tuple<bool, ESemaphoreState> TryLockCase(int idCase)
        {
            using (var provider = CreateTransactionlessProvider())
            {
                provider.AddParameter("@idCase", EDataType.Int, 0, idCase);
                provider.AddParameter("@stateNew", EDataType.Int, 0, 1);
                provider.AddParameter("@stateOrig", EDataType.Int, 0, 0);
                // Conditional update: only a caller that finds the row at state 0 changes it, so
                // rows is 1 for the caller that takes the lock and 0 for others or when the case
                // has no row.
                int rows = provider.ExecuteQuery("UPDATE BACASESEMAPHORE SET csState = @stateNew  WHERE idCase = @idCase AND csState = @stateOrig ");
                provider.AddParameter("@idCase", EDataType.Int, 0, idCase);
                // The current state is read back so a caller that did not get the lock can see
                // what the row holds, such as Closed.
                var state = (ESemaphoreState)((int)provider.RunQueryScalar("SELECT csState FROM BACASESEMAPHORE WHERE idCase = @idCase "));
                return new Tuple<bool, ESemaphoreState>(rows > 0, state);
            }
        }

        public void MarkCaseAsClosed(int idCase)
        {
            UpdateStateCase(idCase, ESemaphoreState.Closed);
        }

        internal void UnlockCase(int idCase)
        {
            UpdateStateCase(idCase, ESemaphoreState.None);
        }

        /// <summary>
        /// Sets the state unconditionally, whatever the row held before.
        /// </summary>
        private void UpdateStateCase(int idCase, ESemaphoreState newState)
        {
            using (var provider = CreateTransactionlessProvider())
            {
                provider.AddParameter("@idCase", EDataType.Int, 0, idCase);
                provider.AddParameter("@state", EDataType.Int, 0, (int)newState);
                provider.ExecuteQuery("UPDATE BACASESEMAPHORE SET csState = @state  WHERE idCase = @idCase ");
            }
        }

        private IDataProvider CreateTransactionlessProvider()
        {
            return CDatabaseFactory.getDatabaseFactory()
                .createDataProvider(CConfiguration.DefaultConfiguration.GetSpecialDBConfForTransactionlessQueries());
        }
    }
}
