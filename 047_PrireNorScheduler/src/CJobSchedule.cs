/*
 * Extends the shared schedule contract with DplyJobSchedule, Update, Delete and disposal.
 */
using System;
using Prirenor.Interfaces.Jobs;

namespace PrireNor.Scheduler
{
    public interface CJobSchedule : IJobSchedule, IDisposable
    {
        int DplyJobSchedule { get; set; }

        bool Update();

        bool Delete();
    }
}
