using System;

namespace Prirenor.Diagnostics.Collector.Attributes
{
    /// <summary>
    /// Marks a class for diagnostics statistics (the workflow engine's case semaphore and asynchronous
    /// execution classes). A marker only: it carries no data, and nothing reads it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class CollectStatisticsAttribute : Attribute
    {
    }
}
