using System.Collections.Generic;

using Prirenor.DataServices;

namespace Prirenor.Web.Interfaces.Entities
{
    /// <summary>
    /// Common Interface for parent's visitors. 
    /// </summary>
    public interface IInheritanceVisitor
    {

        /// <summary>
        /// Interface for Visit methods for different type of parents
        /// </summary>
        /// <returns>OList of T.</returns>
        /// <param name="entity">Current entity, which has parents</param>
        List<T> Visit<T>(object entity);
    }
}
