using System;
using System.Collections.Generic;

namespace PrireNor.Render.JQuery.Util
{
    /// <summary>    
    /// Register processing times in methods.
    /// </summary>
    internal class PerformanceLogger
    {
        private Dictionary<string, DateTime> initialTime = new Dictionary<string, DateTime>();
        private Dictionary<string, TimeSpan> fullTime = new Dictionary<string, TimeSpan>();
        /// <summary>
        /// Gets the full time.
        /// </summary>
        public Dictionary<string, TimeSpan> FullTime
        {
            get { return fullTime; }
            set { fullTime = value; }
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            initialTime.Clear();
            fullTime.Clear();
        }

        /// <summary>
        /// Starts the time.
        /// </summary>
        /// <param name="id">The id.</param>
        public void StartTime(string id)
        {
            // Restarting an id replaces its start time, so only the last start counts.
            if (initialTime.ContainsKey(id))
            {
                initialTime[id] = DateTime.Now;
            }
            else
            {
                initialTime.Add(id, DateTime.Now);
            }
        }

        /// <summary>
        /// Closes the time.
        /// </summary>
        /// <param name="id">The id.</param>
        public void CloseTime(string id)
        {
            // Both stamps are taken first, so an id that was never started records a duration of
            // about zero instead of throwing.
            DateTime initial = DateTime.Now;
            DateTime finish = DateTime.Now;
            if (initialTime.ContainsKey(id))
            {
                initial = initialTime[id];
            }
            TimeSpan diff = finish.Subtract(initial);

            if (fullTime.ContainsKey(id))
            {
                // Each close overwrites the previous duration for the id; times are not summed
                // across calls.
                fullTime[id] = diff;
            }
            else
            {
                fullTime.Add(id, diff);
            }
        }
    }
}
