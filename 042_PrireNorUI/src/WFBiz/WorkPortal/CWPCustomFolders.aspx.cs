/*
 * Builds the work portal tree of the current user's custom folders. GetQueryData loads the folders
 * for oUser, and CreateNode turns each one into a tree node. Each node shows the HTML-encoded
 * folder name and a case counter, and links to the folder detail list through GetWPHRef.
 * GetNodeContextMenu supplies Create, Edit and Delete entries that call client-side functions.
 */
using System.Collections;
using System.Web;
using PrireNor.Render.Util;
using PrireNor.UI.WFBase;
using PrireNor.WorkPortal.ValueObject;

namespace PrireNor.UI.WFBiz.WorkPortal
{
    public class CWPCustomFolders : CWPTreePage
    {
        public CWPCustomFolders() : base(string.Empty)
        {
        }

        protected override ArrayList GetQueryData()
        {
            return this.oBLWorkPortal.GetWPFolders(this.oUser.idUser);
        }

        protected override WPFolderTreeNode CreateNode(IWPFolder oWPQuery, string sFolderLocation)
        {
            // The label carries the counter in a span with id "CFCounter" plus the folder id. For
            // example, folder 7 named "Urgent" with 3 cases shows "Urgent [3]", and its counter
            // sits in span CFCounter7. Only the name is HTML-encoded, and the cast requires the
            // folder to be a WPFolderTO.
            return new WPSmartFolderTreeNode(string.Format("{0} <span class =\"BAHlColor\">[</span><span id=\"CFCounter{1}\">{2}</span><span class =\"BAHlColor\">]</span>", HttpUtility.HtmlEncode(oWPQuery.getName()), oWPQuery.getId(), ((WPFolderTO)oWPQuery).getCasesCounter()), 
                this.GetWPHRef(oWPQuery), 
                "../../img/WorkPortal/Tree/TreeCustomFolder.gif",
                sFolderLocation);
        }

        protected override string GetWPHRef(IWPFolder WPQuery)
        {
            // For example, folder 7 named "Urgent" gives
            // "../ListaDetalle/WPFolderDetail.aspx?h_WPFolder=7&h_Location=Urgent&I_PROCESSSTATE=ALL&I_Users=ALL".
            // Both state and user filters are always set to ALL.
            return string.Format("../ListaDetalle/WPFolderDetail.aspx?h_WPFolder={0}&h_Location={1}&I_PROCESSSTATE=ALL&I_Users=ALL", WPQuery.getId(), WPQuery.getName());
        }

        protected override string GetNodeContextMenu()
        {
            WPContextMenu oContextMenu = new WPContextMenu(this.ContextMenuId);
            oContextMenu.AddItem(new WPContextMenuItem(PrireNor.UI.WFBase.CResourceManager.RM.GetString("WPContextMenuCreate"), "../../img/WorkPortal/ContextMenu/CMCreate.png", "CreateCustomFolder();"));
            oContextMenu.AddItem(new WPContextMenuItem(PrireNor.UI.WFBase.CResourceManager.RM.GetString("WPContextMenuEdit"), "../../img/WorkPortal/ContextMenu/CMEdit.png", "EditCustomFolder();"));            
            oContextMenu.AddItem(new WPContextMenuItem(PrireNor.UI.WFBase.CResourceManager.RM.GetString("WPContextMenuDelete"), "../../img/WorkPortal/ContextMenu/CMDelete.png", "DeleteCustomFolder();"));            
            return oContextMenu.GetHTML();
        }
    }
}
