/*
 * Describes a token moving from a previous element to the current one at a given time. The
 * replication variant copies all four values from an existing instance and adds the Replication
 * that forwarded it.
 */
using System;

namespace Bradetec.LSIM.Link
{
    public class TokenMovementEventArgs : EventArgs
    {
        public long TokenId { get; internal set; }
        public double Time { get; internal set; }
        public Element Previous { get; internal set; }
        public Element Current { get; internal set; }
    }

    public class ReplicationTokenMovementEventArgs : TokenMovementEventArgs
    {
        public Replication Replication { get; private set; }

        /// <summary>
        /// Reads every field of baseEventArgs, so a null argument throws before any value is
        /// copied.
        /// </summary>
        internal ReplicationTokenMovementEventArgs(Replication replication, TokenMovementEventArgs baseEventArgs)
        {
            this.Replication = replication;
            this.Current = baseEventArgs.Current;
            this.TokenId = baseEventArgs.TokenId;
            this.Time = baseEventArgs.Time;
            this.Previous = baseEventArgs.Previous;
        }
    }
}
