/*
 * Builds an HTML tree with two fixed root groups, one for constant definitions and one for XPath
 * definitions. LoadDefinitions fetches every definition for the vocabulary list, sorts them by
 * display name, converts each to DefinitionVO and splits them by definition type into two lists.
 * GetHTML then fills the constant group in sorted order and the XPath group with Get definitions
 * before Set ones. When both lists are empty, a message node is added after the two empty groups.
 */
using System;
using System.Collections;
using System.Linq;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.MD.BusinessEntities.Policies;
using PrireNor.UI.BusinessPolicies.Node;
using PrireNor.UI.WFBase;
using Prirenor.Injection;
using PrireNor.Defs.AppDomains.Interfaces;
using EDefinitionType = Prirenor.BusinessEntities.Rules.Policies.EDefinitionType;
using EDestinationUse = Prirenor.BusinessEntities.Rules.Policies.EDestinationUse;

namespace PrireNor.UI.BusinessPolicies.Tree
{
    /// <summary>
    /// Class used for create tree with the definitions
    /// </summary>
    public class CBPDefinitionTree
    {

        String sPathToBaseDirectory; // Physical image base directory
        CSite oPageContext;			// PageContext used 
        ArrayList alVocabularies;

        /// <summary>
        /// Filled by LoadDefinitions and null until it runs, so GetHTML must call it before
        /// iterating.
        /// </summary>
        private ArrayList alDefinitions_Constant;
        /// <summary>
        /// Holds every definition whose type is not Constant, not only XPath ones.
        /// </summary>
        private ArrayList alDefinitions_XPath;

        /// <summary>
        /// Constructor that get the page context
        /// </summary>
        /// <param name="oPageContext">Page context</param>
        public CBPDefinitionTree(CSite oPageContext, ArrayList alVocabularies, String sPathToBaseDirectory)
        {
            this.oPageContext = oPageContext;
            this.alVocabularies = alVocabularies;
            this.sPathToBaseDirectory = sPathToBaseDirectory;
        }

        /// <summary>
        /// GetHTML method for CBPTree. Retrieves an html string to show tree
        /// </summary>
        /// <returns>
        /// Return an String with basic html tags
        /// </returns>
        public String GetHTML()
        {
            string sImageBaseDirectory = sPathToBaseDirectory + "img/BusinessPolicies/";
            PrireNor.UI.WFBiz.WPControls.WPTree tree = new PrireNor.UI.WFBiz.WPControls.WPTree(sPathToBaseDirectory + "img/separador/");
            tree.topMargin = 5;


            CBPGenericNode constantDefinitionRootNode = new CBPDefinitionsGroupNode(oPageContext, null, CResourceManager.RM.GetString("BusinessPolicies_ConstantDefinitions"), sImageBaseDirectory, "ConstantDefinition.gif");
            CBPGenericNode xpathDefinitionRootNode = new CBPDefinitionsGroupNode(oPageContext, null, CResourceManager.RM.GetString("BusinessPolicies_XpathDefinitions"), sImageBaseDirectory, "XpathDefinition.gif");


            // Both groups are added before anything is loaded, so they appear even when empty.
            tree.rootNodes.Add(constantDefinitionRootNode);
            tree.rootNodes.Add(xpathDefinitionRootNode);



            // Rebuilds both lists on each call, so repeated GetHTML calls don't pile up
            // duplicates.
            LoadDefinitions();

            foreach (DefinitionVO constantDefinition in alDefinitions_Constant)
            {
                CBPDefinitionNode oCBPDefinitionNode_Constant = new CBPDefinitionNode(oPageContext, constantDefinitionRootNode,
                                                                         constantDefinition, sImageBaseDirectory);
                constantDefinitionRootNode.Add(oCBPDefinitionNode_Constant);
            }

            // Sorted order is kept within each of the Get and Set passes. For sorted [A Set, B
            // Get, C Set] the group shows B, then A, C. XPath definitions with any other Use are
            // omitted, while all constant definitions are shown.
            foreach (DefinitionVO constantDefinition in alDefinitions_XPath)
            {
                if (constantDefinition.Use == EDestinationUse.Get)
                {
                    CBPDefinitionNode oCBPDefinitionNode_Constant = new CBPDefinitionNode(oPageContext, xpathDefinitionRootNode,
                                                                             constantDefinition, sImageBaseDirectory);
                    xpathDefinitionRootNode.Add(oCBPDefinitionNode_Constant);
                }
            }

            foreach (DefinitionVO constantDefinition in alDefinitions_XPath)
            {
                if (constantDefinition.Use == EDestinationUse.Set)
                {
                    CBPDefinitionNode oCBPDefinitionNode_Constant = new CBPDefinitionNode(oPageContext, xpathDefinitionRootNode,
                                                                             constantDefinition, sImageBaseDirectory);
                    xpathDefinitionRootNode.Add(oCBPDefinitionNode_Constant);
                }
            }

            // The message goes after the two empty groups rather than replacing them.
            if (alDefinitions_XPath.Count == 0 && alDefinitions_Constant.Count == 0)
            {
                CBPGenericNode oCBPMessageNode = new CBPGenericNode(oPageContext, null, CResourceManager.RM.GetString("BusinessPolicies_NoVocabularyDefinitions"), sImageBaseDirectory);
                tree.rootNodes.Add(oCBPMessageNode);
            }

            return tree.GetHTML();
        }

        /// <summary>
        /// Loads all the vocabulary definitions, split into constant and XPath definitions
        /// </summary>
        private void LoadDefinitions() {
            ArrayList definitions = oPageContext.oBLBusinessPolicy.getVocabularyDefinitions(alVocabularies);

            //Definitions
            alDefinitions_Constant = new ArrayList();
            // Both lists are created before the null check, so a null or empty service result
            // leaves them empty rather than null.
            alDefinitions_XPath = new ArrayList();

            if (definitions != null && definitions.Count > 0)
            {

                // OrderBy is stable, so definitions with equal DisplayName keep the service's
                // order. Cast throws if any element is not a VocabularyDefinition.
                definitions = new ArrayList(definitions.Cast<VocabularyDefinition>()
                    .OrderBy(i => i.DisplayName).ToArray());

                foreach (VocabularyDefinition definition in definitions)
                {
                    // Guid and InOverride are set after construction because the constructor
                    // doesn't take them.
                    DefinitionVO belDefintion = new DefinitionVO(definition.Id, definition.Name, definition.DisplayName, definition.Description, definition.DataType, definition.Use, definition.IdRelatedEntity);
                    belDefintion.Guid = definition.Guid;
                    belDefintion.InOverride = definition.InOverride;
                    // Any DefinitionType other than Constant falls to the else branch.
                    if (definition.DefinitionType == EDefinitionType.Constant)
                    {
                        alDefinitions_Constant.Add(belDefintion);

                    }
                    else
                    {
                        alDefinitions_XPath.Add(belDefintion);
                    }

                }
            }

        }


    }
}
