using System.Resources;
using System.Web;
using PrireNor.Defs;
using PrireNor.Render;
using PrireNor.Render.Util;
using PrireNor.UI.WFBiz;
using PrireNor.Web.Interfaces;

namespace PrireNor.UI.WFBase
{
	/// <summary>
    /// Entity magic form used to render and update entities dynamically through metadata entities
	/// </summary>
    public class CEntityMagicForm : PrireNor.Render.CEntityMagicForm
	{
        public CEntityMagicForm(ISite PageContext)
            : base(PageContext)
		{
		}
	}
}
