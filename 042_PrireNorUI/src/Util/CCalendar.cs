/*
 * Re-exposes the render-layer CCalendar in the UI namespace and forwards the page context to it.
 */
using PrireNor.Defs;

namespace PrireNor.UI.Util
{
	public class CCalendar:PrireNor.Render.Util.CCalendar
	{
		
		public CCalendar(ISite PageContext):base(PageContext)
		{
			 
		}
	}
}
