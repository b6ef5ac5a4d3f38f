/*
 * Turns flat folder lists from the work portal into a nested SmartFolderVO tree. It also turns a
 * posted JSON definition into a SmartFolderDefinition with its filters and allowed users. Tree
 * building starts in GetUserSmartFolders, which picks the top entries and hands each one to
 * GetSmartFolder. That method computes the node's URL through one of the GetHRef overloads and
 * recurses through GetChilds over the same flat list. Every id placed in the tree is recorded in
 * AddedIdFolders, which lives on the instance and keeps growing across calls on the same
 * assembler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using Prirenor.BusinessEntities.SmartFolders;
using Prirenor.UtilCommon.JSON;
using PrireNor.Defs;
using PrireNor.PAL.Util;
using PrireNor.Web.Services.Rest.SmartFoldersHandler.Model.ValueObject;
using PrireNor.WorkPortal.ValueObject;

namespace PrireNor.Web.Services.Rest.SmartFoldersHandler.Util
{
    public class SmartFolderHandlerAssembler
    {
        /// <summary>
        /// GetSmartFolder adds to this after a node's children are built, so descendants are
        /// recorded before their parent. GetUserSmartFolders checks it so it does not add a root
        /// twice.
        /// </summary>
        List<int> AddedIdFolders = new List<int>();

        #region Public methods

        public List<SmartFolderVO> GetUserSmartFolders(ArrayList alSmartFolder, IBLWorkPortal workPortalFacade, int idUser, string userName, bool isSmartFolder
            , int idFolder, int idCase)
        {
            List<SmartFolderVO> rootFolders;

            rootFolders = new List<SmartFolderVO>();
            foreach (IWPFolder oQuery in alSmartFolder)
            {
                // With idFolder zero or below, every folder passes this test. With a positive
                // idFolder, only the folder with that id does.
                if (idFolder <= 0 || idFolder == oQuery.getId())
                {
                    // Because && binds before ||, this reads as (not yet added and parent id below
                    // zero) or idFolder positive or idCase positive. With idFolder -1 and idCase
                    // -1, only new root folders are kept. With idCase 7, every folder in the list
                    // becomes a top entry, children included.
                    if (!AddedIdFolders.Contains(oQuery.getId()) && oQuery.getIdParent() < 0 || idFolder > 0 || idCase > 0)
                    {
                        // Each chosen entry brings its whole subtree with it.
                        rootFolders.Add(GetSmartFolder(oQuery, alSmartFolder, workPortalFacade, idUser, userName, isSmartFolder));
                    }
                }
            }

            return rootFolders;
        }

        /// <summary>
        /// When editDefinition is true, every row must carry its existing id, or a 400 is thrown.
        /// When it is false, new ids come from BAKeyGenerator.getKey for the folder, each filter
        /// and each allowed user, and any ids in the JSON are ignored.
        /// </summary>
        public SmartFolderDefinition GetSmartFolderDefinition(string json, bool editDefinition)
        {
            JSONObject jsonObject = new JSONObject(json);

            // Convert.ToInt32 throws when a value cannot be turned into an int, so a malformed
            // idWFClass or idUser stops the whole definition.
            string name = Convert.ToString(jsonObject.get("name"));
            int idWFClass = Convert.ToInt32(jsonObject.get("idWFClass"));
            int idUser = Convert.ToInt32(jsonObject.get("idUser"));
            int idSmartFolder = 0;
            if (editDefinition)
            {
                if (jsonObject.has("idSimpleSmartFolder"))
                {
                    idSmartFolder = Convert.ToInt32(jsonObject.get("idSimpleSmartFolder"));
                }
                else
                {
                    throw new BaseHandlerException(400, "idSimpleSmartFolder field is required to edit.");
                }
            }
            else
            {
                // The folder id is settled before any filter or user row is built, because each
                // row is tied to it.
                idSmartFolder = Convert.ToInt32(BAKeyGenerator.getKey("BASIMPLESMARTFOLDER"));
            }
            SimpleSmartFolder small = new SimpleSmartFolder(idSmartFolder, name, idUser, idWFClass);

            List<SimpleSmartFolderFilter> filters = new List<SimpleSmartFolderFilter>();

            List<SimpleSmartFolderAllowedUser> usersAllowed = new List<SimpleSmartFolderAllowedUser>();

            // filters is read without a has check, unlike usersAllowed below.
            JSONArray jsonFilter = (JSONArray)(jsonObject.get("filters"));
            for (int i = 0; i < jsonFilter.length(); i++)
            {
                JSONObject item = (JSONObject)jsonFilter.get(i);
                string xPath = Convert.ToString(item.get("xPath"));
                // The JSON key is idAttrib, and its value is passed right after the folder id in
                // the filter constructor.
                int idAttrib = Convert.ToInt32(item.get("idAttrib"));
                string value = Convert.ToString(item.get("value"));

                int idSmartFilter = 0;
                if (editDefinition)
                {
                    if (item.has("idSimpleSmartFolderFilter"))
                    {
                        idSmartFilter = Convert.ToInt32(item.get("idSimpleSmartFolderFilter"));
                    }
                    else
                    {
                        throw new BaseHandlerException(400, "idSimpleSmartFolderFilter field is required to edit.");
                    }
                }
                else
                {
                    idSmartFilter = Convert.ToInt32(BAKeyGenerator.getKey("BASIMPLESMARTFOLDERFILTERS"));
                }

                // The delete flag is optional. Rows without it use the constructor that takes no
                // flag.
                if (item.has("delete"))
                {
                    bool delete = Convert.ToBoolean(item.get("delete"));
                    filters.Add(new SimpleSmartFolderFilter(idSmartFilter, idSmartFolder, idAttrib, xPath, value, delete));
                }
                else
                {
                    filters.Add(new SimpleSmartFolderFilter(idSmartFilter, idSmartFolder, idAttrib, xPath, value));
                }
            }

            // When usersAllowed is absent, the definition gets an empty user list.
            if (jsonObject.has("usersAllowed"))
            {
                JSONArray jsonUser = (JSONArray)(jsonObject.get("usersAllowed"));
                for (int i = 0; i < jsonUser.length(); i++)
                {
                    JSONObject item = (JSONObject)jsonUser.get(i);
                    int idUserAllowed = Convert.ToInt32(item.get("idUser"));

                    int idSmartUser = 0;
                    if (editDefinition)
                    {
                        if (item.has("idSimpleSmartFolderUsers"))
                        {
                            idSmartUser = Convert.ToInt32(item.get("idSimpleSmartFolderUsers"));
                        }
                        else
                        {
                            throw new BaseHandlerException(400, "idSimpleSmartFolderUsers field is required to edit.");
                        }
                    }
                    else
                    {
                        idSmartUser = Convert.ToInt32(BAKeyGenerator.getKey("BASIMPLESMARTFOLDERUSERSALLOWED"));
                    }

                    if (item.has("delete"))
                    {
                        bool delete = Convert.ToBoolean(item.get("delete"));
                        usersAllowed.Add(new SimpleSmartFolderAllowedUser(idSmartUser, idSmartFolder, idUserAllowed, delete));
                    }
                    else
                    {
                        usersAllowed.Add(new SimpleSmartFolderAllowedUser(idSmartUser, idSmartFolder, idUserAllowed));
                    }
                }
            }

            return new SmartFolderDefinition(small, filters, usersAllowed);
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Returns the href
        /// </summary>
        /// <param name="WPQuery">Work portal query</param>
        /// <param name="workPortalFacade">Work portal facade</param>
        /// <param name="idUser">Current user id</param>
        /// <param name="userName">Current user name</param>
        /// <returns></returns>
        private string GetHRef(IWPFolder WPQuery, IBLWorkPortal workPortalFacade, int idUser, string userName)
        {
            int nIDQuery = WPQuery.getId();

            // The folder must be a WPQueryTO for both casts to succeed. The facade returns it with
            // its query string refreshed.
            WPQuery = (IWPFolder)workPortalFacade.UpdateQPQueryString((WPQueryTO)WPQuery);
            string sQueryString = ((WPQueryTO)WPQuery).getQueryString();

            // Fills the creator-name and user-id placeholders with the current user's values.
            sQueryString = sQueryString.Replace("${CREATORLOGINNAME}", userName);
            sQueryString = sQueryString.Replace("${IDUSER}", idUser.ToString());

            // Handles a relative date token of the form [Months:M-Days:D]. Only the first token is
            // parsed, but Replace then swaps every exact copy of it.
            int iIndex = sQueryString.IndexOf("[Months:");
            int iIndex2 = sQueryString.IndexOf("Days:");
            if (iIndex != -1)
            {
                // 8 and 5 are the lengths of "[Months:" and "Days:", so each index moves to the
                // first digit. The months run to the next "-" and the days to the next "]".
                iIndex += 8;
                int iIndex3 = sQueryString.IndexOf("-", iIndex);
                string sMonths = sQueryString.Substring(iIndex, iIndex3 - iIndex);

                iIndex2 += 5;
                iIndex3 = sQueryString.IndexOf("]", iIndex2);
                string sDays = sQueryString.Substring(iIndex2, iIndex3 - iIndex2);

                // For example, [Months:2-Days:10] becomes today minus two months and then minus
                // ten days.
                DateTime dtDate = DateTime.Today;
                dtDate = dtDate.AddMonths(-1 * Convert.ToInt32(sMonths));
                dtDate = dtDate.AddDays(-1 * Convert.ToInt32(sDays));

                // In this format string, "/" is the current culture's date separator. The date is
                // HTML-encoded before it replaces the token.
                sQueryString = sQueryString.Replace("[Months:" + sMonths + "-Days:" + sDays + "]", HttpUtility.HtmlEncode(dtDate.ToString("yyyy/MM/dd")));
            }

            // Swaps the detail page prefix, so the result starts with isSmartFolder=true& followed
            // by the original parameters.
            sQueryString = sQueryString.Replace("../ListaDetalle/WPQueryDetail.aspx?", "isSmartFolder=true&");
            return sQueryString;
        }

        /// <summary>
        /// Returns the href
        /// </summary>
        /// <param name="WPQuery">Work portal query</param>
        /// <returns></returns>
        private string GetHRef(IWPFolder WPQuery)
        {
            // Custom folders link to the search handler with the folder id in h_WPFolder and its
            // name in h_Location. For id 12 and name Inbox, this gives
            // h_WPFolder=12&h_Location=Inbox.
            string customFolderHandler = "QueryHandler.ashx?h_action=SEARCHCASES&isCustomFolder=true&h_WPFolder={0}&h_Location={1}&I_PROCESSSTATE=ALL&I_Users=ALL";

            return string.Format(customFolderHandler, WPQuery.getId(), WPQuery.getName());
        }

        /// <summary>
        /// Returns a smart folder
        /// </summary>
        /// <param name="oQuery">Folder object</param>
        /// <param name="alSmartFolder">Array smart folder</param>
        /// <returns></returns>
        private SmartFolderVO GetSmartFolder(IWPFolder oQuery, ArrayList alSmartFolder, IBLWorkPortal workPortalFacade, int idUser, string userName, bool isSmartFolder)
        {

            int id = oQuery.getId();
            int idParent = oQuery.getIdParent();
            string name = oQuery.getName();
            string hRef = string.Empty;

            // isSmartFolder chooses between the query-based URL and the custom-folder handler URL.
            if (isSmartFolder)
            {
                hRef = GetHRef(oQuery, workPortalFacade, idUser, userName);
            }
            else
            {
                hRef = GetHRef(oQuery);
            }

            // Children are built first, so this id is recorded only after its whole subtree is.
            List<SmartFolderVO> childs = GetChilds(id, alSmartFolder, workPortalFacade, idUser, userName, isSmartFolder);
            AddedIdFolders.Add(id);
            return new SmartFolderVO(id, idParent, name, hRef, childs);
        }

        /// <summary>
        /// Returns all childs from a smart folder
        /// </summary>
        /// <param name="id">parent id</param>
        /// <param name="alSmartFolder">Array smart folder</param>
        /// <returns></returns>
        private List<SmartFolderVO> GetChilds(int id, ArrayList alSmartFolder, IBLWorkPortal workPortalFacade, int idUser, string userName, bool isSmartFolder)
        {
            List<SmartFolderVO> childs = new List<SmartFolderVO>();
            // Scans the full flat list for every node, so a tree of n folders takes about n
            // squared comparisons. Parent links must form a tree, because a cycle would recurse
            // without end.
            foreach (IWPFolder oQuery in alSmartFolder)
            {
                if (id == oQuery.getIdParent())
                {
                    childs.Add(GetSmartFolder(oQuery, alSmartFolder, workPortalFacade, idUser, userName, isSmartFolder));
                }
            }

            return childs;
        }

        #endregion Private methods
    }
}
