/*
 * Exposes the base entity magic form under this namespace and adds the IEntityMagicForm and
 * IMagicForm interfaces, with no added behaviour.
 */
using PrireNor.Commons;
using PrireNor.UI.WFBase;
using PrireNor.Defs;

namespace PrireNor.UI.WFBiz
{
	/// <summary>
	/// Summary description for CEntityMagicForm.
	/// </summary>
	public class CEntityMagicForm : PrireNor.UI.WFBase.CEntityMagicForm, IEntityMagicForm, IMagicForm
	{
		public CEntityMagicForm(ISite PageContext):base(PageContext)
		{
		}
	}
}
