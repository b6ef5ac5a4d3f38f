/*
 * Holds a public, mutable deployment state for an entity, starting at MustRebuildEntityKey rather
 * than Ok.
 */
using Prirenor.Metadata.Adapter.Migrator;

namespace PrireNor.EntityManager
{
    internal class EntityDeploymentState
    {
        public EDeploymentState State = EDeploymentState.MustRebuildEntityKey;

        public enum EDeploymentState
        {
            Ok,
            MustRebuildEntityKey
        }
    }
}
