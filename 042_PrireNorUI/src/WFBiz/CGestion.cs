/*
 * Site page class that only calls the CSite base constructor.
 */
using PrireNor.Defs;
using PrireNor.Commons;
using PrireNor.UI.WFBase;
using PrireNor.BL;
using PrireNor.PALII;


namespace PrireNor.UI.WFBiz
{
	public class CGestion:CSite
	{
		public CGestion() : base()
		{
		}
	}
}
