using PrireNor.EntityManager.Interfaces.CustomSource;

namespace PrireNor.EntityManager.Implementation.Adapters
{
    /// <summary>
    /// Databas properties Facade Interface
    /// </summary>
    internal interface ICustomQueryDAFacade
    {
        /// <summary>
        /// Gets the implementation of the plugin
        /// </summary>
        /// <param name="entity">Configuration of the entity</param>
        ICustomQueryDA GetProviderClass(CEntity entity);

        /// <summary>
        /// Gets database properties
        /// </summary>
        /// <param name="entity">Entity definition</param>
        IDatabaseProperties GetDataBaseProperties(CEntity entity);
    }
}
