using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Prirenor.Authentication.WsFed.Fw461.Models;
using Prirenor.Authentication.WsFed.Fw461.Utilities;

namespace Prirenor.Authentication.WsFed.Fw461
{
    /// <summary>
    /// WS-Federation passive requestor client: builds the sign-in (wsignin1.0) and sign-out
    /// (wsignout1.0) addresses of the identity provider named in the federation metadata, and reads
    /// the sign-in response it posts back. Failures come back in the result, never thrown.
    /// </summary>
    public class BzWsFederationAuthenticator
    {
        private readonly WSFederateOptions _options;

        public BzWsFederationAuthenticator(WSFederateOptions options)
        {
            _options = options;
        }

        /// <summary>
        /// The identity provider's sign-in address for this realm; the properties travel in wctx and
        /// come back with the callback.
        /// </summary>
        public async Task<WsFedResult<string>> GetSignInUrl(AuthenticationProperties properties)
        {
            FederationMetadata metadata;
            try
            {
                metadata = await FederationMetadataReader.LoadAsync(_options.FederationMetadataLocation).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                return WsFedResult<string>.Fail(WsFedFaultCodes.MetadataLocationNotFoundError, e);
            }
            var message = new BzWsFederationMessage
            {
                IssuerAddress = metadata.PassiveRequestorEndpoint,
                Wa = BzWsFederationMessage.SignInAction,
                Wtrealm = _options.Realm,
                Wreply = string.IsNullOrEmpty(_options.Wreply) ? null : _options.Wreply,
                Wctx = properties == null || properties.Items.Count == 0 ? null
                    : string.Join("&", properties.Items.Select(item => HttpUtility.UrlEncode(item.Key) + "=" + HttpUtility.UrlEncode(item.Value))),
                Wct = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture)
            };
            return WsFedResult<string>.Success(message.CreateUrl());
        }

        /// <summary>
        /// The identity provider's sign-out address for this realm (it holds a query string, so a
        /// caller may append further parameters with '&amp;').
        /// </summary>
        public async Task<WsFedResult<string>> GetSignOutUrl()
        {
            FederationMetadata metadata;
            try
            {
                metadata = await FederationMetadataReader.LoadAsync(_options.FederationMetadataLocation).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                return WsFedResult<string>.Fail(WsFedFaultCodes.MetadataLocationNotFoundError, e);
            }
            var message = new BzWsFederationMessage
            {
                IssuerAddress = metadata.PassiveRequestorEndpoint,
                Wa = BzWsFederationMessage.SignOutAction,
                Wtrealm = _options.Realm
            };
            return WsFedResult<string>.Success(message.CreateUrl());
        }

        /// <summary>
        /// Reads a sign-in response (wa=wsignin1.0 with wresult): the token is checked against the
        /// identity provider's metadata and this realm, and gives the principal.
        /// </summary>
        public async Task<WsFedResult<AuthenticationTicket>> GetDataFromCallback(BzWsFederationMessage message)
        {
            if (message == null || !message.IsSignInMessage)
            {
                return WsFedResult<AuthenticationTicket>.Fail(WsFedFaultCodes.MessageNotFound, new WsFedException(WsFedFaultCodes.MessageNotFound, "The request is not a WS-Federation sign-in response."));
            }
            if (string.IsNullOrEmpty(message.Wresult))
            {
                return WsFedResult<AuthenticationTicket>.Fail(WsFedFaultCodes.WResultNull, new WsFedException(WsFedFaultCodes.WResultNull, "The sign-in response has no wresult."));
            }
            FederationMetadata metadata;
            try
            {
                metadata = await FederationMetadataReader.LoadAsync(_options.FederationMetadataLocation).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                return WsFedResult<AuthenticationTicket>.Fail(WsFedFaultCodes.MetadataLocationNotFoundError, e);
            }
            try
            {
                var principal = SecurityTokenValidator.Validate(message.Wresult, metadata, _options.Realm);
                var properties = new AuthenticationProperties();
                foreach (var item in BzWsFederationMessage.FromQueryString(message.Wctx))
                {
                    properties.Items[item.Key] = item.Value[0];
                }
                return WsFedResult<AuthenticationTicket>.Success(new AuthenticationTicket(principal, properties));
            }
            catch (WsFedException e)
            {
                return WsFedResult<AuthenticationTicket>.Fail(e.Faultcode, e);
            }
            catch (Exception e)
            {
                return WsFedResult<AuthenticationTicket>.Fail(WsFedFaultCodes.GenericError, e);
            }
        }
    }
}
