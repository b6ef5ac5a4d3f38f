/*
 * Builds the markup for a category menu from a DataView whose rows are either categories or
 * workflow classes, told apart by the iswfClass column, and passes every piece as a string to H.W.
 * ShowMenu drives the whole run: renderRootCategories writes the parentless rows and records each
 * in rootCategories; renderCategories then walks the tree breadth-first from a copy of those
 * roots, writing one hidden panel per queued entry and collecting every entry in allCategories;
 * renderJavaScript finally turns allCategories into one script call per entry. The roots must be
 * rendered first, because the later steps read only the lists that the earlier steps fill.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using PrireNor.Defs;
using PrireNor.UI.Util;
using PrireNor.Authentication;
using System.Text;
using PrireNor.Organization;
using Prirenor.UtilCommon.Scheduler.VOs;
using Prirenor.Injection;
using PrireNor.Defs.AppDomains.Interfaces;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.Util
{
	/// <summary>
	///		Summary description for CATMenu.
	/// </summary>
	public class CCatMenu
	{
		#region Fields

		/// <summary>
		/// Source of all rows; every query keeps its RowFilter and adds a parent condition, and the
		/// code reads the columns idCategory, idParentCategory, iswfClass, catDisplayName,
		/// catHelpText and catDisplayOrder.
		/// </summary>
		DataView m_dvCategory;
		CHTML		H;
		ISite	m_pContext;
		/// <summary>
		/// Filled by renderRootCategory with both root categories and root workflow classes;
		/// renderCategories uses it to seed its queue.
		/// </summary>
		protected ArrayList rootCategories = new ArrayList();
        /// <summary>
        /// Work queue of renderCategories; the head is processed and removed, and children are
        /// appended at the tail.
        /// </summary>
        protected ArrayList categoriesToDisplay;
        /// <summary>
        /// Every entry that renderJavaScript turns into a script call; renderCategories replaces it
        /// with a copy of the roots before the walk.
        /// </summary>
        protected ArrayList allCategories = new ArrayList();
        private CCredential m_credential;
		string		mS_Radicate = CResourceManager.RM.GetString("StartProcess");
		string		mS_MenuTitle =	CResourceManager.RM.GetString("SelectProcess");
		string		mS_NoItems =	CResourceManager.RM.GetString("NoItemsInFolder");
		string		mS_Description = CResourceManager.RM.GetString("ProcessDescription");

		#endregion Fields

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public CCatMenu(DataView dvCat, ISite pContext, CCredential credential)
		{
			m_dvCategory = dvCat;
			m_pContext = pContext;
            m_credential = credential;
			H = new CHTML(pContext);
        }

		#endregion Constructor

		#region General Methods
        /// <summary>
        /// Returns a new view over the same table, so the caller's view and its filter stay
        /// unchanged. Example: a RowFilter of "active = 1" with parent 7 gives "active = 1 AND
        /// idParentCategory = 7"; an empty filter gives just the parent condition. Rows are sorted
        /// by catDisplayOrder, then catDisplayName.
        /// </summary>
        public DataView GetCategoriesByParent(int idParentCategory)
        {
            string filter = m_dvCategory.RowFilter;
            if (filter.Length > 0)
            {
                filter += " AND ";
            }
            // -1 is the root marker, matching the idParentCategory that renderRootCategory stores
            // for roots.
            if (idParentCategory == -1)
            {
                filter += "idParentCategory IS NULL";
            }
            else
            {
                filter += "idParentCategory = " + idParentCategory.ToString();
            }
            return new DataView(m_dvCategory.Table, filter, "catDisplayOrder, catDisplayName", DataViewRowState.CurrentRows);
        }


        /// <summary>
        /// Writes one menu row with three cells: a left arrow, the link, and a hidden right arrow.
        /// Arrows are written only for categories. The element ids BACat{id}, BACat{id}LI,
        /// BACat{id}RI and BAWFClass{id} tie each row to the client script. isRoot only adds nowrap
        /// to the link cell.
        /// </summary>
        protected void RenderCategory(DataRowView category, bool isRoot)
        {
            string selectFunction = "BASelectCategory";
            if (Convert.ToInt32(category["iswfClass"]) == 1)
                selectFunction = "BASelectWFClass";

            

            // draw current category            
            H.W("  <tr>\n");


            H.W("    <td width=\"1px\">");
            if (Convert.ToInt32(category["iswfClass"]) == 0)
            {
                H.W(String.Format("    <img id=\"BACat{0}LI\" src=\"../../img/WorkPortal/Menu/RedLittleArrow.gif\" align=\"top\" >\n", category["idCategory"]));
            }
            H.W("");

            H.W("    <td " + (isRoot ? "nowrap" : "") + ">\n");
            string name;
            string description;

            if (Convert.ToInt32(category["iswfClass"]) == 0)
            {
                // Display texts come from the resource catalog keyed by metadata type, column name
                // and id, with the row's own value passed as the last argument; a DBNull help text
                // gives an empty description without calling the catalog.
                name = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.CATEGORY, "catDisplayName", Convert.ToInt32(category["idCategory"]), category["catDisplayName"].ToString());
                description = (category["catHelpText"] == DBNull.Value ? "" : CFormatUtil.getHTMLEncondedName(ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.CATEGORY, "catHelpText", Convert.ToInt32(category["idCategory"]), category["catHelpText"].ToString())));
                H.W(String.Format("    <a id=\"BACat{0}\" href=\"javascript:{2}({0});\"><img src=\"../../img/WorkPortal/Category/Category.gif\" align=\"top\" >&nbsp;{1}</a>", category["idCategory"], CFormatUtil.getHTMLEncondedName(name), selectFunction));
            }
            else
            {
                name = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.WFCLASS, "wfClsDisplayName", Convert.ToInt32(category["idCategory"]), category["catDisplayName"].ToString());
                description = (category["catHelpText"] == DBNull.Value ? "" : CFormatUtil.getHTMLEncondedName(ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.WFCLASS, "wfClsHelpText", Convert.ToInt32(category["idCategory"]), category["catHelpText"].ToString())));
                // The name is encoded twice: once as an HTML-encoded, script-escaped argument
                // inside the href, and once as HTML-encoded visible link text. The description is
                // also passed through ToScriptArgument because it becomes the third script
                // argument.
                H.W(String.Format("    <a id=\"BAWFClass{0}\" href=\"javascript:{2}({0},'{1}','{3}');\"><img src=\"../../img/WorkPortal/Category/WFClass.gif\" align=\"top\" >&nbsp;{4}</a>",
                    category["idCategory"], ToScriptArgument(CFormatUtil.getHTMLEncondedName(name)), selectFunction, ToScriptArgument(description), CFormatUtil.getHTMLEncondedName(name)));
            }



            H.W("\n");

            H.W("    <td width=\"1px\">");
            if (Convert.ToInt32(category["iswfClass"]) == 0)
            {
                H.W(String.Format("    <img id=\"BACat{0}RI\" src=\"../../img/WorkPortal/Menu/RedLittleArrow.gif\" algin=\"top\" style=\"visibility:hidden\">\n", category["idCategory"]));
            }
            H.W("");
            H.W("\n");
        }

        /// <summary>
        /// The value sits in a single-quoted string inside a javascript: URL in an href attribute,
        /// so three layers are applied in order: escaping for the JavaScript string, escaping %
        /// because the URL is percent-decoded before the script runs, and attribute encoding for
        /// the HTML. Example: "a%b" becomes "a%25b", which the URL decoding turns back into "a%b".
        /// </summary>
        private static string ToScriptArgument(string value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(value).Replace("%", "%25"));
        }

        /// <summary>
        /// Root entries get parent -1, and isCategory is false for workflow-class roots; both kinds
        /// are queued later, because renderCategories copies this list unfiltered.
        /// </summary>
        protected void renderRootCategory(DataRowView category)
        {
            RenderCategory(category, true);
            // create category to determine if has subcategories
            CCategoryScriptData scriptData = new CCategoryScriptData();
            scriptData.idCategory = Convert.ToInt32(category["idCategory"]);
            scriptData.idParentCategory = -1; // root
            scriptData.isCategory = Convert.ToInt32(category["iswfClass"]) == 0;

            rootCategories.Add(scriptData);
        }

        /// <summary>
        /// Produces the first visible table, with one row per root entry in the order given by
        /// GetCategoriesByParent.
        /// </summary>
        protected void renderRootCategories()
        {
            // Create table for categories
            H.W("<table cellpadding=\"0\" cellspacing=\"10\" border=\"0\" >\n");            
            foreach (DataRowView category in GetCategoriesByParent(-1))
            {
                renderRootCategory(category);
            }
            // Close Table
            H.W("</table>");
        }

        /// <summary>
        /// Writes a hidden cell BACategoryCreate holding a GET form that targets radicar.aspx. It
        /// has the placeholders SelectedItem and SelectedItemDesc, the hidden I_IDCATEGORY1 field,
        /// and a button whose onclick calls VerifyForm.
        /// </summary>
        protected void RenderCreateProcessCell()
        {
			H.W("    <td id=\"BACategoryCreate\" rowspan=\"3\" style=\"display:none;background-image: url(../../img/WorkPortal/Category/Bg.jpg); background-repeat: repeat-y;background-color:white\" valign=\"top\" >");
			
            // Start Process Table
			H.W("        <table cellpadding=\"0\" cellspacing=\"0\" border=\"0\" height=\"100%\">");

			H.W("			<tr>");
			H.W("			  <td height=\"10px\" style=\"background-image: url(../../img/WorkPortal/Category/Top.gif); background-repeat: repeat-x\"></td>");
			H.W("");

			H.W("			<tr>");
			H.W("			  <td valign=\"top\" > ");

			H.W("			<form id=\"frmCat\" name=\"frmCat\" method=\"get\" action=\"radicar.aspx\">\n");
			H.W("				<table cellspacing=\"10\">\n");
			H.W("				  <tr>\n");
			H.W(" 				    <td id=\"SelectedItem\" style=\"font-weight:bold;\" class=\"BAMnColor\">\n");
            H.W("\n");
            H.W("\n");
			H.W("				  <tr>\n");
			H.W(" 				    <td id=\"SelectedItemDesc\" class=\"BAMnColor\">\n");
            H.W("\n");
            H.W("\n");


            String tmpS_Radicate = null;

            // The organization selector appears only in multi-organization mode for a credential
            // with more than one organization; with exactly one, no selector is written.
            if (COrganizationManager.GetInstance().isMultiOrganization() && m_credential != null && m_credential.Organizations != null
                && m_credential.Organizations.Count > 1)
            {

                H.W("				  <tr>\n");
                H.W(String.Format("				  <td>{0}</td>\n", CResourceManager.RM.GetString("Organization")));
                H.W("\n");

                H.W("				  <tr>\n");
                H.W("				  <td><select name=\"h_idOrganization\" id=\"h_idOrganization\">\n");


                // Each option uses the organization Id as its value and the HTML-encoded name as
                // its text.
                for (int i = 0; i < m_credential.Organizations.Count; i++)
                {
                    COrganizationVO organizationVO = (COrganizationVO)m_credential.Organizations[i];

                    H.W(String.Format("\t\t\t\t\t<option value={0}>{1}</option>\n", organizationVO.Id, HttpUtility.HtmlEncode(organizationVO.Name)));

                }
                H.W("				  </select></td>\n");
                H.W("\n");

            }
            else if (COrganizationManager.GetInstance().isMultiOrganization() && m_credential.Organizations.Count == 0)
            {
                // In multi-organization mode, a credential with an empty organization list stops
                // rendering with this exception.
                throw new Exception("User Without Organization");
            }
            H.W(" 				    <td class=\"BAMnColor\">\n");

            tmpS_Radicate = CResourceManager.RM.GetString("StartProcess");

            H.WPButton("button", "H_B", tmpS_Radicate, "", "", "onclick=\"VerifyForm();\"");


            H.W("						<input type=\"hidden\" id=\"I_IDCATEGORY1\" name=\"I_IDCATEGORY1\" >");
            H.W("						\n");
            H.W("\n");
			H.W("				</table>\n");
			H.W("			</form>\n");
			H.W("\n");
            H.W("\n");
			H.W("			<tr>");
            H.W("\n");
           
            // Close Start Process Table            
			H.W("		</table>");
			
            H.W("");
        }

        /// <summary>
        /// Writes the hidden panel Cat{id}Data that lists the direct children of one queued entry,
        /// each rendered as a non-root row. An entry with no children still gets a panel with an
        /// empty inner table.
        /// </summary>
        protected void RenderCategory(CCategoryScriptData parentCategory)
        {            

            // Create table for categories
            // redner current category as table
            DataView categories = GetCategoriesByParent(parentCategory.idCategory);


            H.W(String.Format("    <td id=\"Cat{0}Data\" rowspan=\"3\" style=\"display:none;background-image: url(../../img/WorkPortal/Category/Bg.jpg); background-repeat: repeat-y;background-color:white\" valign=\"top\" >", parentCategory.idCategory));

            
            // Create table for subcategories
            H.W("        <table cellpadding=\"0\" cellspacing=\"0\" border=\"0\" height=\"100%\"  >");

            
			H.W("			<tr>");
			H.W("			  <td height=\"10px\" style=\"background-image: url(../../img/WorkPortal/Category/Top.gif); background-repeat: repeat-x\"></td>");
			H.W("");

            H.W("			<tr>");
            H.W("");
            // End current category table

            // Create table for categories
            H.W("<table cellpadding=\"2\" cellspacing=\"4\" border=\"0\" >\n");
            foreach (DataRowView category in categories)
            {
                RenderCategory(category, false);
            }
            // Close Table
            H.W("</table>");

            H.W("");
            // Close subcategories table
            H.W("");

            H.W("			<tr>");
			H.W("			  <td height=\"100%\" ></td>");
			H.W("");

			H.W("		</table>");
			H.W("");
        }

        /// <summary>
        /// Each child is recorded with the given parent id. Only categories join the queue, so
        /// child workflow classes get no panel of their own, but every child goes into
        /// allCategories so the script knows about it.
        /// </summary>
        protected void AddSubCategories(ArrayList categoriesToDisplay, int idParentCategory)
        {
            DataView categories = GetCategoriesByParent(idParentCategory);

            foreach (DataRowView category in categories)
            {
                CCategoryScriptData scriptData = new CCategoryScriptData();
                scriptData.idCategory = Convert.ToInt32(category["idCategory"]);
                scriptData.idParentCategory = idParentCategory;
                scriptData.isCategory = Convert.ToInt32(category["iswfClass"]) == 0;

                // just categories are rendered
                if (Convert.ToInt32(category["iswfClass"]) == 0)
                {
                    categoriesToDisplay.Add(scriptData);
                }
                // all categories are needed to calculate the tree                    
                allCategories.Add(scriptData);
            }
        }

        /// <summary>
        /// Wraps all panels and the create-process cell in one hidden container table,
        /// mainCategoryContainer, with image corners and side borders.
        /// </summary>
        protected void renderCategories()
        {
            // open table
            H.W("<table id=\"mainCategoryContainer\" style=\"display:none\" cellpadding=\"0\" cellspacing=\"0\" border=\"0\" height=\"50px\">\n");

            // create top (only the first one does not match the color of the top of the left and right)
            H.W("  <tr>\n");
            H.W("    <td height=10px valign=\"top\" style=\"background-image: url(../../img/WorkPortal/Category/Left.gif); background-repeat: repeat-y;\">\n");
            H.W("      <div style=\"height:10px;width:10px;overflow:hidden;display:block\">\n");
            H.W("        <img src=\"../../img/WorkPortal/Category/TopLeft.gif\" width=\"10\" height=\"10\" border=\"0\"  align=\"top\">\n");
            H.W("      </div>\n");
            H.W("\n");

            // render categories
            categoriesToDisplay = (ArrayList)((ArrayList)rootCategories).Clone(); // copy the collection of categories
            allCategories = (ArrayList)((ArrayList)rootCategories).Clone();
            ArrayList categoriesRendered = new ArrayList();
            // Breadth-first walk. Example: root A (1) has child category B (3) and workflow class
            // X (4). The queue starts as [A]; panel Cat1Data lists B and X; B is appended and B
            // and X join allCategories; A is removed, leaving [B]; then Cat3Data is written.
            // allCategories ends as [A, B, X].
            while (categoriesToDisplay.Count > 0)
            {
                CCategoryScriptData currentCategory = (CCategoryScriptData)categoriesToDisplay[0];
                // Verificar que se pueda continuar procesando el árbol de categorías (pueden existir ciclos en la main form)
                if (categoriesRendered.IndexOf(currentCategory.idCategory) != -1) // Si entró aquí, entonces la categoría ya se renderizó y se está produciendo un ciclo infinito
                {
                    throw new System.Exception("Unable to display the category tree.");
                }
                RenderCategory(currentCategory);
                AddSubCategories(categoriesToDisplay, currentCategory.idCategory);
                categoriesToDisplay.RemoveAt(0);
                categoriesRendered.Add(currentCategory.idCategory);
            }
            // The create-process cell is written after every panel, in the same row, so it takes
            // the next cell position beside them.
            RenderCreateProcessCell();

            // create top right
            H.W("    <td height=10px valign=\"top\" style=\"background-image: url(../../img/WorkPortal/Category/Right.gif); background-repeat: repeat-y;\">\n");
            H.W("       <div style=\"height:10px;width:10px;overflow:hidden;display:block\">\n");
            H.W("		    <img src=\"../../img/WorkPortal/Category/TopRight.gif\" width=\"10\" height=\"10\" border=\"0\"  align=\"top\">\n");
            H.W("		</div>\n");
            H.W("\n");

            H.W("\n");
            // Links to extend bg
            H.W("  <tr>\n");
            H.W("     <td style=\"background-image: url(../../img/WorkPortal/Category/Left.gif); background-repeat: repeat-y;\">&nbsp;</td>\n");
            H.W("     <td style=\"background-image: url(../../img/WorkPortal/Category/Right.gif); background-repeat: repeat-y;\">&nbsp;</td>\n");
            H.W("\n");

            // create bottom (only the first one does not match the color of the bottom of the left and right)
            H.W("  <tr>\n");
            H.W("    <td height=10px valign=\"bottom\" style=\"background-image: url(../../img/WorkPortal/Category/Left.gif); background-repeat: repeat-y;\">\n");
            H.W("      <div style=\"height:10px;width:10px;overflow:hidden;display:block\">\n");
            H.W("	     <img src=\"../../img/WorkPortal/Category/BottomLeft.gif\" width=\"10\" height=\"10\" border=\"0\"  align=\"top\">\n");
            H.W("      </div>\n");
            H.W("\n");
            H.W("    <td height=10px valign=\"bottom\" style=\"background-image: url(../../img/WorkPortal/Category/Right.gif); background-repeat: repeat-y;\">\n");
            H.W("      <div style=\"height:10px;width:10px;overflow:hidden;display:block\">\n");
            H.W("         <img src=\"../../img/WorkPortal/Category/BottomRight.gif\" width=\"10\" height=\"10\" border=\"0\"  align=\"top\">\n");
            H.W("      </div>\n");
            H.W("\n");
            H.W("");

            // close table
            H.W("</table>\n");
        }

        /// <summary>
        /// Entry point; call it once per instance. A second call appends the roots to
        /// rootCategories again, so the queue in renderCategories holds repeated ids and the repeat
        /// check throws.
        /// </summary>
        public void ShowMenu()
        {
			H.W("<table cellpadding=\"0\" cellspacing=\"0\" border=\"0\" width=\"100%\">\n");

            H.W("<tr>\n");            
            H.W("<td valign=\"top\" >\n");
			renderRootCategories();
			H.W("\n");
			H.W("");

			
            H.W("<tr>");            
            H.W("<td valign=\"top\" style=\"padding-left: 50px;\">\n" );
			renderCategories();
			H.W("\n");
			H.W("");

            // end menu     
            H.W("</table>\n" );

            renderJavaScript();
        }
      


        /// <summary>
        /// Writes one constructor call per entry, in traversal order, so each parent precedes its
        /// children; roots pass -1 as the parent.
        /// </summary>
        private void renderJavaScript()
        {
            H.W("<script language=\"javascript\">\n");
            foreach (CCategoryScriptData data in allCategories)
            {
                if (data.isCategory)
                {
                    H.W(string.Format("  new BACreateCategory({0},{1});\n", data.idCategory, data.idParentCategory));
                }
                else
                {
                    H.W(string.Format("  new BACreateWFClass({0},{1});\n", data.idCategory, data.idParentCategory));
                }
            }
            H.W("</script>");            
        }
		#endregion General Methods
	}

    /// <summary>
    /// Per-entry record used for traversal and for script output; idCategory holds the workflow
    /// class id for workflow-class rows, since both come from the idCategory column.
    /// </summary>
    public class CCategoryScriptData
    {
        public int idCategory;
		public int idParentCategory;
		public bool isCategory;
        private ArrayList SubCategories = new ArrayList();

        public void AddSubCategory(CCategoryScriptData subCategory)
        {
            SubCategories.Add(subCategory);
        }      
    }
}
