/*
 * Carries the parameters of an authorization request, each string capped by a StringLength limit
 * that DataAnnotations validation checks.
 */
using System.ComponentModel.DataAnnotations;

namespace PrireNor.OAuth2.Model
{
    /// <summary>
    /// Class to handle /authorize parameters.
    /// </summary>
    public class AuthorizeParameters
    {
        [StringLength(400)]
        public string Response_Type { get; set; }
        [StringLength(4250)]
        public string Redirect_Uri { get; set; }
        [StringLength(350)]
        public string Client_Id { get; set; }
        [StringLength(400)]
        public string Scope { get; set; }
        [StringLength(300)]
        public string State { get; set; }
        [StringLength(500)]
        public string Nonce { get; set; }
        /// <summary>
        /// A non-nullable bool, so it is false whenever no value is bound or set.
        /// </summary>
        public bool SSO { get; set; }
        [StringLength(200)]
        public string B_Username { get; set; }
        [StringLength(200)]
        public string B_Origin { get; set; }
        [StringLength(4250)]
        public string Redirect_Uri_Strategy { get; set; }
        [StringLength(1000)]
        public string ErrorPage { get; set; }
    }
}
