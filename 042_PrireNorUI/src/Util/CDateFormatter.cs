/*
 * Re-exposes the render-layer CDateFormatter in the UI namespace and adds nothing to it.
 */
using PrireNor.Defs;
using PrireNor.UI.WFBase;

namespace PrireNor.UI.Util
{
	public class CDateFormatter : PrireNor.Render.Util.CDateFormatter
	{
		/// <summary>
		/// Constructor
		/// </summary> 
		public CDateFormatter()
        {
		}
	}
}
