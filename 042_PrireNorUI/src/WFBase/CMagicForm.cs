using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Resources;
using System.Web;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Defs;
using PrireNor.Render;
using PrireNor.Render.Util;
using PrireNor.UI.WFBiz;
using PrireNor.Web.Interfaces;
using WebIntf = PrireNor.Web.Interfaces;

namespace PrireNor.UI.WFBase
{
	/// <summary>
	/// Summary description for CMagicForm.
	/// </summary>
    public abstract class CMagicForm : PrireNor.Render.CMagicForm
	{
        public const string StateAll = "ALL";
        public const string UserInteractionTaskTypes = "USERINTERACTION";
        
        #region Constants

        #region Internal Fields
        /// <summary>
        /// Struct of internal fields.
        /// </summary>
        public struct InternalField
        {
            public const string idCase = "IDCASE";
            public const string RadNumber = "RADNUMBER";
            public const string idWfClass = "IDWFCLASS";
            public const string ProcessState = "PROCESSSTATE";
            public const string TaskState = "TASKSTATE";
            public const string CreationDate = "CREATIONDATE";
            public const string ExpiryDate = "EXPIRYDATE";
            public const string ExpiredDays = "EXPIREDDAYS";
            public const string ExtendedExpiryDate = "EXTENDEDEXPIRYDATE";
            public const string TaskCreationDate = "TASKCREATIONDATE";
            public const string SolutionDate = "SOLUTIONDATE";
            public const string idApp = "IDAPPLICATION";
            public const string idCategory = "IDCATEGORY";
            public const string idTask = "IDTASK";
            public const string idPrevTask = "IDPREVTASK";
            public const string idUser = "IDUSER";
            public const string UserLoginName = "USERLOGINNAME";
            public const string UserFullName = "USERFULLNAME";
            public const string UserPosition = "USERPOSITION";
            public const string UserLocation = "USERLOCATION";
            public const string idCreator = "IDCREATOR";
            public const string CreatorLoginName = "CREATORLOGINNAME";
            public const string CreatorFullName = "CREATORFULLNAME";
            public const string CreatorPosition = "CREATORPOSITION";
            public const string idPrevAssigned = "IDPREVASSIGNED";
            public const string PrevAssignedLoginName = "PREVASSIGNEDLOGINNAME";
            public const string PrevAssignedFullName = "PREVASSIGNEDFULLNAME";
            public const string PrevAssignedPosition = "PREVASSIGNEDPOSITION";
            public const string Users = "USERS";
            public const string wiSolutionDate = "WISOLUTIONDATE";
            public const string TaskTypes = "TASKTYPES";
            public const string AncestorPath = "ANCESTORPATH";
        } 
        #endregion

        #region Internal Fields Paths
        /// <summary>
        /// Struct of internal fields.
        /// </summary>
        public struct InternalFieldPath
        {
            public const string idCase = "idCase AS idCase";
            public const string RadNumber = "radNumber AS radNumber";
            public const string idWfClass = "wfClsDisplayName AS wfClsDisplayName";
            public const string TaskState = "wiEstimatedSolutionDate AS TaskState";
            public const string CreationDate = "casCreationDate AS casCreationDate";
            public const string ExpiryDate = "wiEstimatedSolutionDate AS wiEstimatedSolutionDate";
            public const string TaskCreationDate = "wiEntryDate AS wiEntryDate";
            public const string SolutionDate = "casSolutionDate AS casSolutionDate";
            public const string idApp = "appDisplayName AS appDisplayName";
            public const string idCategory = "catDisplayName AS catDisplayName";
            public const string idTask = "tskDisplayName AS CurrentTask";
            public const string idUser = "fullName AS CurrentUser";
            public const string UserLoginName = "userName AS CurrentUserName";
            public const string UserFullName = "fullName AS CurrentFullName";
            public const string UserPosition = "posName AS CurrentPosition";
            public const string idCreator = "fullName AS Creator";
            public const string CreatorLoginName = "userName AS CreatorUserName";
            public const string CreatorFullName = "fullName AS CreatorFullName";
            public const string CreatorPosition = "posName AS CreatorPosition";
            public const string wiSolutionDate = "wiSolutionDate AS wiSolutionDate";
            public const string AncestorPath = "ANCESTORPATH";
        } 
        #endregion

        public static string pfxHidden = MagicFormDefs.pfxHidden;
        public static string pfxEntity = MagicFormDefs.pfxEntity;
        public static string pfxFact = MagicFormDefs.pfxFact;
        public static string pfxJoinSrch = MagicFormDefs.pfxJoinSrch;
        public static string pfxEvent = MagicFormDefs.pfxEvent;
        public static string pfxInternal = MagicFormDefs.pfxInternal;
        public static string pfxOutput = MagicFormDefs.pfxOutput;
        public static string pfxInternalOutput = MagicFormDefs.pfxInternalOutput;
        public static string pfxSort = MagicFormDefs.pfxSort;
        public static string pfxInternalSort = MagicFormDefs.pfxInternalSort;
        public static string SortAscending = MagicFormDefs.SortAscending;
        public static string SortDescending = MagicFormDefs.SortDescending;
        public static string SortNone = MagicFormDefs.SortNone;

        #endregion Constants

        public CMagicForm(ISite PageContext)
            : base(PageContext)
		{
        }

		#region Helper methods (Form Widgets creation)
		/// <summary>
		/// Render a Yes No radio buttons for the Magic Form property
		/// </summary>
		/// <param name="sDisplay">The field display name</param>
		/// <param name="sName">The Attribute field name</param>
		/// <param name="sValue">The field's value</param>
        public void dSiNo(object sDisplay, object sName, object sValue)
		{
			string display = HtmlText(sDisplay);
			string name = HtmlAttr(sName);
			H.W("<tr><td width=\"40%\"><b>" + display + ":</b></td><td width=\"60%\">");
			if( A.HasValue(sValue) )
			{
				switch(System.Convert.ToInt32(sValue))
				{
					case 0:
						H.W(CResourceManager.RM.GetString("YesOption") +" <input type=radio name=\""+name+"\" id=\""+name+"\" Value=\"1\" >\r");
						H.W("&nbsp;"+CResourceManager.RM.GetString("NoOption") +" <input type=radio name=\""+name+"\" id=\""+name+"\" Value='0' CHECKED>&nbsp;&nbsp;\r");
						break;
					case 1:
						H.W(CResourceManager.RM.GetString("YesOption") +" <input type=radio name=\""+name+"\" id=\""+name+"\" Value=\"1\" CHECKED>\r");
						H.W("&nbsp;"+CResourceManager.RM.GetString("NoOption") +" <input type=radio name=\""+name+"\" id=\""+name+"\" Value='0'>&nbsp;&nbsp;\r");
						break;
				}
			}
			else
			{
				H.W(CResourceManager.RM.GetString("YesOption") +" <input type=radio name=\""+name+"\" id=\""+name+"\" Value=\"1\">\r");
				H.W("&nbsp;"+CResourceManager.RM.GetString("NoOption") +" <input type=radio name=\""+name+"\" id=\""+name+"\" Value=\"0\">&nbsp;&nbsp;\r");
			}
			H.W("");
		}

		/// <summary>
		/// Create a checkbox in HTML
		/// </summary>
		/// <param name="sDisplay">Display name field</param>
		/// <param name="sName">System name</param>
		/// <param name="sValue">1 if checked 0 if not</param>
        public virtual void dCheck(object sDisplay, object sName, object sValue)
		{
            if (IsNull(sValue))
            {
				m_PageContext.RespWrite("<tr><td width=\"40%\"><b>"+HtmlText(sDisplay)+":</b></td><td width=\"60%\"><input type=checkbox name=\"" + HtmlAttr(sName) + "\" value=1></td></tr>");
            }
			else
			{
                    if (Convert.ToInt32(sValue) == 1)
                    {
						m_PageContext.RespWrite("<tr><td width=\"40%\"><b>"+HtmlText(sDisplay)+":</b></td><td width=\"60%\"><input type=checkbox name=\"" + HtmlAttr(sName) + "\" value=1 checked></td></tr>");
                    }
                    else
                    {
						m_PageContext.RespWrite("<tr><td width=\"40%\"><b>"+HtmlText(sDisplay)+":</b></td><td width=\"60%\"><input type=checkbox name=\"" + HtmlAttr(sName) + "\" value=1></td></tr>");
                    }
			}
		}

		/// <summary>
		/// Render a link
		/// </summary>
		/// <param name="sDisplay">The field's display name</param>
		/// <param name="sName">The system name field</param>
		/// <param name="sValue">The URL path</param>
        public void dLink(object sDisplay, object sName, object sValue)
		{
			m_PageContext.RespWrite("<tr><td width=\"40%\"><b>"+HtmlText(sDisplay)+":</b></td><td width=\"60%\"><a href=\""+HtmlAttr(LinkTarget(sValue))+"\" target=\"_blank\">Ver documento</a></td></tr>");
		}

		/// <summary>
		/// The link target of a stored path: a path that names a scheme is linked only for a web or file
		/// address, as a script one would run when clicked.
		/// </summary>
		protected static string LinkTarget(object sValue)
		{
			string sHref = Convert.ToString(sValue).Trim();
			int iPath = sHref.IndexOfAny(new char[] { '/', '?', '#' });
			Uri oUri;
			if (sHref.IndexOf(':') >= 0 && (iPath < 0 || sHref.IndexOf(':') < iPath)
				&& !(Uri.TryCreate(sHref, UriKind.Absolute, out oUri) && (oUri.Scheme == Uri.UriSchemeHttp || oUri.Scheme == Uri.UriSchemeHttps || oUri.Scheme == Uri.UriSchemeFile)))
			{
				sHref = "javascript:void(0)";
			}
			return sHref;
		}

		protected static string HtmlText(object value)
		{
			return HttpUtility.HtmlEncode(Convert.ToString(value));
		}

		private static string HtmlAttr(object value)
		{
			return HttpUtility.HtmlAttributeEncode(Convert.ToString(value));
		}

		/// <summary>
		/// Mtheod to render the Letter edition button
		/// </summary>
		/// <param name="sDisplay">The field's display name</param>
        public void dLetter(object sDisplay)
		{
			m_PageContext.RespWrite("<tr><td width=\"40%\"><b>"+HtmlText(sDisplay)+":</b></td><td width=\"60%\"><input type=\"button\" name=\"btnCarta\" value=\"EDITAR CARTA\" class=\"sbttn\" onClick=\"window.open('../cartas/EditarCarta.aspx?idCase=" + idCase + "&GetTemplate=true','mywindow','width=760,height=540,resizable=yes,scrollbars=yes');\"><br></td></tr>");
        }
        
        #endregion
        #region Page rendering methods
        /// <summary>
        /// Render internal application method
        /// When only one application is detected redirect to his categories
        /// </summary>
        /// <param name="idApplication">The application id number</param>
        /// <param name="bRedirectOnSingleCat">indicates if categories with only one application are redirected to forms</param>
        public override void dCategoryInternal(int idApplication, bool bRedirectOnSingleCat, ISite PageContext, EProcessType processTypes)
        {
            DataSet ds = m_oItem.GetCategory(idApplication);
            DataRow[] dr = ds.Tables["CATEGORY"].Select("iswfClass = 1 AND idwfAccessType = 1");
            bool userHasMultipleOrgs = (m_oUser != null) ? m_oUser.Credential.Organizations.Count > 1 : false;
            if (bRedirectOnSingleCat && dr.Length == 1 && !userHasMultipleOrgs)
            {
                PageContext.Response.Redirect(string.Format("radicar.aspx?{0}={1}", pfxInternal + "IDCATEGORY1", dr[0]["idCategory"].ToString()));
            }
            dCategory(idApplication, PageContext, ds, processTypes);
        }

        /// <summary>
        /// Render categories an subcategories (expandable menu)
        /// </summary>
        /// <param name="idApplication">The Application ID</param>
        /// <param name="PageContext">The Page context</param>
        /// <param name="dsCat">Category dataset</param>
        /// <param name="processTypes">The category types allowed</param>
        public void dCategory(int idApplication, ISite PageContext, DataSet dsCat, EProcessType processTypes)
        {
            DataView dvCat = new DataView();
            dvCat.Table = dsCat.Tables["CATEGORY"].Copy();
            if (dvCat.Table.Rows.Count == 0)
            {
                H.W("<table border=\"0\" cellspacing=\"2\" cellpadding=\"2\" width=\"90%\">");
                H.W("<tr><td>" + CResourceManager.RM.GetString("ApplicationNotDefined") + "</td></tr>");
                H.W("</table>");
                return;
            }
            
            string sFilter = string.Empty;

            ArrayList Items = null;
            if (idApplication != -1)
            {
                Items = m_oBLAuthorization.GetWfClassAuthorizedItems(m_oUser.Credential);
            }

            //Create the filter
            if (processTypes == EProcessType.UserPortalAndAllForms)
            {
                sFilter = " (idwfAccessType = 1 OR idwfAccessType = 3)";
            }
            else if (processTypes != EProcessType.UserAndAdminServices)
            {
                sFilter = " idwfAccessType = " + (int)processTypes;
            }

            //Check authorization of categories and remove if empty
            if (Items != null)
            {
                foreach (DataRow drCatSearch in dvCat.Table.Rows)
                {
                    int idCategory = Convert.ToInt32(drCatSearch[0]);
                    //Authorize only processes
                    if (Convert.ToInt32(drCatSearch["iswfClass"]) == 1 && Items.IndexOf(idCategory) == -1)
                    {
                        drCatSearch.Delete();
                    }
                }
            }

            //Search used categories
            ArrayList existent = new ArrayList();
            foreach (DataRow drWfClassSearch in dvCat.Table.Select("iswfClass = 1"))
            {
                DataRow drParentCatSearch = drWfClassSearch;
                while (drParentCatSearch != null && drParentCatSearch["idParentCategory"] != DBNull.Value)
                {
                    DataRow[] drRowsParentCatSearch = dvCat.Table.Select(string.Format("idCategory={0} AND iswfClass = 0", drParentCatSearch["idParentCategory"]));
                    if (drRowsParentCatSearch.Length != 0)
                    {
                        int idCategory = Convert.ToInt32(drRowsParentCatSearch[0]["idCategory"]);
                        if (existent.IndexOf(idCategory) == -1)
                            existent.Add(idCategory);

                        drParentCatSearch = drRowsParentCatSearch[0];
                    }
                    else
                        drParentCatSearch = null;
                }
            }

            //Remove unwanted categories			
            foreach (DataRow drCatSearchMore2 in dvCat.Table.Select("iswfClass = 0"))
            {
                int idCategory = Convert.ToInt32(drCatSearchMore2["idCategory"]);
                if (existent.IndexOf(idCategory) == -1)
                {
                    drCatSearchMore2.Delete();
                }
            }

            dvCat.RowFilter = sFilter;

            //Renders category menu
            CCatMenu oCatMenu = new CCatMenu(dvCat, PageContext, m_oUser.Credential);
            oCatMenu.ShowMenu();

            dvCat = null;
            dsCat = null;
        }
        #endregion Page rendering methods

        #region Static Methods

        /// <summary>
        /// Render main application method
        /// </summary>
        /// <param name="idOrg">The organization id number</param>
        /// <param name="PageContext">the page context</param>
        public static void dApplication(int idOrg, ISite PageContext)
        {
            ((IMagicForm)PageContext.GetMagicFormInstance()).dApplicationInternal(idOrg, PageContext);
        }

        /// <summary>
        /// Render internal application method
        /// When only one application is detected redirect to his categories
        /// </summary>
        /// <param name="idApplication">The application id number</param>
        /// <param name="bRedirectOnSingleCat">indicates if categories with only one application are redirected to forms</param>
        public static void dCategory(int idApplication, bool bRedirectOnSingleCat, ISite PageContext)
        {
            ((IMagicForm)PageContext.GetMagicFormInstance()).dCategoryInternal(idApplication, bRedirectOnSingleCat, PageContext);
        }

        /// <summary>
        /// Render internal application method
        /// When only one application is detected redirect to his categories
        /// </summary>
        /// <param name="idApplication">The application id number</param>
        /// <param name="bRedirectOnSingleCat">indicates if categories with only one application are redirected to forms</param>
        /// <param name="processTypes">The process type filter</param>
        public static void dCategory(int idApplication, bool bRedirectOnSingleCat, ISite PageContext, EProcessType processTypes)
        {
            ((IMagicForm)PageContext.GetMagicFormInstance()).dCategoryInternal(idApplication, bRedirectOnSingleCat, PageContext, processTypes);
        }

        /// <summary>
        /// Gets the application dataset
        /// </summary>
        /// <param name="idOrg">The Organization id</param>
        /// <param name="PageContext">Page context instances</param>
        protected DataSet GetApplicationData(int idOrg, ISite PageContext)
        {
            var initialApplication = ((CSite)PageContext).oItem.GetApplication(idOrg);
            if (initialApplication.Tables["ApplicationMainProcess"].Rows.Count == 0)
                throw new PrireNor.WFES.Query.CNoApplicationException();

            //Return applications according to services method as result of permissions
            return GetAllowedApplicationsData(initialApplication, idOrg, PageContext, m_oUser.Credential, m_oBLAuthorization);
        }

        /// <summary>
        /// Render main application method
        /// </summary>
        /// <param name="idOrg">The organization id number</param>
        /// <param name="PageContext">the page context</param>
        public override void dApplicationInternal(int idOrg, ISite PageContext)
        {
            try
            {
                DataSet ds = GetApplicationData(idOrg, PageContext);

                if (ds.Tables["Application"].Rows.Count == 1)
                {
                    PageContext.Response.Redirect("category.aspx?idApp=" + ds.Tables["Application"].Rows[0]["idApplication"].ToString());
                }
                else if (ds.Tables["Application"].Rows.Count == 0)
                {
                    string sPath = PageContext.Request.ApplicationPath;
                    if (sPath == "/")
                        sPath = String.Empty;
                    PageContext.Response.Redirect(sPath + "/ErrorMessage.aspx?idError=1001");
                }

                //Get localized application strings
                ArrayList fieldsToLocalize = new ArrayList();
                fieldsToLocalize.Add("appDisplayName");
                fieldsToLocalize.Add("appDescription");

                var mapToAliases = new Dictionary<string, string>();
                mapToAliases.Add("appDisplayName", "DisplayName");
                mapToAliases.Add("appDescription", "Description");

                var applicationData = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.LocalizeDataTable(
                    ds.Tables["Application"], "guidApplication", fieldsToLocalize, mapToAliases, true);
                ((CSite)PageContext)
                    .H.DSMainMenu(applicationData,
                        "../../img/tmenu/Application{0}.gif",
                        "idApplication",
                        "appDisplayName",
                        "appDescription",
                        @"RedirectPage('category.aspx?idApp={0}')",
                        new string[] { "idApplication" }, true);
            }
            catch (PrireNor.WFES.Query.CNoApplicationException)
            {
                ((CSite)PageContext).H.W(CResourceManager.RM.GetString("ApplicationNotDefined"));
            }
        }

        /// <summary>
        /// Render internal application method
        /// When only one application is detected redirect to his categories
        /// </summary>
        /// <param name="idApplication">The application id number</param>
        /// <param name="bRedirectOnSingleCat">Redirects to Processes - cases (If only one, is redirected to a new case)</param>
        public override void dCategoryInternal(int idApplication, bool bRedirectOnSingleCat, ISite PageContext)
        {
            dCategory(idApplication, bRedirectOnSingleCat, PageContext, EProcessType.UserPortalServices);
        }
        #endregion Static Methods
        /// <summary>
        /// Gets instance of letter rendering object
        /// </summary>
        /// <param name="idCase">The case id</param>
        /// <param name="idWFClass">The process id</param>
        /// <param name="idAttrib">The attribute id corresponding to the field that stores the document file</param>
        /// <param name="idLetter">The current document id</param>
        /// <param name="idEntity">The entity id </param>
        /// <param name="idKey">The id corresponding to the entity to query the associated document</param>
        /// <returns></returns>
        public virtual CLetter GetLetterInstance(int idCase, int idWFClass, int idAttrib, int idLetter, int idEntity, int idKey)
        {
            return new CLetter(idCase, idWFClass, idAttrib, idLetter, idEntity, idKey);
        }
    }
}
