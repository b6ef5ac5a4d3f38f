/*
 * Sends an ECM upload straight away on a new thread that is never joined, with no retry: the
 * result of SendUploadRecordToECM is discarded, so a failed send is not followed up here.
 */
using System.Threading;
using Prirenor.BusinessEntities.ECM;
using Prirenor.Injection.Attributes;
using PrireNor.EntityManager.Entities.DA;

namespace PrireNor.Scheduler.ECM
{
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    internal class AsynchECMSchedulerOld : IAsynchECMScheduler
    {
        private readonly FileUploadDAECM _da = new FileUploadDAECM();

        void IAsynchECMScheduler.Schedule(AsyncECMJob job)
        {
            var processor = new SendToECMProcess(_da);
            var thread = new Thread(() => processor
                .SendUploadRecordToECM(job));
            thread.Start();

        }
    }
}
