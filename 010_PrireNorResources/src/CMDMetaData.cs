using System;

namespace PrireNor.Resources {
	
	/// <summary>
	/// Container for metadata localization instances
	/// </summary>
	public class CMDMetaData
	{
		#region Attribute Definitions
		/// <summary>
		/// Key of the field localization metadata; settable, so it can differ from what is stored.
		/// </summary>
		private int m_iIdMDMetaData;
		/// <summary>
		/// Name of the field being localized, as read from the FieldName column.
		/// </summary>
		private string m_sFieldName;
		/// <summary>
		/// Owning table id; with the field name it identifies the metadata, as
		/// GetIdMetadataLocalization looks it up by that pair.
		/// </summary>
		private int m_iIdPrireNorTable;
		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new metadata localization instance
		/// </summary>
		/// <param name="iIdMDMetaData">Identifier</param>
		/// <param name="sFieldName">Field name</param>
		/// <param name="iIdPrireNorTable">Prirenor table identifier</param>
		public CMDMetaData(int iIdMDMetaData, string sFieldName, int iIdPrireNorTable)
		{
			this.m_iIdMDMetaData = iIdMDMetaData;
			this.m_sFieldName = sFieldName;
			this.m_iIdPrireNorTable = iIdPrireNorTable;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets metadata localizaiton id
		/// </summary>
		public int IdMDMetaData 
		{
			get { return m_iIdMDMetaData; }
			set { m_iIdMDMetaData = value; }
		}

		/// <summary>
		/// Gets or sets field name
		/// </summary>
		public string FieldName
		{
			get { return m_sFieldName; }
			set { m_sFieldName = value; }
		}
		
		/// <summary>
		/// Gets or sets PrireNor table identifier
		/// </summary>
		public int IdPrireNorTable
		{
			get { return m_iIdPrireNorTable; }
			set { m_iIdPrireNorTable = value; }
		}
		#endregion

	}
}
