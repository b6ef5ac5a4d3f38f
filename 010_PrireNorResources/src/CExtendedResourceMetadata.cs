namespace PrireNor.Resources {
	/// <summary>
	/// Container for extended resource metadata
	/// </summary>
	public class CExtendedResourceMetadata
	{
		#region Attributes Definitions
		/// <summary>
		/// Read-only; the name and id cannot drift apart after construction.
		/// </summary>
		private int m_iIdExtendedResourceMetadata;
		/// <summary>
		/// Not checked for null or duplicates here; uniqueness, if any, is left to storage.
		/// </summary>
		private string m_sResourceName;
		#endregion

		#region Properties

		/// <summary>
		/// Gets extended resource id
        /// </summary>
        public int IdExtendedResourceMetadata 
		{
            get { return this.m_iIdExtendedResourceMetadata; }
		}

		/// <summary>
		/// Gets Resource name
		/// </summary>
		public string ResourceName 
		{
			get { return this.m_sResourceName; }
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new extended resource metadata instance
		/// </summary>
        /// <param name="iIdExtendedResourceMetadata">Extended resource metadata identifier</param>
		/// <param name="sResourceName">Resource name</param>
        public CExtendedResourceMetadata(int iIdExtendedResourceMetadata, string sResourceName)
		{
            this.m_iIdExtendedResourceMetadata = iIdExtendedResourceMetadata;
			this.m_sResourceName = sResourceName;
		}
		#endregion
	}
}
