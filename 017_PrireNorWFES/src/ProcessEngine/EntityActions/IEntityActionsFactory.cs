using Prirenor.Injection.Factories;
using Prirenor.Web.Interfaces.ProcessEngine.Models;

namespace Prirenor.WFES.ProcessEngine.EntityActions
{
    /// <summary>
    /// Resolves the IEntityActions of an entity action type.
    /// </summary>
    public interface IEntityActionsFactory : IFactory<TypeEntityAction, IEntityActions>
    {
    }
}
