using System;

namespace PrireNor.Authorization.Model
{
    /// <summary>
    /// Object With the Authorization Info
    /// </summary>
    public class AuthorizationInfo
    {
        /// <summary>
        /// Unique guid Authorization Id
        /// </summary>
        public Guid GuidAuthorization { get; set; }

        /// <summary>
        /// Unique id Authorization 
        /// </summary>
        public int IdAuthorization { get; set; }

        /// <summary>
        /// The display name for the authorization object
        /// </summary>
        public string DisplayName { get; set; }
    }
}
