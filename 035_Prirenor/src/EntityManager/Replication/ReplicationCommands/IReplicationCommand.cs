/*
 * A replication step that can execute, undo and handle an exception.
 */
using System;

namespace PrireNor.EntityManager.Replication.ReplicationCommands
{
    internal interface IReplicationCommand
    {
        void Execute();

        void Undo();

        void HandleException(Exception e);
    }
}
