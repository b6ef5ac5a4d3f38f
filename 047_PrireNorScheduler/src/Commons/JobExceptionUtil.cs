/*
 * Follows the InnerException chain to its end and returns the innermost exception, or the argument
 * itself when it has no inner exception.
 */
using System;

namespace PrireNor.Scheduler.Commons
{
    public static class JobExceptionUtil
    {
        public static Exception GetExceptionForLog(Exception e)
        {
            while (e.InnerException != null)
            {
                e = e.InnerException;
            }

            return e;
        }
    }
}
