using System;

namespace PrireNor.Defs
{
	/// <summary>
	/// Represents an authentication exception (check SSO)
	/// </summary>
	public class WrongAuthenticationException: Exception
	{
		/// <summary>
		/// Represent a wrong authentication exception
		/// </summary>
		public WrongAuthenticationException(): base("AUTHENTICATION_DOESNOTEXIST"){}
	}
}
