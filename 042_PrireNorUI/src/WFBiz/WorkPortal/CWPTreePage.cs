/*
 * Base for pages that show work portal folders as a tree. GetTreeFoldersHTML takes the flat folder
 * list from GetQueryData, places each folder under its parent id starting from -1 for the roots,
 * and renders the resulting WPTree. Subclasses supply the data, the node type and the context
 * menu. When CacheId is set, the tree HTML is cached per user and the context menu once per
 * CacheId in the global cache, so later reads skip the build.
 */
#region Using

using System;
using System.Collections;
using System.Data;

using PrireNor.WorkPortal.ValueObject;
using PrireNor.UI.WFBiz.WPControls;

#endregion

namespace PrireNor.UI.WFBiz.WorkPortal
{
    public abstract class CWPTreePage : CSite
    {
        #region Attributes

        /// <summary>
        /// Given to every node while the tree is built; an empty value leaves the nodes without a
        /// context menu id.
        /// </summary>
        protected string ContextMenuId = "wpTreeMenu";
        /// <summary>
        /// Created anew by each GetTreeFoldersHTML and must exist before AddWPFolderNodes adds
        /// roots to it.
        /// </summary>
        private WPTree wpTree;
        protected string CacheId = string.Empty;

        #endregion

        /// <summary>
        /// Gets Tree Context menu cached
        /// </summary>
        public string TreePageContextMenu
        {
            get
            {
                string result = string.Empty;

                // The menu is cached under region WKPL and key CacheId + "ContextMenu", shared by
                // all users; an empty CacheId rebuilds it on every read.
                if (CacheId != String.Empty)
                {
                    if (PrireNor.Cache.CCacheManager.GlobalCache.GetData("WKPL", CacheId + "ContextMenu") != null)
                    {
                        result = PrireNor.Cache.CCacheManager.GlobalCache.GetData("WKPL", CacheId + "ContextMenu").ToString();
                    }
                    else
                    {
                        result = GetNodeContextMenu();
                        PrireNor.Cache.CCacheManager.GlobalCache.Add("WKPL", CacheId + "ContextMenu", result, PrireNor.Cache.CacheItemPriority.Normal);
                    }
                }
                else
                {
                    result = GetNodeContextMenu();
                }


                return result;
            }
        }

        /// <summary>
        /// Gets Tree HTML cached
        /// </summary>
        public string TreePageHTML
        {
            get
            {
                string result = string.Empty;

                // Tree HTML is cached under region "WKPL" + CacheId with the user id as the key,
                // so each user gets their own tree; an empty CacheId rebuilds it on every read.
                if (CacheId != String.Empty)
                {
                    if (PrireNor.Cache.CCacheManager.GlobalCache.GetData("WKPL" + CacheId, oUser.idUser.ToString()) != null)
                    {
                        result = PrireNor.Cache.CCacheManager.GlobalCache.GetData("WKPL" + CacheId, oUser.idUser.ToString()).ToString();
                    }
                    else
                    {
                        result = GetTreeFoldersHTML();
                        PrireNor.Cache.CCacheManager.GlobalCache.Add("WKPL" + CacheId, oUser.idUser.ToString(), result, PrireNor.Cache.CacheItemPriority.Normal);
                    }
                }
                else
                {
                    result = GetTreeFoldersHTML();
                }

                return result;
            }
        }

        public CWPTreePage(string CacheId)
        {
            this.CacheId = CacheId;
        }

        #region Abstract implementation methods

        protected abstract ArrayList GetQueryData();

        protected abstract string GetNodeContextMenu();

        protected abstract WPFolderTreeNode CreateNode(IWPFolder oWPQuery, string sFolderLocation);

        #endregion

        #region Support methods

        /// <summary>
        /// builds the tree getting the query data
        /// </summary>
        protected string GetTreeFoldersHTML()
        {

            ArrayList queryArray = GetQueryData();
            wpTree = new WPTree("../../img/separador/");
            AddWPFolderNodes(queryArray, null, -1, string.Empty);
            return wpTree.GetHTML();
        }

        /// <summary>
        /// Scans the whole list on each call, so building the tree looks at every folder once for
        /// each node visited.
        /// </summary>
        protected ArrayList GetWPSubFolders(ArrayList oWPFolders, int idParentFolder)
        {
            ArrayList oSubFolders = new ArrayList();

            foreach (IWPFolder oWPFolder in oWPFolders)
            {
                if (oWPFolder.getIdParent() == idParentFolder)
                    oSubFolders.Add(oWPFolder);
            }

            return oSubFolders;
        }

        protected virtual string GetWPHRef(IWPFolder WPQuery)
        {
            return string.Empty;
        }
        #endregion

        #region Recursive methods

        /// <summary>
        /// Works depth first: each folder under iParentId becomes a node, gets its id, starts
        /// collapsed, and is added to its parent or to the roots; then its own children are added.
        /// Folders whose parent chain never reaches -1 are never rendered.
        /// </summary>
        protected void AddWPFolderNodes(ArrayList allQueries, WPFolderTreeNode oFolderNode, int iParentId, string sLocation)
        {
            foreach (IWPFolder wpFolder in GetWPSubFolders(allQueries, iParentId))
            {
                string wpFolderLocation = sLocation;
                // Location is the breadcrumb of folder names from the root, with a highlighted
                // slash between levels, e.g. Reports / Monthly.
                wpFolderLocation += wpFolderLocation.Length > 0 ? "<span class='BAHlColor'>&nbsp;/&nbsp;</span>" : String.Empty;
                wpFolderLocation += wpFolder.getName();

                WPFolderTreeNode wpNodeTemp = this.CreateNode(wpFolder, wpFolderLocation);

                if (this.ContextMenuId.Length > 0)
                {
                    wpNodeTemp.setContextMenuId(ContextMenuId);
                }

                wpNodeTemp.SetId(wpFolder.getId().ToString());
                wpNodeTemp.setHideChildren(true);

                if (oFolderNode != null)
                    oFolderNode.Add(wpNodeTemp);
                else
                    wpTree.rootNodes.Add(wpNodeTemp);

                AddWPFolderNodes(allQueries, wpNodeTemp, wpFolder.getId(), wpFolderLocation);
            }
        }

        #endregion
    }
}
