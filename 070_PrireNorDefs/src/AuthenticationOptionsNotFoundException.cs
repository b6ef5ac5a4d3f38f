using System;

namespace PrireNor.Defs
{
	/// <summary>
	/// Represents an authentication exception (check SSO)
	/// </summary>
	public class AuthenticationOptionsNotFoundException: Exception
	{
		/// <summary>
		/// Represent an authentication options not found exception
		/// </summary>
		public AuthenticationOptionsNotFoundException(): base("AUTHENTICATION_ERROR"){}
	}
}
