/*
 * Holds the fields describing a client application, with StringLength limits that DataAnnotations
 * validation checks; nothing here requires any field to be present.
 */
using System.ComponentModel.DataAnnotations;

namespace PrireNor.OAuth2.Model
{
    public class ApplicationParameters
    {
        [StringLength(250)]
        public string Name { get; set; }
        [StringLength(500)]
        public string Description { get; set; }
        [StringLength(500)]
        public string Website { get; set; }
        [StringLength(4250)]
        public string Redirect_Uri { get; set; }
        [StringLength(4250)]
        public string Redirect_Uri_Strategy { get; set; }
        [StringLength(100)]
        public string Username_Creator { get; set; }
        [StringLength(100)]
        public string Default_UserDomain { get; set; }
        [StringLength(200)]
        public string Default_UserName { get; set; }
        [StringLength(250)]
        public string Authorization_Grant_Type { get; set; }
        /// <summary>
        /// Allowed_Scope is one string here, while OAuth2ServerApp keeps the allowed scope as a
        /// list of strings.
        /// </summary>
        [StringLength(200)]
        public string Allowed_Scope { get; set; }
        /// <summary>
        /// Nullable and without a length limit, so null means no value was supplied.
        /// </summary>
        public int? AccessTokenLifetimeInMinutes { get; set; }
        [StringLength(350)]
        public string ClientId { get; set; }
        [StringLength(350)]
        public string ClientSecret { get; set; }
        [StringLength(350)]
        public string TokenLifetimeType { get; set; }
    }
}
