using System.Text.RegularExpressions;

namespace PrireNor.UI.Util
{
	/// <summary>
	/// Summary description for SecurityUtils.
	/// </summary>
	public class SecurityUtils 
	{
		public static string HTTPResponseSplitting(string request)
		{
			return Regex.Replace(request,@"\r|\n|%0d|%0D|%0a|%0A|%82", string.Empty);
		}
	}
}
