using Prirenor.Metadata.Authentication.OAuth2;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PrireNor.Defs.Authentication.OAuth2.Model
{
    // These values are sent as part of a JSON object - or may be used as query parameters.
    public class ApplicationParameters
    {
        /// <summary>
        /// Name
        /// </summary>
        [StringLength(250)]
        public string Name { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        [StringLength(500)]
        public string Description { get; set; }

        /// <summary>
        /// Website URI
        /// </summary>
        [StringLength(500)]
        public string Website { get; set; }

        /// <summary>
        /// Redirect URI will be saved as allowed redirect URI in OAuth2Application
        /// </summary>
        [StringLength(4250)]
        public string Redirect_Uri { get; set; }
        /// <summary>
        /// Selects how the callback address is chosen; the key is matched by
        /// CallbackUriStrategy.Parser, which compares case-sensitively.
        /// </summary>
        [StringLength(4250)]
        public string Redirect_Uri_Strategy { get; set; }
        /// <summary>
        /// Sent as a plain string, limited to 100 characters like the generic user's domain.
        /// </summary>
        [StringLength(100)]
        public string Username_Creator { get; set; }

        /// <summary>
        /// The domain for the generic user
        /// </summary>
        [StringLength(100)]
        public string Default_UserDomain { get; set; }

        /// <summary>
        /// The username for the generic user.
        /// You can choose or create a custom user to use like a generic user,
        /// you only have to configure its username in this field
        /// </summary>
        [StringLength(200)]
        public string Default_UserName { get; set; }

        /// <summary>
        /// Authorization grant type.
        /// </summary>
        [StringLength(250)]
        public string Authorization_Grant_Type { get; set; }

        /// <summary>
        /// allowed_scope
        /// List of scopes for authorization on the IdP API.
        /// </summary>
        [StringLength(200)]
        public string Allowed_Scope { get; set; }

        /// <summary>
        /// The AccessToken lifetime in minutes
        /// </summary>
        public int? AccessTokenLifetimeInMinutes { get; set; }

        /// <summary>
        /// ClientId for the Application
        /// </summary>
        [StringLength(350)]
        public string ClientId { get; set; }

        /// <summary>
        /// ClientSecret for the application
        /// </summary>
        [StringLength(350)]
        public string ClientSecret { get; set; }

        /// <summary>
        /// TokenLifetimeType for the application
        /// </summary>
        [StringLength(350)]
        public string TokenLifetimeType { get; set; }

    }
}
