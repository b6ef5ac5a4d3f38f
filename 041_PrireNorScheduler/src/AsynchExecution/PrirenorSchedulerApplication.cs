/*
 * Assembles the scheduler host's module list and the application object the container builds from
 * it. The builder takes the modules of LorbeRiaApplicationBuilder over the same database
 * configuration, appends the scheduler, trace and audit modules, and removes repeats by concrete
 * type. PrirenorSchedulerApplication then receives the job factory and the workflow engine facade
 * through its constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Commons.Collections.Comparers;
using Prirenor.DA;
using PrireNor.Web.Modules;
using Prirenor.Injection.Applications;
using PrireNor.Scheduler.AsynchExecutionJobs;
using Prirenor.Injection.Registration;
using Prirenor.Trace;
using Prirenor.Trace.Audit.Logs;

namespace PrireNor.Scheduler.AsynchExecution
{
    public class PrirenorSchedulerApplicationBuilder : IApplicationBuilder<PrirenorSchedulerApplication>
    {
        /// <summary>
        /// Passed unchanged to the web builder and used for nothing else here.
        /// </summary>
        CConfiguration _databaseConfiguration;

        public PrirenorSchedulerApplicationBuilder(CConfiguration databaseConfiguration)
        {
            _databaseConfiguration = databaseConfiguration;
        }

        public List<IModule> GetApplicationModules()
        {
            List<IModule> interfaceContractModules = new List<IModule>();

            var webContractBuilder = new LorbeRiaApplicationBuilder(_databaseConfiguration);
            interfaceContractModules.AddRange(webContractBuilder.GetApplicationModules());

            interfaceContractModules.AddRange(new List<IModule>()
            {
                new Prirenor.Scheduler.Framework.SchedulerFrameworkModule(),
                new PrirenorSchedulerModule(),
                new VisionTraceModule(),
                new AuditLogModule(AuditLogModule.ClientType.Scheduler)
            });

            // Modules are deduplicated by their concrete type, so a module also supplied by the
            // web builder is registered only once, keeping its first occurrence.
            var comparer = new ConvertEqualityComparer<IModule, Type>(module => module.GetType());
            return interfaceContractModules.Distinct(comparer).ToList();
        }
    }

    /// <summary>
    /// Built by the injection container; it exposes the async job factory and the engine facade,
    /// and owns nothing to release on dispose.
    /// </summary>
    public class PrirenorSchedulerApplication : IApplication
    {
        /// <summary>
        /// Set only in the constructor; the public property has no setter.
        /// </summary>
        IAsynchExecutionJobFactory _asynchExecutionJobFactory;

        public IAsynchExecutionJobFactory AsynchExecutionJobFactory { get { return _asynchExecutionJobFactory; } }

        /// <summary>
        /// The setter is internal, so code outside this assembly can only read the facade, while
        /// code inside it may replace the facade after construction.
        /// </summary>
        public Web.Interfaces.WorkflowEngine.IWorkflowEngineSchedulerFacade
            WorkflowEngineSchedulerFacade { get; internal set; }

        public PrirenorSchedulerApplication(IAsynchExecutionJobFactory asynchExecutionJobFactory, 
                                          Web.Interfaces.WorkflowEngine.IWorkflowEngineSchedulerFacade wfeSchedulerFacade)
        {
            _asynchExecutionJobFactory = asynchExecutionJobFactory;

            WorkflowEngineSchedulerFacade = wfeSchedulerFacade;
        }

        public void Dispose()
        { }
    }
}
