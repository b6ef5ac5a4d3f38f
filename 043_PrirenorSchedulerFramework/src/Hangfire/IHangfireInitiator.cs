using Hangfire.Dashboard;

namespace Prirenor.Scheduler.Framework.Hangfire
{
    /// <summary>
    /// Defines the contract to initialize Hangfire.
    /// </summary>
    public interface IHangfireInitiator
    {
        /// <summary>
        /// Initializes Hangfire.
        /// </summary>
        void Initialize();
    }
}
