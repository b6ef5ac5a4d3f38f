/*
 * Tree node for analysis queries that always uses the WPAnalysisQueryNode anchor class, keeps the
 * default value for every other style field, and always tags its anchor with its own id as
 * idFolder.
 */
#region Using

using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using PrireNor.UI.WFBiz.WorkPortal;
#endregion

namespace PrireNor.UI.WFBiz.WPControls
{
    public class WPAnalysisQueryNode : WPFolderTreeNode
    {
        public WPAnalysisQueryNode(string displayName, string HRef, string imagePath, string location)
            : base(displayName, HRef, imagePath, location)
        {
        }

        protected override string GetAnchorAditionalTags()
        {
            return "idFolder=\"" + id + "\""; //forces node anchor to insert node id
        }

        protected override WPTreeNodeStyle GetNodeStyle(int iLevel)
        {
            return new WPTreeNodeStyle() { mainAnchorClass = "WPAnalysisQueryNode" };
        }
    }
}
