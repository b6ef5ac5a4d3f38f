/*
 * Rebuilds the entity key table for the model's entity, indexes included, through the injected
 * IReBuildEntityKey, but only when that same service reports a rebuild is needed. The rebuild
 * receives the configuration, the entity, its business key metadata and its entity key source
 * table.
 */
namespace PrireNor.EntityManager.Replication.ReplicationCommands
{
    class TryToBuildBuildBusinessKeys : CommandBase<EntityDataModel>
    {
        private readonly IReBuildEntityKey _rebuildCommand;

        public TryToBuildBuildBusinessKeys(EntityDataModel model, IReBuildEntityKey rebuildCommand)
            : base(model)
        {
            _rebuildCommand = rebuildCommand;
        }

        public override void Execute()
        {
            if (_rebuildCommand.MustRebuildEntityKeyTable(CommandModel.Parameters.Configuration, CommandModel.Entity))
            {
                _rebuildCommand.ReBuildWithIndexes(CommandModel.Parameters.Configuration, CommandModel.Entity, CommandModel.Entity.BusinessKeyMetadata, CommandModel.Entity.EntityKeySource);
            }
        }
    }
}
