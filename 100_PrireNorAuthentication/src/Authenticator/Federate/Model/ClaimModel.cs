/*
 * Holds a claim type identifier and whether the claim is optional.
 */
namespace PrireNor.Authentication.Authenticator.Federate.Model
{
    public class ClaimModel
    {
        public string ClaimType { get; set; }

        public bool IsOptional { get; set; }
    }
}
