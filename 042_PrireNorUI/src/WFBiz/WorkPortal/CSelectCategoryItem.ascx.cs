/*
 * Builds the HTML for a category picker: a hidden table listing the applications, one hidden table
 * per application and per category listing its subcategories and workflow classes, and a script
 * that registers every table as a search container. Callers first set the application DataSet and
 * add one category DataSet per application, optionally filtered by the user's workflow-class
 * permissions. GetCategoryContainers then renders applications, categories and the init script in
 * that order, because renderItem fills containerNames while the tables are rendered. When a user
 * is set, applications outside that user's authorized list are left out of both lists.
 */
#region Using

using System;
using System.Data;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PrireNor.Render.Util;
using PrireNor.Defs;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

#endregion

namespace PrireNor.UI.WFBiz.WorkPortal
{
    public class CSelectCategoryItem : UserControl
    {
        /// <summary>
        /// Its first table holds one row per application, with idApplication, guidApplication and
        /// appDisplayName.
        /// </summary>
        protected DataSet dsApplicationInfo;
        /// <summary>
        /// One DataSet per application; GetAppDataTable matches each one by the idApplication of
        /// its first row.
        /// </summary>
        protected ArrayList categoryInfo = new ArrayList();
        /// <summary>
        /// Ids of every application and category item rendered, filled by renderItem and read by
        /// GetInitScript.
        /// </summary>
        protected ArrayList containerNames = new ArrayList();
        /// <summary>
        /// Comma-separated idCategory values of the authorized workflow classes, e.g. "12,40", set
        /// by FilterWSClassForPermissionsUser.
        /// </summary>
        public string strIdWfClassAuth;
        /// <summary>
        /// Kept across calls, so with several filtered DataSets the ids accumulate and
        /// strIdWfClassAuth holds all of them.
        /// </summary>
        private StringBuilder strIdWfClassB = new StringBuilder();
        private PrireNor.BL.User.CUser m_oUser = null;

        public CSelectCategoryItem()
        {

        }

        public void setApplicationInfo(DataSet dsApplicationInfo)
        {
            this.dsApplicationInfo = dsApplicationInfo;
        }


        public void setApplicationInfo(DataSet dsApplicationInfo, PrireNor.BL.User.CUser oUser)
        {
            this.dsApplicationInfo = dsApplicationInfo;
            this.m_oUser = oUser;
        }

        public void addCategoryInfo(DataSet dsCategoryInfo)
        {
            this.categoryInfo.Add(dsCategoryInfo);
        }

        public void addCategoryInfo(DataSet dsCategoryInfo, PrireNor.BL.User.CUser oUser)
        {
            this.categoryInfo.Add(this.FilterWSClassForPermissionsUser(dsCategoryInfo, oUser));
        }

        /// <summary>
        /// Copies rows of the first table into a clone with the same schema. Every plain category
        /// row is kept, but a workflow-class row is kept only when its idCategory is in the user's
        /// authorized list.
        /// </summary>
        protected DataSet FilterWSClassForPermissionsUser(DataSet dsCat, PrireNor.BL.User.CUser oUser)
        {
            DataSet dsNewCat = new DataSet();
            DataTable table = dsCat.Tables[0].Clone();
            ArrayList idWfClassA = new ArrayList();
            // With h_AdminDefaultAssign=1 in the query string, the authorized list comes from the
            // shorter overload; otherwise the two extra flags are passed.
            if (Request.QueryString["h_AdminDefaultAssign"] == "1")
            {
                idWfClassA = ServiceLocator.GlobalLazyComponentForLegacyCode<IBLAuthorization>.Service.GetWfClassAuthorizedItems(oUser.Credential, Prirenor.MD.BusinessEntities.Security.AuthorizationPermissionType.TasksWorkdone, Prirenor.MD.BusinessEntities.Security.AuthorizationObjectType.WfClass);
            }
            else
            {
                idWfClassA = ServiceLocator.GlobalLazyComponentForLegacyCode<IBLAuthorization>.Service.GetWfClassAuthorizedItems(oUser.Credential, Prirenor.MD.BusinessEntities.Security.AuthorizationPermissionType.TasksWorkdone, Prirenor.MD.BusinessEntities.Security.AuthorizationObjectType.WfClass, true, false);
            }

            for (int i = 0; i < dsCat.Tables[0].Rows.Count; i++)
            {
                if (dsCat.Tables[0].Rows[i]["iswfclass"].ToString().Equals("1"))
                {
                    // The list is searched for boxed Int32 values, so idCategory is converted to
                    // int before the lookup.
                    if (idWfClassA.Contains(Convert.ToInt32(dsCat.Tables[0].Rows[i]["idCategory"])))
                    {
                        // ItemArray copies the values, since a DataRow cannot belong to two
                        // tables.
                        table.Rows.Add(dsCat.Tables[0].Rows[i].ItemArray);
                        strIdWfClassB.AppendFormat(",{0}", dsCat.Tables[0].Rows[i]["idCategory"]);
                    }
                }
                else
                {
                    table.Rows.Add(dsCat.Tables[0].Rows[i].ItemArray);
                }
            }

            // Each id was appended with a leading comma; removing the first one turns ",12,40"
            // into "12,40". Nothing is removed when no id was added.
            if (strIdWfClassB.ToString().IndexOf(",") == 0)
            {
                strIdWfClassB.Remove(0, 1);
            }
            this.strIdWfClassAuth = strIdWfClassB.ToString();
            dsNewCat.Tables.Add(table);
            return dsNewCat;
        }

        protected string GetInitScript()
        {
            StringBuilder sBuilder = new StringBuilder();

            sBuilder.Append("<script language=\"JavaScript\" src=\"../../js/WorkPortal/WPSelectCategory.js\"></script>");
            sBuilder.Append("<script language=\"javascript\">\n");
            // The application table SCAPP is registered first, then every container id collected
            // while rendering.
            sBuilder.Append("CreateSearchContainer(\"SCAPP\");\n");
            foreach(string containerName in this.containerNames)
            {
                sBuilder.Append("CreateSearchContainer(\"" + containerName + "\");\n");
            }
            sBuilder.Append("</script>");

            return sBuilder.ToString();
        }

        protected string GetCategoryContainers()
        {
            // Order matters: GetInitScript reads containerNames, which the two render calls fill
            // through renderItem.
            return this.renderApplications() + this.renderCategories() + this.GetInitScript(); 
        }

        /// <summary>
        /// Returns the first category table whose first row belongs to idApplication. It returns
        /// null when no DataSet matches or when the matching tables are empty.
        /// </summary>
        protected DataTable GetAppDataTable(int idApplication)
		{
			DataTable theResult = null;

            foreach (DataSet dsCategory in this.categoryInfo)
            {
                if (dsCategory.Tables[0].Rows.Count > 0 && dsCategory.Tables[0].Rows[0]["idApplication"].ToString() == idApplication.ToString())
                {
                    theResult = dsCategory.Tables[0];
                    break;
                }
            }

			return theResult;
		}

        protected string renderCategories()
        {
            ReadOnlyCollection<int> authorizedApplications = null;

            // Without a user every application is rendered; with one, only the authorized ones
            // are.
            if (this.m_oUser != null)
            {
                authorizedApplications = ServiceLocator.GlobalLazyComponentForLegacyCode<IBLAuthorization>.Service.GetAuthorizedApplications(this.m_oUser.Credential);
            }

            StringBuilder sBuilder = new StringBuilder();

            foreach(DataRow drApplication in this.dsApplicationInfo.Tables[0].Rows)
            {
                int idApplication = Convert.ToInt32(drApplication["idApplication"]);

                Boolean addApp = true;
                if (authorizedApplications != null && !authorizedApplications.Contains(idApplication))
                {
                    addApp = false;
                }
                if (addApp)
                {

                    DataTable dtApplication = this.GetAppDataTable(idApplication);
                    // An application with no category DataSet gets no container here, although
                    // renderApplications still lists it.
                    if (dtApplication != null)
                    {
                        string sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(new Guid(drApplication["guidApplication"].ToString()), "DisplayName", drApplication["appDisplayName"].ToString());
                        // Renders the top level of the application, e.g. application 3 gives
                        // container APP3 with path APP3.
                        sBuilder.Append(this.renderCategory(dtApplication, -1, "APP" + idApplication.ToString(), sDisplayName, false));
                    }
                }


            }

            return sBuilder.ToString();
        }

        protected string renderCategory(DataTable dtCategory, int idParentCategory, string Path, string displayName, bool wfClass)
        {
            string containerToShow;
            // The container id is APP plus the application id at the top level, CAT plus the
            // parent id for a subcategory, or WFCLASS plus the parent id when wfClass is set, e.g.
            // parent 15 gives CAT15.
            if (idParentCategory == -1 && !wfClass)
            {
                containerToShow = "APP" + dtCategory.Rows[0]["idApplication"].ToString();
            }
            else
            {
                if (!wfClass)
                {
                    containerToShow = "CAT" + idParentCategory.ToString();
                }
                else
                {
                    containerToShow = "WFCLASS" + idParentCategory.ToString();
                }

            }
            StringBuilder sBuilder = new StringBuilder();

            // Top-level rows have a null idParentCategory; others are matched on the parent id,
            // e.g. "idParentCategory  =15".
            string sSelection = "idParentCategory ";
            if (idParentCategory == -1)
            {
                sSelection += " IS NULL";
            }
            else
            {
                sSelection = sSelection + " =" + idParentCategory.ToString();
            }

            DataRow[] drCat = dtCategory.Select(sSelection);

            // Each container starts hidden. CName holds the attribute-encoded display name and
            // CPath the chain of container ids from the application, e.g. APP3#CAT15#CAT22.
            sBuilder.AppendFormat("<table border=\"0\" id=\"{0}\" style=\"display:none\" CName=\"{1}\" CPath=\"{2}\">", containerToShow, HttpUtility.HtmlAttributeEncode(displayName), Path);

            foreach (DataRow drCategory in drCat)
            {
                sBuilder.Append("<tr>");
                sBuilder.Append("<td>");
                string type = "CAT";
                string name;
                // Workflow-class rows look up their name through guidWorkflow and categories
                // through guidCategory; both pass catDisplayName as the third argument.
                if (drCategory["iswfClass"].ToString() == "1")
                {
                    type = "WFCLASS";
                    name = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata((Guid)drCategory["guidWorkflow"], "DisplayName", drCategory["catDisplayName"].ToString());
                }
                else
                {
                    name = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata((Guid)drCategory["guidCategory"], "DisplayName", drCategory["catDisplayName"].ToString());
                }

                // The item id is the type plus idCategory, e.g. CAT22 or WFCLASS40, matching the
                // container id its link opens.
                sBuilder.Append(this.renderItem(type + drCategory["idCategory"].ToString(), name));
                sBuilder.Append("</td>");
                sBuilder.Append("</tr>");
            }

            sBuilder.Append("</table>\n");

            // After this table, recurse into each plain category so that its children get their
            // own container. Only rows with iswfClass "0" get here, so wfclass is always false.
            foreach (DataRow dsChilds in drCat)
            {
                if (dsChilds["iswfClass"].ToString() == "0")
                {
                    int idChildCategory = Convert.ToInt32(dsChilds["idCategory"]);
                    string catDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata((Guid)dsChilds["guidCategory"], "DisplayName", dsChilds["catDisplayName"].ToString());
                    bool wfclass = Convert.ToInt32(dsChilds["iswfClass"]) == 1;
                    sBuilder.Append(this.renderCategory(dtCategory, idChildCategory, Path + "#CAT" + idChildCategory.ToString(), catDisplayName, wfclass));
                }
            }

            return sBuilder.ToString();
        }

        protected string renderApplications()
        {
            ReadOnlyCollection<int> authorizedApplications = null;

            if (this.m_oUser != null)
            {
                authorizedApplications = ServiceLocator.GlobalLazyComponentForLegacyCode<IBLAuthorization>.Service.GetAuthorizedApplications(this.m_oUser.Credential);
            }

            StringBuilder sBuilder = new StringBuilder();

            // The application list is the root container SCAPP, with an empty name and path.
            sBuilder.Append("<table id=\"SCAPP\" style=\"display:none\" CName=\"\" CPath=\"\">");
            for(int i = 0; i < this.dsApplicationInfo.Tables[0].Rows.Count; i++)
            {
                DataRow drApplication = this.dsApplicationInfo.Tables[0].Rows[i];
                int idApplication = Convert.ToInt32(drApplication["idApplication"]);

                Boolean addApp = true;
                if (authorizedApplications != null && !authorizedApplications.Contains(idApplication))
                {
                    addApp = false;
                }
                if (addApp)
                {
                    string sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(new Guid(drApplication["guidApplication"].ToString()), "DisplayName", drApplication["appDisplayName"].ToString());

                    sBuilder.Append("<tr>");
                    sBuilder.Append("<td>");
                    sBuilder.Append(this.renderItem("APP" + idApplication.ToString(), sDisplayName));
                    sBuilder.Append("</td>");
                    sBuilder.Append("</tr>");
                }
            }

            sBuilder.Append("</table>");

            return sBuilder.ToString();
        }

        /// <summary>
        /// Picks the icon by id prefix: WFCLASS, then APP, otherwise the category icon.
        /// </summary>
        protected string renderItem(string containerToShow, string displayName)
        {
            string sImageFileName = "";
            if (containerToShow.IndexOf("WFCLASS") == 0)
            {
                sImageFileName = "WFClass.gif";
            }
            else if (containerToShow.IndexOf("APP") == 0)
            {
                sImageFileName = "Application.gif";
            }
            else
            {
                sImageFileName = "Category16.gif";
            }
            // Application and category links open their container and are recorded for the init
            // script. Workflow-class links instead call SelectWfClass with the id and the name
            // encoded by CFormatUtil, and create no container.
            if (containerToShow.IndexOf("WFCLASS") != 0)
            {
                this.containerNames.Add(containerToShow);
                return string.Format("<a href=\"javascript:ShowContainer('{0}',true)\"><img src=\"../../img/WorkPortal/Category/{2}\" align=\"top\">&nbsp;{1}</a>",
                     containerToShow, HttpUtility.HtmlEncode(displayName), sImageFileName);
            }
            else
            {
                return string.Format("<a href=\"javascript:SelectWfClass('{0}','{1}')\"><img src=\"../../img/WorkPortal/Category/{2}\" align=\"top\">&nbsp;{3}</a>",
                     containerToShow, CFormatUtil.getHTMLEncondedName(displayName), sImageFileName, HttpUtility.HtmlEncode(displayName));
            }
        }
    }
}
