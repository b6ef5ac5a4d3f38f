using PrireNor.EntityManager.Interfaces.CustomSource;

namespace PrireNor.EntityManager.Implementation.Adapters
{
    /// <summary>
    /// Facade to get the object of the plugin that gets the configuration of the entitites for virtual entities
    /// </summary>
    internal interface ICustomProviderDAFacade
    {
        /// <summary>
        /// Gets the implementation of the plugin
        /// </summary>
        /// <param name="entity">Configuration of the entity</param>
        ICustomProviderDA GetProviderClass(CEntity entity);
    }
}
