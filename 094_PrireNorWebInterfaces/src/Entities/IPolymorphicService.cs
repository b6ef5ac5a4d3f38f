using System.Collections.Generic;

using PrireNor.Defs;
using Prirenor.Metadata.Entities;

namespace Prirenor.Web.Interfaces.Entities
{
    /// <summary>
    /// Common Interface for polymorphic services
    /// </summary>
    public interface IPolymorphicService
    {
        /// <summary>
        /// Creates a visitor for parents related to entity 
        /// </summary>
        /// <returns>Visit Result</returns>
        /// <param name="entity">Entity.</param>
        List<T> VisitParentsForCollection<T>(object entity, IInheritanceVisitor visitor);
    }
}
