/*
 * Builds the tree node for one constant vocabulary definition. It shows an HTML-encoded display
 * name looked up in the resource catalog by the definition's Guid, opens editConstantDefinition on
 * click, and records the override flag, object type and Guid in the overridable base fields.
 */
using System;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.MD.BusinessEntities.Policies;
using PrireNor.UI.WFBase;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Defs.AppDomains.Interfaces;

namespace PrireNor.UI.BusinessPolicies.Node
{
	/// <summary>
	/// Represent the Constant definition Node
	/// </summary>
	public class CBPConstantDefinitionNode : CBPOverridableNode
	{
		
		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="oPageContext">Current page context</param>
		/// <param name="definition">Constant definition</param>
		public CBPConstantDefinitionNode(CSite oPageContext, CBPGenericNode parentNode, VocabularyDefinition definition, string sImageBaseDirectory) : base(oPageContext, parentNode, definition.DisplayName, sImageBaseDirectory)
		{


		    // The name is encoded because it is written into node HTML; the catalog call also
		    // receives definition.DisplayName next to the Guid and the "DisplayName" key.
		    displayName = System.Web.HttpUtility.HtmlEncode(ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(definition.Guid, "DisplayName", definition.DisplayName));

			imagePath = sImageBaseDirectory + "Definition.gif";
			// Assigned with =, which replaces any click script the base constructor built.
			onClickSentence = "editConstantDefinition(this, \"" + definition.Guid + "\")";
			this._inOverride = definition.InOverride;
			this._objectType = EOverridablePolicyObject.Definition;
			this._guidObject = definition.Guid;

		}
	}
}
