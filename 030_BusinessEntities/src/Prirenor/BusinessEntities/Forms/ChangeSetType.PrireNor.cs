/*
 * Enumerates three change-set kinds numbered from 1, so the default value 0 names none.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


namespace PrireNor.BusinessEntities.Forms
{
	public enum ChangeSetType
	{
		form = 1,
		grantAccess = 2,
		removeAccess = 3
	}
}
