/*
 * Flattens an exception tree into one lazy sequence and tests it for a type. getInnerExceptions
 * walks depth-first, yielding each exception before its children, and innerExceptionContainsType
 * builds on it, so the given exception itself also counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.WFES.ExceptionManagement
{
    /// <summary>
    ///     Class for exception tools.
    /// </summary>
    public static class ExceptionHelper
    {
        /// <summary>
        ///     Gets the inner exceptions.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <returns></returns>
        public static IEnumerable<Exception> getInnerExceptions(this Exception ex)
        {
            if (ex == null)
            {
                yield break;
            }

            yield return ex;

            var innerExceptions = Enumerable.Empty<Exception>();
            // An AggregateException with children uses that list instead of InnerException; for
            // Aggregate(A with inner B, C) the walk yields the aggregate, A, B, then C.
            if (ex is AggregateException && ((ex as AggregateException).InnerExceptions.Any()))
            {
                innerExceptions = (ex as AggregateException).InnerExceptions;
            }
            else if (ex.InnerException != null)
            {
                innerExceptions = new[] {ex.InnerException};
            }

            foreach (var innerEx in innerExceptions)
            {
                foreach (var innerInnerEx in innerEx.getInnerExceptions())
                {
                    yield return innerInnerEx;
                }
            }
        }

        public static bool innerExceptionContainsType<T>(Exception ex)
        {
            return ex.getInnerExceptions().OfType<T>().Any();
        }
    }
}
