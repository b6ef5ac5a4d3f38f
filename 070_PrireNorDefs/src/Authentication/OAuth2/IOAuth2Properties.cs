/*
 * Read-write settings for an OAuth2 authentication configuration, plus a read-only authenticator
 * subtype and a ToJson method that serializes them into a Newtonsoft JObject.
 */
using Newtonsoft.Json.Linq;

namespace PrireNor.Defs.Authentication.OAuth2 {
    /// <summary>
    /// Properties of an OAuth2 authentication configuration
    /// </summary>
    public interface IOAuth2Properties {
        string ClientId {
            get;
            set;
        }

        string ClientSecret {
            get;
            set;
        }

        /// <summary>
        /// TokenUrl, RedirectUri, LogoutUrl and PrirenorServerUrl are all held as plain strings.
        /// </summary>
        string TokenUrl {
            get;
            set;
        }

        string RedirectUri {
            get;
            set;
        }

        bool IsRefreshTokenEnable {
            get;
            set;
        }

        string LogoutUrl {
            get;
            set;
        }

        /// <summary>
        /// The timeout is expressed in whole minutes.
        /// </summary>
        int SessionTimeoutInMinutes {
            get;
            set;
        }

        bool LogAuthenticationEvents {
            get;
            set;
        }

        /// <summary>
        /// Uses the CookieType enum, whose members are Persistent = 1 and Session = 2, so the
        /// default value 0 matches no named member.
        /// </summary>
        CookieType CookieType {
            get;
            set;
        }

        bool ShowDetailedAuthenticationErrorMessages {
            get;
            set;
        }

        bool RedirectToLogoffPageAfterLogoffProcess {
            get;
            set;
        }

        string PrirenorServerUrl {
            get;
            set;
        }

        string ResponseType {
            get;
            set;
        }

        /// <summary>
        /// Gets the authenticator subtype
        /// </summary>
        Prirenor.MD.Services.Forms.EAuthenticationSubType getAuthenticatorSubType {
            // Unlike the other settings this one is read-only, so it cannot be set through this
            // interface.
            get;
        }

        /// <summary>
        /// Serializes the properties
        /// </summary>
        JObject ToJson();
    }
}
