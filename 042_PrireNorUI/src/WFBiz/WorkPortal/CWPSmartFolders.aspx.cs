/*
 * Builds the work portal tree of the current user's saved smart-folder queries, passing "SF" to
 * the CWPTreePage constructor. Each node is named after its query, or after a resource string when
 * the name is empty. Its link comes from GetWPHRef, which reloads the query, substitutes the
 * user's login name and id and replaces one relative-date token with a concrete date.
 * GetNodeContextMenu supplies Create, Edit and Delete entries that call client-side functions.
 */
using System;
using System.Collections;
using System.Web;
using PrireNor.Render.Util;
using PrireNor.UI.WFBase;
using PrireNor.WorkPortal.ValueObject;

namespace PrireNor.UI.WFBiz.WorkPortal
{
    public class CWPSmartFolders : CWPTreePage
    {
        public CWPSmartFolders(): base("SF")
        {
        }

        protected override ArrayList GetQueryData()
        {
            return this.oBLWorkPortal.GetWPQueries(this.oUser.idUser);
        }

        protected override WPFolderTreeNode CreateNode(IWPFolder oWPQuery, string sFolderLocation)
        {
            string sName = oWPQuery.getName();
            if (sName==null || sName.Length == 0)
            {
                // The resource key is "CWPSmartFolder" followed by the query id; for example, id 3
                // looks up "CWPSmartFolder3".
                sName = PrireNor.Render.Util.CResourceManager.RM.GetString(string.Format("{0}{1}", "CWPSmartFolder", oWPQuery.getId()));
            }
            return new WPSmartFolderTreeNode(sName, this.GetWPHRef(oWPQuery), "../../img/WorkPortal/Tree/TreeSmartFolder.png", sFolderLocation);
        }

        protected override string GetWPHRef(IWPFolder WPQuery)
        {
            // Reload the query data to get latest database version
            int idQuery = WPQuery.getId();
            // The query is reloaded through UpdateQPQueryString so the link uses the stored query
            // string rather than the one loaded with the tree; the cast requires a WPQueryTO.
            WPQuery = (IWPFolder)this.oBLWorkPortal.UpdateQPQueryString((WPQueryTO)WPQuery);

            // Replace context information
            string sQuery = ((WPQueryTO)WPQuery).getQueryString();
            // Every "${CREATORLOGINNAME}" and "${IDUSER}" occurrence is replaced with the current
            // user's name and id.
            sQuery = sQuery.Replace("${CREATORLOGINNAME}", this.oUser.Username);
            sQuery = sQuery.Replace("${IDUSER}", this.oUser.idUser.ToString());

            // Replace Time variables
            int iOpenP = sQuery.IndexOf("[Months:");
            int iDaysStart  = sQuery.IndexOf("Days:");
            if (iOpenP != -1)
            {
                // Get Value for Months
                iOpenP = iOpenP+8;
                int iOpenP2 = sQuery.IndexOf("-", iOpenP);
                string sMonths = sQuery.Substring(iOpenP, iOpenP2 - iOpenP);

                //Get Value for Days
                iDaysStart = iDaysStart+5;
                iOpenP2 = sQuery.IndexOf("]", iDaysStart);
                string sDays = sQuery.Substring(iDaysStart, iOpenP2 - iDaysStart);
                
                // Months are subtracted before days. For example, "[Months:1-Days:5]" becomes the
                // date one month and then five days before today, in yyyy/MM/dd.
                DateTime dt = DateTime.Today;
                dt = dt.AddMonths(-1 * Convert.ToInt32(sMonths));
                dt = dt.AddDays(-1 * Convert.ToInt32(sDays));

                // Every occurrence of this exact token is replaced; tokens with other month or day
                // values stay unchanged.
                sQuery = sQuery.Replace("[Months:" + sMonths +"-Days:" + sDays + "]", HttpUtility.HtmlEncode(dt.ToString("yyyy/MM/dd")));
            }

            return sQuery;
        }

        protected override string GetNodeContextMenu()
        {
            // Each item pairs a localized caption with an icon and a client-side function, and the
            // menu is returned as HTML.
            WPContextMenu oContextMenu = new WPContextMenu(this.ContextMenuId);
            oContextMenu.AddItem(new WPContextMenuItem(PrireNor.UI.WFBase.CResourceManager.RM.GetString("WPContextMenuCreate"), "../../img/WorkPortal/ContextMenu/CMCreate.png", "CreateSmartFolder();"));
            oContextMenu.AddItem(new WPContextMenuItem(PrireNor.UI.WFBase.CResourceManager.RM.GetString("WPContextMenuEdit"), "../../img/WorkPortal/ContextMenu/CMEdit.png", "EditSmartFolder();"));
            oContextMenu.AddItem(new WPContextMenuItem(PrireNor.UI.WFBase.CResourceManager.RM.GetString("WPContextMenuDelete"), "../../img/WorkPortal/ContextMenu/CMDelete.png", "DeleteSmartFolder();"));            
            return oContextMenu.GetHTML();
        }
    }
}
