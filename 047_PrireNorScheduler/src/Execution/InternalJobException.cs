/*
 * Exception type that carries only a message and adds no data.
 */
using System;

namespace PrireNor.Scheduler.Execution
{
    public class InternalJobException : Exception
    {
        public InternalJobException(string message)
            : base(message)
        {
        }
    }
}
