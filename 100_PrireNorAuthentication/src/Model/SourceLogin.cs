/*
 * String identifiers for the main page and OAuth2 page login sources.
 */
namespace PrireNor.Authentication.Model
{
	public class SourceLogin
	{
		public static readonly string MainPageLogin = "mainPageLogin";
		public static readonly string OAuth2PageLogin = "oauth2PageLogin";
	}
}
