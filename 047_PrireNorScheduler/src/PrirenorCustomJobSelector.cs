/*
 * Registered as the singleton default implementation of its interfaces, it supplies custom jobs by
 * handing the requested block size to IJobFacade.GetCustomJobsForRunning.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection;
using PrireNor.Scheduler.JobsMetadataExecution;
using System;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler
{
  [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
  internal class PrirenorCustomJobSelector : IJobSelector<IPrirenorCustomJob>, IPrirenorCustomJobSelector
  {
    #region IJobSelector implementation
    Prirenor.UtilCommon.Scheduler.Interfaces.CJob[] IJobSelector<IPrirenorCustomJob>.GetJobsForRunning(int blockSize, DateTime fromDate)
    {
      // The facade is resolved through the service locator on every call.
      return ServiceLocator.GlobalLazyComponentForLegacyCode<IJobFacade> .Service.GetCustomJobsForRunning(blockSize);
    }
    #endregion
  }
}
