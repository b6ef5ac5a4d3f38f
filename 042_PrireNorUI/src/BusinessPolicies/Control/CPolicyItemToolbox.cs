/*
 * Coordinates the three tabs of the policy item editor: properties, vocabulary context and
 * components. The host sets PolicyItem and then calls LoadControls. LoadControls resolves the
 * page, loads the vocabularies of the item's policy and passes the item and the lists down to each
 * tab. The toolbox and both tabs that receive the vocabularies list and the item's
 * VocabularyContexts list share the same list instances. GetTabNames produces client script that
 * names the tabs by index.
 */
namespace PrireNor.UI.BusinessPolicies.Control
{
    using System;
    using System.Collections;
    using System.Web.UI;
    using PrireNor.UI.WFBase;
    using Prirenor.BusinessEntities.Rules.Policies;

    /// <summary>
    /// Toolbox shown while editing a policy item
    /// </summary>
    public class CPolicyItemToolbox : UserControl
    {
        private CSite oPageContext;
        private ArrayList alVocabularies;
        private PolicyItemVO policyItem;

        protected CPolicyItemProperties itemProperties;
        protected CPolicyItemVocabularyContext itemVocabularyContext;
        protected CPolicyItemComponents itemComponents;

        public ArrayList Vocabularies
        {
            get
            {
                return alVocabularies;
            }
            set
            {
                alVocabularies = value;
            }
        }

        public PolicyItemVO PolicyItem
        {
            get
            {
                return policyItem;
            }
            set
            {
                policyItem = value;
            }
        }

        public CPolicyItemProperties ItemProperties
        {
            get
            {
                return itemProperties;
            }
        }

        public CPolicyItemVocabularyContext ItemVocabularyContext
        {
            get
            {
                return itemVocabularyContext;
            }
        }

        public CPolicyItemComponents ItemComponents
        {
            get
            {
                return itemComponents;
            }
        }

        public string PathToBaseDirectory
        {
            get
            {
                return oPageContext.PathToBaseDirectory;
            }
        }

        public void LoadControls()
        {
            // Must run first, because LoadVocabularies and PathToBaseDirectory both read
            // oPageContext.
            oPageContext = (CSite)this.Page;
            LoadVocabularies();
            // The properties tab needs its item before its own LoadControls can fill the fields.
            itemProperties.PolicyItem = policyItem;
            itemProperties.LoadControls();
            itemVocabularyContext.Vocabularies = alVocabularies;
            // Both tabs receive the same list object, so a change made through one is visible
            // through the other.
            itemVocabularyContext.SelectedVocabularyContexts = policyItem.VocabularyContexts;
            itemComponents.Vocabularies = alVocabularies;
            itemComponents.SelectedVocabularyContexts = policyItem.VocabularyContexts;
        }

        public string GetTabNames()
        {
            // Emits three JavaScript assignments with indices 0 to 2. Each wraps a localized
            // resource string in single quotes and ends with CRLF.
            return "TabNames[0]='" + CResourceManager.RM.GetString("BusinessPolicies_Toolbox_Properties") + "';\r\n"
                + "TabNames[1]='" + CResourceManager.RM.GetString("BusinessPolicies_Toolbox_VocabularyContext") + "';\r\n"
                + "TabNames[2]='" + CResourceManager.RM.GetString("BusinessPolicies_Toolbox_Components") + "';\r\n";
        }

        private void LoadVocabularies()
        {
            // Nullable .Value throws InvalidOperationException when the policy version has no
            // policy GUID.
            Guid guidPolicy = policyItem.PolicyVersion.GuidPolicy.Value;
            alVocabularies = oPageContext.oBLBusinessPolicy.getVocabulariesForPolicy(guidPolicy);
        }

        /// <summary>
        /// Reads the same GUID as LoadVocabularies, but from the item passed in rather than from
        /// the field.
        /// </summary>
        protected Guid GetPolicyId(PolicyItemVO policyItem)
        {
            return policyItem.PolicyVersion.GuidPolicy.Value;
        }
    }
}
