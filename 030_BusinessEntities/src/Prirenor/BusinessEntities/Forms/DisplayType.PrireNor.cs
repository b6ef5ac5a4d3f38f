/*
 * Five display modes numbered 1 to 5; 0 matches no member.
 */
using System.Web;

namespace PrireNor.BusinessEntities.Forms
{
	public enum DisplayType
	{
		Both = 1,
		Label = 2,
		Value = 3,
		Reversed = 4,
		Vertical = 5
	};
}
