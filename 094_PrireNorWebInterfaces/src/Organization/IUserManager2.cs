/*
 * Lists Entity metadata for an integer user id through GetMyEntities.
 */
using System.Collections.Generic;
using Prirenor.Metadata.Entities;

namespace PrireNor.Web.Interfaces.Organization
{
    public interface IUserManager2
    {
        IEnumerable<Entity> GetMyEntities(int userId);
    }
}
