/*
 * Re-exposes the render-layer CHTML in the UI namespace and forwards the page context to its base
 * constructor.
 */
using System.Resources;
using PrireNor.Defs;
using PrireNor.UI.WFBase;

namespace PrireNor.UI.Util
{
    public class CHTML: PrireNor.Render.Util.CHTML		
    {
		/// <summary>
		/// Constructor
		/// </summary>
        public CHTML(ISite PageContext) : base( PageContext)
		{
		}    
     }
}
