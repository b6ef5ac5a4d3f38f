/*
 * Builds a titled tree of the constant definitions for an application, process and workflow id.
 * GetHTML first asks the service whether the current credential can view vocabulary data. If it
 * can, the tree gets one constant definition node per sorted definition, or a message when there
 * are none; otherwise it gets a single permission message. IsEditable and IsVisible each make
 * their own permission call.
 */
using System;
using System.Collections;
using PrireNor.Defs;
using PrireNor.UI.WFBase;
using PrireNor.UI.BusinessPolicies.Node;
using PrireNor.UI.WFBiz.WPControls;
using PrireNor.Defs.WFES;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.BusinessEntities.Rules.Policies;

namespace PrireNor.UI.BusinessPolicies.Tree
{
	/// <summary>
	/// Class used for create the vocabulary HTML tree
	/// </summary>
	public class CBPVocabularyTree
	{
		string sPathToBaseDirectory; // Physical image base directory
		/// <summary>
		/// The three ids are passed together to every definition and permission lookup.
		/// </summary>
		int idApplication;
		int idProcess;
		int idWorkflow;
		CSite	oPageContext;		// PageContext used 


		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="oPageContext">Page context</param>
		public CBPVocabularyTree(CSite oPageContext, int idApplication, int idProcess, int idWorkflow, string sPathToBaseDirectory)
		{			
			this.oPageContext = oPageContext;
			this.idApplication = idApplication;
			this.idProcess = idProcess;
			this.idWorkflow = idWorkflow;
			this.sPathToBaseDirectory = sPathToBaseDirectory;
		}

		/// <summary>
		/// GetHTML method for CBPTree. Retrieves an html string to show the current applicaation
		/// </summary>
		/// <returns>
		/// Return an String with basic html tags
		/// </returns>
		public String GetHTML()
		{				
			string sImageBaseDirectory = sPathToBaseDirectory + "img/BusinessPolicies/";
			WPTree tree = new WPTree(sPathToBaseDirectory + "img/separador/",CResourceManager.RM.GetString("BusinessPolicies_ConstantDefinitions"));
			tree.topMargin = 0;

			 // A user without view permission sees only the message node, and no definitions are
			 // fetched.
			 if (IsVisible())
			 {
				 ArrayList alConstantDefinitions = GetSortedConstantDefinition();

				 foreach (VocabularyDefinition oVocabularyDefinition in alConstantDefinitions)
				 {
					 tree.rootNodes.Add(new CBPConstantDefinitionNode(oPageContext, null, oVocabularyDefinition, sImageBaseDirectory));
				 }

				 if (alConstantDefinitions.Count == 0)
				 {
					 CBPGenericNode oCBPMessageNode = new CBPGenericNode(oPageContext, null, CResourceManager.RM.GetString("BusinessPolicies_NoMoreConstantDefinitions"), sImageBaseDirectory);
					 tree.rootNodes.Add(oCBPMessageNode);
				 }
			 }
			 else
			 {
				 CBPGenericNode oCBPMessageNode = new CBPGenericNode(oPageContext, null, CResourceManager.RM.GetString("BusinessPolicies_NoHavePermisionToViewConstantDefinitions"), sImageBaseDirectory);
				 tree.rootNodes.Add(oCBPMessageNode);
			 }
			return tree.GetHTML();
		}

		/// <summary>
		/// Get the constant definitions sorted
		/// </summary>
		/// <returns></returns>
		private ArrayList GetSortedConstantDefinition()
		{
			ArrayList constantList = GetConstantDefinitions();
			// ArrayList.Sort sorts in place using each element's IComparable implementation, so
			// the definition type's own comparison sets the order. It throws
			// InvalidOperationException if the elements can't be compared.
			constantList.Sort();
			return constantList;
		}

		public ArrayList GetConstantDefinitions()
		{            
			// Returns the definitions unsorted; GetHTML gets display order through
			// GetSortedConstantDefinition.
			return oPageContext.oBLBusinessPolicy.getConstantDefinitions(this.idApplication, this.idProcess, this.idWorkflow);
		}

		public bool IsEditable()
		{
			VocabularyPermissions permission = oPageContext.oBLBusinessPolicy.getVocabularyPermissions(
                this.idApplication, this.idProcess, this.idWorkflow, (ICredential)oPageContext.oUser.Credential);
			// Uses bCanModifyRecords, while IsVisible reads bCanViewData from a separate call with
			// the same arguments.
			return permission.bCanModifyRecords;
		}

		public bool IsVisible()
		{
			VocabularyPermissions permission = oPageContext.oBLBusinessPolicy.getVocabularyPermissions(
                this.idApplication, this.idProcess, this.idWorkflow, (ICredential)oPageContext.oUser.Credential);
			return permission.bCanViewData;
		}

	}
}
