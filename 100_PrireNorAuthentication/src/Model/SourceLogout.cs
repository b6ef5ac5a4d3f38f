namespace PrireNor.Authentication.Model
{
	/// <summary>
	/// Keys that tag what caused a logout.
	/// </summary>
	public class SourceLogout
	{
		public static readonly string User = "user";
		/// <summary>
		/// Identifies that the browser was closed
		/// </summary>
		public static readonly string CloseBrowser = "browser";
		public static readonly string InternalLogic = "internalLogic";
		/// <summary>
		/// Identifies the handling performed by the IdP
		/// </summary>
		public static readonly string IdP = "IdP";
	}
}
