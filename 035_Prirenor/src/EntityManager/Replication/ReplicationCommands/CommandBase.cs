/*
 * Holds the model given at construction, and each command reads and writes it through
 * CommandModel, which is how commands pass data to one another. Subclasses must implement Execute,
 * while Undo and HandleException do nothing unless overridden.
 */
using Prirenor.DA;
using Prirenor.Metadata.Adapter.Migrator;
using System;

namespace PrireNor.EntityManager.Replication.ReplicationCommands
{
    internal abstract class CommandBase<TCommandModel> : IReplicationCommand
        where TCommandModel : IModel
    {
        private readonly TCommandModel _commandModel;

        public CommandBase(TCommandModel commandModel)
        {
            _commandModel = commandModel;
        }

        public abstract void Execute();

        public TCommandModel CommandModel
        {
            get { return _commandModel; }
        }

        public virtual void Undo()
        {
        }

        public virtual void HandleException(Exception exception)
        {
        }
    }
}
