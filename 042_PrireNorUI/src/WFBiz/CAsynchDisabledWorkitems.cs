using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PrireNor.UI.WFBase;
using PrireNor.Defs;
using PrireNor.UI.Controls;
using PrireNor.Cache;
using System.Collections;
using Prirenor.Settings;
using Prirenor.Metadata.Authorization;
using Prirenor.MD.BusinessEntities.Security;


namespace PrireNor.UI.WFBiz
{
    public class CAsynchDisabledWorkitems : CSite
    {
        /// <summary>
        /// Read once when the type is first used; later changes to the setting are not seen until
        /// the application restarts.
        /// </summary>
        public static bool ASYNCH_CASES_OFFLINE = CSettingsFactory.Settings["ASYNCH_CASES_OFFLINE"] == "1";

        #region Web Form Designer generated code
        private void Page_Load(object sender, EventArgs e)
        {
        }

        //get the list of organizations associted with de auth user 
        protected ArrayList alAdminOrganizations;

        /// <summary>
        /// Builds the list of organization ids on first use and reuses it for the rest of this page
        /// instance.
        /// </summary>
        protected ArrayList GetAdministratorOrganizations()
        {
            if (alAdminOrganizations == null)
            {
                alAdminOrganizations = new ArrayList();
                foreach (Prirenor.UtilCommon.Scheduler.VOs.COrganizationVO oOrgVO in this.oUser.Credential.Organizations)
                {
                    alAdminOrganizations.Add(oOrgVO.Id);
                }
            }
            return alAdminOrganizations;
        }


        // lock objet to prevent  concurrency
        private static readonly object _lockObjectPermission = new object();

        //For this function you need to remind:
        // - ORG for all of get the ASYNCH WI from workflow, not have organization
        public DataTable FilterAWIForPermissionsUser(DataTable dtAWI)
        {
            // A row is kept only when its application, organization and workflow class are all
            // authorized for the current user.
            ArrayList alOrgaizations = GetAdministratorOrganizations();
            //Creating new table
            DataTable dtNewAW = dtAWI.Clone();
            ArrayList permissions = GetPermissions();
            //Checking if the WP workitem's class is allowed
            System.Collections.ObjectModel.ReadOnlyCollection<int> authorizedApps =
                this.oBLAuthorization.GetAuthorizedApplications(oUser.Credential);
            for (int i = 0; i < dtAWI.Rows.Count; i++)
            {
                // Rows with no workflow class are kept without checking application, organization
                // or class permission.
                if (dtAWI.Rows[i]["idWfClass"] == System.DBNull.Value)//the split case
                {
                    dtNewAW.Rows.Add(dtAWI.Rows[i].ItemArray);
                }
                else
                {
                    // A null idApplication or idOrg on a row that has a workflow class is read
                    // as 0, so such rows are kept only when 0 is in the matching list.
                    int iApp = dtAWI.Rows[i]["idApplication"] == System.DBNull.Value ? 0 : Convert.ToInt32(dtAWI.Rows[i]["idApplication"]);
                    int iOrg = dtAWI.Rows[i]["idOrg"] == System.DBNull.Value ? 0 : Convert.ToInt32(dtAWI.Rows[i]["idOrg"]);
                    //The WP workitem's organization are in his organizational forest
                    if (authorizedApps.Contains(iApp) && alOrgaizations.Contains(iOrg) && permissions.Contains(Convert.ToInt32(dtAWI.Rows[i]["idWfClass"])))
                    {
                        dtNewAW.Rows.Add(dtAWI.Rows[i].ItemArray);
                    }
                }
            }
            return dtNewAW;
        }

        /// <summary>
        /// Caches the user's viewable workflow class ids per user id; the first read happens
        /// outside the lock so cache hits do not wait on it.
        /// </summary>
        private ArrayList GetPermissions()
        {
            ArrayList arrayListReturn;
            object cacheResult = ((CCacheManagerBase)CCacheManager.GlobalCache).GetData("WFCLSAUTH_AsyncWI", this.oUser.idUser.ToString());

            if (cacheResult != null)
            {
                return (ArrayList)cacheResult;
            }

            lock (_lockObjectPermission)
            {
                // Reads the cache again under the lock, so a thread that waited does not query the
                // permissions a second time for the same user.
                cacheResult = ((CCacheManagerBase)CCacheManager.GlobalCache).GetData("WFCLSAUTH_AsyncWI", this.oUser.idUser.ToString());
                if (cacheResult == null)
                {
                    arrayListReturn = oBLAuthorization.GetWFClassAuthorizedItemsWithoutInheritance(this.oUser.Credential,
                                                                                    AuthorizationPermissionType.ViewData,
                                                                                    AuthorizationObjectType.WfClass);
                    CCacheManager.GlobalCache.Add("WFCLSAUTH_AsyncWI", this.oUser.idUser.ToString(), arrayListReturn);

                }
                else
                {
                    arrayListReturn = (ArrayList)cacheResult;
                }
            }
            return arrayListReturn;
        }
        #endregion

    }
}
