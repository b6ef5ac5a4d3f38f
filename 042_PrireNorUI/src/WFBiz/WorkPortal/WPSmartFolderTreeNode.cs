using System;
using PrireNor.UI.WFBiz.WPControls;
using PrireNor.Render.Util;

namespace PrireNor.UI.WFBiz.WorkPortal
{
	/// <summary>
	/// Tree node that renders a work portal smart folder.
	/// </summary>
	public class WPSmartFolderTreeNode : WPFolderTreeNode
	{

		/// <summary>
		/// A separate cache from the base class, so smart folders get their own level-1 anchor
		/// class.
		/// </summary>
		private static WPTreeNodeStyle[] nodeStyles = null;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="displayName"></param>
		/// <param name="HRef"></param>
		/// <param name="imagePath"></param>
		/// <param name="location"></param>
		public WPSmartFolderTreeNode(string displayName, string HRef, string imagePath, string location)
			:base(displayName, HRef, imagePath, location)
		{
		}

        /// <summary>
        /// Hides the base method with new; because it is static it does not override, so this class
        /// needs its own GetNodeStyle to pick up these styles.
        /// </summary>
        protected static new WPTreeNodeStyle[] GetFolderNodeStyles()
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
					WPTreeNodeStyle[] treeNodes = new WPTreeNodeStyle[3];

					// Folder level 1
					WPTreeNodeStyle nodeStyle = new WPTreeNodeStyle();
					// Only the level-1 class differs; deeper folders and leaves share the base
					// class names.
					nodeStyle.mainAnchorClass = "WPSmartFolderNodeL1";
					treeNodes[Convert.ToInt16(ENodeStyles.FolderL1)] = nodeStyle;

					// The second treenode style is for the folder level 2..N
					nodeStyle = new WPTreeNodeStyle();
					nodeStyle.mainAnchorClass = "WPFolderNodeLN";
					treeNodes[Convert.ToInt16(ENodeStyles.FolderLN)] = nodeStyle;

					// The third treenode style is for the leaves
					nodeStyle = new WPTreeNodeStyle();
					nodeStyle.mainAnchorClass = "WPFolderNodeLeaf";
					treeNodes[Convert.ToInt16(ENodeStyles.Leaf)] = nodeStyle;

					nodeStyles = treeNodes;
				}

				return nodeStyles;
			}
			finally
			{
				mutex.ReleaseMutex();
			}
			
		}

		/// <summary>
		/// Adds the folder id to the toggle image tag so client script can find the smart folder.
		/// </summary>
		protected override string GetAnchorAditionalTags()
		{
			return "idFolder=\"" + this.id + "\"";
		}

		/// <summary>
		/// Repeats the base logic only so that the call below binds to this class's
		/// GetFolderNodeStyles.
		/// </summary>
		protected override WPTreeNodeStyle GetNodeStyle(int iLevel)
		{			
			WPTreeNodeStyle[] oStyles = GetFolderNodeStyles();
			WPTreeNodeStyle nodeStyle = null;
			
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
	}
}
