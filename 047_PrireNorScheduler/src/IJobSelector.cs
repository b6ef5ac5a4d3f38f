/*
 * Selects an array of CJob to run, given a block size and a start date.
 */
using System;
using Prirenor.UtilCommon.Scheduler.Interfaces;

namespace PrireNor.Scheduler
{
    public interface IJobSelector<T> where T : class
    {
        CJob[] GetJobsForRunning(int blockSize, DateTime fromDate);
    }
}
