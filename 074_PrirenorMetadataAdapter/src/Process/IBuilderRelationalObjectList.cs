using Prirenor.Metadata.Adapter.Interfaces;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process
{
    /// <summary>
    /// Provides the service to build the list of relational objects
    /// </summary>
    internal interface IBuilderRelationalObjectList
    {
        /// <summary>
        /// Gets the relational objects.
        /// </summary>
        /// <param name="relationalObjects">The relational objects.</param>
        /// <returns></returns>
        List<IRelationalObject> GetRelationalsObject(List<IRelationalObject> relationalObjects);
    }
}
