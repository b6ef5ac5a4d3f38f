/*
 * Builds an HTML tree with one group node per selected vocabulary context, each holding that
 * context's definitions as definition nodes. Definitions are fetched per context from the
 * business-policy service against the full vocabulary list and converted from VocabularyDefinition
 * to DefinitionVO. They are added in two passes so that Get definitions come before Set
 * definitions. A single message node stands in when no context is selected, and WPTree renders the
 * finished tree to a string.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using PrireNor.UI.BusinessPolicies.Node;
using PrireNor.UI.WFBase;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Defs.AppDomains.Interfaces;

namespace PrireNor.UI.BusinessPolicies.Tree
{
    /// <summary>
    /// Class used for create tree with the context definitions
    /// </summary>
    public class CBPContextDefinitionTree
    {

        String sPathToBaseDirectory; // Physical image base directory
        CSite oPageContext;			// PageContext used 
        /// <summary>
        /// Passed to the service on every fetch to scope the context lookup.
        /// </summary>
        ArrayList alVocabularies;
        /// <summary>
        /// Drives the outer loop: one root group node per entry, in list order.
        /// </summary>
        List<VocabularyContext> alSelectedVocabularies;

        /// <summary>
        /// Constructor that get the page context
        /// </summary>
        /// <param name="oPageContext">Page context</param>
        public CBPContextDefinitionTree(CSite oPageContext, ArrayList alVocabularies, List<VocabularyContext> alSelectedVocabularies, String sPathToBaseDirectory)
        {
            this.oPageContext = oPageContext;
            this.alVocabularies = alVocabularies;
            this.alSelectedVocabularies = alSelectedVocabularies;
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

            foreach (VocabularyContext vocabularyContext in alSelectedVocabularies)
            {
                // Group titles come from the resource catalog metadata keyed by the context Guid.
                CBPGenericNode vocabularyContextNode = new CBPDefinitionsGroupNode(oPageContext, null, 
                           ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(vocabularyContext.Guid, "DisplayName", vocabularyContext.DisplayName)
                           , sImageBaseDirectory, "VocabularyContext.gif");
                // Fetched once per context and walked twice below, so each context costs one
                // service call.
                ArrayList alDefinitions = GetVocabularyContextDefinitions(vocabularyContext);

                foreach (VocabularyDefinition oVocabularyDefinition in alDefinitions)
                {
                    // Guid and InOverride are not constructor arguments and are copied afterwards;
                    // without them the node loses its identity and override state.
                    DefinitionVO definition = new DefinitionVO(oVocabularyDefinition.Id,oVocabularyDefinition.Name,oVocabularyDefinition.DisplayName,oVocabularyDefinition.Description,oVocabularyDefinition.DataType,oVocabularyDefinition.Use, oVocabularyDefinition.IdRelatedEntity);
                    definition.Guid = oVocabularyDefinition.Guid;
                    definition.InOverride = oVocabularyDefinition.InOverride;
                    // Definitions whose Use is neither Get nor Set match neither pass and are left
                    // out of the tree.
                    if (definition.Use == EDestinationUse.Get)
                    {
                        CBPDefinitionNode oCBPDefinitionNodePre = new CBPDefinitionNode(oPageContext, vocabularyContextNode, definition, sImageBaseDirectory);
                        vocabularyContextNode.Add(oCBPDefinitionNodePre);
                    }
                }
                // Second pass. For a context whose definitions are [A Set, B Get, C Get], the
                // group shows B, C, then A.
                foreach (VocabularyDefinition oVocabularyDefinition in alDefinitions)
                {
                    DefinitionVO definition = new DefinitionVO(oVocabularyDefinition.Id, oVocabularyDefinition.Name, oVocabularyDefinition.DisplayName, oVocabularyDefinition.Description, oVocabularyDefinition.DataType, oVocabularyDefinition.Use, oVocabularyDefinition.IdRelatedEntity);
                    definition.Guid = oVocabularyDefinition.Guid;
                    definition.InOverride = oVocabularyDefinition.InOverride;
                    if (definition.Use == EDestinationUse.Set)
                    {
                        CBPDefinitionNode oCBPDefinitionNodePost = new CBPDefinitionNode(oPageContext, vocabularyContextNode, definition, sImageBaseDirectory);
                        vocabularyContextNode.Add(oCBPDefinitionNodePost);
                    }
                }
                tree.rootNodes.Add(vocabularyContextNode);
            }
            // Checked after the loop, so the message appears only when the selection list is
            // empty, not when the selected contexts have no definitions.
            if (alSelectedVocabularies.Count == 0)
            {
                CBPGenericNode oCBPMessageNode = new CBPGenericNode(oPageContext, null, CResourceManager.RM.GetString("BusinessPolicies_NoContextDefinitions"), sImageBaseDirectory, "");
                tree.rootNodes.Add(oCBPMessageNode);
            }
            return tree.GetHTML();
        }

        /// <summary>
        /// Get all the definitions of the context vocabularies
        /// </summary>
        /// <param name="vocabularyContext"></param>
        /// <returns></returns>
        private ArrayList GetVocabularyContextDefinitions(VocabularyContext vocabularyContext)
        {
            // The context Guid picks which context's definitions come back from the vocabulary
            // list held by this tree.
            return oPageContext.oBLBusinessPolicy.getVocabularyContextDefinitions(this.alVocabularies, vocabularyContext.Guid);
        }
    }
}
