#region Using Directives

using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using System.Text;
using System.IO;

using PrireNor.Render;
using PrireNor.Defs;

using PrireNor.UI.WFBiz;

using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using PrireNor.Defs.AppDomains.Interfaces;
#endregion

namespace PrireNor.UI.WFBase
{
	public class CProcessSelector : CMagicForm
	{    

		#region Properties

		/// <summary>
		/// Internal fields, depending where they are used 
		/// they may need:
		///		1. Field it's self
		///		2. Field Path it's a fic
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
		}

		/// <summary>
		/// FQFielddPath is recommended for fields Internal fields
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
		}

		/// <summary>
		/// Used to query all states
		/// </summary>
		public const string StateAll = "ALL";

		/// <summary>
		/// User interaction tasks
		/// </summary>
		public const string UserInteractionTaskTypes = "USERINTERACTION";

		//Variables that allow you to use the structures of controlled environment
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
		public static string SortAscending  = MagicFormDefs.SortAscending;
		public static string SortDescending = MagicFormDefs.SortDescending;
		public static string SortNone       = MagicFormDefs.SortNone;


		#endregion
        
        /// <summary>
        /// Constructor
        /// </summary>
		public CProcessSelector(ISite PageContext) : base(PageContext)
		{
		}


		#region Controls

		/// <summary>
		/// Displays controls Yes No
		/// </summary>
		/// <param name="sDisplay"></param>
		/// <param name="sName"></param>
		/// <param name="sValue"></param>
		public void dSiNo(object sDisplay, object sName, object sValue)
		{
			H.W ("<tr><td width=\"40%\"><b>" + sDisplay + ":</b></td><td width=\"60%\">");
			if(A.HasValue(sValue))
			{
				switch(Convert.ToInt32(sValue))
				{
					case 0:
						H.W (CResourceManager.RM.GetString("YesOption") + " <input type=radio name=" + sName + " id=\"" + sName + "\" Value=\"1\" >\r");
						H.W ("&nbsp;" + CResourceManager.RM.GetString ("NoOption") + " <input type=radio name=" + sName + " id=\"" + sName + "\" Value='0' CHECKED>&nbsp;&nbsp;\r");
						break;
					case 1:
						H.W (CResourceManager.RM.GetString("YesOption") + " <input type=radio name=" + sName + " id=\"" + sName + "\" Value=\"1\" CHECKED>\r");
						H.W ("&nbsp;" + CResourceManager.RM.GetString ("NoOption") + " <input type=radio name=" + sName + " id=\"" + sName + "\" Value='0'>&nbsp;&nbsp;\r"); 
						break;
				}
			}
			else
			{
				H.W (CResourceManager.RM.GetString("YesOption") + " <input type=radio name=" + sName + " id=\"" + sName + "\" Value=\"1\">\r");
				H.W ("&nbsp;" + CResourceManager.RM.GetString ("NoOption") + " <input type=radio name=" + sName + " id=\"" + sName + "\" Value=\"0\">&nbsp;&nbsp;\r"); 
			}
			H.W("");
        }

		/// <summary>
		/// Displays a checkbox "Enabled" returns 1, and a checkbox where you can choose 1 or 0
		/// </summary>
        /// <param name="sDisplay"></param>
		/// <param name="sName"></param>
		/// <param name="sValue"></param>
		public virtual void dCheck(object sDisplay, object sName, object sValue)
		{
			if (IsNull (sValue))
				m_PageContext.RespWrite("<tr><td width=\"40%\"><b>" + sDisplay + ":</b></td><td width=\"60%\"><input type=checkbox name=\"" + sName + "\" value=1></td></tr>");
			else if (Convert.ToInt32(sValue) == 1)
				m_PageContext.RespWrite("<tr><td width=\"40%\"><b>" + sDisplay + ":</b></td><td width=\"60%\"><input type=checkbox name=\"" + sName + "\" value=1 checked></td></tr>");
			else
				m_PageContext.RespWrite("<tr><td width=\"40%\"><b>" + sDisplay + ":</b></td><td width=\"60%\"><input type=checkbox name=\"" + sName + "\" value=1></td></tr>");
		}

		/// <summary>
		/// Displays a link constructed with the name of the control, as name and Value as hypertext web page
		/// </summary>
		/// <param name="sDisplay"></param>
		/// <param name="sName"></param>
		/// <param name="sValue"></param>
		public void dLink(object sDisplay, object sName, object sValue)
		{
			m_PageContext.RespWrite("<tr><td width=\"40%\"><b>" + sDisplay + ":</b></td><td width=\"60%\"><a href=\"" + HttpUtility.HtmlAttributeEncode(LinkTarget(sValue)) + "\" target=\"_blank\">Ver documento</a></td></tr>");
		}

		/// <summary>
		/// Displays a button to edit the current letter
		/// </summary>
        /// <param name="sDisplay"></param>
		public void dLetter(object sDisplay)
		{
            
            m_PageContext.RespWrite("<tr><td width=\"40%\"><b>" + sDisplay + ":</b></td><td width=\"60%\"><input type=\"button\" name=\"btnCarta\" value=\"EDITAR CARTA\" class=\"sbttn\" onClick=\"window.open('../cartas/EditarCarta.aspx?idCase=" + idCase + "&GetTemplate=true','mywindow','width=760,height=540,resizable=yes,scrollbars=yes');\"><br></td></tr>");
		}

		#endregion
        #region Application/Category

		
        /// <summary>
        /// Receives a site and the ID of the application to create a category of a Category Selector
        /// Calls the method to create a selection of categories in the parent class
        /// </summary>
        /// <param name="idApplication">Application ID</param>
        /// <param name="PageContext">Site Context</param>
        public static void dCategory(int idApplication, bool bRedirectOnSingleCat, ISite PageContext)
        {
            ((IMagicForm)PageContext.GetMagicFormInstance()).dCategoryInternal(idApplication, bRedirectOnSingleCat, PageContext);
        }


		/// <summary>
		/// Receives a site and the ID of the application to create a category of a Category Selector
		/// Calls the method to create a selection of categories in the parent class
		/// </summary>
		/// <param name="idApplication">Application ID</param>
		/// <param name="PageContext">Site Context</param>
		public override void dCategoryInternal(int idApplication, bool bRedirectOnSingleCat, ISite PageContext)
		{
			dCategory(idApplication, bRedirectOnSingleCat, PageContext, EProcessType.All);
		}


		/// <summary>
		/// Receives a site and the ID of the application to create a category of a Category Selector
		/// Calls the method to create a selection of categories in the parent class
		/// </summary>
		/// <param name="idApplication">Application ID</param>
		/// <param name="PageContext">Site Context</param>
		/// <param name="processTypes">With envelope</param>
		public static void dCategory(int idApplication, bool bRedirectOnSingleCat, ISite PageContext, EProcessType processTypes)
		{
			CProcessSelector processSelector = new CProcessSelector(PageContext);
			processSelector.dCategoryInternal(idApplication, bRedirectOnSingleCat, PageContext, processTypes);
		}


		/// <summary>
		/// Receives a site and the ID of the application to create a category of a Category Selector
		/// Calls the method to create a selection of categories in the parent class
		/// </summary>
		/// <param name="idApplication">Application ID</param>
		/// <param name="bRedirectOnSingleCat"></param>
		/// <param name="PageContext">Site Context</param>
		/// <param name="processTypes">Process Types</param>
		public override void dCategoryInternal(int idApplication, bool bRedirectOnSingleCat, ISite PageContext, EProcessType processTypes)
		{
			DataSet dsCat = this.m_oItem.GetCategory(idApplication);
            
			DataRow[] dr = dsCat.Tables["CATEGORY"].Select("iswfClass = 1 AND idwfAccessType = 1" );
			if( bRedirectOnSingleCat && dr.Length == 1 )
				PageContext.Response.Redirect(
					String.Format("radicar.aspx?{0}={1}", CMagicForm.pfxInternal + "IDCATEGORY1", dr[0]["idCategory"].ToString())
					);
        
			this.dCategory(idApplication, PageContext, dsCat, processTypes);
		}

		/// <summary>
		/// Generates a form that contains all the DropDowns required for selecting a Category
		/// </summary>
		/// <param name="idApplication">Applications parent (current) user</param>
		/// <param name="dsCat">Data set containing all categories of the application</param>
		/// <param name="processTypes">Process types</param>
		public void dCategory(int idApplication, ISite PageContext, DataSet dsCat, EProcessType processTypes)
		{
            DataTable ApplevelCopy = dsCat.Tables["APPLEVEL"].Copy();
			if (ApplevelCopy.Rows.Count == 0)
			{ 
				H.W ("<table border=\"0\" cellspacing=\"2\" cellpadding=\"2\" width=\"90%\">");
					H.W ("<tr><td>" + CResourceManager.RM.GetString("ApplicationNotDefined") + "</td></tr>");
				H.W ("</table>");
				return;
			}

			// Fill CategoryView
			DataView CategoryView = new DataView();
			CategoryView.Table = dsCat.Tables["CATEGORY"].Copy();
            int MaxAppLevel = Convert.ToInt32(ApplevelCopy.Select(null, "appLevel DESC")[0]["appLevel"]);
            int idApp = Convert.ToInt32(ApplevelCopy.Select("appLevel = " + MaxAppLevel)[0]["idApplication"]);
            DataView dvApplication = new DataView(ApplevelCopy, "idApplication = " + idApp, "appLevel", DataViewRowState.CurrentRows);
			
            //Add a fake AppLevel with the Version nn
            DataRow drApp = ApplevelCopy.NewRow();
            drApp.BeginEdit();
            drApp["idApplication"] = idApp;
            drApp["appLevel"] = MaxAppLevel + 1;
            drApp["appLevelName"] = CResourceManager.RM.GetString("WfVersion");
            drApp.EndEdit();
            ApplevelCopy.Rows.Add(drApp);
            MaxAppLevel++;

			foreach (DataRow drReader in Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider(Prirenor.DA.CConfiguration.DefaultConfiguration).RunQuery("SELECT idWorkflow, idWfClass, wfVersion FROM WORKFLOW", "WORKFLOW").Tables[0].Rows)
			{
				DataRow drCategoryView = CategoryView.Table.NewRow();
				drCategoryView.BeginEdit();
				drCategoryView["idCategory"] = Convert.ToInt32(drReader["idWorkflow"]);
				drCategoryView["catName"] = drReader["wfVersion"];
				drCategoryView["catDisplayName"] = drReader["wfVersion"];
				drCategoryView["catDescription"] = drReader["wfVersion"];
				drCategoryView["idParentCategory"] = drReader["idWfClass"];
				drCategoryView["catDisplayOrder"] = 1;
				drCategoryView["idApplication"] = idApp;
				drCategoryView["appLevel"] = MaxAppLevel;
				drCategoryView["isWfClass"] = 1;
				drCategoryView["idWfAccessType"] = 1;
				drCategoryView["display"] = 1;
				drCategoryView.EndEdit();
				CategoryView.Table.Rows.Add(drCategoryView);
			}

            #region Applications
            string sPfxApp = CMagicForm.pfxInternal + WFBase.CProcessSelector.InternalField.idApp;
            string sPfxCat = CMagicForm.pfxInternal + WFBase.CProcessSelector.InternalField.idCategory;
            string pfxFunction = "";

            H.W("<table width='400'>");
            if (idApplication == -1)
            {
                H.W("<tr>");
                
                H.W(String.Format("<td width='40%' valign='top'><b>{0}</b></td>",
                    CResourceManager.RM.GetString("Applications")
                    ));
                
                H.W("<td valign='top'>");

                for (int levelIndex = 1; levelIndex <= MaxAppLevel; levelIndex++)
                    pfxFunction += string.Format("document.forms[0].{0}{1}.options.length=0;", sPfxCat, levelIndex);

                pfxFunction += string.Format("changeOption('{0}', '{1}{2}', '0');",
                    sPfxApp,
                    sPfxCat,
                    1);
                H.DVDepListBox(true, sPfxApp, 5, "0", dsCat.Tables["APPLICATION"].DefaultView, 0,
                    2, 0, null, true, 0, true, "", "", 0,
                    " onChange=\"" + pfxFunction + "\"");
                
                H.W("");
            }
            #endregion  //Applications
			
				#region Level of application
			string rowFilter = String.Empty;
			string typeFilter = String.Empty;
            for (int levelIndex = 1; levelIndex <= MaxAppLevel; levelIndex++)
			{
				CategoryView.RowFilter = "appLevel = " + levelIndex + typeFilter + rowFilter;
				CategoryView.Sort = "catDisplayOrder";

				H.W("<tr>");
				H.W(String.Format("<td width='40%' valign='top'><b>{0}</b></td>", dvApplication[levelIndex-1]["appLevelName"]));
				H.W("<td valign='top'>");
				pfxFunction = "";
                for (int j = levelIndex + 1; j <= MaxAppLevel; j++)
                {
                    pfxFunction += string.Format("document.forms[0].{0}{1}.options.length=0;", sPfxCat, j);
                }


				int nLevelOffset = (levelIndex==1?
                    (idApplication > 0 ? 0 : 7):
					6);
				bool bGoTo = (levelIndex==1 && idApplication > 0);

				if(levelIndex < MaxAppLevel)
					pfxFunction += String.Format("changeOption('{0}{1}','{0}{2}','0');", 
						sPfxCat,
						levelIndex,
						levelIndex + 1);
                pfxFunction += String.Format("showProbDesc('{0}{1}', 'DescCat{1}', 0, 1);",
                    sPfxCat,
                    levelIndex);
				H.DVDepListBox(true, sPfxCat + levelIndex, 5, "0", CategoryView, 0, 2, nLevelOffset, null,
					bGoTo, 0, true, "", "", levelIndex, " onChange=\"" + pfxFunction + "\"");
				
                H.GenArray("DescCat" + levelIndex, CategoryView, 0, 2, 0, ApplevelCopy.Rows[levelIndex - 1]["appLevelName"]);
				H.W("");
			}
                #endregion // Level of application
			CategoryView = null;
			dsCat = null;

			H.W("</table>");
		}

		/// <summary>
		/// Receives a site calls a method to create a select of applications
		/// </summary>
		/// <param name="idOrg">Organization ID</param>
		/// <param name="PageContext">Site Context</param>
		public static void dApplication(int idOrg, ISite PageContext)
		{
			((IMagicForm)PageContext.GetMagicFormInstance()).dApplicationInternal(idOrg, PageContext);
		}
		
		/// <summary>
		/// Receives a site calls a method to create a select of applications
		/// </summary>
		/// <param name="idOrg">Organization ID</param>
		/// <param name="PageContext">Site Context</param>
		public override void dApplicationInternal(int idOrg, ISite PageContext)
		{
			// Obtain data
			DataSet dsApp = ((CSite)PageContext).oItem.GetApplication(idOrg);

			// Make redirect
			if(dsApp.Tables["Application"].Rows.Count == 1)
				PageContext.Response.Redirect("category.aspx?idApp=" + dsApp.Tables["Application"].Rows[0]["idApplication"].ToString());

			((CSite)PageContext).H.DSListBox(true, "idApp", 5, "1", dsApp, 0, 2, 0, false, "", "", 1, "", "Application");
		}
		#endregion
        public virtual WFBiz.CLetter GetLetterInstance(int idCase, int idWFClass, int idAttrib, int idLetter, int idEntity, int idKey)
        {
            return new WFBiz.CLetter(idCase, idWFClass, idAttrib, idLetter, idEntity, idKey);
        }


    }

}
