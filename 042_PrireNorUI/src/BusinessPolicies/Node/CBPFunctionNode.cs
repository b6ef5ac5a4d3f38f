using Prirenor.Interfaces.Rules;
using PrireNor.UI.WFBase;

namespace PrireNor.UI.BusinessPolicies.Node
{
	/// <summary>
	/// 	Business policies tree node
	/// </summary>
    public class CBPFunctionNode : CBPDraggableNode
	{
		#region Constructors

		/// <summary>
		/// Node constructor by function object
		/// </summary>
		/// <param name="oPageContext"></param>
		/// <param name="parentNode"></param>
		/// <param name="function"></param>
		/// <param name="sImageBaseDirectory"></param>
		public CBPFunctionNode(CSite oPageContext, CBPGenericNode parentNode, FunctionManagerVO function, string sImageBaseDirectory)
			: base(oPageContext, parentNode, function.DisplayName, sImageBaseDirectory)
		{
			// The "FUN-" prefix keeps function ids apart from the other node ids in the tree.
			imagePath = sImageBaseDirectory + "Function.gif";
			sElementID = "FUN-" + function.Id.ToString();
			// Clearing the click sentence turns off the inherited expand and collapse behaviour.
			this.onClickSentence = "";
            sAdditionalInfo = "BANodeType=\"fun\"";
		}

		#endregion
	}
}
