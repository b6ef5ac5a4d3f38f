using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using Prirenor.Injection;

namespace PrireNor.Defs.SystemDiagnostics
{
    /// <summary>
    /// Simple helper class that recreates a performance counter category modifying the original but adding a 
    /// new counter if the original is missing
    /// </summary>
    public static class PerformanceCounterHelper
    {
        /// <summary>
        /// Recreates a performance counter category modifying the original but adding a new counter if the original is missing
        /// </summary>
        /// <param name="categoryName">Performance counter category name</param>
        /// <param name="counterName">Counter name</param>
        /// <param name="instanceName">Performance counter instance name</param>
        public static void CheckOrCreatePerformanceCounterCategory(string categoryName, string counterName, string instanceName)
        {
            // Every exception is swallowed, so a failure here only means the counter may not exist
            // afterwards. Creating or deleting categories generally needs administrative rights.
            try
            {
                // A new category is created MultiInstance with this one NumberOfItems32 counter.
                // The counter name doubles as its help text.
                if (!PerformanceCounterCategory.Exists(categoryName))
                {
                    var counterCreationData = new[]
                                                  {
                                                      new CounterCreationData(counterName, counterName,
                                                                              PerformanceCounterType.NumberOfItems32)
                                                  };
                    // The category name is also used as its help text.
                    PerformanceCounterCategory.Create(categoryName, categoryName,
                        PerformanceCounterCategoryType.MultiInstance, new CounterCreationDataCollection(counterCreationData));
                }
                else
                {
                    // An existing counter is left alone. Only a missing one causes the category to
                    // be rebuilt.
                    if (!PerformanceCounterCategory.CounterExists(counterName, categoryName))
                    {
                        // Categories can only be changed by deleting and recreating them. The
                        // existing counter definitions are read first so they survive the rebuild.
                        // Their current values and instances are lost.
                        var counters = new PerformanceCounterCategory(categoryName).GetCounters(instanceName).ToList();

                        var result = new CounterCreationDataCollection();
                        // The counters keep their name, help and type. The new one is appended
                        // after them.
                        result.AddRange(counters.Select(c => new CounterCreationData(c.CounterName, c.CounterHelp, c.CounterType)).ToArray());
                        result.Add(new CounterCreationData(counterName, counterName, PerformanceCounterType.NumberOfItems32));

                        // now recreate it
                        PerformanceCounterCategory.Delete(categoryName);
                        // Between Delete and Create the category does not exist. Other processes
                        // reading it at that moment may fail.
                        PerformanceCounterCategory.Create(categoryName, categoryName, PerformanceCounterCategoryType.MultiInstance, result);
                    }
                }
            }
            catch (Exception)
            {
                // just ignore!
                // concurrency issues can throw wrong erros: if one server is recreating category and the other is reading it, the last one
                // receive an error "The instance name passed is not compliant with the 'SingleInstance' or 'MultiInstance' category type"
            }
        }

        /// <summary>
        /// Recreates a performance counter category modifying the original but adding a new counters if missing
        /// </summary>
        /// <param name="categoryName">Performance counter category name</param>
        /// <param name="counterNames">List of counter names</param>
        /// <param name="instanceName">Performance counter instance name</param>
        public static void CheckOrCreatePerformanceCounterCategory(string categoryName, IEnumerable<string> counterNames, string instanceName)
        {
            // All exceptions are swallowed, as in the single-counter overload.
            try
            {
                // When the category is missing it is created with every given name as a
                // NumberOfItems32 counter. Duplicate names in counterNames would make Create fail,
                // and that failure is swallowed.
                if (!PerformanceCounterCategory.Exists(categoryName))
                {
                    var result = new CounterCreationDataCollection();
                    result.AddRange(counterNames.Select(c => new CounterCreationData(c, c, PerformanceCounterType.NumberOfItems32)).ToArray());
                        
                    // Wraps the already-built collection in a new one. The contents are the same.
                    PerformanceCounterCategory.Create(categoryName, categoryName,
                        PerformanceCounterCategoryType.MultiInstance, new CounterCreationDataCollection(result));
                }
                else
                {
                    // This branch deletes and recreates the category only when some names are
                    // missing.
                    var counters = new PerformanceCounterCategory(categoryName).GetCounters(instanceName).ToList();
                    if (counterNames.All(cn => counters.Any(c => string.Compare(c.CounterName, cn) == 0)))
                    {
                        return;
                    }

                    var result = new CounterCreationDataCollection();
                    // The existing definitions come first, to keep their types and help text.
                    result.AddRange(counters.Select(c => new CounterCreationData(c.CounterName, c.CounterHelp, c.CounterType)).ToArray());
                    // Only names not already present are added. The comparison is ordinal and
                    // case-sensitive, so "Hits" and "hits" count as different names. Duplicates
                    // within counterNames itself are not removed.
                    result.AddRange(counterNames.Where(cn => !counters.Any(c => string.Compare(c.CounterName, cn) == 0)).Select(c => new CounterCreationData(c, c, PerformanceCounterType.NumberOfItems32)).ToArray());

                    // now recreate it
                    PerformanceCounterCategory.Delete(categoryName);
                    // The category is absent between Delete and Create, which is the window the
                    // catch below describes.
                    PerformanceCounterCategory.Create(categoryName, categoryName, PerformanceCounterCategoryType.MultiInstance, result);
                }
            }
            catch (Exception)
            {
                // just ignore!
                // concurrency issues can throw wrong erros: if one server is recreating category and the other is reading it, the last one
                // receive an error "The instance name passed is not compliant with the 'SingleInstance' or 'MultiInstance' category type"
            }
        }

        /// <summary>
        /// Deletes the whole category when it exists. Errors are swallowed like in the methods
        /// above.
        /// </summary>
        private static void DropCategoryIfExists(string categoryName)
        {
            try
            {
                if (PerformanceCounterCategory.Exists(categoryName))
                {
                    PerformanceCounterCategory.Delete(categoryName);
                }
            }
            catch (Exception)
            {
                // just ignore!
                // concurrency issues can throw wrong erros: if one server is recreating category and the other is reading it, the last one
                // receive an error "The instance name passed is not compliant with the 'SingleInstance' or 'MultiInstance' category type"
            }
        }
    }
}
