/*
 * Wraps a role Guid. The parameterless constructor leaves Id as Guid.Empty.
 */
using System;

namespace Prirenor.MD.BusinessEntities.Security
{
    public class AuthorizedRole
    {
        public AuthorizedRole()
        {
        }

        public AuthorizedRole(Guid id)
        {
            Id = id; 
        }

        public Guid Id { get; set; }
    }
}
