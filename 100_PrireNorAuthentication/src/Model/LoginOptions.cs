namespace PrireNor.Authentication.Model
{
	/// <summary>
	/// Keys of login settings. The values are case-sensitive strings, and AutoTestingMode differs
	/// in casing from the others.
	/// </summary>
	public class LoginOptions
	{
		public static readonly string AlwaysAsk = "alwaysAsk";
		public static readonly string AutoTestingMode = "AutoTestingMode";
		//property which defines if the user can
		//save its password so the same credentials
		//will be used on the next logon
		public static readonly string SaveAccountPassword = "saveAccountPassword";
		public static readonly string SaveAccount = "saveAccount";
		public static readonly string FormsAuthentication = "formsAuthentication";
		public static readonly string CookieSSOAuthentication = "cookieSSOAuthentication";
	}
}
