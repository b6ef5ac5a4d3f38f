/*
 * Describes one entity linked to a user by int and Guid ids; UserVO holds a list of these.
 */
using System;

namespace PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject
{
    public class StakeholderAssociatedUser
    {
        public int IdEntity { get; set; }

        public Guid GuidEntity { get; set; }

        public string EntityName { get; set; }

        public string EntityDisplayName { get; set; }
    }
}
