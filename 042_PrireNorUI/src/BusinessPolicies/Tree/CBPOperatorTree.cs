using System;
using PrireNor.Defs.WFES;
using PrireNor.UI.WFBase;
using PrireNor.UI.BusinessPolicies.Node;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.BusinessEntities.Rules.Policies;

namespace PrireNor.UI.BusinessPolicies.Tree
{
	/// <summary>
	/// Class used for create the functions HTML tree
	/// </summary>
	public class CBPOperatorTree
	{
		String sPathToBaseDirectory; // Physical image base directory
		CSite	oPageContext;		// PageContext used 


		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="oPageContext">Page context</param>
		public CBPOperatorTree(CSite oPageContext,String sPathToBaseDirectory)
		{			
			this.oPageContext = oPageContext;			
			this.sPathToBaseDirectory = sPathToBaseDirectory;
		}

		/// <summary>
		/// GetHTML method for CBPTree. Retrieves an html string to show the current application
		/// </summary>
		/// <returns>
		/// Return an String with basic html tags
		/// </returns>
		public String GetHTML()
		{				
			string sImageBaseDirectory = sPathToBaseDirectory + "img/BusinessPolicies/";
			PrireNor.UI.WFBiz.WPControls.WPTree tree = new PrireNor.UI.WFBiz.WPControls.WPTree(sPathToBaseDirectory + "img/separador/");
			// This tree uses a top margin of 10, while the other trees use 5 or 0.
			tree.topMargin = 10;


			// Operators are listed in the order the manager returns them, and an empty list gives
			// a tree with no message.
			foreach (OperatorVO oOperator in OperatorManager.getInstance().getOperators())
			{
				CBPOperatorNode oCBPOperatorNode = new CBPOperatorNode(oPageContext, null, oOperator, sImageBaseDirectory);
				tree.rootNodes.Add(oCBPOperatorNode);
			}
			return tree.GetHTML();
		}

	}
}
