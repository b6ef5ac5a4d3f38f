/*
 * Defines two writes: storing a scheduler trigger, which reports success as a bool, and recording
 * a background job id against an int job id.
 */
using PrireNor.Util;
using PrireNor.Configuration;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.EntityManager;
using PrireNor.EntityManager.MD;
using System.Security.Cryptography.X509Certificates;
using Prirenor.Interfaces.Scheduler.Triggers;
using Prirenor.Trace;
using Prirenor.Injection;

namespace PrireNor.EntityManager.DA
{
    public interface ITriggerDA
    {
        bool InsertTrigger(Trigger trigger);
        void SetBackgroundJob(string backgroundJobId, int jobId);
    }
}
