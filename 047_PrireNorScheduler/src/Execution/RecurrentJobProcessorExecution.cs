/*
 * Runs a maintenance recurring job by its type. It fixes the thread culture, resolves the
 * IRecurringJob for the type through the static factory locator, and calls its ExecuteJob with the
 * job id and the next-runtime flag.
 */
using System.Globalization;
using System.Threading;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Injection.ServiceLocator;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;

namespace PrireNor.Scheduler.Execution
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class RecurrentJobProcessorExecution : IRecurrentJobProcessorExecution
    {
        private static readonly CultureInfo DEFAULT_CULTURE = new CultureInfo("en-US", false);

        public void ExecuteRecurrentJob(System.Guid? jobId, MaintenanceTaskType type, bool calculateNextRuntime = false)
        {
            // Both cultures are set to en-US without user overrides, and they stay set on the
            // thread after the call returns.
            Thread.CurrentThread.CurrentCulture = DEFAULT_CULTURE;
            Thread.CurrentThread.CurrentUICulture = DEFAULT_CULTURE;

            var recurringJob = RecurringJobProcessorFactoryServiceLocator.Service.GetInstance(type);
            recurringJob.ExecuteJob(jobId, calculateNextRuntime);
        }
    }
}
