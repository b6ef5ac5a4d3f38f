/*
 * Splits account strings into domain and user parts. It also tells whether the current request was
 * signed in with the "federate" authentication type, which it reads through the injected util.
 */
using System.Text.RegularExpressions;
using Prirenor.Injection.Attributes;
using PrireNor.Authentication.Authenticator.Federate.Util;

namespace PrireNor.Authentication.Authenticator.Federate.Service
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
	internal class FederationIdentityModelService : IFederationIdentityModelService
	{
		private const string regexUPN = "^[\\w-]+([\\. ][\\w-]+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*";

		private const string regexSimpleUserName = "^\\w+([-.]\\w+)*\\\\[\\w-]+([\\. ][\\w-]+)*";

		private IFederationIdentityModelServiceUtil _identityModelServiceUtil;

		public FederationIdentityModelService(IFederationIdentityModelServiceUtil identityModelServiceUtil)
		{
			_identityModelServiceUtil = identityModelServiceUtil;
		}

		public string GetDomainName(string account)
		{
			if (Regex.IsMatch(account, "^[\\w-]+([\\. ][\\w-]+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*"))
			{
				return account.Split('@')[1].Split('.')[0];
			}
			if (Regex.IsMatch(account, "^\\w+([-.]\\w+)*\\\\[\\w-]+([\\. ][\\w-]+)*"))
			{
				return account.Split('\\')[0];
			}
			return "domain";
		}

		public string GetUserName(string account)
		{
			if (Regex.IsMatch(account, "^[\\w-]+([\\. ][\\w-]+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*"))
			{
				return account.Split('@')[0];
			}
			if (Regex.IsMatch(account, "^\\w+([-.]\\w+)*\\\\[\\w-]+([\\. ][\\w-]+)*"))
			{
				return account.Split('\\')[1];
			}
			return account;
		}

		public bool IsWebFederationAutenticationEnabled()
		{
			return _identityModelServiceUtil.GetContextVariables().AuthenticationType == "federate";
		}
	}
}
