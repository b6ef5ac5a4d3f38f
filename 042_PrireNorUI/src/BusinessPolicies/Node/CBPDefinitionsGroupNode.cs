using PrireNor.UI.WFBase;

namespace PrireNor.UI.BusinessPolicies.Node
{
	/// <summary>
	/// Group node for render functions and operators
	/// </summary>
	public class CBPDefinitionsGroupNode : CBPGenericNode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CBPDefinitionsGroupNode" /> class.
		/// </summary>
		/// <param name="oPageContext">
		/// Context of the current page.
		/// </param>
		/// <param name="parentNode">
		/// Parent node object.
		/// </param>
		/// <param name="sDisplayName">
		/// String with the diplay name.
		/// </param>
		/// <param name="sImageBaseDirectory">
		/// String with the image base directory.
		/// </param>
		/// <param name="sImage">
		/// String that gives the location of the image inside of the base directory, relative to it.
		/// </param>
		public CBPDefinitionsGroupNode(CSite oPageContext, CBPGenericNode parentNode, string sDisplayName, string sImageBaseDirectory, string sImage) : base(oPageContext, parentNode, sDisplayName, sImageBaseDirectory)
		{
			// The image path is a plain concatenation, so the base directory must end with a
			// separator.
			imagePath = sImageBaseDirectory + sImage;
			// An empty click handler replaces the inherited toggle script, so clicking the group
			// label does nothing.
			this.onClickSentence = "";
		}
	}
}
