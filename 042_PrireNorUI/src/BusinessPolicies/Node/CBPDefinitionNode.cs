/*
 * Builds a draggable tree node for a definition. The label is resolved through the resource
 * catalog from the definition's Guid, with its own DisplayName passed along. The icon follows its
 * Get or Set use, and the element id and node-type attribute are the values CBPDraggableNode
 * writes into the draggable span.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using PrireNor.UI.WFBase;
using System;

namespace PrireNor.UI.BusinessPolicies.Node
{
    /// <summary>
    /// 	Business policies tree node
    /// </summary>
    public class CBPDefinitionNode : CBPDraggableNode
    {
        #region Constructors

        /// <summary>
        /// Node constructor by definition object
        /// </summary>
        /// <param name="oPageContext"></param>
        /// <param name="parentNode"></param>
        /// <param name="definition"></param>
        /// <param name="sImageBaseDirectory"></param>
        public CBPDefinitionNode(CSite oPageContext, CBPGenericNode parentNode, DefinitionVO definition, string sImageBaseDirectory)
            : base(oPageContext, parentNode, Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(definition.Guid, "DisplayName", definition.DisplayName), sImageBaseDirectory)
        {
            // EDestinationUse.Get picks GetDefinition.gif; every other use value falls to
            // SetDefinition.gif.
            imagePath = sImageBaseDirectory + (definition.Use == EDestinationUse.Get ? "GetDefinition.gif" : "SetDefinition.gif");
            sElementID = "DEF-" + definition.Guid.ToString();
            // The empty sentence replaces the base toggle call, so the label span gets onclick=''.
            this.onClickSentence = "";
            sAdditionalInfo = "BANodeType=\"def\"";
        }

        #endregion
    }
}
