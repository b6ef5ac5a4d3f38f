using System;

namespace PrireNor.Resources {
	/// <summary>
	/// Container for entity resource metadata
	/// </summary>
	public class CEntityResourceMetadata
	{
		#region Attribute Definitions
		/// <summary>
		/// Key of the entity metadata row; DeleteEntityMetadata refuses to delete it while entity
		/// data rows still reference it.
		/// </summary>
		private int m_iIdLGEntityMetadata;
		/// <summary>
		/// Only built when the row's attribute column is not null, so a constructed instance always
		/// has a real attribute id.
		/// </summary>
		private int m_iIdAttrib;
		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new entity resource metadata
		/// </summary>
		/// <param name="iIdLGEntityMetadata">Language Entity metadata</param>
		/// <param name="iIdAttrib">Entity attribute identifier</param>
		public CEntityResourceMetadata(int iIdLGEntityMetadata, int iIdAttrib)
		{
			this.m_iIdLGEntityMetadata = iIdLGEntityMetadata;
			this.m_iIdAttrib = iIdAttrib;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets language entity data id
		/// </summary>
		public int IdLGEntityMetadata 
		{
			get { return m_iIdLGEntityMetadata; }
		}

		/// <summary>
		/// Gets entity attribute id
		/// </summary>
		public int IdAttrib
		{
			get { return m_iIdAttrib; }
		}
		#endregion
	}
}
