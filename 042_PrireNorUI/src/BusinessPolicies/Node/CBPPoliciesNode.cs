using PrireNor.UI.WFBase;

namespace PrireNor.UI.BusinessPolicies.Node
{
	/// <summary>
	/// 	TreeNode context sorter to refer to the business policies group node
	/// </summary>
	public class CBPPoliciesNode : CBPGenericNode
	{
		#region Constructors

		/// <summary>
		/// Standard constructor for the business policies group node
		/// </summary>
		/// <param name="oPageContext">- 	Page that belongs to the tree where this node is in</param>
		/// <param name="parentNode">- 		If there is a parent node for that node</param>
		/// <param name="sDisplayName">-		String with the display name. Must be already translated</param>
		/// <param name="sImageBaseDirectory">- 	Base directory for getting the node image.</param>
		public CBPPoliciesNode(CSite oPageContext, CBPGenericNode parentNode, string sDisplayName, string sImageBaseDirectory)
			: base(oPageContext, parentNode, sDisplayName, sImageBaseDirectory)
		{
			imagePath = sImageBaseDirectory + "BusinessPolicies.gif";
			// The group starts collapsed.
			hideChildren = true;
		}

		/// <summary>
		/// Standard constructor for the business policies group node
		/// </summary>
		/// <param name="oPageContext">- 	Context of the page containing the object</param>
		/// <param name="parentNode">- 		If the node has a Parent, this is it, otherwise, if it's the farest ancestor (root) pass null</param>
		/// <param name="idApplication">- 	The current application id</param>
		/// <param name="sDisplayName">- 		String with the display name. Must be already translated</param>
		/// <param name="sImageBaseDirectory">- 	Base directory for getting the node image.</param>
		public CBPPoliciesNode(CSite oPageContext, CBPGenericNode parentNode, int idApplication, string sDisplayName, string sImageBaseDirectory)
			: base(oPageContext, parentNode, sDisplayName, sImageBaseDirectory)
		{
			// The loader call is appended after the default hide-and-toggle script, so it runs
			// after the toggle on each click.
			this.onClickSentence += "GetElementTree(this, \"AppPolicyNode\",\"" + idApplication + "\");";
			imagePath = sImageBaseDirectory + "BusinessPolicies.gif";
			hideChildren = true;
		}

		#endregion Constructors
	}
}
