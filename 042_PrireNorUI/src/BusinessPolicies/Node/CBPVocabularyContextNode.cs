/*
 * Represents one vocabulary context in the vocabulary context tree, drawn with a check image that
 * shows whether the policy item already uses that context. The constructor resolves the localized
 * name through the resource catalog. It then recursively creates a node for each child context
 * returned for the tree's vocabularies, so the whole hierarchy is built up front and recursion
 * stops at contexts with no children. The owning tree supplies the page context, the vocabularies
 * and the selected contexts.
 */
namespace PrireNor.UI.BusinessPolicies.Node
{
    using System.Collections;
    using System.Text;
    using PrireNor.Defs.AppDomains.Interfaces;
    using PrireNor.UI.BusinessPolicies.Tree;
    using PrireNor.UI.WFBiz.WPControls;
    using Prirenor.BusinessEntities.Rules.Policies;
    using Prirenor.Injection;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;

    /// <summary>
    /// Business policies tree node for a vocabulary context
    /// </summary>
    public class CBPVocabularyContextNode : CBPGenericNode
    {
        private CBPVocabularyContextTree parentControl;
        private VocabularyContext vocabularyContext;

        public CBPVocabularyContextNode(CBPGenericNode parentNode, CBPVocabularyContextTree parentControl, VocabularyContext vocabularyContext, string sImageBaseDirectory)
            : base(parentControl.PageContext, parentNode, ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(vocabularyContext.Guid, "DisplayName", vocabularyContext.DisplayName), sImageBaseDirectory)
        {
            imagePath = sImageBaseDirectory + "VocabularyContext.gif";
            // Cleared so that clicking the label runs no script; selection goes through the check
            // image instead.
            onClickSentence = "";
            this.parentControl = parentControl;
            this.vocabularyContext = vocabularyContext;
            hideChildren = true;

            foreach (VocabularyContext childContext in GetVocabularyContexts())
            {
                // Each child gets this node as parent and the same owning tree, so every level
                // reads the same vocabularies and selection.
                childNodes.Add(new CBPVocabularyContextNode(this, parentControl, childContext, sImageBaseDirectory));
            }
        }

        /// <summary>
        /// Gets the child vocabulary contexts
        /// </summary>
        public ArrayList GetVocabularyContexts()
        {
            return oPageContext.oBLBusinessPolicy.getVocabularyContexts(parentControl.Vocabularies, vocabularyContext.Guid);
        }

        protected override void GetNodeImage(WPTreeNodeStyle nodeStyle, StringBuilder title)
        {
            // The check image carries its state in BAChecked and the context GUID in BA_VC_ID for
            // the client script, and its src is also imagePath.
            title.AppendFormat("<img class=\"BACheckBox\" BAChecked=\"{0}\" BA_VC_ID=\"{1}\" src=\"{2}\" onclick=\"BACheckBoxClick(this, getVocabularyContextDefinitions)\" />", IsSelected() ? "true" : "false", vocabularyContext.Guid, imagePath);
            // imagePath is set in the constructor to a non-empty path, so the second icon is
            // written as well.
            if (imagePath.Length > 0)
            {
                title.AppendFormat("\t<img src='{0}' />\n", imagePath);
            }
        }

        private bool IsSelected()
        {
            // Matches by GUID with a linear scan. SelectedVocabularyContexts must not be null, and
            // an empty list leaves every node unchecked.
            foreach (VocabularyContext selectedContext in parentControl.SelectedVocabularyContexts)
            {
                if (selectedContext.Guid == vocabularyContext.Guid)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
