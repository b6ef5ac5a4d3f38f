/*
 * Exposes the render-layer preview form in this namespace unchanged.
 */
using PrireNor.Defs;

namespace PrireNor.UI.WFBiz
{
	public class CPreviewMagicForm : PrireNor.Render.CPreviewMagicForm
	{
		public CPreviewMagicForm(ISite PageContext) : base(PageContext)
		{
		}
	}
}
