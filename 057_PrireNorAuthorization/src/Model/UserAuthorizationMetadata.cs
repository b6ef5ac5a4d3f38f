using PrireNor.Authorization.BL.Model;
using System.Collections.Generic;

namespace PrireNor.Authorization.Model
{
    /// <summary>
    /// Whole report for active users: catalogs of roles, groups and stakeholders, the page tree,
    /// and per-user assignments.
    /// </summary>
    public class UserAuthorizationMetadata
    {
        /// <summary>
        /// All roles
        /// </summary>
        public List<AuthorizationInfo> AllRoles { get; set; }

        /// <summary>
        /// All groups
        /// </summary>
        public List<AuthorizationInfo> AllGroups { get; set; }

        /// <summary>
        /// All stakeholders
        /// </summary>
        public List<AuthorizationInfo> AllStakeholders { get; set; }

        /// <summary>
        /// all nodes
        /// </summary>
        public Dictionary<string, CategoryNodeAuthorization> AllNodes { get; set; }

        /// <summary>
        /// List of the user authorizations
        /// </summary>
        public List<UserAuthorizationInfo> UserAuthorizations { get; set; }
    }
}
