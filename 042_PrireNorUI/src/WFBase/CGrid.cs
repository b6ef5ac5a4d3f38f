using PrireNor.Defs;

namespace PrireNor.UI.WFBase
{
	/// <summary>
	/// Grid rendering control for the work portal
	/// </summary>
    public class CGrid : PrireNor.Render.Util.CGrid
	{
        public CGrid(ISite PageContext)
            : base(PageContext)
		{
		}
	}
}
