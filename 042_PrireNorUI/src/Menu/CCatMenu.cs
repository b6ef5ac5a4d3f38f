/*
 * Emits one inline script block. It first declares the menu's colours, images, strings, per-leaf
 * descriptions, help texts and a click handler, then writes a chain of CreateMenu, AddFolder,
 * AddLeaf, CloseMenuEdition and MenuStart calls that builds a category tree. The tree comes from
 * the DataView given to the constructor: rows with iswfClass 0 are folders, rows with iswfClass 1
 * are leaves, and idParentCategory links each child to its parent. Every child query keeps the
 * view's own RowFilter and adds a parent condition. Category text is HTML-encoded and then
 * JavaScript-string-encoded before it goes inside double-quoted literals.
 */
using System;
using System.Data;
using System.Resources;
using System.Web;
using PrireNor.Defs;
using PrireNor.Render.Util;
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.Injection;

namespace PrireNor.UI.Menu
{
	// This version of the class constructs a menu from a filtered dataview
	
	public class CCatMenu
	{
		private DataView m_dvCategory;
		
		private CHTML H;
		private string m_TargetVar;
		
		private ISite m_pContext;

		/// <summary>
		/// These labels are read from resources once per instance, when the object is constructed.
		/// </summary>
		private string mS_Radicate = CResourceManager.RM.GetString("StartProcess");
		private string mS_MenuTitle = CResourceManager.RM.GetString("SelectProcess");
		private string mS_NoItems = CResourceManager.RM.GetString("NoItemsInFolder");
		private string mS_Description = CResourceManager.RM.GetString("ProcessDescription");
		private string mS_ImgDir = "../../img/tmenu/";
		private string mS_FolderImg = "Folder2.ico";
		private string mS_LeafImg = "WFClass.ico";

		/// <summary>
		/// Holds seven entries, which PrintImgConfig reads by index 0 to 6 into f_EIA through
		/// f_EDAB; all of them are set to trans.gif.
		/// </summary>
		private string[] m_TableBorderImgs = 
			{ "trans.gif", "trans.gif", "trans.gif", "trans.gif", "trans.gif",
				"trans.gif",  "trans.gif" };

		/// <summary>
		/// Constructor for different case menu
		/// </summary>
		public CCatMenu(DataView dvCat, string targetVar, CHTML _H, ISite pContext)
		{
			m_dvCategory = dvCat;
			H = _H;
			m_TargetVar = targetVar;
			m_pContext = pContext;
		}

		/// <summary>
		/// Constructs the menu
		/// </summary>
		public void ShowMenu()
		{
			// The configuration variables are written before PrintMenuCreation, so the script
			// declares them ahead of the calls that build the menu.
			H.W("<script type='text/javascript'>");

			PrintColorConfig();
			PrintImgConfig();
			PrintStringConfig();
			PrintDescriptions();
			PrintHelps();
			PrintRespFunction();
			
			PrintMenuCreation();
			H.W("</script>");
		}

		/// <summary>
		/// Sets the color for the different states of the resource
		/// </summary>
		private void PrintColorConfig()
		{
			// There are six background colours and six font colours, and nMenuColors matches those
			// six entries.
			string strFunc = " var arrMenuColors = new Array('#DAE9FF', '#C4CDDF', '#AEBBD1', '#899ebe', '#637ea9', '#ededed');" +
							" var arrFontColors\t= new Array('black', 'blue', 'black', 'blue', 'black', 'blue');" +
							" var nMenuColors\t= 6; " ;
			H.W (strFunc);
		}

		/// <summary>
		/// Establishes the folder and leaf images
		/// </summary>
		private void PrintImgConfig()
		{
			string strFunc = " var dirTableImgs = \"" + mS_ImgDir + "\";"+
				" var folderImg\t = \"" + mS_FolderImg + "\";"+
				" var leafImg\t\t = \"" + mS_LeafImg + "\";" +
				" var f_EIA = \"" + m_TableBorderImgs[0] + "\";"+ 
				"\tvar f_EDA = \"" + m_TableBorderImgs[1] + "\";"+
				" var f_I   = \"" + m_TableBorderImgs[2] + "\";"+
				" var f_D   = \"" + m_TableBorderImgs[3] + "\";"+
				"\tvar f_EIAB= \"" + m_TableBorderImgs[4] + "\";"+
				" var f_A   = \"" + m_TableBorderImgs[5] + "\";"+
				" var f_EDAB= \"" + m_TableBorderImgs[6] + "\";" ;
			H.W (strFunc);
		}

		/// <summary>
		/// Prints the menu strings
		/// </summary>
		private void PrintStringConfig()
		{
			string strFunc = " var btnText    = \"" + this.mS_Radicate + "\"; " +
				" var menuTitle  = \"" + this.mS_MenuTitle + "\"; " +
				" var noItemsStr = \"" + this.mS_NoItems + "\"; " +
				" var sDescription = \"" + this.mS_Description + "\";" ;
			H.W (strFunc);
		}

		/// <summary>
		/// Prints the descriptions for each element in the list
		/// </summary>
		private void PrintDescriptions()
		{	
			string strFunc = " var bm_Desc = new Array(); ";
			foreach (DataRowView dr in m_dvCategory)
			{
				// Only leaves get a description, keyed by category id: idCategory 12 writes
				// bm_Desc[12] = "...". The metadata lookup receives the row's own catDescription
				// as its last argument.
				if (Convert.ToInt32(dr["iswfClass"]) == 1)
				{
					string sDesc = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(PrireNor.Defs.eMetadataType.CATEGORY, "catDescription", Convert.ToInt32(dr["idCategory"]), dr["catDescription"].ToString());
					// JavaScriptStringEncode escapes quotes, backslashes and line breaks, so the
					// HTML-encoded text can sit inside the double-quoted literal.
					string sDescEncoded = HttpUtility.JavaScriptStringEncode(m_pContext.Server.HtmlEncode(sDesc));
					string s = " bm_Desc[" + dr["idCategory"].ToString() + "] "+
							" = \"" + sDescEncoded + "\";";
					strFunc += s;
				}
			}
			H.W (strFunc);
		}

		/// <summary>
		/// Prints the helps for each element in the list
		/// </summary>
		private void PrintHelps()
		{

			string strFunc = " var bm_Help = new Array(); ";
			foreach (DataRowView dr in m_dvCategory)
			{
				// Follows the same rule as the descriptions, filling bm_Help from catHelpText for
				// leaf rows only.
				if (Convert.ToInt32(dr["iswfClass"]) == 1)
				{
                    string sHelp = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(PrireNor.Defs.eMetadataType.CATEGORY, "catHelpText", Convert.ToInt32(dr["idCategory"]), dr["catHelpText"].ToString());
					string sHelpEncoded = HttpUtility.JavaScriptStringEncode(m_pContext.Server.HtmlEncode(sHelp));
					string s = " bm_Help[" + dr["idCategory"].ToString() + "] "+
						" = \"" + sHelpEncoded + "\";";
					strFunc += s;
				}
			}
			H.W (strFunc);
		}

		private void PrintRespFunction()
		{
			// A click assigns the id to the script variable named by targetVar; for example, a
			// targetVar of "selId" gives "function btnClick(id){ selId = id;}".
			string strFunc = " function btnClick(id){ "+this.m_TargetVar+" = id;}";
			H.W (strFunc);
		}

		private string DispCatTree (DataRowView drvCat)
		{ 
			// String root is a module, create a node for it
			string strFunc = "AddFolder(\"" + HttpUtility.JavaScriptStringEncode(m_pContext.Server.HtmlEncode(drvCat["catName"].ToString())) + "\"); ";

			// Get the sub - categories with the corresponding filter
			string filter = m_dvCategory.RowFilter;
			// A new view over the underlying table carries the combined filter. With an original
			// filter of "active = 1" and category 5, the filter becomes "active = 1 And
			// idParentCategory = 5".
			DataView dv = new DataView (m_dvCategory.Table);
			dv.RowFilter = filter + " And idParentCategory = " + drvCat["idcategory"].ToString() ;
			
			// Print recursively the sub tree
			foreach (DataRowView dr in dv)
			{
				// Folders recurse, so each nested folder opens with AddFolder and closes with its
				// own CloseMenuEdition. Leaves add their encoded name and id, for example
				// AddLeaf("Orders", 7 );.
				if (Convert.ToInt32(dr["iswfClass"]) == 0)
					strFunc += DispCatTree(dr);
				else
				{
					strFunc = strFunc + "AddLeaf(\"" + HttpUtility.JavaScriptStringEncode(m_pContext.Server.HtmlEncode(dr["catName"].ToString())) + "\", " + dr["idCategory"].ToString() 
						+ " ); ";
				}
			}
			strFunc += "CloseMenuEdition(); ";
			return strFunc;
		}

		private void PrintMenuCreation()
		{
			string strFunc = " CreateMenu(); ";
			// The roots are zero and the worlflow classes
			string filter = m_dvCategory.RowFilter;
			DataView dv = new DataView (m_dvCategory.Table);
			// Only top-level folders start a tree, so a leaf with no parent is never emitted.
			dv.RowFilter = filter + " And idParentCategory IS NULL And iswfClass = 0";
			
				foreach (DataRowView dr in dv)
					strFunc += DispCatTree(dr);
			strFunc += " MenuStart(); ";
			H.W (strFunc);
		}
	}
}
