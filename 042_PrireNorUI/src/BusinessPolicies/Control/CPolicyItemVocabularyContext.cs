/*
 * Renders the vocabulary context tab as a tree of the contexts available in the given
 * vocabularies, and passes along the contexts the item already uses so the nodes can show them
 * checked. The toolbox sets Vocabularies and SelectedVocabularyContexts, and the Load event
 * captures the page as CSite. GetVocabularyContextTree then builds a new tree and returns its
 * HTML. If the tree or PathToBaseDirectory is requested before Load, oPageContext is still null
 * and the call throws.
 */
namespace PrireNor.UI.BusinessPolicies.Control
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Web.UI;
    using PrireNor.UI.BusinessPolicies.Tree;
    using PrireNor.UI.WFBase;
    using Prirenor.BusinessEntities.Rules.Policies;

    /// <summary>
    /// Vocabulary context tab of the policy item toolbox
    /// </summary>
    public class CPolicyItemVocabularyContext : UserControl
    {
        private CSite oPageContext;
        private ArrayList alVocabularies;
        private List<VocabularyContext> alSelectedVocabularyContexts;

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

        public string PathToBaseDirectory
        {
            get
            {
                return oPageContext.PathToBaseDirectory;
            }
        }

        public List<VocabularyContext> SelectedVocabularyContexts
        {
            get
            {
                return alSelectedVocabularyContexts;
            }
            set
            {
                alSelectedVocabularyContexts = value;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new EventHandler(Page_Load);
        }

        private void Page_Load(object sender, EventArgs e)
        {
            // Direct cast: a page that is not a CSite throws InvalidCastException.
            oPageContext = (CSite)this.Page;
        }

        public string GetVocabularyContextTree()
        {
            return new CBPVocabularyContextTree(oPageContext, alVocabularies, alSelectedVocabularyContexts, oPageContext.PathToBaseDirectory).GetHTML();
        }
    }
}
