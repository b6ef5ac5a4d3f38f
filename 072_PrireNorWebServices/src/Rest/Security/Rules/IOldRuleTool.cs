using PrireNor.Defs.Authentication.OAuth2;

namespace PrireNor.Web.Services.Rest.Security.Rules
{

    /// <summary>
    /// This interface is used to assembly the logic of validation in authentication proccess
    /// This is localized in the interface for allow API access/use
    /// </summary>
    public interface IOldRuleTool
    {
        /// <summary>
        /// Chech the authorization mode
        /// </summary>
        string ValidationMethodUsed();

        /// <summary>
        /// Check if Principal is initialized
        /// </summary>
        bool HasPrincipalInRequest();

        /// <summary>
        /// get CurrentOAuth2 access token
        /// </summary>
        string CurrentOAuth2AccessToken();

        /// <summary>
        ///  is OAuth2 Request
        /// </summary>
        bool IsOAuth2Request();

        /// <summary>
        ///  Has UserAuthenticatedAndOAuth2Attribute
        /// </summary>
        bool HasUserAuthenticatedAndOAuth2Attribute(IOldAttributeRestActionRule enviromentRule);

        /// <summary>
        ///  Has OAuth2Atribute
        /// </summary>
        bool HasOAuth2Attribute(IOldAttributeRestActionRule enviromentRule);
    }
}
