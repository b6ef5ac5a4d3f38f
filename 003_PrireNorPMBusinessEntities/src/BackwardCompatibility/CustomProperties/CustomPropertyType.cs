namespace PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties
{
	/// <summary>
	/// An enumeration that contains the possible custom property types.
	/// </summary>
    public enum CustomPropertyType{
		/// <summary>
		/// Long text.
		/// </summary>
		LongText,
		/// <summary>
		/// Text.
		/// </summary>
		Text,
		/// <summary>
		/// Number.
		/// </summary>
		Number,
		/// <summary>
		/// Date.
		/// </summary>
		Date,
		/// <summary>
		/// Image.
		/// </summary>
		Image,
		/// <summary>
		/// Combo.
		/// </summary>
		Combo,
		/// <summary>
		/// Radio button.
		/// </summary>
		Radio,
		/// <summary>
		/// Check.
		/// </summary>
		Check,
		/// <summary>
		/// Embedded file.
		/// </summary>
		FileEmbedded,
		/// <summary>
		/// Linked file.
		/// </summary>
		FileLinked,
		/// <summary>
		/// Link.
		/// </summary>
		Link,
		/// <summary>
		/// Table.
		/// </summary>
		Table,
		FilePath,
	}
}
