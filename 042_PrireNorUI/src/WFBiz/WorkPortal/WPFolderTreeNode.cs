using System;
using System.Text;
using System.IO;
using System.Threading;
using PrireNor.UI.WFBiz.WPControls;
using PrireNor.Render.Util;

namespace PrireNor.UI.WFBiz.WorkPortal
{
	/// <summary>
	/// Tree node that renders a work portal folder.
	/// </summary>
	public class WPFolderTreeNode : WPTreeNode
	{
		/// <summary>
		/// Values double as indexes into the style array, so FolderL1, FolderLN and Leaf must stay
		/// 0, 1 and 2 and match its size of 3.
		/// </summary>
		public enum ENodeStyles
		{
			FolderL1,
			FolderLN,
			Leaf
		}

		/// <summary>
		/// Built once and shared by every folder node; filled lazily by GetFolderNodeStyles.
		/// </summary>
		private static WPTreeNodeStyle[] nodeStyles = null;
		/// <summary>
		/// Shared with the smart-folder subclass, so both style caches are built under the same
		/// lock.
		/// </summary>
		protected static Mutex mutex = new Mutex();

		protected const int iPlusImageSize = 8;
		protected string HRef = String.Empty;
		protected string imagePath = String.Empty;
		protected string contextMenuId = String.Empty;
		private string location = string.Empty;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="displayName"></param>
		/// <param name="HRef"></param>
		/// <param name="imagePath"></param>
		/// <param name="location"></param>
		public WPFolderTreeNode(string displayName, string HRef, string imagePath, string location)
		{
            // HRef and location are stored already HTML-encoded, so later markup can embed them
            // without encoding again.
            this.HRef = CFormatUtil.getHTMLEncondedName(HRef);
			this.imagePath = imagePath;
			this.displayName = displayName;
			this.location = CFormatUtil.getHTMLEncondedName(location);
		}

		protected override PrireNor.UI.WFBiz.WPControls.WPTreeNodeStyle GetNodeStyle(int iLevel)
		{			
			WPTreeNodeStyle[] oStyles = GetFolderNodeStyles();
			WPTreeNodeStyle nodeStyle = null;
			
			// The root level always gets the level-1 style, whether or not it has children.
			if( iLevel == 0 )			
				nodeStyle = oStyles[Convert.ToInt16(ENodeStyles.FolderL1)];							
			else
			{
				// Look at if it is a folder or an element
				if(this.getChildNodes().Count>0)
					nodeStyle = oStyles[Convert.ToInt16(ENodeStyles.FolderLN)];							
				else
					nodeStyle = oStyles[Convert.ToInt16(ENodeStyles.Leaf)];									
			}

			return nodeStyle;
		}

        /// <summary>
        /// Double-checked lazy creation: the first null test skips the lock once styles exist, and
        /// the second stops two threads that both waited from building twice.
        /// </summary>
        protected static WPTreeNodeStyle[] GetFolderNodeStyles()
		{
			// Return if already created
			if(nodeStyles != null)
				return nodeStyles;

			// Create if not created
			try
			{
				mutex.WaitOne();
				if(nodeStyles == null)
				{
					// Size must cover every ENodeStyles value used as an index.
					WPTreeNodeStyle[] treeNodes = new WPTreeNodeStyle[3];

					// Folder level 1
					WPTreeNodeStyle nodeStyle = new WPTreeNodeStyle();
					nodeStyle.mainAnchorClass = "WPFolderNodeL1";
					treeNodes[Convert.ToInt16(ENodeStyles.FolderL1)] = nodeStyle;

					// The second treenode style is for the folder level 2..N
					nodeStyle = new WPTreeNodeStyle();
					nodeStyle.mainAnchorClass = "WPFolderNodeLN";
					treeNodes[Convert.ToInt16(ENodeStyles.FolderLN)] = nodeStyle;

					// The third treenode style is for the leaves
					nodeStyle = new WPTreeNodeStyle();
					nodeStyle.mainAnchorClass = "WPFolderNodeLeaf";
					treeNodes[Convert.ToInt16(ENodeStyles.Leaf)] = nodeStyle;

					// Published only after all three entries are set, so a reader skipping the
					// lock never sees a partly filled array.
					nodeStyles = treeNodes;
				}

				return nodeStyles;
			}
			finally
			{
				// Released in finally so an exception while building cannot leave the mutex held.
				mutex.ReleaseMutex();
			}
			
		}

		/// <summary>
		/// Obtains the node title, routine to be overrided by subclasses
		/// </summary>
		/// <param name="nodeStyle">Node style</param>
		/// <returns></returns>
		protected override string GetNodeTitle(string toogleImagePath, WPTreeNodeStyle nodeStyle, int iLevel)
		{
			StringBuilder strTitle = new StringBuilder();

			string toogleImg = string.Empty;
			string contextMenuTag = string.Empty;

			// With no context menu id the table gets no oncontextmenu handler, so the browser's
			// own menu shows.
			if(contextMenuId.Length>0)
				contextMenuTag = string.Format(" oncontextmenu=\"return BAShowContextMenu(event,'{0}',this);\" ",contextMenuId);

			// A plus or minus icon only appears when there is an icon folder and the node has
			// children; otherwise a blank image keeps the columns aligned.
			if(toogleImagePath.Length>0 && this.getChildNodes().Count>0)
				toogleImg = Path.Combine(toogleImagePath, this.hideChildren?"plus.gif":"minus.gif");
			else
				toogleImg = Path.Combine(toogleImagePath, "empty.gif");

			// The idCM attribute carries the node id for the context menu script.
			strTitle.AppendFormat("<table {0} idCM=\"{1}\" cellpadding=\"0\" cellspacing=\"0\">", contextMenuTag, id);
			strTitle.Append("<tr style=\"vertical-align:top\">\n");
			strTitle.Append("<td class=\"BANode\">\n");

			// Add Folder toogle image
			if( toogleImg.Length > 0)
				strTitle.AppendFormat("\t\t<IMG src='{0}' width=\"16\" height=\"16\" border=\"0\" class=\"{1}\" style=\"cursor:pointer\" onClick='WPtoggleNode(this)' {2} />\n", toogleImg, nodeStyle.imageClass, GetAnchorAditionalTags());
			strTitle.Append("</td>\n");

			// Add image objeto map
			strTitle.Append("<td>\n");
			if(imagePath.Length>0)
				strTitle.AppendFormat("\t\t<IMG src='{0}'  border=\"0\" class=\"{1}\"/>\n", imagePath, nodeStyle.imageClass);
			strTitle.Append("</td>");

			// Add display text
			strTitle.Append("<td nowrap>");
			strTitle.AppendFormat("\t\t<SPAN class='{0}' {1} >\n", nodeStyle.displayNameClass, 
				(HRef.Length>0)?string.Format("onclick=\"LoadMainPageFromNode('{0}',this)\"",HRef):string.Empty);
			// The display name is encoded here rather than in the constructor, so it is stored
			// raw.
			strTitle.Append(CFormatUtil.getHTMLEncondedName(displayName));
			strTitle.Append("\t\t</SPAN>\n");
			strTitle.Append("</td>");
			strTitle.Append("</tr>");
			strTitle.Append("</table>");

			return strTitle.ToString();
		}

		/// <summary>
		/// Sets the context menu identifier
		/// </summary>
		/// <param name="contextMenuId"></param>
		public void setContextMenuId(string contextMenuId)
		{
			this.contextMenuId = contextMenuId;
		}
	}
}
