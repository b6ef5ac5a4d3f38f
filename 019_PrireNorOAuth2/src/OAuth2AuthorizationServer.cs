/*
 * Implements the server side of an OAuth2 authorization flow over stored applications, server
 * tokens and authorization codes. Persistence goes to three data-access objects, and
 * grant-specific token issuance goes to grant objects from an injected factory. An authorize
 * request (RequestAuthorizationCode) validates the client, saves an authorization code and a
 * server token linked by a fresh internal state, and returns a login page URL carrying that state.
 * After login, GenerateAuthorizationCode finds both records by that state and writes a new
 * ten-minute code onto each. States built by GetOAuth2RedirectAuthorizationData carry a domain
 * tag, so several state lookups retry with the tag stripped. The remaining methods register and
 * update applications, rotate credentials, remove tokens and check token validity and scope.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Web;
using System.Linq;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using Prirenor.Trace.Audit.Logs;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;
using Prirenor.Trace.Audit.Logs.Model.Business;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.BL;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.OAuth2.DA;
using PrireNor.OAuth2.Errors;
using PrireNor.OAuth2.Model;
using PrireNor.OAuth2.Responses;
using PrireNor.Organization;
using Newtonsoft.Json;

namespace PrireNor.OAuth2
{
	/// <summary>
	/// The attribute asks for a singleton lifetime, so one instance serves every request. Its
	/// fields are set once in the constructor and only read afterwards, and per-request data
	/// arrives through parameters or HttpContext.Current.
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	public class OAuth2AuthorizationServer: IOAuth2AuthorizationServer
	{
		private readonly IAuthorizationGrantFactory _authorizationGrantFactory;

		/// <summary>
		/// Supplies the protocol errors such as InvalidRequest, ServerError and
		/// UnsupportedGrantType; the second error field below is read only for UserNotFound404.
		/// </summary>
		private readonly IOAuth2ErrorResponse _errors;

		private readonly IOAuth2ServerAppDataAccess _appDataAccess;

		private readonly IOAuth2ServerTokenDataAccess _tokenDataAccess;

		private readonly IOAuth2AuthorizationCodeDataAccess _authCodeDataAccess;

		private readonly IOAuth2Tools _oauth2Tools;

		private readonly IBLApplicationSettings _applicationSettings;

		private readonly IUserManagerFactory _userManagerFactory;

		/// <summary>
		/// Each access asks the factory for a user manager; it is only read when checking the
		/// default user of client-credentials, bearer-token and any-grant applications.
		/// </summary>
		private IUserManager UserManager { get { return _userManagerFactory.CreateUserManager(); } }


		private readonly IOAuth2ErrorResponse _oauth2Errors;


		public OAuth2AuthorizationServer(
			IAuthorizationGrantFactory authorizationGrantFactory
			, IOAuth2ErrorResponse errors
			, IOAuth2ServerAppDataAccess appDataAccess
			, IOAuth2ServerTokenDataAccess tokenDataAccess
			, IOAuth2Tools tools
			, IBLApplicationSettings applicationSettings
			, IOAuth2AuthorizationCodeDataAccess authCodeDataAccess
			, IUserManagerFactory userManagerFactory
			, IOAuth2ErrorResponse oauth2Errors
			)
		{
			_authorizationGrantFactory = authorizationGrantFactory;
			_errors = errors;
			_appDataAccess = appDataAccess;
			_tokenDataAccess = tokenDataAccess;
			_oauth2Tools = tools;
			_applicationSettings = applicationSettings;
			_authCodeDataAccess = authCodeDataAccess;
			_userManagerFactory = userManagerFactory;
			_oauth2Errors = oauth2Errors;
		}

		/// <summary>
		/// A null or empty grant type, or one the factory cannot resolve, returns a response whose
		/// Error is UnsupportedGrantType. Otherwise the grant object's response replaces the local
		/// one entirely, so any error it reports comes back unchanged. CreateApplication and
		/// RefreshClientSecretKeysAndRemoveTokens also call this to issue a first bearer token.
		/// </summary>
		public AccessTokenResponse GetAccessToken(AccessTokenParameters parameters)
		{
			AccessTokenResponse accessTokenResponse = new AccessTokenResponse();

			if( string.IsNullOrEmpty(parameters.Grant_Type) )
			{
				accessTokenResponse.Error = _errors.UnsupportedGrantType;
				return accessTokenResponse;
			}

			// GetInstance throws on a grant type the factory does not know; TryGetInstance leaves null.
			_authorizationGrantFactory.TryGetInstance(parameters.Grant_Type, out var authGrant);

			if( authGrant != null )
			{
				accessTokenResponse = authGrant.GetAccessToken(parameters);
			}
			else
			{
				accessTokenResponse.Error = _errors.UnsupportedGrantType;
			}

			return accessTokenResponse;
		}

		/// <summary>
		/// Runs after the user has logged in with the internal state from the login page URL. The
		/// authorization code record and the server token are each looked up first by the state as
		/// given, then by the state with its domain tag removed. A new code with an expiry ten
		/// minutes ahead is written to both records, and the domain, username and assertion id go
		/// onto the token. InvalidRequest comes back when either record is missing, and ServerError
		/// when either update changes no rows.
		/// </summary>
		public AuthorizationCodeResponse GenerateAuthorizationCode(
			string internalState
			, string domain
			, string username
			, string assertionId
			)
		{
			AuthorizationCodeResponse authorizationCodeResponse = new AuthorizationCodeResponse();

			// Example: a state built as "_x" + PREFIX_DOMAIN_BEGIN + "corp" + PREFIX_DOMAIN_END
			// untags to "_x", everything before the first begin marker. A state without the marker
			// stays as it is.
			String unTaggedInternalState = internalState;

			if( (internalState != null) && internalState.Contains(OAuth2Constants.PREFIX_DOMAIN_BEGIN) )
			{
				unTaggedInternalState = internalState.Substring(0,internalState.IndexOf(OAuth2Constants.PREFIX_DOMAIN_BEGIN));
			}

			OAuthAuthorizationCode authorizationCode = _authCodeDataAccess.FindByState(internalState);

			// The untagged retry runs only when the tagged lookup found nothing and the marker is
			// present.
			if( (authorizationCode == null) && (internalState != null) && internalState.Contains(OAuth2Constants.PREFIX_DOMAIN_BEGIN) )
			{
				authorizationCode = _authCodeDataAccess.FindByState(unTaggedInternalState);
			}

			if( authorizationCode != null )
			{
				OAuth2ServerToken oAuth2ServerToken = _tokenDataAccess.FindByInternalState(internalState);

				// This retry has no marker test, so for an untagged state it repeats the same
				// query.
				if( oAuth2ServerToken == null )
				{
					oAuth2ServerToken = _tokenDataAccess.FindByInternalState(unTaggedInternalState);
				}

				if( oAuth2ServerToken != null )
				{
					OAuth2ServerApp oAuth2ServerApp = _appDataAccess.FindById(oAuth2ServerToken.IdApplication);

					string newAuthCode = GenerateToken();
					// Both records get this same expiry, ten minutes after the current UTC time.
					DateTime dateUTC = DateTime.UtcNow.AddMinutes(10);

					authorizationCodeResponse.State = oAuth2ServerToken.State;
					authorizationCodeResponse.CallbackUriStrategy = oAuth2ServerApp.RedirectUriStrategy;
					authorizationCodeResponse.RedirectUri = authorizationCode.RedirectUri;

					// For the mobile title-bar-browser strategy the redirect goes to this server's
					// approval page instead of the stored URI. A trailing slash is added when
					// missing so the path joins cleanly; for example, a base of host becomes
					// host/oauth2/server/approval.
					if( CallbackUriStrategy.MobileTitleBarBrowser.Key.Equals(oAuth2ServerApp.RedirectUriStrategy) )
					{
						String serverUrl = GetApplicationUrl(HttpContext.Current);

						if( serverUrl[serverUrl.Length - 1] != '/' )
							serverUrl += "/";

						authorizationCodeResponse.RedirectUri = serverUrl+"oauth2/server/approval";
					}

					// The token update and the code-record update both run even when the first
					// fails. Code is set only from the token update, so a response can hold both a
					// Code and a ServerError when the second update changes no rows.
					if( _tokenDataAccess.UpdateAuthorizationCode(oAuth2ServerToken.Id.Value, newAuthCode, dateUTC,domain,username,assertionId) > 0 )
					{
						authorizationCodeResponse.Code = newAuthCode;
					}
					else
					{
						authorizationCodeResponse.Error = _errors.ServerError;
					}

					authorizationCode.AuthorizationCode = newAuthCode;
					authorizationCode.ExpirationTime = dateUTC;

					if( _authCodeDataAccess.Update(authorizationCode) <= 0 )
					{
						authorizationCodeResponse.Error = _errors.ServerError;
					}


				}
				else
				{
					authorizationCodeResponse.Error = _errors.InvalidRequest;
				}
			}
			else
			{
				authorizationCodeResponse.Error = _errors.InvalidRequest;
			}

			return authorizationCodeResponse;
		}

		/// <summary>
		/// Generates a random state prefixed with an underscore and hands it to the overload below.
		/// </summary>
		public OAuth2RedirectAuthorizationData GetOAuth2RedirectAuthorizationData(String domain,OAuth2ClientConfiguration oauth2ClientConfiguration)
		{
			return GetOAuth2RedirectAuthorizationData(domain,("_"+_oauth2Tools.GenerateToken()),oauth2ClientConfiguration);
		}

		/// <summary>
		/// Builds the state sent outward as state + PREFIX_DOMAIN_BEGIN + domain +
		/// PREFIX_DOMAIN_END, the tag that the state lookups in this class strip. A server token is
		/// stored for the domain's SSO application with the client states made from these
		/// parameters, so a later callback can be matched by state. The nonce is a fresh
		/// underscore-prefixed token.
		/// </summary>
		public OAuth2RedirectAuthorizationData GetOAuth2RedirectAuthorizationData(String domain,String state,OAuth2ClientConfiguration oauth2ClientConfiguration)
		{
			AuthorizeParameters parameters = new AuthorizeParameters();

			parameters.State  = state + OAuth2Constants.PREFIX_DOMAIN_BEGIN + domain + OAuth2Constants.PREFIX_DOMAIN_END;
			parameters.Nonce = "_" + _oauth2Tools.GenerateToken();

			OAuth2RedirectAuthorizationData redirectAuthorizationData = new OAuth2RedirectAuthorizationData();

			redirectAuthorizationData.oauth2ClientConfiguration = oauth2ClientConfiguration;
			redirectAuthorizationData.State = parameters.State;
			redirectAuthorizationData.Nonce = parameters.Nonce;

			OAuth2ServerApp oAuth2ServerApp = GetApplicationByName(OAuth2Constants.SSO_AUTHENTICATION_APPLICATION_NAME(domain));

			var oAuth2ServerToken = new OAuth2ServerToken()
			{
				Id = Guid.NewGuid(),
				IdApplication = oAuth2ServerApp.Id.Value,
				ClientStates = _oauth2Tools.CreateClientStateList(parameters)
			};

			_tokenDataAccess.Create(oAuth2ServerToken);

			return redirectAuthorizationData;
		}

		/// <summary>
		/// Reads the code already stored on the server token for an internal state, retrying with
		/// the domain tag stripped only when the first lookup fails. Gives InvalidRequest when
		/// neither lookup finds a token.
		/// </summary>
		public PrireNor.OAuth2.Responses.AuthorizationCodeResponse GetAuthorizationCodeByInternalState(
			string internalState
			)
		{
			AuthorizationCodeResponse authorizationCodeResponse = new AuthorizationCodeResponse();

			OAuth2ServerToken oAuth2ServerToken = _tokenDataAccess.FindByInternalState(internalState);

			if( (oAuth2ServerToken == null) && (internalState != null) && internalState.Contains(OAuth2Constants.PREFIX_DOMAIN_BEGIN) )
			{
				String unTaggedInternalState = internalState.Substring(0,internalState.IndexOf(OAuth2Constants.PREFIX_DOMAIN_BEGIN));
				oAuth2ServerToken = _tokenDataAccess.FindByInternalState(unTaggedInternalState);
			}

			if( oAuth2ServerToken != null )
			{
				authorizationCodeResponse.Code = oAuth2ServerToken.AuthorizationCode;
				authorizationCodeResponse.State = oAuth2ServerToken.State;
			}
			else
			{
				authorizationCodeResponse.Error = _errors.InvalidRequest;
			}

			return authorizationCodeResponse;
		}


		/// <summary>
		/// Same tagged-then-untagged lookup as above. Returns the token's stored error page, or an
		/// empty string when no token matches.
		/// </summary>
		public string GetErrorPageByInternalState(
			string internalState
			)
		{

			OAuth2ServerToken oAuth2ServerToken = _tokenDataAccess.FindByInternalState( internalState );

			if( (oAuth2ServerToken == null) && (internalState != null) && internalState.Contains(OAuth2Constants.PREFIX_DOMAIN_BEGIN) )
			{
				String unTaggedInternalState = internalState.Substring(0,internalState.IndexOf(OAuth2Constants.PREFIX_DOMAIN_BEGIN));
				oAuth2ServerToken = _tokenDataAccess.FindByInternalState( unTaggedInternalState );
			}

			if( oAuth2ServerToken != null )
			{
				return oAuth2ServerToken.ErrorPage;
			}

			return string.Empty;
		}

		/// <summary>
		/// Handles the authorize request and returns a URL: either the login page for the user or
		/// an error URL from AuthenticationTools. Checks run in this order: the required
		/// parameters, a known client id, a redirect URI valid for that app, a response type equal
		/// to OAuth2ResponseType.CODE ignoring case, and at least one of the login, api or openid
		/// scopes among those the app allows. Only when all pass are the server token and
		/// authorization code built and saved.
		/// </summary>
		public string RequestAuthorizationCode(
			AuthorizeParameters parameters
			, HttpContext httpContext
			)
		{
			StringBuilder loginPageUri = new StringBuilder();

			// On missing parameters the error URL is based on the redirect URI's application URL;
			// the later failures pass the request referrer, or null without one.
			if( areParametersValid(parameters) == false )
			{
				var fullApplicationUrl = AuthenticationTools.GetFullApplicationUrl(new Uri(parameters.Redirect_Uri));
				var errorRedirectUrl = AuthenticationTools.GenerateAuthenticationUriError(parameters.State, _errors.InvalidRequest, httpContext, fullApplicationUrl);

				return errorRedirectUrl;
			}

			OAuth2ServerApp oauth2App = _appDataAccess.FindByClientId(parameters.Client_Id);

			if( oauth2App != null )
			{
				if( _oauth2Tools.IsRedirectUriValid(oauth2App,parameters.Redirect_Uri) )
				{
					if( OAuth2ResponseType.CODE.Equals(parameters.Response_Type,StringComparison.OrdinalIgnoreCase) == true )
					{
						List<string> rScopes = _oauth2Tools.ParseScopes(parameters.Scope);
						// The list filtered by GetValidScopes against the app's allowed scopes,
						// not the raw request, decides access and is what gets stored on the
						// token.
						List<string> allowedScopes = _oauth2Tools.GetValidScopes(rScopes,oauth2App.AllowedScope);

						if( allowedScopes.Contains(OAuth2ScopeParser.Names.LOGIN) || allowedScopes.Contains(OAuth2ScopeParser.Names.API) || allowedScopes.Contains(OAuth2ScopeParser.Names.OPENID) )
						{
							var oAuth2ServerToken = CreateOAuth2ServerToken(parameters,oauth2App,allowedScopes);
							var authCode = CreateOAuthAuthorizationCode(parameters,oAuth2ServerToken);

							// The builder passed in is still empty. The call returns either that
							// builder filled with the login URL or a new builder holding an error
							// URL.
							loginPageUri = SaveOAuth2AuthorizationCode(parameters,httpContext,loginPageUri,oauth2App,oAuth2ServerToken,authCode);
						}
						else
						{
							loginPageUri = new StringBuilder(AuthenticationTools.GenerateAuthenticationUriError(parameters.State,_errors.InvalidScope,httpContext,(httpContext.Request.UrlReferrer!=null) ? httpContext.Request.UrlReferrer.ToString():null));
						}
					}
					else
					{
						loginPageUri = new StringBuilder(AuthenticationTools.GenerateAuthenticationUriError(parameters.State,_errors.UnsupportedResponseType,httpContext,(httpContext.Request.UrlReferrer!=null) ? httpContext.Request.UrlReferrer.ToString():null));
					}
				}
				else
				{
					// An unregistered redirect URI and an unknown client id both give
					// AccessDenied, returned at once.
					var errorRedirectUrl = AuthenticationTools.GenerateAuthenticationUriError(parameters.State, _errors.AccessDenied, httpContext, ( httpContext.Request.UrlReferrer != null ) ? httpContext.Request.UrlReferrer.ToString():null);

					return errorRedirectUrl;
				}
			}
			else
			{
				var errorRedirectUrl = AuthenticationTools.GenerateAuthenticationUriError(parameters.State, _errors.AccessDenied, httpContext, ( httpContext.Request.UrlReferrer != null ) ? httpContext.Request.UrlReferrer.ToString():null );

				return errorRedirectUrl;
			}

			return loginPageUri.ToString();
		}

		/// <summary>
		/// Deletes the token record matched by the access token. An unknown token gives
		/// InvalidClient and a delete changing no rows gives InvalidToken; only a successful delete
		/// sets HttpStatusCode 200.
		/// </summary>
		public InvalidAccessTokenResponse InvalidAccessToken(string accessToken)
		{
			var invalidAccessTokenResponse = new InvalidAccessTokenResponse();

			var oAuth2ServerToken = _tokenDataAccess.FindByAccessToken(accessToken);

			if( oAuth2ServerToken != null )
			{
				if( _tokenDataAccess.Remove(oAuth2ServerToken.Id.Value) > 0 )
				{
					invalidAccessTokenResponse.Success = true;
					invalidAccessTokenResponse.HttpStatusCode = 200;
				}
				else
				{
					invalidAccessTokenResponse.Error = _errors.InvalidToken;
					invalidAccessTokenResponse.Success = false;
				}
			}
			else
			{
				invalidAccessTokenResponse.Error = _errors.InvalidClient;
				invalidAccessTokenResponse.Success = false;
			}

			return invalidAccessTokenResponse;
		}

		/// <summary>
		/// Gives 404 when no token matches, 401 when the access-token expiry is before now, and 200
		/// otherwise. The comparison is strict, so a token expiring at exactly the current instant
		/// still counts as valid.
		/// </summary>
		public IsValidAccessTokenResponse IsAccessTokenValid(string accessToken)
		{
			var isValidAccessTokenResponse = new IsValidAccessTokenResponse();

			var oAuth2ServerToken = _tokenDataAccess.FindByAccessToken(accessToken);

			if( oAuth2ServerToken == null )
			{
				isValidAccessTokenResponse.IsValid = false;
				isValidAccessTokenResponse.HttpStatusCode = 404;
			}
			else if( oAuth2ServerToken.AccessTokenExpirationTimeUTC < DateTime.UtcNow )
			{
				isValidAccessTokenResponse.IsValid = false;
				isValidAccessTokenResponse.HttpStatusCode = 401;
			}
			else
			{
				isValidAccessTokenResponse.IsValid = true;
				isValidAccessTokenResponse.HttpStatusCode = 200;
			}

			return isValidAccessTokenResponse;
		}

		/// <summary>
		/// Native applications are left out through FindAllNotNative, and a null result becomes an
		/// empty list.
		/// </summary>
		public List<OAuth2ServerApp> GetApplications()
		{
			List<OAuth2ServerApp> applications = _appDataAccess.FindAllNotNative();
			return applications ?? new List<OAuth2ServerApp>();
		}

		/// <summary>
		/// These application lookups return a new empty OAuth2ServerApp rather than null on a miss;
		/// callers tell a miss by a null Id, as CreateSSOAuthenticateRequest does.
		/// </summary>
		public OAuth2ServerApp GetApplicationById(Guid idApplication)
		{
			OAuth2ServerApp application = _appDataAccess.FindById(idApplication);
			return application ?? new OAuth2ServerApp();
		}

		public OAuth2ServerApp GetApplicationByName(String name)
		{
			if( !String.IsNullOrEmpty(name) )
			{
				OAuth2ServerApp application = _appDataAccess.FindByName(name);
			
				if( application != null )
				{
					return application;
				}
			}

			return new OAuth2ServerApp();
		}


		/// <summary>
		/// These token lookups return an empty OAuth2ServerToken, whose Id is null, for a null or
		/// empty key or no match, so callers test the Id rather than null.
		/// </summary>
		public OAuth2ServerToken GetOAuth2ServerTokenByAccessToken(String token)
		{
			if( !String.IsNullOrEmpty(token) )
			{
				OAuth2ServerToken oauth2Token = _tokenDataAccess.FindByAccessToken(token);
			
				if( oauth2Token != null )
				{
					return oauth2Token;
				}
			}

			return new OAuth2ServerToken();
		}

		/// <summary>
		/// A string that is not a GUID is treated like a miss without throwing, because TryParse is
		/// used.
		/// </summary>
		public OAuth2ServerToken GetOAuth2ServerTokenById(String id)
		{
			Guid uuid;
			if( !String.IsNullOrEmpty(id) && Guid.TryParse(id,out uuid) )
			{
				OAuth2ServerToken oauth2Token = _tokenDataAccess.FindById(uuid);

				if( oauth2Token != null )
				{
					return oauth2Token;
				}
			}

			return new OAuth2ServerToken();
		}

		public OAuth2ServerToken GetOAuth2TokenByState (String state)
		{
			if( !String.IsNullOrEmpty(state))
			{
				OAuth2ServerToken oauth2Token = _tokenDataAccess.FindByState(state);
			
				if( oauth2Token != null )
				{
					return oauth2Token;
				}
			}

			return new OAuth2ServerToken();
		}

		public OAuth2ServerToken GetOAuth2TokenBySyncToken (String syncToken)
		{
			if( !String.IsNullOrEmpty(syncToken))
			{
				OAuth2ServerToken oauth2Token = _tokenDataAccess.FindBySyncToken(syncToken);
			
				if( oauth2Token != null )
				{
					return oauth2Token;
				}
			}

			return new OAuth2ServerToken();
		}

		/// <summary>
		/// Returns the application's allowed scopes passed through ParseScopes, or an empty string
		/// for an unknown application id.
		/// </summary>
		public String GetScopeApplicationRawById(Guid idApplication)
		{
			OAuth2ServerApp application = _appDataAccess.FindById(idApplication);

			if( application != null )
			{
				return _oauth2Tools.ParseScopes(application.AllowedScope);
			}

			return "";
		}

		/// <summary>
		/// Registers a client application in this order: required parameters, the redirect strategy
		/// check (which may rewrite Redirect_Uri), credentials taken or generated, the default-user
		/// check, and then the insert. The openid scope is always appended to the requested scopes
		/// before parsing. Bearer-token and any-grant apps also get a first access token through
		/// GetAccessToken right after the insert.
		/// </summary>
		public OAuth2ApplicationResponse CreateApplication(ApplicationParameters parameters,HttpContext httpContext)
		{
			var response = new OAuth2ApplicationResponse();

			if( HasApplicationRequiredParameters(parameters) == false )
			{
				var authResponse = new AuthErrorResponse
				{
					Name = OAuth2Error.OneOrMoreParametersAreRequired.Key,
					ErrorDescription = OAuth2Error.OneOrMoreParametersAreRequired.Text,
					HttpStatusCode = HttpStatusCode.BadRequest
				};

				response.Success = false;
				response.Error = authResponse;

				return response;
			}

			response = VerifyRedirectUriStrategy(ref parameters,response);

			if( response.Error != null )
			{
				return response;
			}

			// Only a null ClientId or ClientSecret is replaced by a generated token; an empty
			// string is kept as given.
			string baseClientID = parameters.ClientId ?? _oauth2Tools.GenerateToken();
			string baseClientSecret = parameters.ClientSecret ?? _oauth2Tools.GenerateToken();

			if( parameters.AccessTokenLifetimeInMinutes == null )
			{
				parameters.AccessTokenLifetimeInMinutes = 60;
			}

			var application = new OAuth2ServerApp
			{
				AuthorizationGrantType = parameters.Authorization_Grant_Type,
				RedirectUri = parameters.Redirect_Uri,
				RedirectUriStrategy = parameters.Redirect_Uri_Strategy,
				UsernameCreator = parameters.Username_Creator,
				DefaultUserDomain = parameters.Default_UserDomain,
				DefaultUserName = parameters.Default_UserName,
				Description = parameters.Description,
				Name = parameters.Name,
				Website = parameters.Website,
				AllowedScope = _oauth2Tools.ParseScopes(parameters.Allowed_Scope + " " + OAuth2ScopeParser.Names.OPENID),
				AccessTokenLifetimeInMinutes = parameters.AccessTokenLifetimeInMinutes,
				Id = _oauth2Tools.GenerateGuid(),
				ClientId = baseClientID,
				ClientSecret = baseClientSecret
			};

			// Bearer-token apps use the secret as their client id too, so both values equal
			// baseClientSecret. The parameters are updated as well because
			// CreateAccessTokenForBearerTokenGrant reads the credentials from them.
			if( AuthorizationGrantType.BEARER_TOKEN_GRANT.Equals(parameters.Authorization_Grant_Type) == true )
			{
				application.ClientId = baseClientSecret;
				parameters.ClientId = baseClientSecret;
				parameters.ClientSecret = baseClientSecret;
			}

			// Puts the final credentials on the parameters of any-grant apps for the token request
			// after the insert.
			if( AuthorizationGrantType.ANY.Equals(parameters.Authorization_Grant_Type) == true )
			{
				parameters.ClientId = baseClientID;
				parameters.ClientSecret = baseClientSecret;
			}

			if( AuthorizationGrantType.ANY.Equals(parameters.Authorization_Grant_Type) == true )
			{
				parameters.ClientId = baseClientID;
				parameters.ClientSecret = baseClientSecret;
			}

			if( AuthorizationGrantType.ANY.Equals(parameters.Authorization_Grant_Type) == true )
			{
				parameters.ClientId = baseClientID;
				parameters.ClientSecret = baseClientSecret;
			}

			// The default user must be given with both name and domain and must exist. A missing
			// name or domain, or a user the user manager cannot find, gives UserNotFound404 before
			// anything is stored. Example: name set and domain empty fails on the second clause
			// without querying the user manager.
			if( AuthorizationGrantType.CLIENT_CREDENTIALS_GRANT.Equals(parameters.Authorization_Grant_Type) == true ||
				AuthorizationGrantType.BEARER_TOKEN_GRANT.Equals(parameters.Authorization_Grant_Type) == true ||
				AuthorizationGrantType.ANY.Equals(parameters.Authorization_Grant_Type) == true )
			{
				if( ( string.IsNullOrEmpty(parameters.Default_UserName) == false &&
					  string.IsNullOrEmpty(parameters.Default_UserDomain) == false &&
					  UserManager.getUser(parameters.Default_UserDomain,parameters.Default_UserName) == null ) 
						 ||
					  ( string.IsNullOrEmpty(parameters.Default_UserName) || string.IsNullOrEmpty(parameters.Default_UserDomain)) )
				{
					response.Success = false;
					response.Error = _oauth2Errors.UserNotFound404(parameters.Default_UserDomain,parameters.Default_UserName);

					return response;
				}
			}

			if( _appDataAccess.Create(application) > 0 )
			{
				response.Application = application;
				response.Success = true;

				// The application row is already saved when the token request runs. A failed token
				// request therefore returns Success false while the application stays stored and
				// attached to the response.
				if( AuthorizationGrantType.BEARER_TOKEN_GRANT.Equals(parameters.Authorization_Grant_Type) == true ||
					AuthorizationGrantType.ANY.Equals(parameters.Authorization_Grant_Type) == true )
				{
					var accessTokenResponse = CreateAccessTokenForBearerTokenGrant(parameters);

					if( accessTokenResponse.HasError == true )
					{
						response.Success = false;
						response.Error = accessTokenResponse.Error;

						return response;
					}
				}
			}
			else
			{
				// A failed insert leaves Error null, so callers see only Success false.
				response.Success = false;
			}

			return response;
		}

		

		/// <summary>
		/// Updates an existing OAuth2ServerApp.
		/// </summary>
		/// <param name="application">Application to persist.</param>
		/// <returns>
		/// OAuth2ApplicationResponse containing the persisted application.
		/// </returns>
		public OAuth2ApplicationResponse UpdateApplication(OAuth2ServerApp application)
		{
			var response = new OAuth2ApplicationResponse();

			// An application without an Id, or whose update changes no rows, gets back a default
			// response with Application unset. The same default-user rule as in CreateApplication
			// is applied before the update.
			if( application.Id != null )
			{
				if( AuthorizationGrantType.CLIENT_CREDENTIALS_GRANT.Equals(application.AuthorizationGrantType) == true ||
					AuthorizationGrantType.BEARER_TOKEN_GRANT.Equals(application.AuthorizationGrantType) == true ||
					AuthorizationGrantType.ANY.Equals(application.AuthorizationGrantType) == true )
				{
					if( ( string.IsNullOrEmpty(application.DefaultUserName) == false &&
						  string.IsNullOrEmpty(application.DefaultUserDomain) == false &&
						  UserManager.getUser(application.DefaultUserDomain,application.DefaultUserName) == null ) 
							||
						  ( string.IsNullOrEmpty(application.DefaultUserName) || string.IsNullOrEmpty(application.DefaultUserDomain) ) )
					{
						response.Success = false;
						response.Error = _oauth2Errors.UserNotFound404(application.DefaultUserDomain,application.DefaultUserName);

						return response;
					}
				}

				if( _appDataAccess.Update(application) > 0 )
				{
					// After a successful update the record is read back, so the response reflects
					// what the store holds rather than the object passed in.
					OAuth2ServerApp oAuth2ServerApp = (OAuth2ServerApp)_appDataAccess.FindById(application.Id.Value);

					response.Success = oAuth2ServerApp != null;
					response.Application = oAuth2ServerApp;

					return response;
				}
			}

			return response;
		}

		/// <summary>
		/// A token is returned only when it has an Id and its update changes at least one row;
		/// anything else yields an empty token.
		/// </summary>
		public OAuth2ServerToken UpdateOAuth2Token(OAuth2ServerToken oauth2Token)
		{
			if( oauth2Token != null )
			{
				if( ( oauth2Token.Id != null ) && _tokenDataAccess.Update(oauth2Token) > 0 )
				{
					return oauth2Token;
				}
			}

			return new OAuth2ServerToken();
		}

		/// <summary>
		/// Removes a OAuth2ServerApp and its OAuth2ServerToken.
		/// </summary>
		/// <param name="idApplication">Identifier.</param>
		/// <returns>
		/// The removed application, or an empty OAuth2ServerApp if nothing was removed.
		/// </returns>
		public OAuth2ServerApp RemoveApplicationAndTokensByIdApplication(Guid idApplication)
		{
			var application = _appDataAccess.FindById(idApplication);

			if( application != null )
			{
				// Tokens are removed before the application, and their removal count is not
				// checked, so an application without tokens can still be removed.
				_tokenDataAccess.RemoveByIdApplication(application.Id.Value);

				if( _appDataAccess.Remove(idApplication) > 0 )
				{
					return application;
				}
			}

			return new OAuth2ServerApp();
		}

		/// <summary>
		/// Removes a OAuth2ServerToken.
		/// </summary>
		/// <param name="accessToken">Access token of the token to remove.</param>
		/// <returns>
		/// The removed token, or an empty OAuth2ServerToken if nothing was removed.
		/// </returns>
		public OAuth2ServerToken RemoveOAuth2TokenByAccessToken(string accessToken)
		{
			var token = _tokenDataAccess.FindByAccessToken(accessToken);

			if( token != null )
			{
				// The record found by access token is deleted by its Id.
				if( _tokenDataAccess.RemoveById(token.Id.Value) > 0 )
				{
					return token;
				}
			}

			return new OAuth2ServerToken();
		}

		public bool RemoveOAuth2TokenByIdApplication(Guid idApplication)
		{
			var removed = false;

			if( _tokenDataAccess.RemoveByIdApplication(idApplication) > 0 )
			{
				removed = true;
			}

			return removed;
		}

		/// <summary>
		/// Rotates credentials only when both old values match the stored ones with ordinal,
		/// case-sensitive Equals. For bearer-token apps the new client id is forced to equal the
		/// new secret, as in CreateApplication. After the update, every token of the application is
		/// removed and a bearer-token app gets a new access token requested. The returned
		/// application carries the new values; a mismatch or a failed update gives an empty
		/// application.
		/// </summary>
		public OAuth2ServerApp RefreshClientSecretKeysAndRemoveTokens(Guid idApplication, string oldClientId, string oldClientSecret, string newClientId, string newClientSecret)
		{
			OAuth2ServerApp application = _appDataAccess.FindById(idApplication);

			if( (application != null) &&
				application.ClientSecret.Equals(oldClientSecret) &&
				application.ClientId.Equals(oldClientId) )
			{
				if( AuthorizationGrantType.BEARER_TOKEN_GRANT.Equals(application.AuthorizationGrantType) )
				{
					newClientId = newClientSecret;
				}

				if( _appDataAccess.UpdateClientSecretKeys(idApplication,newClientId,newClientSecret) > 0 )
				{
					_tokenDataAccess.RemoveByIdApplication(application.Id.Value);

					if( AuthorizationGrantType.BEARER_TOKEN_GRANT.Equals(application.AuthorizationGrantType) )
					{
						var accessTokenParams = new AccessTokenParameters
						{
							Client_Id = newClientId,
							Client_Secret = newClientSecret,
							Grant_Type = application.AuthorizationGrantType
						};

						CreateAccessTokenForBearerTokenGrant(accessTokenParams);
					}

					application.ClientId = newClientId;
					application.ClientSecret = newClientSecret;

					return application;
				}
			}

			return new OAuth2ServerApp();
		}

		/// <summary>
		/// Removes the application's tokens after checking its client id and secret. The audit
		/// event is logged and the app returned only when at least one token was removed, so an app
		/// with no tokens yields an empty application.
		/// </summary>
		public OAuth2ServerApp ClearAllTokens(Guid idApplication, String clientId, String clientSecret)
		{
			OAuth2ServerApp application = _appDataAccess.FindById(idApplication);

			if( (application != null) &&
				application.ClientSecret.Equals(clientSecret) &&
				application.ClientId.Equals(clientId) )
			{
				if( _tokenDataAccess.RemoveByIdApplication(idApplication) > 0 )
				{
					LogEvent(EventSubType.AdministratorActivity.ClearApplicationTokens, application.Id);

					return application;
				}
			}

			return new OAuth2ServerApp();
		}

		/// <summary>
		/// True when the store reports at least one changed row.
		/// </summary>
		public bool ClearSyncToken(Guid idOAuth2Token)
		{
			if( _tokenDataAccess.ClearSyncToken(idOAuth2Token) > 0 )
			{
				return true;
			}

			return false;
		}

		public string GenerateToken()
		{
			return _oauth2Tools.GenerateToken();
		}

		/// <summary>
		/// Creates a server token for the domain's SSO application with a fresh value under
		/// OAuth2Constants.STATE and a fresh internal state. Every expiry is set to the creation
		/// time, so any later IsAccessTokenValid check treats the access token as expired. When the
		/// SSO application is missing, an unsaved token with a null Id is returned.
		/// </summary>
		public PrireNor.OAuth2.Model.OAuth2ServerToken CreateSSOAuthenticateRequest(String domain)
		{
			OAuth2ServerToken token = new OAuth2ServerToken();
			OAuth2ServerApp oAuth2ServerApp = GetApplicationByName(OAuth2Constants.SSO_AUTHENTICATION_APPLICATION_NAME(domain));

			if( oAuth2ServerApp.Id != null )
			{
				Dictionary<String, String> states = new Dictionary<String,String>();

				states.Add(OAuth2Constants.STATE,_oauth2Tools.GenerateToken());

				token.Id = _oauth2Tools.GenerateGuid();
				token.IdApplication = oAuth2ServerApp.Id.Value;
				token.CreationTimeUTC = DateTime.UtcNow;
				token.AccessTokenExpirationTimeUTC = DateTime.UtcNow;
				token.AuthCodeExpirationTimeUTC = DateTime.UtcNow;
				token.SyncTokenExpirationTimeUTC = DateTime.UtcNow;
				token.ClientStates = states;
				token.Scope = oAuth2ServerApp.AllowedScope;
				token.InternalState = _oauth2Tools.GenerateToken();

				_tokenDataAccess.Create(token);
			}

			return token;
		}

		public OAuth2ServerToken GetOAuth2ServerToken( string accessToken )
		{
			return _tokenDataAccess.FindByAccessToken(accessToken);
		}

		/// <summary>
		/// Gives true only for a token whose application is not the SSO application of the token's
		/// user domain and whose scope includes api. With no required scopes that is enough;
		/// otherwise at least one required scope other than api must be on the token. Example: with
		/// the api and openid scopes on the token, a required list holding only api gives false.
		/// </summary>
		public bool HasAccessTokenSufficientScope(string accessToken, List<OAuth2Scope> requiredScopes)
		{
			bool hasSufficientScope = false;

			OAuth2ServerToken token = _tokenDataAccess.FindByAccessToken(accessToken);

			if( (token != null) && (token.Id != null) )
			{
				var application = _appDataAccess.FindById(token.IdApplication);

				if( (application != null) && (application.Id != null) &&
					!application.Name.Equals(OAuth2Constants.SSO_AUTHENTICATION_APPLICATION_NAME(token.UserDomain)) &&
					token.Scope.Contains(OAuth2ScopeParser.Names.API,StringComparer.OrdinalIgnoreCase)  )
				{
					if( (requiredScopes == null) || (requiredScopes.Count == 0) )
					{
						hasSufficientScope = true;
					}
					else
					{
						foreach( OAuth2Scope scope in requiredScopes )
						{
							String scopeStr = OAuth2ScopeParser.ToName(scope);

							if( token.Scope.Contains (scopeStr, StringComparer.OrdinalIgnoreCase) == true && scopeStr.Equals(OAuth2ScopeParser.Names.API, StringComparison.InvariantCultureIgnoreCase) == false)
							{
								hasSufficientScope = true;
								break;
							}
						}
					}
				}
			}

			return hasSufficientScope;
		}

		/// <summary>
		/// Builds the error page URL from the server base URL plus AuthenticationTools.ERROR_PAGE.
		/// Each query key is copied with only its first value, both URL-encoded and joined by
		/// ampersands. When no key equals hrefer ignoring case, hrefer is appended with the encoded
		/// base URL as read from the setting or request, without the added slash. With an empty
		/// collection the result ends in ?&amp;hrefer=.
		/// </summary>
		public string GetUrlOAuth2PageError(HttpContext httpContext,NameValueCollection queryString)
		{
			StringBuilder uri = new StringBuilder();

			String serverUrl = GetApplicationUrl(httpContext);

			if( serverUrl[serverUrl.Length - 1] != '/' )
				serverUrl += "/";

			uri.Append(serverUrl);
			uri.Append(AuthenticationTools.ERROR_PAGE);
			uri.Append("?");

			bool hasHReferrer = false;

			for( int i = 0; i < queryString.AllKeys.Length; i++ )
			{
				String key = queryString.AllKeys[i];

				uri.Append(HttpUtility.UrlEncode(key));
				uri.Append("=");
				uri.Append(HttpUtility.UrlEncode(queryString.GetValues(key)[0]));

				if( ((i + 1) != queryString.AllKeys.Length) )
				{
					uri.Append("&");
				}

				if("hrefer".Equals(key,StringComparison.InvariantCultureIgnoreCase) )
				{
					hasHReferrer = true;
				}
			}

			if(!hasHReferrer)
			{
				uri.Append("&hrefer=");
				uri.Append(HttpUtility.UrlEncode(GetApplicationUrl(httpContext)));
			}

			return uri.ToString();
		}

		public List<String> GetAllowOAuth2Scopes()
		{
			return OAuth2ScopeParser.GetAll();
		}

		public OAuthAuthorizationCode GetAuthorizationCodeByCode(String code)
		{
			return _authCodeDataAccess.FindByAuthorizationCode(code);
		}

		/// <summary>
		/// Logs an administrator-activity audit event whose data is JSON holding applicationId,
		/// attributed to the current credential's user name and domain. Nothing is logged when
		/// there is no current credential. Both services come from the global service locator
		/// rather than the injected fields.
		/// </summary>
		private void LogEvent(EventSubType.AdministratorActivity administratorActivity,Guid? applicationId)
		{
			var credentials = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetCurrentCredential(HttpContext.Current);

			if( credentials != null )
			{
				var dataJson = JsonConvert.SerializeObject(new
				{
					applicationId = applicationId
				});

				var @event = new AdministratorActivityEvent(administratorActivity, dataJson, credentials.UserName, credentials.Domain);

				// Save and Log
				ServiceLocator.GlobalLazyComponentForLegacyCode<IAuditLogger>.Service.Log(@event);

			}
		}

		/// <summary>
		/// Client_Id, Redirect_Uri and Response_Type must be non-empty; State and Scope are not
		/// checked here.
		/// </summary>
		private bool areParametersValid(AuthorizeParameters parameters)
		{
			bool valid = true;

			if( String.IsNullOrEmpty(parameters.Client_Id) ||
				String.IsNullOrEmpty(parameters.Redirect_Uri) ||
				String.IsNullOrEmpty(parameters.Response_Type) )
			{
				valid = false;
			}

			return valid;
		}

		/// <summary>
		/// Grant type, username creator, name, allowed scope and lifetime are all required; the
		/// redirect URI and its strategy are optional.
		/// </summary>
		private bool HasApplicationRequiredParameters ( ApplicationParameters parameters )
		{
			bool valid = true;

			if( String.IsNullOrEmpty(parameters.Authorization_Grant_Type)
				|| String.IsNullOrEmpty(parameters.Username_Creator)
				|| String.IsNullOrEmpty(parameters.Name)
				|| String.IsNullOrEmpty(parameters.Allowed_Scope)
				|| parameters.AccessTokenLifetimeInMinutes == null )
			{
				valid = false;
			}

			return valid;
		}

		/// <summary>
		/// True for the three mobile strategies: title-bar browser, localhost port and custom URL
		/// schema.
		/// </summary>
		private bool IsMobileApplication(CallbackUriStrategy.Strategy strategy)
		{
			return (CallbackUriStrategy.MobileTitleBarBrowser == strategy) ||
					(CallbackUriStrategy.MobileLocalhostPort == strategy) ||
					(CallbackUriStrategy.MobileCustomUrlSchema == strategy);
		}

		/// <summary>
		/// The authorization code is stored before the server token. If the code insert fails, no
		/// token is created and a ServerError URL is returned; if the token insert then fails, the
		/// code record stays.
		/// </summary>
		private StringBuilder SaveOAuth2AuthorizationCode( AuthorizeParameters parameters, HttpContext httpContext, StringBuilder loginPageUri, OAuth2ServerApp application, OAuth2ServerToken oauth2Token, OAuthAuthorizationCode authCode )
		{
			if( _authCodeDataAccess.Create(authCode) > 0 )
			{
				loginPageUri = SaveOAuth2ServerToken(parameters,httpContext,loginPageUri,application,oauth2Token);
			}
			else
			{
				loginPageUri = new StringBuilder(AuthenticationTools.GenerateAuthenticationUriError(parameters.State,_errors.ServerError,httpContext,(httpContext.Request.UrlReferrer!=null) ? httpContext.Request.UrlReferrer.ToString():null));
			}

			return loginPageUri;
		}

		/// <summary>
		/// Builds base +
		/// loginexternal.html?type=oauth2AsServer&amp;oAuth2InternalState=&lt;state&gt;&amp;oauth2sso=&lt;SSO&gt;&amp;b_origin=&lt;origin&gt;.
		/// For mobile apps b_username is added before b_origin when given. The origin defaults to
		/// browser, a non-empty B_Origin replaces it, and mobile apps always get native.
		/// </summary>
		private StringBuilder SaveOAuth2ServerToken( AuthorizeParameters parameters, HttpContext httpContext, StringBuilder loginPageUri, OAuth2ServerApp application, OAuth2ServerToken oauth2Token )
		{
			if( _tokenDataAccess.Create(oauth2Token) > 0 )
			{
				String serverUrl = GetApplicationUrl(httpContext);

				if( serverUrl[serverUrl.Length - 1] != '/' )
					serverUrl += "/";

				loginPageUri.Append(serverUrl);
				loginPageUri.Append("loginexternal.html");
				loginPageUri.Append("?type=oauth2AsServer&oAuth2InternalState=");

				loginPageUri.Append(oauth2Token.InternalState);

				loginPageUri.Append("&oauth2sso=");
				// Convert.ToString gives an empty value for a null SSO, so the oauth2sso key is
				// always present.
				loginPageUri.Append(HttpUtility.UrlEncode(Convert.ToString(parameters.SSO)));

				String browserOrigin = "browser";

				if( !String.IsNullOrEmpty(parameters.B_Origin) )
				{
					browserOrigin = parameters.B_Origin;
				}

				if( IsMobileApplication(PrireNor.OAuth2.Model.CallbackUriStrategy.Parser(application.RedirectUriStrategy)) )
				{
					if( !String.IsNullOrEmpty(parameters.B_Username) )
					{
						loginPageUri.Append("&b_username=");
						loginPageUri.Append(HttpUtility.UrlEncode(parameters.B_Username));
					}

					browserOrigin = "native";
				}

				loginPageUri.Append("&b_origin=");
				loginPageUri.Append(HttpUtility.UrlEncode(browserOrigin));

			}
			else
			{
				loginPageUri = new StringBuilder(AuthenticationTools.GenerateAuthenticationUriError(parameters.State,_errors.ServerError,httpContext,(httpContext.Request.UrlReferrer!=null) ? httpContext.Request.UrlReferrer.ToString():null));
			}

			return loginPageUri;
		}

		/// <summary>
		/// The stored code starts as a GUID string that expires at creation.
		/// GenerateAuthorizationCode later replaces both the code and the expiry. State holds the
		/// token's internal state, which links the two records.
		/// </summary>
		private OAuthAuthorizationCode CreateOAuthAuthorizationCode( AuthorizeParameters parameters, OAuth2ServerToken oauth2Token )
		{
			var authCode = new OAuthAuthorizationCode
			{
				AuthorizationCode = _oauth2Tools.GenerateGuid().ToString(),
				ResponseType = parameters.Response_Type,
				ClientId = parameters.Client_Id,
				RedirectUri = parameters.Redirect_Uri,
				Scope = parameters.Scope,
				State = oauth2Token.InternalState,
				ExpirationTime = DateTime.UtcNow
			};

			return authCode;
		}

		/// <summary>
		/// Stores the filtered scopes, not the requested ones; no expiry times are set here.
		/// </summary>
		private OAuth2ServerToken CreateOAuth2ServerToken( AuthorizeParameters parameters, OAuth2ServerApp application, List<String> allowedScopes )
		{
			var oAuth2ServerToken = new OAuth2ServerToken
			{
				Id = _oauth2Tools.GenerateGuid(),
				IdApplication = application.Id.Value,
				InternalState = _oauth2Tools.GenerateToken(),
				ClientStates = _oauth2Tools.CreateClientStateList(parameters),
				CreationTimeUTC = DateTime.UtcNow,
				Scope = allowedScopes
			};

			return oAuth2ServerToken;
		}


		/// <summary>
		/// An empty strategy passes through untouched. A known strategy may rewrite the redirect
		/// URI: localhost port prefixes it with the localhost scheme and host, so 8080 becomes
		/// localhost port 8080; web application requires an absolute URI; title-bar browser
		/// replaces it with a fixed server constant. An unknown strategy sets
		/// RedirectUriStrategyIsWrong, and CreateApplication stops when Error is set.
		/// </summary>
		private OAuth2ApplicationResponse VerifyRedirectUriStrategy(ref ApplicationParameters parameters,OAuth2ApplicationResponse response)
		{
			if( !String.IsNullOrEmpty(parameters.Redirect_Uri_Strategy) )
			{
				if( CallbackUriStrategy.Strategies.Contains(CallbackUriStrategy.Parser(parameters.Redirect_Uri_Strategy)) )
				{
					if( CallbackUriStrategy.MobileLocalhostPort.Key.Equals(parameters.Redirect_Uri_Strategy) )
					{
						parameters.Redirect_Uri = "http://localhost:" + parameters.Redirect_Uri;
					}
					else if( CallbackUriStrategy.WebApplication.Key.Equals(parameters.Redirect_Uri_Strategy) )
					{
						if( !_oauth2Tools.IsValidAbsoluteUri(parameters.Redirect_Uri) )
						{
							var authResponse = new AuthErrorResponse
							{
								Name = OAuth2Error.RedirectUriIsMalformed.Key,
								ErrorDescription = OAuth2Error.RedirectUriIsMalformed.Text,
								HttpStatusCode = HttpStatusCode.BadRequest
							};

							response.Success = false;
							response.Error = authResponse;
						}
					}
					else if( CallbackUriStrategy.MobileTitleBarBrowser.Key.Equals(parameters.Redirect_Uri_Strategy) )
					{
						parameters.Redirect_Uri = OAuth2Constants.SERVER_MOBILE_TITLE_BAR_BROWSER;
					}
				}
				else
				{
					var authResponse = new AuthErrorResponse
					{
						Name = OAuth2Error.RedirectUriStrategyIsWrong.Key,
						ErrorDescription = OAuth2Error.RedirectUriStrategyIsWrong.Text,
						HttpStatusCode = HttpStatusCode.BadRequest
					};

					response.Success = false;
					response.Error = authResponse;
				}
			}

			return response;
		}

		/// <summary>
		/// Uses the "PrirenorUrl" application setting when it is set, and falls back to the URL of
		/// the current request only when the setting is null or empty, so a configured value always
		/// wins over the host the request arrived on.
		/// </summary>
		private string GetApplicationUrl(HttpContext httpContext)
		{
			var serverUrl = _applicationSettings.GetAppSetting("PrirenorUrl");

			if( string.IsNullOrEmpty(serverUrl) )
			{
				serverUrl = AuthenticationTools.GetFullApplicationUrl(httpContext);
			}

			return serverUrl;
		}

		/// <summary>
		/// Issues the token through GetAccessToken with the bearer-token grant type, reading the
		/// credentials that CreateApplication has already written onto the parameters.
		/// </summary>
		private AccessTokenResponse CreateAccessTokenForBearerTokenGrant(ApplicationParameters parameters)
		{
			var accessTokenParams = new AccessTokenParameters
			{
				Client_Id = parameters.ClientId,
				Client_Secret = parameters.ClientSecret,
				Grant_Type = AuthorizationGrantType.BEARER_TOKEN_GRANT
			};

			var accessTokenResponse = GetAccessToken(accessTokenParams);

			return accessTokenResponse;
		}

		/// <summary>
		/// Passes the parameters through unchanged, so the grant type is whatever the caller set.
		/// </summary>
		private AccessTokenResponse CreateAccessTokenForBearerTokenGrant(AccessTokenParameters parameters)
		{
			var accessTokenResponse = GetAccessToken(parameters);

			return accessTokenResponse;
		}
	}
}
