namespace PrireNor.Resources {
	/// <summary>
	/// Container for entity resource intances data
	/// </summary>
	public class CEntityResourceData
	{
		#region Attributes Definitions
        /// <summary>
        /// Primary key of this localized value row; compared with nothing here and set only through
        /// the constructor.
        /// </summary>
        private int m_iIdEntityResourceData;
        /// <summary>
        /// Identifies the entity instance the translation belongs to, so one metadata entry can
        /// carry a value per instance and language.
        /// </summary>
        private int m_iIdSurrogateKey;        
		private string m_sResourceValue;
		/// <summary>
		/// Whatever language instance the caller passes is kept as is; GetEntityDataByLanguage
		/// passes the same instance for every row it builds.
		/// </summary>
		private CLanguage m_Language;
		/// <summary>
		/// May be null when the source row had no attribute id, because GetEntityMetadata returns
		/// null in that case.
		/// </summary>
		private CEntityResourceMetadata m_MetaData;
		#endregion

		#region Constructors

		/// <summary>
		/// Creates a  new entity resource data
		/// </summary>
		/// <param name="iIdEntityResourceData">Entity resource data identifier</param>
        /// <param name="iIdSurrogateKey">Surrogate key</param>
        /// <param name="sResourceValue">Translated resur value</param>
        /// <param name="language">Language instance</param>
		/// <param name="metaData">Entity resource metadata</param>
        public CEntityResourceData(int iIdEntityResourceData, int iIdSurrogateKey, string sResourceValue, CLanguage language, CEntityResourceMetadata metaData)
		{
			this.m_iIdEntityResourceData = iIdEntityResourceData;
            this.m_iIdSurrogateKey = iIdSurrogateKey;			
			this.m_sResourceValue = sResourceValue;
			this.m_Language = language;
			this.m_MetaData = metaData;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets entity resource data id
		/// </summary>
		public int IdEntityResourceData 
		{
			get { return m_iIdEntityResourceData; }
	    }	
		
		/// <summary>
		/// Gets Surrogate key id
		/// </summary>
        public int IdSurrogateKey
		{
            get { return this.m_iIdSurrogateKey; }
		}
		
		/// <summary>
		/// Gets locale resource value
		/// </summary>
		public string Value
		{
			get { return this.m_sResourceValue; }
		}
		
		/// <summary>
		/// Gets language
		/// </summary>
		public CLanguage Language
		{
			get { return this.m_Language; }
		}
		
		/// <summary>
		/// Gets entity resource metadata
		/// </summary>
		public CEntityResourceMetadata MetaData
		{
			get { return this.m_MetaData; }
		}
		
		#endregion
	}
}
