/*
 * Runs SAP functions either in one step or inside sessions that are shared across calls and later
 * committed together. ExecuteFunction opens or reuses one session per configuration name and
 * stores it in a dictionary held in the operation cache under "SAPCON". Commit sends
 * BAPI_TRANSACTION_COMMIT on every cached session, then calls EndSAPSessionsIfExist, which ends
 * them all and drops the cache entry. The expected order is one or more ExecuteFunction calls,
 * then Commit or EndSAPSessionsIfExist.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using PrireNor.Cache;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.Logger.EventLogCore;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Vision.Web.Integration.SAPConnector.SAPClasses.VOs;
using Vision.Web.Integration.SAPConnector.SAPClasses;

namespace PrireNor.WFES.Connectors.DataServices
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class SapTransactionManager : ISapTransactionManager
    {
        /// <summary>
        /// Both locks are static, so they are shared by every instance, whatever its lifetime
        /// scope.
        /// </summary>
        private static readonly object _lockCacheSapConnection = new object();
        private static readonly object _lockExecutionSap = new object();

        private ISAPConnectorFacade _sapFacade;

        /// <summary>
        /// Initializes a new instance of the <see cref="SapTransactionManager"/> class.
        /// </summary>
        /// <param name="sapFacade">The SAP facade.</param>
        public SapTransactionManager(ISAPConnectorFacade sapFacade)
        {
            _sapFacade = sapFacade;
        }

        /// <summary>
        /// Execute the required function in SAP and Commit the transaction
        /// </summary>
        /// <param name="configurationConnector">Configuration Object with all properties for connection.</param>
        /// <param name="functionName">functionName to execute</param>
        /// <param name="dictionary">Dictionary with the function name and the parameters required to execute it.</param>
        public List<SAPParameterValue> ExecuteAndCommitFunction(ConfigurationConector configurationConnector, string functionName, Dictionary<string, object> dictionary)
        {
            // Bypasses the cached sessions entirely; no session is stored or reused.
            return _sapFacade.ExecuteAndCommitFunction(configurationConnector, functionName, dictionary);
        }

        public List<SAPParameterValue> ExecuteFunction(
            ConfigurationConector configurationConnector,
            string functionName,
            Dictionary<string, object> dictionary)
        {
            ConcurrentDictionary<string, SapConnection> sapConnections = GetSAPConnectionsFromCache();

            SapConnection sapConnection;

            // Lookup, session creation and storing run as one step, so two callers using the same
            // configuration name cannot both open a session.
            lock (_lockExecutionSap)
            {
                sapConnections.TryGetValue(configurationConnector.ConfigurationName, out sapConnection);

                if (sapConnection == null)
                {
                    sapConnection = _sapFacade.InitSAPSession(configurationConnector);
                }

                // If the name is already present, the existing session is kept and the new value
                // is not stored.
                sapConnections.GetOrAdd(configurationConnector.ConfigurationName, sapConnection);
            }

            // The function itself runs outside the lock, so calls on different sessions can run at
            // the same time.
            return _sapFacade.ExecuteFunction(sapConnection, functionName, dictionary);
        }

        /// <summary>
        /// Execute the required function in SAP and Commit all transactions
        /// </summary>
        public void Commit()
        {
            ConcurrentDictionary<string, SapConnection> sapConnections = GetSAPConnectionsFromCache();

            try
            {
                // An exception on one connection ends the loop, so later connections get no commit
                // call.
                foreach (string key in sapConnections.Keys)
                {
                    _sapFacade.ExecuteFunction(sapConnections[key], "BAPI_TRANSACTION_COMMIT", new Dictionary<string, object>());
                }
            }
            catch (Exception ex)
            {
                // Only the message is written to the event log; the exception is not rethrown.
                Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>
                    .Service.WriteErrorInEventLog(ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }

            // Runs after both success and a logged failure, so sessions are always ended and the
            // cache is cleared.
            EndSAPSessionsIfExist();
        }

        public void EndSAPSessionsIfExist()
        {
            ConcurrentDictionary<string, SapConnection> sapConnections = GetSAPConnectionsFromCache();

            foreach (string key in sapConnections.Keys)
            {
                _sapFacade.EndSAPSession(sapConnections[key]);
            }

            // Once the entry is gone, the next lookup creates a fresh, empty dictionary.
            CCacheManager.OperationCache.Remove("SAPCON", "SAPCON");
        }

        private static ConcurrentDictionary<string, SapConnection> GetSAPConnectionsFromCache()
        {
            ConcurrentDictionary<string, SapConnection> sapConnections;
            // First read without locking; the second read inside the lock keeps racing callers
            // from adding two different dictionaries.
            object cacheResult = CCacheManager.OperationCache.GetData("SAPCON", "SAPCON");

            if (cacheResult == null)
            {
                lock (_lockCacheSapConnection)
                {
                    cacheResult = CCacheManager.OperationCache.GetData("SAPCON", "SAPCON");

                    if (cacheResult == null)
                    {
                        sapConnections = new ConcurrentDictionary<string, SapConnection>();

                        CCacheManager.OperationCache.Add("SAPCON", "SAPCON", sapConnections);
                    }
                    else
                    {
                        sapConnections = cacheResult as ConcurrentDictionary<string, SapConnection>;
                    }
                }
            }
            else
            {
                sapConnections = cacheResult as ConcurrentDictionary<string, SapConnection>;
            }

            return sapConnections;
        }
    }
}
