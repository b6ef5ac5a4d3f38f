namespace PrireNor.PM.BusinessEntities.Common
{
	/// <summary>
	/// Specifies the type of clone.
	/// </summary>
    public enum CloneType
    {
		/// <summary>
		/// Cloned item.
		/// </summary>
        Clone,
		/// <summary>
		/// Copied reference to source object.
		/// </summary>
        CopyReference,
		/// <summary>
		/// For collection items.
		/// </summary>
        CollectionCloneItems,
		/// <summary>
		/// No copy will be made. The target object will point to the source object.
		/// </summary>
        NoCopy
    }
}
