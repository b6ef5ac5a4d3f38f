using System;
using PrireNor.Defs.WFES;
using PrireNor.UI.BusinessPolicies.Node;
using PrireNor.UI.WFBase;

using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.Rules;
using PrireNor.UI.WFBiz.WPControls;

namespace PrireNor.UI.BusinessPolicies.Tree
{
	/// <summary>
	/// Class used for create the functions HTML tree
	/// </summary>
	public class CBPFunctionTree
	{
		String sPathToBaseDirectory; // Physical image base directory
		CSite	oPageContext;		// PageContext used 

		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="oPageContext">Page context</param>
		public CBPFunctionTree(CSite oPageContext, string sPathToBaseDirectory)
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
			WFBiz.WPControls.WPTree tree = new WFBiz.WPControls.WPTree(sPathToBaseDirectory + "img/separador/");
			tree.topMargin = 5;

			// Both groups are always rendered, even when one of them holds no functions.
			CBPGenericNode definition_generalFunctions = new CBPDefinitionsGroupNode(oPageContext, null,CResourceManager.RM.GetString("BusinessPolicies_Toolbox_Components_Functions"), sImageBaseDirectory, "Function.gif");
			CBPGenericNode libraryFunctions = new CBPDefinitionsGroupNode(oPageContext, null, CResourceManager.RM.GetString("BusinessPolicies_Toolbox_Components_MyFunctions"), sImageBaseDirectory, "Function.gif");

			tree.rootNodes.Add(definition_generalFunctions);
			tree.rootNodes.Add(libraryFunctions);

            // Every function goes into exactly one group, picked by IsLibraryRule. Nodes are added
            // with a null parent even though they are placed under a group node.
            foreach (FunctionManagerVO function in ServiceLocator.GlobalLazyComponentForLegacyCode<IFunctionManager>.Service.getFunctions())
			{
                if (!function.IsLibraryRule)
				{
					CBPFunctionNode oCBPFunctionNode = new CBPFunctionNode(oPageContext, null, function, sImageBaseDirectory);
					definition_generalFunctions.Add(oCBPFunctionNode);
				}
				else
				{
				    CBPFunctionNode oCBPFunctionNode = new CBPFunctionNode(oPageContext, null, function, sImageBaseDirectory);
				    libraryFunctions.Add(oCBPFunctionNode);
				}
			}

			return tree.GetHTML();
		}

	}
}
