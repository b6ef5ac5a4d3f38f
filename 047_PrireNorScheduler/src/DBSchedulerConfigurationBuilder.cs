/*
 * Builds the database-backed scheduler configuration once, seeds it from the previous builder's
 * configuration, and stores that configuration as JSON in the SchedulerConfiguration table under
 * the SchedulerId setting. The resulting DBSchedulerConfiguration holds the current
 * SchedulerTasksConfiguration2 and pushes replacements to its subscribed observers.
 * ReviewCurrentStatus holds a polling loop that reads the refresh flag and, when it is set, loads
 * the stored JSON and hands it to UpdateConfiguration. Each database helper opens its own data
 * provider from the default configuration. The remaining classes convert scalar results and give
 * the serialized shape of the configuration.
 */
namespace PrireNor.Scheduler
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Text;
    using System.Threading;

    using Prirenor.DA;
    using Prirenor.DA.Defs;
    using Prirenor.Settings;
    using Newtonsoft.Json;

    internal class DBSchedulerConfigurationBuilder: ISchedulerConfigurationBuilder
    {
        /// <summary>
        /// Set at most once, by GetConfiguration, and null until then.
        /// </summary>
        private DBSchedulerConfiguration _currentConfiguration;
        private object _lockObject = new object();        

        public DBSchedulerConfigurationBuilder()
        {
        }        

        /// <summary>
        /// Returns the cached configuration and creates it on the first call that passes a non-null
        /// prevBuilder. A first call with null returns null and caches nothing, so a later call can
        /// still build it. Once it exists, prevBuilder is ignored and nothing is saved again.
        /// </summary>
        public ISchedulerConfigurationService GetConfiguration(ISchedulerConfigurationBuilder prevBuilder)
        {
            if (_currentConfiguration == null)
            {
                lock(_lockObject)
                {
                    // The outer check keeps later calls free of the lock; this second check stops
                    // two racing first callers from both saving and creating a configuration.
                    if (_currentConfiguration == null)
                    {
                        if (prevBuilder != null)
                        {
                            // The previous builder is asked with null so that it does not chain
                            // further; if its configuration is not a SchedulerTasksConfiguration2,
                            // the as-cast yields null.
                            var prevConfiguration = prevBuilder.GetConfiguration( null).CurrentConfiguration as SchedulerTasksConfiguration2;
                            // The default is null, and SaveConfigurationToDB reads the id's
                            // Length, so the setting has to be present.
                            var schedulerId = CSettingsFactory.GetValue<string>("SchedulerId", null);

                            //Guardar
                            SaveConfigurationToDB(schedulerId, prevConfiguration);                            

                            //Crear
                            _currentConfiguration = new DBSchedulerConfiguration(prevConfiguration);
                        }
                    }                    
                }
            }
            return _currentConfiguration;
        }        

        /// <summary>
        /// Reads the UTF-8 JSON bytes written by SaveConfigurationToDB and returns null when there
        /// is no row, when the value is null, or when the scalar is not a byte array.
        /// </summary>
        private static SchedulerTasksConfiguration2 GetConfigurationFromDB(string schedulerId)
        {            
            using (IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                dataProvider.AddParameter("SchedulerId", EDataType.VarChar, schedulerId.Length, schedulerId);                

                // Run query, and get results as serialized JSON bytes
                var result = dataProvider.RunQueryScalar("SELECT sccConfigurationValues FROM SchedulerConfiguration WHERE sccSchedulerId = @SchedulerId") as byte[];
                SchedulerTasksConfiguration2 configuration = null;

                if (result != null)
                {
                    configuration = JsonConvert.DeserializeObject<SchedulerTasksConfiguration2>(Encoding.UTF8.GetString(result));
                }

                return configuration;
            }
        }

        /// <summary>
        /// Replaces any existing rows for this scheduler id with a single new row.
        /// </summary>
        private static void SaveConfigurationToDB(string schedulerId, SchedulerTasksConfiguration2 configuration)
        {
            using (IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {                
                // Null properties are left out of the stored JSON; when it is read back, the
                // missing members keep their default values.
                string serializedConfiguration = JsonConvert.SerializeObject(configuration, Formatting.None, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });

                dataProvider.AddParameter("SchedulerId", EDataType.VarChar, schedulerId.Length, schedulerId);
                // Deleting before inserting keeps one row per scheduler id, so the scalar reads in
                // this class see a single value.
                dataProvider.ExecuteQuery("DELETE FROM SchedulerConfiguration WHERE sccSchedulerId = @SchedulerId");

                dataProvider.AddParameter("SchedulerId", EDataType.VarChar, schedulerId.Length, schedulerId);
                // The size is the UTF-8 byte count, not the character count: a 120-character ASCII
                // string is 120 bytes, but each non-ASCII character adds extra bytes.
                dataProvider.AddParameter("ConfigurationValues", EDataType.Image, Encoding.UTF8.GetByteCount(serializedConfiguration), Encoding.UTF8.GetBytes(serializedConfiguration));
                dataProvider.ExecuteQuery("INSERT INTO SchedulerConfiguration (sccConfigurationValues, sccSchedulerId) VALUES(@ConfigurationValues, @SchedulerId) ");
            }
        }

        /// <summary>
        /// True only when sccRefreshConfig is above zero. No row or a null value gives the default
        /// 0 and so false. A bit column read as true is converted by Convert.ChangeType to 1 and
        /// counts as set.
        /// </summary>
        private static bool ShouldRefreshConfigurationValues(string schedulerId)
        {            
            using (IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                dataProvider.AddParameter("SchedulerId", EDataType.VarChar, schedulerId.Length, schedulerId);

                // Run query, and check the refresh flag
                return dataProvider.RunQueryScalar<int>("SELECT sccRefreshConfig FROM SchedulerConfiguration WHERE sccSchedulerId = @SchedulerId") > 0;                
            }
        }

        /// <summary>
        /// Starts the polling loop. It has to start after GetConfiguration has created
        /// _currentConfiguration, because the loop dereferences that field as soon as it finds a
        /// refresh.
        /// </summary>
        private void ReviewCurrentStatus()
        {            
            var schedulerId = CSettingsFactory.GetValue<string>("SchedulerId", null);
            var myThread = new Thread(new ThreadStart(() => {                
                // Loops for the life of the process. Nothing here resets the flag, so the
                // configuration is reloaded on every pass while the flag stays above zero.
                while(true)
                {
                    // Verificar si se necesita refrescar la configuración del scheduler
                    if (ShouldRefreshConfigurationValues(schedulerId))
                    {
                        // Actualizar la configuración del scheduler
                        var newConfiguration = GetConfigurationFromDB(schedulerId);
                        // A missing or null stored value leaves the current configuration in
                        // place.
                        if (newConfiguration != null)
                        {
                            _currentConfiguration.UpdateConfiguration(newConfiguration);
                        }
                    }                    

                    Thread.Sleep(60000);
                }
            }));

            // As a background thread it does not keep the process alive after the foreground
            // threads end.
            myThread.IsBackground = true;
            myThread.Start();
        }

        /// <summary>
        /// Holds the live configuration and the observers to notify. CurrentConfiguration and
        /// Subscribe are explicit interface implementations, so callers reach them only through
        /// those interfaces.
        /// </summary>
        protected sealed class DBSchedulerConfiguration : ISchedulerConfigurationService, IObservable<ISchedulableTasksConfiguration>
        {
            /// <summary>
            /// Returned by Subscribe. Disposing it removes one occurrence of its observer from the
            /// shared list; a second dispose finds nothing to remove.
            /// </summary>
            private class Unsubscriber : IDisposable
            {
                private List<IObserver<ISchedulableTasksConfiguration>> _subscribers;
                private IObserver<ISchedulableTasksConfiguration> _current;

                public Unsubscriber(List<IObserver<ISchedulableTasksConfiguration>> subscribers, IObserver<ISchedulableTasksConfiguration> current)
                {
                    this._subscribers = subscribers;
                    this._current = current;
                }

                void IDisposable.Dispose()
                {
                    _subscribers.Remove(_current);
                }
            }

            private SchedulerTasksConfiguration2 _currentConfiguration;
            private List<IObserver<ISchedulableTasksConfiguration>> _subscribers = new List<IObserver<ISchedulableTasksConfiguration>>();            

            public DBSchedulerConfiguration(SchedulerTasksConfiguration2 configuration)
            {
                this._currentConfiguration = configuration;
            }

            ISchedulableTasksConfiguration ISchedulerConfigurationService.CurrentConfiguration
            {
                get
                {
                    return _currentConfiguration;
                }
            }

            IDisposable IObservable<ISchedulableTasksConfiguration>.Subscribe(IObserver<ISchedulableTasksConfiguration> observer)
            {
                this._subscribers.Add(observer);
                return new Unsubscriber(_subscribers, observer);
            }

            /// <summary>
            /// The configuration is swapped before notifying, so an observer that reads
            /// CurrentConfiguration inside OnNext sees the new value. Subscribers are called in
            /// subscription order, and OnCompleted and OnError are never raised.
            /// </summary>
            internal void UpdateConfiguration(SchedulerTasksConfiguration2 newConfig)
            {
                this._currentConfiguration = newConfig;                
                foreach(var subscriber in this._subscribers)
                {
                    subscriber.OnNext(newConfig);
                }
            }
        }
    }

    public static class DataProviderExtensions
    {
        /// <summary>
        /// Returns defaultValue for null, for DBNull and for any exception during conversion. For
        /// example, with T int, a string "5" is parsed by Int32Converter, an Int16 5 becomes 5
        /// through Convert.ChangeType, and "x" yields defaultValue.
        /// </summary>
        public static T RunQueryScalar<T>(this IDataProvider provider, string query, T defaultValue = default(T))
        {
            var result = provider.RunQueryScalar(query);
            
            if (result == null || result == DBNull.Value)
            {
                return defaultValue;
            }

            try
            {
                // Uses the TypeDescriptor converter for T when it accepts the result type;
                // other values, such as numbers from the database, go through Convert.ChangeType.
                var converter = TypeDescriptor.GetConverter(typeof(T));
                if (converter.CanConvertFrom(result.GetType()))
                {
                    return (T)converter.ConvertFrom(result);
                }
                return (T)Convert.ChangeType(result, typeof(T));
            }
            catch
            {
                return defaultValue;
            }
        }
    }    

    /// <summary>
    /// JSON shape of the stored configuration. Its five nested settings objects are created with
    /// each instance and never reassigned here, so their getters never return null.
    /// </summary>
    [Serializable]    
    internal sealed class SchedulerTasksConfiguration2 : ISchedulableTasksConfiguration
    {
        private JobConfiguration _jobConfiguration = new JobConfiguration();
        private CustomJobConfiguration _customJobConfiguration = new CustomJobConfiguration();
        private EmailIntegrationConfiguration _emailAccountConf = new EmailIntegrationConfiguration();
        private IEcmSynchronizationConfiguration _ecmSynchronizationConf = new EcmSynchronizationConfiguration();
        private IAsynchWIConfiguration _asynchWIConfiguration = new AsynchWIConfiguration();

        public string ExecutionConfiguration { get; set; }

        public bool DoLogging { get; set; }

        public int TimerInterval { get; set; }

        public bool RunServicesOnIndependentThreads { get; set; }

        public bool ForceGarbageCollection { get; set; }

        public bool EnableAsynchWIProcessing { get; set; }

        public bool EnableCustomJobProcessing { get; set; }

        public bool EnableDBManteinanceTask { get; set; }

        public bool EnableEcmSynchronization { get; set; }

        public bool EnableInternalJobProcessing { get; set; }

        public bool EnableLDAPSynchronization { get; set; }

        public bool EnableReplication { get; set; }

        public bool EnableEmailIntegration { get; set; }

        public bool EnableCommonScheduleTasks { get; set; }

        public bool EnableDataTrigger { get; set; }

        public bool EnableProcessTrigger { get; set; }

        public IAsynchWIConfiguration AsynchWIConfiguration { get { return _asynchWIConfiguration; } }

        public IJobConfiguration InternalJobConfiguration { get { return _jobConfiguration; } }

        public ISchCustomJobConfiguration CustomJobConfiguration { get { return _customJobConfiguration; } }

        public IEmailAccountBrowserConfiguration EmailIntegration { get { return _emailAccountConf; } }

        public IEcmSynchronizationConfiguration EcmSynchronization { get { return _ecmSynchronizationConf; } }
    }

    [Serializable]    
    public class AsynchWIConfiguration : IAsynchWIConfiguration
    {
        public int MaxThreads { get; set; }
    }

    /// <summary>
    /// When MaxThreads is above zero, SchedulableTaskFactory uses a threaded runner for internal
    /// jobs; zero or less gives CJobRunner.
    /// </summary>
    [Serializable]    
    public class JobConfiguration : IJobConfiguration
    {
        public int MaxThreads { get; set; }
    }

    /// <summary>
    /// The same MaxThreads rule chooses the runner for custom jobs.
    /// </summary>
    [Serializable]    
    public class CustomJobConfiguration : ISchCustomJobConfiguration
    {
        public int MaxThreads { get; set; }
    }

    [Serializable]    
    public class EmailIntegrationConfiguration : IEmailAccountBrowserConfiguration
    {
        public string EmailProtocol { get; set; }

        public int IntervalInMinutes { get; set; }
    }

    [Serializable]    
    public class EcmSynchronizationConfiguration : IEcmSynchronizationConfiguration
    {
        public int MaxThreads { get; set; }
    }    
}
