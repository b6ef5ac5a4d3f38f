/*
 * Holds the fields of a token request; each StringLength attribute sets a maximum length that
 * DataAnnotations validation checks but never truncates to.
 */
using System.ComponentModel.DataAnnotations;

namespace PrireNor.OAuth2.Model
{
    public class AccessTokenParameters
    {
        [StringLength(250)]
        public string Grant_Type { get; set; }
        [StringLength(350)]
        public string Client_Id { get; set; }
        [StringLength(350)]
        public string Client_Secret { get; set; }
        [StringLength(350)]
        public string Refresh_Token { get; set; }
        [StringLength(350)]
        public string Code { get; set; }
        [StringLength(4250)]
        public string Redirect_Uri { get; set; }
    }
}
