using Prirenor.Web.Interfaces.ProcessEngine.Models;
using PrireNor.EntityManager;

namespace Prirenor.WFES.ProcessEngine.EntityActions
{
    /// <summary>
    /// Runs the entity actions described by the action info.
    /// </summary>
    public interface IEntityActions
    {
        /// <summary>
        /// Method for executing the central logic of the entity actions facade
        /// </summary>
        void Execute(ActionInfo processInfo);
    }
}
