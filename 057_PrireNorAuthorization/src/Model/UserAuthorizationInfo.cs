using System;
using System.Collections.Generic;

namespace PrireNor.Authorization.Model
{
    /// <summary>
    /// Object With the User Authorization Info
    /// </summary>
    public class UserAuthorizationInfo
    {
        /// <summary>
        /// Unique Guid User Id
        /// </summary>
        public Guid GuidUser { get; set; }

        /// <summary>
        /// Unique id by domain
        /// </summary>
        public int IdUser { get; set; }

        /// <summary>
        /// User Domain
        /// </summary>
        public string Domain { get; set; }

        /// <summary>
        /// User Name
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// User enable
        /// </summary>
        public bool Enable { get; set; }

        /// <summary>
        /// User area
        /// </summary>
        public string Area { get; set; }

        /// <summary>
        /// Boss Domain
        /// </summary>
        public string DomainBoss { get; set; }

        /// <summary>
        /// Boss User Name
        /// </summary>
        public string UserNameBoss { get; set; }

        /// <summary>
        /// Delegated Domain
        /// </summary>
        public string DomainDelegated { get; set; }

        /// <summary>
        /// Delegated Username
        /// </summary>
        public string UserNameDelegated { get; set; }

        /// <summary>
        /// Delegated Enable
        /// </summary>
        public bool DelegatedEnable { get; set; }

        /// <summary>
        /// Indicator to check if the process can use this user to make assignments or not
        /// </summary>
        public bool EnableForAssignation { get; set; }

        /// <summary>
        /// Last Login
        /// </summary>
        public DateTime? LastLogin { get; set; }

        /// <summary>
        /// Organization available where the user is assigned
        /// </summary>
        public List<AuthorizationInfo> Organizations { get; set; }

        /// <summary>
        /// Roles assigned to user
        /// </summary>
        public List<AuthorizationInfo> Roles { get; set; }

        /// <summary>
        /// Groups assigned to user
        /// </summary>
        public List<AuthorizationInfo> UserGroups { get; set; }

        /// <summary>
        /// Stakeholders assigned to user
        /// </summary>
        public List<AuthorizationInfo> Stakeholders { get; set; }

        /// <summary>
        /// Pages assigned to user
        /// </summary>
        public List<AuthorizationInfo> PageAuthorizations { get; set; }

        /// <summary>
        /// Find a authorization by type and key
        /// </summary>
        /// <param name="type">Type authorization</param>
        /// <param name="key">authorization key</param>
        /// <returns>True or False</returns>
        public bool Find(TypeAuthorizationData type, string key)
        {
            // Matches by DisplayName only, with ordinal case-sensitive string comparison; GUID and
            // numeric ids are ignored.
            var exist = false;

            List<AuthorizationInfo> authorizations;

            // Any type other than Groups, PageAuthorizations or Roles falls through to
            // Stakeholders.
            switch (type)
            {
                case TypeAuthorizationData.Groups:
                    authorizations = UserGroups;
                    break;
                case TypeAuthorizationData.PageAuthorizations:
                    authorizations = PageAuthorizations;
                    break;
                case TypeAuthorizationData.Roles:
                    authorizations = Roles;
                    break;
                default:
                    authorizations = Stakeholders;
                    break;
            }

            // Throws if the selected list was never filled, for example PageAuthorizations before
            // page authorizations are loaded.
            foreach (var auth in authorizations)
            {
                if (auth.DisplayName != key) continue;
                exist = true;
                break;
            }

            return exist;
        }
    }
}
