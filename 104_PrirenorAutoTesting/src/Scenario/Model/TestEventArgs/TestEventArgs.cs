/*
 * Carries test-run-level details to event handlers: name, folder, start and end dates, running
 * time, duration, iterations and thread count.
 */
using System;

namespace Prirenor.AutoTesting.Scenario.Model.TestEventArgs
{
    public class TestEventArgs : EventArgs
    {
        public string TestName { get; set; }

        public string TestFolderPath { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public TimeSpan RunningTime { get; set; }

        public TimeSpan Duration { get; set; }

        public int Iterations { get; set; }

        public int Threads { get; set; }
    }
}
