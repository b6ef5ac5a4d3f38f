/*
 * Turns an ADFS 4 method's OAuth2 configuration into grant options, with one ADFS4OAuth2Properties
 * object per configured flow. Each holds client credentials, session and cookie settings, and the
 * ADFS token, authorize and logout endpoints derived from the identity provider URL.
 * BuildOAuth2Options does the work, using the injected util for property lookups and the private
 * helpers for response type, a fallback application URL and URL joining. The result is cached, so
 * a later call with a null or non-object method returns the previous grant options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrireNor.Authentication.Util;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Authentication.OAuth2;
using PrireNor.Defs.Authentication.OAuth2.ADFS4;
using PrireNor.OAuth2.Model;
using Prirenor.MD.Services.Forms;
using Prirenor.Metadata.Authentication;
using Prirenor.Metadata.Authentication.OAuth2;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Security.Authentication;
using Property = Prirenor.Metadata.Authentication.OAuth2.Property;

namespace PrireNor.Authentication.Options.Build.OAuth2
{
  internal class ADFS4OAuth2OptionsBuilder : IAuthenticationOptionsBuilder
  {
    private const string ClientId = "clientId";
    private const string ClientSecret = "clientSecret";
    private const string RedirectUri = "redirectUri";
    private const string PrirenorIdentityProviderServerUrl = "adfsIdpServerUrl";
    private const string EnableRefreshToken = "enableRefreshToken";
    private const string EnableSingleSignOnCookie = "enableSingleSignOnCookie";
    private const string SessionTimeoutInMinutes = "sessionTimeoutInMinutes";
    private const string LogAuthenticationEvents = "logAuthenticationEvents";
    private const string CookieTypeLiteral = "cookieType";
    private const string ShowDetailedAuthenticationErrorMessages = "showDetailedAuthenticationErrorMessages";
    private const string RedirectToLogoffPageAfterLogoffProcess = "redirectToLogoffPageAfterLogoffProcess";
    private const string PrirenorServerUrl = "prirenorServerUrl";

    private IAuthenticationOptions _options;
    private const string BuilderName = "adfs4";
    private readonly IMetadataManager _metadataManager;
    private readonly IOAuth2OptionsBuilderUtil _util;
    private readonly IAuthenticationUtilities _authenticationUtilities;

    private IOAuth2Options _oauth2Options;

    public string MethodName
    {
      get { return BuilderName; }
    }

    public IAuthenticationOptions Options
    {
      get
      {
        return _options;
      }
    }

    public ADFS4OAuth2OptionsBuilder(IAuthenticationUtilities authenticationUtilities, IMetadataManager metadataManager, IOAuth2OptionsBuilderUtil util)
    {
      _authenticationUtilities = authenticationUtilities;
      _metadataManager = metadataManager;
      _util = util;
    }

    /// <summary>
    ///   FederatedADFS4
    /// </summary>
    /// <param name="method"></param>
    /// <returns></returns>
    public IAuthenticationOptions BuildOptions(IAuthenticationMethod method)
    {
      return _options;
    }
    /// <summary>
    ///   Build FederatedADFS4 options 
    /// </summary>
    /// <param name="method"></param>
    /// <returns></returns>
    public IOAuth2Options BuildOAuth2Options(IAuthenticationMethod method)
    {
      if (method != null && method is AuthenticationObjectMethod)
      {
        var methodObject = method as AuthenticationObjectMethod;
        // Grant options are created even when the method has no OAuth2 section, so such a method
        // yields an empty grant object rather than null.
        var grantOptions = new OAuth2GrantOptions();

        if (methodObject.OAuth2Options != null)
        {
          var flows = new List<OAuth2FlowOptions>();

          // Each flow gets its own properties object, and the list keeps the configured flow
          // order.
          foreach (var flow in methodObject.OAuth2Options.Flows)
          {
            var flowProperties = new ADFS4OAuth2Properties();
            flowProperties.ClientId = _util.GetClientIdValue(flow.Properties, ClientId);
            /**
             * Si no existe secreto se devuelve el client ID
             */
            flowProperties.ClientSecret = flow.Properties.Exists(i => i.Name == ClientSecret)
              ? _util.GetClientSecretValue(flow.Properties, ClientSecret)
              : flowProperties.ClientId;
            flowProperties.RedirectUri = _util.GetPropertyValue<string>(flow.Properties, RedirectUri);
            flowProperties.IsRefreshTokenEnable = _util.GetPropertyValue<bool>(flow.Properties, EnableRefreshToken);
            flowProperties.IsSingleSignOnCookieEnable = _util.GetPropertyValue<bool>(flow.Properties, EnableSingleSignOnCookie);
            // OpenID Connect is switched on for every flow regardless of configuration.
            flowProperties.UseOpenIdConnect = true;

            // Additional authentication options 
            flowProperties.SessionTimeoutInMinutes = _util.GetPropertyValue<int>(flow.Properties, SessionTimeoutInMinutes, 20);
            // An absent entry means logging on; when the entry is present, its stored value is
            // used as it stands.
            flowProperties.LogAuthenticationEvents = flow.Properties.Exists(i => i.Name == LogAuthenticationEvents)
              ? _util.GetPropertyValue<bool>(flow.Properties, LogAuthenticationEvents)
              : true;
            flowProperties.CookieType = AuthenticationTools.ParseEnum(_util.GetPropertyValue<int>(flow.Properties, CookieTypeLiteral, 1), CookieType.Session);
            flowProperties.ShowDetailedAuthenticationErrorMessages = _util.GetPropertyValue<bool>(flow.Properties, ShowDetailedAuthenticationErrorMessages, false);
            flowProperties.RedirectToLogoffPageAfterLogoffProcess = _util.GetPropertyValue<bool>(flow.Properties, RedirectToLogoffPageAfterLogoffProcess, false);

            // GetDefaultUrl reads RedirectUri, so RedirectUri must be set above before this line.
            // The fallback is computed even when prirenorServerUrl is configured.
            flowProperties.PrirenorServerUrl = _util.GetPropertyValue<string>(flow.Properties, PrirenorServerUrl, GetDefaultUrl(flowProperties));
            flowProperties.PrirenorIdentityProviderServerUrl = _util.GetPropertyValue<string>(flow.Properties, PrirenorIdentityProviderServerUrl);

            // implicit grant parameters !
            ImplicitGrantValues(flowProperties, flow.Name);

            if (!flowProperties.PrirenorIdentityProviderServerUrl.EndsWith("/"))
            {
              flowProperties.PrirenorIdentityProviderServerUrl += "/";
            }

            flowProperties.TokenUrl = JoinUrl(flowProperties.PrirenorIdentityProviderServerUrl, "adfs/oauth2/token");
            flowProperties.AuthorizationUrl = JoinUrl(flowProperties.PrirenorIdentityProviderServerUrl, "adfs/oauth2/authorize");
            flowProperties.LogoutUrl = JoinUrl(flowProperties.PrirenorIdentityProviderServerUrl, "adfs/oauth2/logout");

            if (flowProperties.RedirectToLogoffPageAfterLogoffProcess)
            {
              if (!flowProperties.PrirenorServerUrl.EndsWith("/"))
              {
                flowProperties.PrirenorServerUrl += "/";
              }
              flowProperties.LogoutUrl = flowProperties.LogoutUrl + "?post_logout_redirect_uri=" + flowProperties.PrirenorServerUrl + "post-logout.html&id_token_hint=";
            }

            var flowOptions = new OAuth2FlowOptions
            {
              DisplayName = flow.DisplayName,
              Name = flow.Name,
              Properties = flowProperties
            };

            flows.Add(flowOptions);
          }

          // The active flow name is copied as stored, without being compared against the built
          // flows, and the grant type is fixed to ADFS4.
          grantOptions.ActiveFlowName = methodObject.OAuth2Options.ActiveFlow;
          grantOptions.Flows = flows;
          grantOptions.Type = EAuthenticationSubType.ADFS4;
        }

        // Cached only for object methods; any other input leaves the previous value.
        _oauth2Options = grantOptions;
      }

      return _oauth2Options;
    }

    /// <summary>
    /// Every flow starts as an authorization-code flow whose resource is the client ID. Only a flow
    /// whose name equals the implicit-grant constant switches to an ID-token response delivered by
    /// form post. ResponseMode is left unset for code flows.
    /// </summary>
    private void ImplicitGrantValues(ADFS4OAuth2Properties properties, string flowName)
    {
      properties.ResponseType = OAuth2ResponseType.CODE;
      properties.Resource = properties.ClientId;

      if (flowName == AuthorizationGrantType.IMPLICIT_GRANT)
      {
        properties.ResponseType = OAuth2ResponseType.ID_TOKEN;
        properties.ResponseMode = "form_post";
      }
    }

    /// <summary>
    /// Derives the application URL from the redirect URI. If the redirect URI is null or malformed,
    /// or GetFullApplicationUrl fails, the exception is swallowed and the fixed fallback URL is
    /// returned instead.
    /// </summary>
    private string GetDefaultUrl(IOAuth2Properties properties)
    {
      try
      {
        return AuthenticationTools.GetFullApplicationUrl(new Uri(properties.RedirectUri));
      }
      catch
      {
      }

      return "https://www.defaultapp.example";
    }

    /// <summary>
    /// Adds a slash between the parts only when the first part lacks one: "a" and "b" give "a/b",
    /// and "a/" and "b" also give "a/b". A leading slash on the second part is not removed.
    /// </summary>
    private string JoinUrl(string part1, string part2)
    {
      var result = new StringBuilder();
      result.Append(part1);

      if (!part1.EndsWith("/"))
      {
        result.Append("/");
      }

      result.Append(part2);

      return result.ToString();
    }
  }
}
