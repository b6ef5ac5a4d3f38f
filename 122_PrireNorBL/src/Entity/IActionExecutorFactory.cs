using Prirenor.Injection.Factories;
using Prirenor.Metadata.Entities;

namespace PrireNor.BL.Entity
{
    /// <summary>
    /// Gives the executor of an entity action's type (072's action handler runs an entity
    /// action through it).
    /// </summary>
    public interface IActionExecutorFactory : IFactory<EnumEntityActionType, IActionExecutor>
    {
    }
}
