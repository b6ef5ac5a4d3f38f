/*
 * Holds the red, green and blue parts of one color as strings.
 */
namespace PrireNor.WFES.Messaging
{
	public class RTFColor
	{
		public string Red = "0";
		public string Green = "0";
		public string Blue = "0";
		public RTFColor(string r, string g, string b)
		{
			Red = r;
			Green = g;
			Blue = b;
		}
	}
}
