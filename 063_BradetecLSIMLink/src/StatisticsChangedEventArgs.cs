/*
 * Describes a statistics change by token, time and element. The replication variant copies those
 * three values from an existing instance and adds the Replication that raised it.
 */
using System;

namespace Bradetec.LSIM.Link
{
    public class StatisticsChangedEventArgs : EventArgs
    {
        public long TokenId { get; internal set; }
        public double Time { get; internal set; }
        public Element Element { get; internal set; }
    }

    public class ReplicationStatisticsChangedEventArgs : StatisticsChangedEventArgs
    {
        public Replication Replication { get; private set; }

        /// <summary>
        /// Copies the values one by one, so the new object holds what baseEventArgs held at this
        /// moment.
        /// </summary>
        internal ReplicationStatisticsChangedEventArgs(Replication replication, StatisticsChangedEventArgs baseEventArgs)
        {
            this.Replication = replication;
            this.Element = baseEventArgs.Element;
            this.TokenId = baseEventArgs.TokenId;
            this.Time = baseEventArgs.Time;
        }
    }
}
