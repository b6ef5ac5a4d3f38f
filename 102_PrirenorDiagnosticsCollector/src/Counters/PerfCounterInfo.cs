/*
 * Configuration for one performance counter: its names, the source scope it belongs to, and how
 * its instance name is chosen.
 */
using System;

namespace Prirenor.Diagnostics.Collector.Counters
{
    enum PerfCounterScope
    {
        Web,
        Scheduler
    }

    enum PerfInstanceType
    {
        None,
        Process,
        AppID,
        Custom
    }


    class PerfCounterInfo
    {
        public string Id { get; set; }
        public PerfCounterScope Scope { get; set; }
        public bool Enabled { get; set; }
        public string CounterCategory { get; set; } // Name of performance counter category.
        public string CounterName { get; set; } //Name of performance counter
        public PerfInstanceType Instance { get; set; }
        /// <summary>
        /// Defaults to empty, so a Custom counter with no value reads the instance "".
        /// </summary>
        public string CustomInstanceValue { get; set; } = String.Empty;    
    }
}
