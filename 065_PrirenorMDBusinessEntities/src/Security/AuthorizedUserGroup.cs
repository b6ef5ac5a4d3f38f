/*
 * Wraps a user group Guid. The parameterless constructor leaves Id as Guid.Empty.
 */
using System;

namespace Prirenor.MD.BusinessEntities.Security
{
    public class AuthorizedUserGroup
    {
        public AuthorizedUserGroup()
        {
        }

        public AuthorizedUserGroup(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; set; }
    }
}
