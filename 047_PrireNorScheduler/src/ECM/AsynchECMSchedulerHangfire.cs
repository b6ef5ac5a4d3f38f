/*
 * Schedules an ECM upload as a delayed workflow-engine action. When that action runs, it sends the
 * upload on a new thread. If the send fails, it schedules a job through the scheduler execution
 * wrapper that reruns the upload through IAsynchECMProcessor one second later.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.BusinessEntities.ECM;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.Scheduler.VOs;
using PrireNor.EntityManager.Entities.DA;
using PrireNor.Web.Interfaces.WorkflowEngine;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.ECM
{
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    internal class AsynchECMSchedulerHangfire : IAsynchECMScheduler
    {
        private readonly IWrapperSchedulerExecution _schedulerExecution;
        private readonly FileUploadDAECM _da = new FileUploadDAECM();

        public AsynchECMSchedulerHangfire(IWrapperSchedulerExecution schedulerExecution)
        {
            _schedulerExecution = schedulerExecution;
        }

        void IAsynchECMScheduler.Schedule(AsyncECMJob job)
        {
            // Schedule only registers the action and returns, so no upload is attempted until the
            // workflow engine runs its delayed actions.
            var actionWfeAction = ServiceLocator.GlobalLazyComponentForLegacyCode<IWFEDelayedActions>.Service;

            actionWfeAction.AddAction(() =>
            {
                var processor = new SendToECMProcess(_da);
                // The retry job calls RunJob with throwException true, so a second failure
                // surfaces in the scheduled job instead of being swallowed, while a successful
                // send needs no follow-up.
                var thread = new Thread(() => processor
                    .SendUploadRecordToECM(job)
                    .Match(
                        ex => _schedulerExecution
                            .ScheduleJob<Prirenor.UtilCommon.Scheduler.Interfaces.IAsynchECMProcessor>(
                                ecmProcessor => ecmProcessor
                                    .RunJob((BaseJob)
                                        job, true), DateTime.Now
                                        .AddSeconds(1)), ret => { }));
                // The thread is started and not joined, so the delayed action returns before the
                // upload finishes.
                thread.Start();
            });
        }
    }
}
