/*
 * Registers the scheduler's services with the injection binder. This covers the default interface
 * implementations found in this assembly under the given namespaces, plus the email processor as a
 * singleton.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Registration;
using PrireNor.Scheduler.Email;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// Class PrirenorSchedulerModule.
    /// </summary>
    public class PrirenorSchedulerModule : IModule
    {
        #region Methods

        /// <summary>
        /// Configures the specified binder.
        /// </summary>
        /// <param name="binder">The binder.</param>
        public void Configure(IBinder binder)
        {
            var selfType = typeof(PrirenorSchedulerModule);

            binder.RegisterDefaultInterfaceImplementations(
                selfType.Assembly,
                selfType.Namespace,
                "Prirenor.Scheduler");

            // A singleton lifetime means one EmailProcessorService instance serves every
            // resolution of IEmailProcessor.
            binder.RegisterType(typeof(IEmailProcessor), typeof(EmailProcessorService), LifetimeScopeType.Singleton);
        }

        #endregion Methods
    }
}
