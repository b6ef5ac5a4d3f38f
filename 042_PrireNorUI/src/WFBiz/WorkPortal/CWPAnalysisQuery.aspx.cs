/*
 * Provides a work portal tree page whose only contribution is a right-click menu with Edit and
 * Delete entries. These call the client functions EditUserQuery() and DeleteUserQuery(). The data,
 * node and link overrides all return null, and an empty string is passed to the CWPTreePage
 * constructor.
 */
using System.Collections;
using PrireNor.Render.Util;
using PrireNor.UI.WFBase;
using PrireNor.WorkPortal.ValueObject;

namespace PrireNor.UI.WFBiz.WorkPortal
{
    public class CWPAnalysisQuery : CWPTreePage
    {
        public CWPAnalysisQuery() : base(string.Empty)
        {
        }

        protected override ArrayList GetQueryData()
        {
            return null;
        }

        protected override string GetNodeContextMenu()
        {
            WPContextMenu oContextMenu = new WPContextMenu(this.ContextMenuId);
            // Each menu item pairs a localized caption with an icon path and a client-side
            // function call; the menu is returned as HTML.
            oContextMenu.AddItem(new WPContextMenuItem(PrireNor.UI.WFBase.CResourceManager.RM.GetString("WPContextMenuEdit"), "../../img/WorkPortal/ContextMenu/CMEdit.png", "EditUserQuery();"));
            oContextMenu.AddItem(new WPContextMenuItem(PrireNor.UI.WFBase.CResourceManager.RM.GetString("WPContextMenuDelete"), "../../img/WorkPortal/ContextMenu/CMDelete.png", "DeleteUserQuery();"));            
            return oContextMenu.GetHTML();
        }

        protected override WPFolderTreeNode CreateNode(IWPFolder oWPQuery, string sFolderLocation)
        {
            return null;
        }

        protected override string GetWPHRef(IWPFolder WPQuery)
        {
            return null;
        }
    }
}
