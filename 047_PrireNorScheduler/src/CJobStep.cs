/*
 * Extends the shared step contract with DplyJobStep, Update, UpdateJsCode, Delete and disposal.
 */
using System;
using Prirenor.Interfaces.Jobs;

namespace PrireNor.Scheduler
{
    public interface CJobStep : IJobStep, IDisposable
    {
        int DplyJobStep { get; set; }

        bool Update();

        bool UpdateJsCode(string jsCode);

        bool Delete();
    }
}
