/*
 * Holds the vocabularies and selected vocabulary contexts handed in by the toolbox and turns them
 * into HTML for the components tab. During the Load event the page is cast to CSite. Each
 * Get...Tree method then builds a new tree object over that page context and its base directory,
 * and returns the tree's GetHTML output. The trees must be requested only after Load has run,
 * because before that oPageContext is null and reading PathToBaseDirectory throws
 * NullReferenceException. Only the definitions and context definitions trees use the vocabulary
 * lists.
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
    /// Components tab of the policy item toolbox
    /// </summary>
    public class CPolicyItemComponents : UserControl
    {
        protected PolicyItemComponent itemComponent1;
        protected PolicyItemComponent contextDefinitions;
        protected PolicyItemComponent functionsBar;
        protected PolicyItemComponent libraryFunctionsBar;
        protected PolicyItemComponent operatorsBar;
        protected PolicyItemComponent definitionsItemBar;
        protected PolicyItemComponent contextDefinitionsBar;

        private CSite oPageContext;
        /// <summary>
        /// Set by the toolbox before rendering and passed unchanged to the definitions and context
        /// definitions trees.
        /// </summary>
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

        private void Page_Load(object sender, EventArgs e)
        {
            // Direct cast: a page that is not a CSite throws InvalidCastException here.
            oPageContext = (CSite)this.Page;
        }

        protected override void OnInit(EventArgs e)
        {
            // Attaching the handler during Init registers it before the Load phase raises
            // Page_Load.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new EventHandler(Page_Load);
        }

        public string GetDefinitionsTree()
        {
            return new CBPDefinitionTree(oPageContext, alVocabularies, oPageContext.PathToBaseDirectory).GetHTML();
        }

        public string GetContextDefinitionsTree()
        {
            // Unlike the definitions tree, this tree also receives the selected vocabulary
            // contexts.
            return new CBPContextDefinitionTree(oPageContext, alVocabularies, alSelectedVocabularyContexts, oPageContext.PathToBaseDirectory).GetHTML();
        }

        public string GetOperatorsTree()
        {
            return new CBPOperatorTree(oPageContext, oPageContext.PathToBaseDirectory).GetHTML();
        }

        public string GetFunctionsTree()
        {
            return new CBPFunctionTree(oPageContext, oPageContext.PathToBaseDirectory).GetHTML();
        }

        public string GetLibraryFunctionsTree()
        {
            return new CBPLibraryFunctionTree(oPageContext, oPageContext.PathToBaseDirectory).GetHTML();
        }
    }
}
