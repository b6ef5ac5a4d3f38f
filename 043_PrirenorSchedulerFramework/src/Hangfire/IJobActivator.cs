using Prirenor.Injection.Factories;
using System;

namespace Prirenor.Scheduler.Framework.Hangfire
{
    /// <summary>
    /// Job activator facade.
    /// </summary>
    public interface IJobActivator
    {
        /// <summary>
        /// Gets the activator.
        /// </summary>		
        global::Hangfire.JobActivator Activator { get; } 
    }
}
