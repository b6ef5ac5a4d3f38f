/*
 * Declares three transient processors that close the generic JobProcessor base over IPrirenorJob,
 * IPrirenorCustomJob and CJob, each exposing its own interface. Their constructors only forward
 * the job facade, job data manager and logger facade to the base, so every behavior comes from
 * JobProcessor. The DefaultInterfaceImplementation attribute lets the module's
 * default-implementation scan pick them up.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Jobs;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Scheduler;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using PrireNor.Authentication.Service;
using PrireNor.Scheduler.JobsMetadataExecution;
using System;
using System.Diagnostics.CodeAnalysis;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// A transient lifetime means each resolution of IPrirenorJobProcessor builds a new instance
    /// with its own injected services.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class PrirenorJobProcessor : JobProcessor<IPrirenorJob>, IPrirenorJobProcessor
    {
        [SuppressMessage("Microsoft.IDisposableAnalyzers.Correctness", "IDISP006:Implement IDisposable", Justification = "Legacy code, to be refactor in the near future.")]
        public PrirenorJobProcessor(IJobFacade jobFacade, IJobsDataManager customJobDataManager, ILoggerFacade loggerFacade) : base(jobFacade, customJobDataManager, loggerFacade)
        {

        }


    }

    /// <summary>
    /// Same shape as the processor above, but typed for custom jobs and resolved through
    /// IPrirenorCustomJobProcessor.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class PrirenorCustomJobProcessor : JobProcessor<IPrirenorCustomJob>, IPrirenorCustomJobProcessor
    {
        [SuppressMessage("Microsoft.IDisposableAnalyzers.Correctness", "IDISP006:Implement IDisposable", Justification = "Legacy code, to be refactor in the near future.")]
        public PrirenorCustomJobProcessor(IJobFacade jobFacade, IJobsDataManager customJobDataManager, ILoggerFacade loggerFacade) : base(jobFacade, customJobDataManager, loggerFacade)
        {

        }


    }

    /// <summary>
    /// This processor handles CJob instances; the other two handle IPrirenorJob and
    /// IPrirenorCustomJob, each with the same job, data and logger services.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class CJobProcessor : JobProcessor<CJob>, ICJobProcessor
    {
        /// <summary>
        /// The constructor only passes the three services on to the base class, which keeps them.
        /// </summary>
        [SuppressMessage("Microsoft.IDisposableAnalyzers.Correctness", "IDISP006:Implement IDisposable", Justification = "Legacy code, to be refactor in the near future.")]
        public CJobProcessor(IJobFacade jobFacade, IJobsDataManager customJobDataManager, ILoggerFacade loggerFacade) : base(jobFacade, customJobDataManager, loggerFacade)
        {

        }
    }
}
