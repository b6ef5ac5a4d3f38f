using Prirenor.BusinessEntities.Forms;

namespace PrireNor.UI.WFBiz
{
	/// <summary>
	/// Field types of the event forms' required checks (CEventMagicForm.RequiredJS switches on
	/// SPropertyForm.iType, a render type). The names that match a RenderType take its number;
	/// LONG, FLOAT, GRID and MASK have none, and their numbers match no render type.
	/// </summary>
	internal static class eMAttributeType
	{
		public const int TEXT = (int)RenderType.Text;
		public const int MEMO = (int)RenderType.TextEx;
		public const int INTEGER = (int)RenderType.Numeric;
		public const int DATE = (int)RenderType.Date;
		public const int COMBOBOX = (int)RenderType.Combo;
		public const int OPTION = (int)RenderType.Radio;
		public const int CHECKBOX = (int)RenderType.Check;
		public const int BOOLEAN = (int)RenderType.YesNo;
		public const int FILE = (int)RenderType.Upload;
		public const int LETTER = (int)RenderType.Letter;
		public const int LIST = (int)RenderType.List;
		public const int LONG = -1;
		public const int FLOAT = -2;
		public const int GRID = -3;
		public const int MASK = -4;
	}
}
