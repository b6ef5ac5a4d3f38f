namespace PrireNor.Defs
{
	/// <summary>
	/// Alignment of a form field's caption or control (SPropertyForm.iLabelAlign / iValueAlign).
	/// Left..Justify are the numbers 067's CUserField.GetTdProp reads; TPED_UNKNOWN's number is not from the tree.
	/// </summary>
	public enum eAlignType
	{
		TPED_UNKNOWN = 1,
		TPED_LEFT = 2,
		TPED_CENTER = 3,
		TPED_RIGHT = 4,
		TPED_JUSTIFY = 5
	}

	/// <summary>The eAlignType numbers as constants of SPropertyForm.iLabelAlign (a byte).</summary>
	public static class LabelAlign
	{
		public const byte Auto = (byte)eAlignType.TPED_UNKNOWN;
		public const byte Left = (byte)eAlignType.TPED_LEFT;
		public const byte Center = (byte)eAlignType.TPED_CENTER;
		public const byte Right = (byte)eAlignType.TPED_RIGHT;
		public const byte Justified = (byte)eAlignType.TPED_JUSTIFY;
	}

	/// <summary>The eAlignType numbers as constants of SPropertyForm.iValueAlign (a byte).</summary>
	public static class ValueAlign
	{
		public const byte Auto = (byte)eAlignType.TPED_UNKNOWN;
		public const byte Left = (byte)eAlignType.TPED_LEFT;
		public const byte Center = (byte)eAlignType.TPED_CENTER;
		public const byte Right = (byte)eAlignType.TPED_RIGHT;
		public const byte Justified = (byte)eAlignType.TPED_JUSTIFY;
	}

	/// <summary>
	/// How a form field shows its caption (SPropertyForm.iTypeDisplayField). Numbers not from the tree,
	/// except that 042's print forms set 3 to show the bare field (TDIS_ONLYFIELD).
	/// </summary>
	public enum eDisplayType
	{
		TDIS_FIELDWITHLABEL = 1,
		TDIS_FIELDWITHOUTLABEL = 2,
		TDIS_ONLYFIELD = 3,
		TDIS_FIELDWITHLABELAFTER = 4,
		TDIS_FIELDLABELAFTER = 5
	}
}
