/*
 * Gives scenario and replication event handlers the Replication wrapper the event concerns.
 */
using System;

namespace Bradetec.LSIM.Link
{
    public class ReplicationEventArgs : EventArgs
    {
        public Replication Replication { get; private set; }

        internal ReplicationEventArgs(Replication replication)
        {
            Replication = replication;
        }
    }
}
