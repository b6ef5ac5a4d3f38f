/*
 * Carries the replication being deleted, so a handler can remove its cache entry by scenario and
 * number.
 */
using System;

namespace Bradetec.LSIM.Link
{
    internal class ReplicationDeleteEventArgs : EventArgs
    {
        public Replication Replication { get; private set; }

        internal ReplicationDeleteEventArgs(Replication replication)
        {
            Replication = replication;
        }
    }
}
