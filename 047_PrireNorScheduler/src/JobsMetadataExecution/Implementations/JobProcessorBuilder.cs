/*
 * Builds the list of job runners the scheduler uses, picking an orchestration strategy separately
 * for internal jobs and custom jobs. The constructor only stores the injected processors,
 * selectors, logger and configuration service. BuildJobProcessors reads the current configuration
 * on every call and turns each job kind's MaxThreads into either a multi-threaded or a
 * single-threaded orchestrator. Any exception while building is reported and swallowed, so callers
 * get an empty list rather than an exception.
 */
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using System;
using System.Collections.Generic;


namespace PrireNor.Scheduler.JobsMetadataExecution.Implementations
{
    /// <summary>
    /// Singleton lifetime means one builder instance, with its injected dependencies, is shared by
    /// everything that resolves it.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class JobProcessorBuilder : IJobProcessorBuilder
    {
        private readonly IJobProcessor<IPrirenorJob> _internalJobProcessor;
        private readonly IJobSelector<IPrirenorJob> _internalJobSelector;
        private readonly IJobProcessor<IPrirenorCustomJob> _customJobProcessor;
        private readonly IJobSelector<IPrirenorCustomJob> _customJobSelector;
        private readonly ILoggerFacade _loggerFacade;
        private readonly ISchedulerConfigurationService _configuration;
        /// <summary>
        /// The specific processor and selector interfaces are stored through their generic job-type
        /// forms, which is the shape every orchestrator constructor below takes.
        /// </summary>
        public JobProcessorBuilder(IPrirenorJobProcessor internalJobProcessor, IPrirenorJobSelector internalJobSelector,
            IPrirenorCustomJobProcessor customJobProcessor, IPrirenorCustomJobSelector customJobSelector,
            ILoggerFacade loggerFacade, ISchedulerConfigurationService configuration)
        {
            _internalJobProcessor = internalJobProcessor;
            _internalJobSelector = internalJobSelector;
            _customJobProcessor = customJobProcessor;
            _customJobSelector = customJobSelector;
            _loggerFacade = loggerFacade;
            _configuration = configuration;
        }

        /// <summary>
        /// Returns two runners when at least one job kind has MaxThreads above zero, and one
        /// composite runner when neither does. For example, internal MaxThreads 4 and custom 0 give
        /// a multi-threaded internal runner with NumThreads 4 and a single-threaded custom runner
        /// with BlockSize 30.
        /// </summary>
        public List<ISchedulableJobRunner> BuildJobProcessors()
        {
            var result = new List<ISchedulableJobRunner>();

            try
            {
                // The configuration is read at call time, so each call reflects the settings
                // current then; a null anywhere in this chain throws and ends in the catch below.
                var numCustomJobThreads = _configuration.CurrentConfiguration.CustomJobConfiguration.MaxThreads;
                var numInternalJobThreads = _configuration.CurrentConfiguration.InternalJobConfiguration.MaxThreads;
                // Zero or a negative value both count as no multithreading, which sends that job
                // kind to a single-threaded orchestrator.
                var multithreadingInternalJobSupported = numInternalJobThreads > 0;
                var multithreadingCustomJobSupported = numCustomJobThreads > 0;

                if (multithreadingInternalJobSupported && multithreadingCustomJobSupported)
                {
                    result.Add(new MultiThreadJobOrquestator<IPrirenorJob>(_internalJobProcessor, _internalJobSelector, _loggerFacade,
                            new MultithreadJobState { NumThreads = numInternalJobThreads }, _configuration));
                    result.Add(new MultiThreadJobOrquestator<IPrirenorCustomJob>(_customJobProcessor, _customJobSelector, _loggerFacade,
                            new MultithreadJobState { NumThreads = numCustomJobThreads }, _configuration)); 
                }
                else if (multithreadingInternalJobSupported && !multithreadingCustomJobSupported)
                {
                    result.Add(new MultiThreadJobOrquestator<IPrirenorJob>(_internalJobProcessor, _internalJobSelector, _loggerFacade,
                            new MultithreadJobState { NumThreads = numInternalJobThreads }, _configuration));
                    result.Add(new SingleThreadJobOrquestator<IPrirenorCustomJob>(_customJobProcessor, _customJobSelector, _loggerFacade,
                            new SingleThreadJobState { BlockSize = 30 }, _configuration));
                }
                else if (!multithreadingInternalJobSupported && multithreadingCustomJobSupported)
                {
                    result.Add(new SingleThreadJobOrquestator<IPrirenorJob>(_internalJobProcessor, _internalJobSelector, _loggerFacade,
                            new SingleThreadJobState { BlockSize = 30 }, _configuration));
                    result.Add(new MultiThreadJobOrquestator<IPrirenorCustomJob>(_customJobProcessor, _customJobSelector, _loggerFacade,
                            new MultithreadJobState { NumThreads = numCustomJobThreads }, _configuration));
                }
                else
                {                    
                    // When both kinds are single-threaded, their two runners are wrapped in one
                    // composite runner instead of being added separately, so the list holds a
                    // single entry.
                    result.Add(new CompositeJobOrquestator<CJob>(new ISchedulableJobRunner[]
                    {
                        new SingleThreadJobOrquestator<IPrirenorJob>(_internalJobProcessor, _internalJobSelector, _loggerFacade,
                                                                   new SingleThreadJobState { BlockSize = 30 }, _configuration),
                        new SingleThreadJobOrquestator<IPrirenorCustomJob>(_customJobProcessor, _customJobSelector, _loggerFacade,
                                                                   new SingleThreadJobState { BlockSize = 30 }, _configuration)
                    }));
                }

                return result;
            }
            catch (Exception ex)
            {
                DiagnosticEvent.DiagnoseException(ex);
                // The exception goes to both the diagnostics collector and the event log before it
                // is swallowed.
                _loggerFacade.RegisterEventLog(ex);

                // A new empty list is returned, so any runner already added to result before the
                // failure is discarded.
                return new List<ISchedulableJobRunner>();
            }              
        }
    }
}
