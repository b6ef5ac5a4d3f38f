/*
 * Picks a subtype-specific builder from the injected factory and hands it the method, so this
 * class only routes federated configurations. BuildOptions caches the delegate's result for the
 * Options property. BuildOAuth2Options passes the delegate's result straight back without storing
 * it. Both methods act only on an AuthenticationObjectMethod; for anything else they return the
 * previously cached options or null, respectively.
 */
using PrireNor.Authentication.Options.Build.Federated;
using PrireNor.Authentication.Util;
using PrireNor.Defs.Authentication;
using Prirenor.Injection.Factories;
using Prirenor.MD.Services.Forms;
using Prirenor.Metadata.Authentication;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Security.Authentication;

namespace PrireNor.Authentication.Options.Build
{
	public class FederateOptionsBuilder : IAuthenticationOptionsBuilder
	{
		private IAuthenticationOptions _options;
		private const string BuilderName = "federated";

		private readonly IAuthenticationUtilities _authenticationUtilities;

		private IFederateOptionsBuilderFactory _federateOptionsBuilderFactory;

		public IAuthenticationOptions Options
		{
			get
			{
				return _options;
			}
		}

		public string MethodName
		{
			get { return BuilderName; }
		}

		public FederateOptionsBuilder(IAuthenticationUtilities authenticationUtilities, IFederateOptionsBuilderFactory federateOptionsBuilderFactory)
		{
			_authenticationUtilities = authenticationUtilities;
			_federateOptionsBuilderFactory = federateOptionsBuilderFactory;
		}

		public IAuthenticationOptions BuildOptions(IAuthenticationMethod method)
		{
			if (method != null && method is AuthenticationObjectMethod)
			{
				var methodObject = method as AuthenticationObjectMethod;
				var subtype = EAuthenticationSubTypeParser.ToSubType(methodObject.Subtype);
				// The parsed subtype decides which builder the factory returns; BuildOAuth2Options
				// repeats the same lookup.
				var federatedOptions = _federateOptionsBuilderFactory.GetInstance(subtype);

				// The built options come straight from the subtype builder and are stored, so
				// Options reflects the latest build.
				_options = federatedOptions.BuildOptions(methodObject);
				return _options;
			}

			// A null or non-object method leaves the cached options as they were, so the last
			// result, or null, is returned.
			return _options;
		}

		/// <summary>
		///   Federated authentication options.
		/// </summary>
		/// <param name="method"></param>
		/// <returns></returns>
		public IOAuth2Options BuildOAuth2Options(IAuthenticationMethod method)
		{
			if (method != null && method is AuthenticationObjectMethod)
			{
				var methodObject = method as AuthenticationObjectMethod;
				var subtype = EAuthenticationSubTypeParser.ToSubType(methodObject.Subtype);
				var federatedOptions = _federateOptionsBuilderFactory.GetInstance(subtype);

				// Not cached, unlike BuildOptions, so this call does not change what Options
				// returns.
				return federatedOptions.BuildOAuth2Options(methodObject);
			}

			// Returned for a null or non-object method.
			return null;
		}
	}
}
