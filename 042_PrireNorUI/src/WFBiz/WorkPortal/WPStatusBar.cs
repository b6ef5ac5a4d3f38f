/*
 * Builds the delegation notice shown in the work portal status bar for the current user. The
 * sDelegatesMessage getter gets the users delegated by the current user from the delegation
 * manager, which comes from the service locator. It loads the first of those users and fills a
 * resource text with that user's encoded name and a link to the page that disables the delegation.
 */
using System.Text;
using System.Data;


using PrireNor.BL;
using PrireNor.UI.WFBase;
using PrireNor.Organization;
using PrireNor.Organization.UserDelegate;
using PrireNor.Render.Util;
using System.Data.SqlClient;
using CResourceManager = PrireNor.UI.WFBase.CResourceManager;

namespace PrireNor.UI.WFBiz.WorkPortal
{
	/// <summary>
	/// Work portal status bar.
	/// </summary>
	public class WPStatusBar : CSite
	{
        // CSite keeps its own copy private: the status bar takes the service from the container as CSite does.
        private IUserDelegationManager _userDelegationManager = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service;

        public string sDelegatesMessage
        {
            get
            {
                // If the user has delegated to no one, the getter returns this empty string.
                string result = "";

                System.Collections.Generic.List<int> idUserList = _userDelegationManager.GetUsersDelegatedByUser(oUser.idUser, 0);

                if (idUserList.Count > 0)
                {
                    CUser oUserdelegated = this.oUserManager.getUser(idUserList[0]);

                    // The localized text decides where the encoded name and the disable-delegation
                    // URL appear. The URL carries the current user's id and returns to the status
                    // bar page.
                    result = string.Format(
                        "<div style=\"height:15px;overflow:hidden\"><b>"+ CResourceManager.RM.GetString("ActuallyDelegatingTo") + " </b></div>",
                        CFormatUtil.getHTMLEncondedName(oUserdelegated.FullName) + " ",
                        "../App/ListaDetalle/Forms/DisableDelegate.aspx?idUser=" +
                        oUser.idUser + "&ReturnURL=../../../WorkPortal/WPStatusBar.aspx");
                    
                    if (oUserdelegated != null)
                    { oUserdelegated.Dispose(); }
                }

                return result;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
		public WPStatusBar() 
		{  
		}
    }
}
