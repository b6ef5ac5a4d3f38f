/*
 * Checks e-mail addresses, user names and domain names against fixed regular expressions. Null or
 * empty input returns false before any pattern runs, and each call builds a new Regex from its
 * pattern.
 */
using System;
using System.Text.RegularExpressions;
using Prirenor.Injection.Attributes;

namespace PrireNor.Render.JQuery.Validations.Format
{
	[DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
	public class ValidatorFormat : IValidatorFormat
	{
		#region Private Attributes
		private readonly string PATTERN_EMAIL_RFC5322 = @"^[a-z0-9!#$%&'*+/=?^_{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?$";
		/// <summary>
		/// Limits the whole name to 1 to 100 characters and allows at most one "@" part.
		/// </summary>
		private readonly string PATTERN_USERNAME = @"^(?=.{1,100}$)^[a-zA-Z0-9!$*+.=_~#-]+(@([a-zA-Z0-9!$*+.=_~-])+){0,1}(?:\.[a-zA-Z!$*+.=_~-]+)?$"; //With domain
		/// <summary>
		/// Accepts a single run of 1 to 50 characters from the listed set, with no "@".
		/// </summary>
		private readonly string PATTERN_DOMAIN = @"^(?=.{1,50}$)^[a-zA-Z0-9!$*+.=_~-]+$";
		#endregion

		#region IValidatorFormat Members

		public bool IsValidEmail(string email)
		{
			if (string.IsNullOrEmpty(email))
				return false;

			Regex re = new Regex(PATTERN_EMAIL_RFC5322);
			return re.Match(email.ToLower()).Success;
		}
		public bool IsValidUserName(string userName)
		{
			if (string.IsNullOrEmpty(userName))
				return false;

			Regex re = new Regex(PATTERN_USERNAME);
			return re.Match(userName).Success;
		}

		public bool IsValidDomain(string domain)
		{
			if (string.IsNullOrEmpty(domain))
				return false;

			Regex re = new Regex(PATTERN_DOMAIN);
			return re.Match(domain).Success;
		}
		#endregion
	}
}
