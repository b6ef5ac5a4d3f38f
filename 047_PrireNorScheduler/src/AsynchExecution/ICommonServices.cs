/*
 * Internal contract for logging an entry and testing whether a date has passed.
 */
using System;

namespace PrireNor.Scheduler.AsynchExecution
{
    internal interface ICommonServices
    {
        void Log(object sEntry);
        bool IsPastDate(DateTime dCheck);
    }
}
