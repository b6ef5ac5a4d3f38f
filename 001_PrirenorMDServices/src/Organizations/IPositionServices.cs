using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Organizations;

namespace Prirenor.MD.Services.Organizations
{
    /// <summary>
    /// Provides a interface for organization position services
    /// </summary>
    public interface IPositionServices : ICrudServices<Position>
    {
        /// <summary>
        /// Gets the positions within a organization
        /// </summary>
        /// <param name="idOrganization">Organization to get the position from</param>
        /// <returns>List of organization positions</returns>
        List<Position> GetByOrganization(int idOrganization);
    }
}
