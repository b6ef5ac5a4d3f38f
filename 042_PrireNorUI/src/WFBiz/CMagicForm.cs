/*
 * Adds the IMagicForm interface to the base magic form and passes the page context unchanged to
 * the base constructor.
 */
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PrireNor.Defs;
using Prirenor.Metadata;
using Prirenor.UtilCommon;
using PrireNor.UI.WFBase;

namespace PrireNor.UI.WFBiz  {
	public class CMagicForm : PrireNor.UI.WFBase.CMagicForm ,PrireNor.Defs.IMagicForm
	{

		public  CMagicForm(PrireNor.Defs.ISite PageContext):base(PageContext) {
		}


	}
}
