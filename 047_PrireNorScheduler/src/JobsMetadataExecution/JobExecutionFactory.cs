/*
 * Maps each scheduler job type to its runner and exposes three legacy-code service locators. The
 * factory turns JobSchedulerType.JobType.DataTrigger into DataTriggerRunner and ProcessTrigger
 * into ProcessTriggerRunner as IJobExecution instances, and is marked as the transient default
 * IJobExecutionFactory. The three empty locator classes only close
 * GlobalLazyComponentForLegacyCode over IJobsDataManager, IJobFacade and IJobMapper, so code
 * without injection can reach those services through them.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Injection.ServiceLocator;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using PrireNor.Scheduler.JobsMetadataExecution.Implementations.DataTrigger;
using PrireNor.Scheduler.JobsMetadataExecution.Implementations.ProcessTrigger;

namespace PrireNor.Scheduler.JobsMetadataExecution
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ResolveJobContentTypeKeyTypeMapping : FactoryBase<JobSchedulerType.JobType, IJobExecution>, IJobExecutionFactory
    {
        public ResolveJobContentTypeKeyTypeMapping(IDependencyInjector injector)
            : base(injector)
        {
        }

        protected override Dictionary<JobSchedulerType.JobType, TypeBinding<IJobExecution>> Types
        {
            get
            {
                // Only these two job types have runners; the map is rebuilt on each read.
                return new Dictionary<JobSchedulerType.JobType, TypeBinding<IJobExecution>>
                    {
                        { JobSchedulerType.JobType.DataTrigger, Bind.To<DataTriggerRunner>() },
                        { JobSchedulerType.JobType.ProcessTrigger, Bind.To<ProcessTriggerRunner>() },
                    };
            }
        }
    }

    public class CustomJobDataManagerServiceLocator : GlobalLazyComponentForLegacyCode<IJobsDataManager>
    {
    }

    public class JobsFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IJobFacade>
    {
    }

    public class JobsMapperServiceLocator : GlobalLazyComponentForLegacyCode<IJobMapper>
    {
    }
}
