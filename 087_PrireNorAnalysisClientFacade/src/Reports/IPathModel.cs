using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Collects an ordered entity path plus the entity name it leads to; Clear resets it for reuse.
    /// </summary>
    internal interface IPathModel
    {
        /// <summary>
        /// The add method
        /// </summary>
        /// <param name="model">
        /// Object to be added
        /// </param>
        void Add(PathModel model);

        /// <summary>
        /// The set entity name
        /// </summary>
        /// <param name="name">
        /// Entity name
        /// </param>
        void SetEntityName(string name);

        /// <summary>
        /// The get entity name
        /// </summary>
        /// <returns>
        /// String with the entity name
        /// </returns>
        string GetEntityName();

        /// <summary>
        /// The get path
        /// </summary>
        /// <returns>
        /// A list of pathModels
        /// </returns>
        List<PathModel> GetPath();

        /// <summary>
        /// The clear method
        /// </summary>
        void Clear();
    }
}
