/*
 * Exception subclass that adds only a parameterless constructor and a constructor taking a
 * message.
 */
using System;

namespace PrireNor.EntityManager.Replication
{
    public class ReplicationConfigurationNotFoundException : Exception
    {
        public ReplicationConfigurationNotFoundException()
        {
        }

        public ReplicationConfigurationNotFoundException(string message)
            : base(message)
        {
        }
    }
}
