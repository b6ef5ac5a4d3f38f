/*
 * Times named stretches of work. A static, thread-safe registry maps keys to instances, so distant
 * code can log a checkpoint knowing only the key. Each instance holds two stopwatches: one
 * restarted only by BeginCount and one restarted after every checkpoint. Each checkpoint writes
 * one tab-separated line to the instance's output.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;

namespace Prirenor.Commons.PerformanceInside
{
    /// <summary>
    /// Light timing report kept under a key: each CountTime writes the time since the previous
    /// count (and since BeginCount) with a label. With no instance set for the key, CountTime does nothing.
    /// </summary>
    public class PerformanceLite
    {
        /// <summary>
        /// A key holds one instance at a time: SetInstance replaces whatever was there, and nothing
        /// here removes an entry.
        /// </summary>
        private static readonly ConcurrentDictionary<string, PerformanceLite> _instances = new ConcurrentDictionary<string, PerformanceLite>();

        private readonly string _name;
        private readonly IOutPut _outPut;
        private readonly Stopwatch _total = new Stopwatch();
        private readonly Stopwatch _partial = new Stopwatch();

        public PerformanceLite(string name)
            : this(name, new PerformanceLiteActionOutPut(text => Trace.WriteLine(text, name)))
        {
        }

        internal PerformanceLite(string name, IOutPut outPut)
        {
            _name = name;
            _outPut = outPut;
        }

        public static void SetInstance(string key, PerformanceLite instance)
        {
            _instances[key] = instance;
        }

        public static PerformanceLite GetInstance(string key)
        {
            PerformanceLite instance;
            _instances.TryGetValue(key, out instance);
            return instance;
        }

        public static void CountTime(string key, string label)
        {
            var instance = GetInstance(key);
            if (instance != null)
                instance.CountTime(label);
        }

        public void BeginCount()
        {
            _total.Restart();
            _partial.Restart();
        }

        public void CountTime(string label)
        {
            // Partial time comes before total, e.g. "Import\tread\t120 ms\t350 ms". Before
            // BeginCount the total stopwatch has not run and reads 0 ms.
            _outPut.Write(string.Format("{0}\t{1}\t{2} ms\t{3} ms", _name, label, _partial.ElapsedMilliseconds, _total.ElapsedMilliseconds));
            _partial.Restart();
        }
    }
}
