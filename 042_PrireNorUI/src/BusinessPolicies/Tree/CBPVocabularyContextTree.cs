using System;
using System.Collections;
using PrireNor.Defs.WFES;
using PrireNor.UI.WFBase;
using PrireNor.UI.BusinessPolicies.Node;
using Prirenor.MD.BusinessEntities.Policies;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Rules.Policies;

namespace PrireNor.UI.BusinessPolicies.Tree
{
	/// <summary>
	/// Class used for create the vocabulary context HTML tree
	/// </summary>
	public class CBPVocabularyContextTree
	{
		String sPathToBaseDirectory; // Physical image base directory
		CSite	oPageContext;		// PageContext used 
		ArrayList alVocabularies;
		List<VocabularyContext> alSelectedVocabularyContexts;

		public CSite PageContext
		{
			get {return oPageContext;}
			set {oPageContext = value;}
		}

		public ArrayList Vocabularies
		{
			get {return alVocabularies;}
			set {alVocabularies = value;}
		}

		public List<VocabularyContext> SelectedVocabularyContexts
		{
			get { return alSelectedVocabularyContexts; }
			set { alSelectedVocabularyContexts = value; }
		}

		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="oPageContext">Page context</param>
		public CBPVocabularyContextTree(CSite oPageContext,ArrayList alVocabularies, List<VocabularyContext> alSelectedVocabularyContexts, String sPathToBaseDirectory)
		{			
			this.oPageContext = oPageContext;
			this.alVocabularies = alVocabularies;
			this.alSelectedVocabularyContexts = alSelectedVocabularyContexts;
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
			// Guid.Empty is passed as the parent, so this loads the top-level contexts of the
			// given vocabularies.
			ArrayList alVocabularyContexts = oPageContext.oBLBusinessPolicy.getVocabularyContexts(this.alVocabularies, Guid.Empty);
            PrireNor.UI.WFBiz.WPControls.WPTree tree = new PrireNor.UI.WFBiz.WPControls.WPTree(sPathToBaseDirectory + "img/separador/", CResourceManager.RM.GetString("BusinessPolicies_Toolbox_VocabularyContext_Title"));
			tree.topMargin = 0;

			foreach (VocabularyContext oVocabularyContext in alVocabularyContexts)
			{
                // The node gets this tree as its owner instead of the page context. Reassigning
                // the tree's public properties therefore affects what the nodes can read.
                var oCBPVocabularyContextNode = new CBPVocabularyContextNode(null, this, oVocabularyContext, sImageBaseDirectory);
				tree.rootNodes.Add(oCBPVocabularyContextNode);
			}
			return tree.GetHTML();
		}

	}
}
