using System.Outcomes;
using PrireNor.Util;
using Prirenor.Commons.Interfaces.Scheduler.TriggerDefinitions;
using Prirenor.Configuration;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.EntityManager;
using Prirenor.EntityManager.MD;
using System.Security.Cryptography.X509Certificates;
using Prirenor.Interfaces.Scheduler.Triggers;
using Prirenor.Trace;
using Prirenor.DataServices.QueryEngine;
using Prirenor.Log.Attributes;
using Prirenor.Expression.Variables;
using Prirenor.Injection;
using Prirenor.Interfaces.Messaging;
using Prirenor.Util.Common;

namespace PrireNor.EntityManager.DA
{
    /// <summary>
    /// Stores scheduler triggers and links them to background jobs.
    /// </summary>
    public interface ITriggerDA
    {
        /// <summary>
        /// Returns whether the trigger was inserted.
        /// </summary>
        bool InsertTrigger(Trigger trigger);
        /// <summary>
        /// Records the background job id against the job.
        /// </summary>
        void SetBackgroundJob(string backgroundJobId, int jobId);
    }
}
