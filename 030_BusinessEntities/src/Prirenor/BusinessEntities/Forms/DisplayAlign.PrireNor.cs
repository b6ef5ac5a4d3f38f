/*
 * Five alignments numbered 1 to 5; 0 matches no member.
 */
using System.Web;

namespace PrireNor.BusinessEntities.Forms
{
	public enum DisplayAlign
	{
		Default = 1,
		Left = 2,
		Center = 3,
		Right = 4,
		Justify = 5
	};
}
