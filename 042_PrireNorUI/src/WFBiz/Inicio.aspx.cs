/*
 * Builds the home page's work-item folder tree. Page_Load calls GetItemCount and maps user-lookup
 * failures to an authentication exception. GetItemCount gets an XML count document through oItem,
 * turns it into WPTree nodes by recursing through GetCasesNode, and stores the HTML in
 * sFolderTree. iCaseTotal is shared state: GetItemCount resets it and GetCasesNode adds to it.
 * bCountAllItems must be set before the recursion, because it decides which extra filters each
 * node URL gets.
 */
namespace PrireNor.UI.WFBiz{
	/// <summary>
	/// Class that controls Inicio.aspx.cs behavior
	/// </summary>
	/// 
	using System;
	using System.Data;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using PrireNor.UI.WFBase;
	using PrireNor.Defs;
	using PrireNor.WFES;
	using PrireNor.UI.WFBiz.WorkPortal;
	using PrireNor.UI.WFBiz.WPControls;
	using System.Xml;
	using PrireNor.BL.User;
	using PrireNor.Log;

	using PrireNor.Configuration;

	using PrireNor.BL;
	using PrireNor.Authentication.ExceptionManagement;


	/// <summary>
	/// Class that controls Inicio.aspx.cs behavior
	/// </summary>
	public class CInicio : CSite
	{
		#region Variables

		/// <summary>
		/// Variable that stores the application folder tree
		/// </summary>
		protected string sFolderTree = String.Empty;

		/// <summary>
		/// Variable that stores the items count
		/// </summary>
		protected int iCaseTotal = 0;

		/// <summary>
		/// Variable that stores the value for
		/// the config option count all items
		/// </summary>
		protected bool bCountAllItems = false;

		#endregion Varibles

		#region Events
		/// <summary>
		/// Event that raises when the page is loaded
		/// </summary>
		public CInicio()
		{
			// Every load of the page rebuilds the tree and the counts.
			this.Load += new System.EventHandler(this.Page_Load);
		}

		/// <summary>
		/// Manages the page_load event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// A UserNotFoundException, or any exception whose message contains "is not enabled",
			// becomes UIAuthenticationException("AUTHENTICATION_ERROR"). Any other exception is
			// rethrown with the same message and the original as its inner exception.
			try
			{
				GetItemCount();
			}
			catch (PrireNor.Defs.UserNotFoundException)
			{
				throw new PrireNor.Authentication.ExceptionManagement.UIAuthenticationException("AUTHENTICATION_ERROR");
			}
			catch (System.Exception ex)
			{
				if (ex.Message.IndexOf("is not enabled")>=0)
				{
					throw new PrireNor.Authentication.ExceptionManagement.UIAuthenticationException("AUTHENTICATION_ERROR");
				}					
				throw new System.Exception(ex.Message, ex);
			}
		}

		/// <summary>
		/// Gets the number of items
		/// </summary>
		protected virtual void GetItemCount()
		{
			// Reset first, because GetCasesNode adds to iCaseTotal with +=.
			iCaseTotal = 0;
			// The flag is true only when A.ReadQFInt returns exactly 1 for "AllItems".
			this.bCountAllItems = A.ReadQFInt("AllItems", -1) == 1;

			//Get the item count
			XmlNode caseList  = this.GetItemCount(oUser, this.bCountAllItems);
			// The XML is read as document, then root element, then cases node. The cases node
			// becomes the level-0 node of the recursion.
			XmlNode root = caseList.FirstChild;
			XmlNode casesNode = root.FirstChild;

			WPTree tree = new WPTree("../../img/separador/");
			tree.topMargin = -10;

			// Adding my assigned items
			PrireNor.UI.WFBiz.WPControls.WPTreeNode rootNode1;
			// The level-0 node gets an empty grouping, so its label, count and URL are suppressed.
			// Only its children are put into the tree. That makes the top folders level 1, and
			// their contents level 2 and below.
			rootNode1 = this.GetCasesNode(casesNode, true, String.Empty, 0, String.Empty);

			foreach(PrireNor.UI.WFBiz.WPControls.WPTreeNode oNode in rootNode1.getChildNodes()) 
			{
				tree.rootNodes.Add(oNode);
			}

			// Return the tree as HTML
			this.sFolderTree = tree.GetHTML();

			//if extendedExpired flag is enabled then get the total number of expired items
			if(CWorkflowManager.ExtendedDurationEnabled)	
			{
				// When extended duration is enabled, the sum built up by GetCasesNode is replaced
				// by the value from GetTotalUrgentCases.
				iCaseTotal = this.GetTotalUrgentCases(this.oUser, this.bCountAllItems);
			}
			
		}

		/// <summary>
		/// Gets the tree cases nodes
		/// </summary>
		/// <param name="node">The node with the information in a xml format</param>
		/// <param name="bSummarize">summarize the cases</param>
		/// <param name="sGrouping">the grouping</param>
		/// <param name="iLevel">The level in the current tree</param>
		/// <returns>The node cases in the correct format</returns>
		protected PrireNor.UI.WFBiz.WPControls.WPTreeNode GetCasesNode(XmlNode node, bool bSummarize, string sGrouping, int iLevel, string sLocation)
		{
			// Any node not named "element" yields null.
			PrireNor.UI.WFBiz.WorkPortal.WPFolderTreeNode current = null;
			
			if ( node.Name.Equals("element"))
			{
				bool bIsFolder = false;

				// An element counts as a folder only when it has the "FonderName" attribute,
				// spelled as it stands.
				if ((node.Attributes["FonderName"] != null) )
				{
					bIsFolder = true;
				}
				
				string sAncestorPath = string.Empty;

				string sNodeName = string.Empty;

				// Every element must have "Id" and "count" attributes. Non-folders also need
				// "ancestorPath" and "wfClassName".
				string sIDProcess = node.Attributes["Id"].Value;

				string sImageName = "TreeCases.gif";

				bool showChild=true;

				if (!bIsFolder)
				{						
					sAncestorPath = node.Attributes["ancestorPath"].Value;				
					sNodeName = node.Attributes["wfClassName"].Value;					
				}
				else
				{
					// Folder labels are resource lookups keyed by FonderName. A folder's Grouping
					// attribute becomes the task state that its whole subtree inherits through
					// sGrouping.
					sNodeName = PrireNor.UI.WFBase.CResourceManager.RM.GetString(node.Attributes["FonderName"].Value);
					sGrouping = this.GetTaskStateFromGrouping(node.Attributes["Grouping"].Value);
				}
				
				//Image:Set the image
				if (sGrouping != null)
				{
					// The icon depends on both grouping and depth: level 1 gets MainTree*, a
					// deeper node with children gets Tree*, and a deeper leaf gets Group*. For
					// example, an Expired leaf at level 2 gets GroupExp.png. An empty grouping, as
					// at level 0 or for an unmapped folder, keeps the default icon and hides the
					// label, count and URL.
					switch(sGrouping)
					{
						case "ExtendedExpired":						
							if (iLevel == 1)
							{
								sImageName = "MainTreeExExpired.png";
							}
							else 
							{
								if(node.ChildNodes.Count>0)
									sImageName = "TreeExExpired.png";
								else
									sImageName = "GroupExpExt.png";
							}
							break;
						case "Expired":									
							if (iLevel == 1)
							{
								sImageName = "MainTreeExpired.png";
							}
							else 
							{
								if(node.ChildNodes.Count>0)
									sImageName = "TreeExpired.png";
								else
									sImageName = "GroupExp.png";
							}					
							break;
						case "ExpiresToday":
							if (iLevel == 1)
							{
								sImageName = "MainTreeToday.png";
							}
							else 
							{
								if(node.ChildNodes.Count>0)
									sImageName = "TreeToday.png";
								else
									sImageName = "GroupToday.png";
							}	
							break;
						case "ExpiresInTheFuture":
							if (iLevel == 1)
							{
								sImageName = "MainTreeFuture.png";
							}
							else 
							{
								if(node.ChildNodes.Count>0)
									sImageName = "TreeFuture.png";
								else
									sImageName = "GroupFuture.png";
							}	
							break;
						case "":
							showChild = false;
							break;
						default:
							break;
					}
				}
					
				string sNodeCount = node.Attributes["count"].Value;
				// The all-users and user-interaction filters are appended only when bCountAllItems
				// is true. Otherwise type is empty.
				string type= "&" + CMagicForm.pfxInternal + "USERS=ALL&" + CMagicForm.pfxInternal + "TASKTYPES=USERINTERACTION";
				type=(this.bCountAllItems?type:string.Empty);
				//Set the location
				sLocation += (sLocation.Length > 0 ? " / " : string.Empty);
				if(showChild)
					sLocation += sNodeName;

				// Creates the node
				string sNodeUrl = string.Empty;

				if(showChild)
				{
					// Process nodes filter the list by running state, ancestor path and task
					// state. Folder nodes omit the ancestor path, so they list the whole grouping.
					// Hidden nodes keep an empty URL.
					if (!bIsFolder)
						sNodeUrl = String.Format("../ListaDetalle/listaitems.aspx?h_Location=" + sLocation +"&{0}={1}&{2}={3}&{4}={5}{6}", PrireNor.UI.WFBase.CMagicForm.pfxInternal + "PROCESSSTATE", EProcessState.Running, PrireNor.UI.WFBase.CMagicForm.pfxInternal + "ANCESTORPATH", sAncestorPath, PrireNor.UI.WFBase.CMagicForm.pfxInternal + "TASKSTATE", sGrouping, type);
					else
						sNodeUrl = String.Format("../ListaDetalle/listaitems.aspx?h_Location=" + sLocation +"&{0}={1}&{2}={3}{4}", PrireNor.UI.WFBase.CMagicForm.pfxInternal + "PROCESSSTATE", EProcessState.Running, PrireNor.UI.WFBase.CMagicForm.pfxInternal + "TASKSTATE", sGrouping, type);
				}

				// Only nodes below level 1 with an Expired or ExtendedExpired grouping are summed.
				// For example, two such level-2 nodes with counts 3 and 4 add 7. A non-numeric
				// count makes Convert.ToInt32 throw.
				if (bSummarize && iLevel > 1 )
				{					
					if (sGrouping == "Expired" || sGrouping == "ExtendedExpired")
					{
						iCaseTotal += Convert.ToInt32(sNodeCount);
					}
				}

				// The label is "name (count)" when shown, for example "P (5)", and the bare name
				// otherwise.
				current = new WPFolderTreeNode(String.Format("{0}{1}", sNodeName, (showChild ?String.Format(" ({0})", sNodeCount) : string.Empty)),
					sNodeUrl, "../../img/WorkPortal/Tree/" + sImageName, sLocation);
				current.setHideChildren(showChild);
				current.SetId(sIDProcess);

				// Adds subnodes to the node
				foreach(XmlNode childNode in node.ChildNodes)
				{
					// Children are built one level deeper and inherit this node's grouping and
					// location.
					current.Add(GetCasesNode(childNode, bSummarize, sGrouping, iLevel+1, sLocation));
				}
			}

			return current;
		}

		/// <summary>
		/// Converts the grouping indicator to the related task state
		/// </summary>
		/// <param name="sGrouping"></param>
		/// <returns></returns>
		private string GetTaskStateFromGrouping(string sGrouping)
		{
			// Only these four grouping labels map to ETaskState names. Anything else, including
			// null, gives an empty string, and GetCasesNode hides a node with that value.
			if (sGrouping != null)
			{
				switch(sGrouping)
				{
					case "6-VENCIDO EXTENDIDO":
						return ETaskState.ExtendedExpired.ToString();
					case "1-VENCIDO":
						return ETaskState.Expired.ToString();
					case "2-HOY":
						return ETaskState.ExpiresToday.ToString();
					case "7-FUTURO":
						return ETaskState.ExpiresInTheFuture.ToString();
					default:
						break;
				}
			}
			
			return string.Empty;
		}
		#endregion

		#region Managers
		/// <summary>
		/// Manager method to get the total urgent cases
		/// </summary>
		/// <param name="oUser"></param>
		/// <param name="bCountAllItems"></param>
		/// <returns></returns>
		public int GetTotalUrgentCases(CUser oUser, bool bCountAllItems)
		{
			// Passes straight through to oItem.
			return oItem.GetTotalUrgentCases(oUser, bCountAllItems);
		}

		/// <summary>
		/// Manager method to get the item count
		/// </summary>
		/// <param name="oUser"></param>
		/// <param name="bCountAllItems"></param>
		/// <returns></returns>
		public XmlDocument GetItemCount(CUser oUser, bool bCountAllItems)
		{			
			// Passes straight through to oItem. The caller reads the first child of the returned
			// document as the root.
			return oItem.GetItemCount(oUser, bCountAllItems);
		}
		#endregion
	}//end Class	
}//end namespace
