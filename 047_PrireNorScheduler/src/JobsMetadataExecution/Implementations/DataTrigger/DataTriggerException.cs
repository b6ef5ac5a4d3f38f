/*
 * Exception type for data-trigger failures, with constructors for no arguments, a message, or a
 * message plus an inner exception.
 */
using System;

namespace PrireNor.Scheduler.JobsMetadataExecution.Implementations.DataTrigger
{
    public class DataTriggerException : Exception
    {
        public DataTriggerException()
        {
        }

        public DataTriggerException(string message) : base(message)
        {
        }

        public DataTriggerException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
