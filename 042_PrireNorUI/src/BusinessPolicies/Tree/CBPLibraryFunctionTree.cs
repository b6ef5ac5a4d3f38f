using System;

using PrireNor.Defs.WFES;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.UI.BusinessPolicies.Node;
using PrireNor.UI.WFBase;

using Prirenor.Interfaces.Rules;

namespace PrireNor.UI.BusinessPolicies.Tree
{
    /// <summary>
    /// Class used for create the functions HTML tree
    /// </summary>
    public class CBPLibraryFunctionTree
    {
        String sPathToBaseDirectory; // Physical image base directory
        CSite oPageContext;		// PageContext used 

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="oPageContext">Page context</param>
        public CBPLibraryFunctionTree(CSite oPageContext, string sPathToBaseDirectory)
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
            tree.topMargin = 5;

            // This tree lists only library functions and puts them at the root.
            var libraryFunctions = ServiceLocator.GlobalLazyComponentForLegacyCode<IFunctionManager>.Service.getFunctions();
            // This flag records whether any library function was found, so an empty result shows a
            // message instead of a blank tree.
            bool bHasLibraryFunctions = false;

            foreach (FunctionManagerVO function in libraryFunctions)
            {
                if (function.IsLibraryRule)
                {
                    CBPFunctionNode oCBPFunctionNode = new CBPFunctionNode(oPageContext, null, function, sImageBaseDirectory);
                    tree.rootNodes.Add(oCBPFunctionNode);
                    bHasLibraryFunctions = true;
                }
            }

            if (!bHasLibraryFunctions)
            {
                CBPGenericNode oCBPMessageNode = new CBPGenericNode(oPageContext, null, CResourceManager.RM.GetString("BusinessPolicies_NoLibraryFunctions"), sImageBaseDirectory);
                tree.rootNodes.Add(oCBPMessageNode);
            }


            return tree.GetHTML();
        }

    }
}
