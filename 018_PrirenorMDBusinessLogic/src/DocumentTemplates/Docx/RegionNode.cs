using Aspose.Words;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates.Docx
{
	/// <summary>
	/// An open Foreach region while tags are collected: the run holding its tag and the tag name.
	/// </summary>
	internal class RegionNode
	{
		public Node MatchNode { get; set; }

		public string TagName { get; set; }
	}
}
