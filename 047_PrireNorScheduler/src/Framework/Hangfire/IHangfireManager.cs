/*
 * Lifecycle operations around a Hangfire BackgroundJobServer, which the contract also exposes.
 */
using Hangfire;

namespace Prirenor.Scheduler.Framework.Hangfire
{
    public interface IHangfireManager
    {
        void Run();
        void Finish();
        bool HasScheduler2();
        void Initialize();
        bool Start();
        bool Stop();
        BackgroundJobServer BackgroundJobServer { get; }
    }
}
