/*
 * Maps LGMETADATA rows for LINQ to SQL. Each row carries a required field name and metadata name,
 * plus a list of LocalizationResourceMDData translations reached through an association on
 * idLgMetadata. The properties only store their values.
 */
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Globalization
{
	#region Localization/LgMetadata

	/// <summary>
	/// Describes one translatable field (FieldName) of a table (IdPrirenorTable), with its
	/// translations in Data.
	/// </summary>
	[Table(Name = "LGMETADATA")]
	public class LocalizationResourceMetadata
	{
		#region Attributes

		private int _id;
		private string _fieldName;
		private int _idPrirenorTable;
		private string _nameMetadata;
		/// <summary>
		/// Starts empty, so translations can be added to a new object before it is saved.
		/// </summary>
		private List<LocalizationResourceMDData> data = new List<LocalizationResourceMDData>();

		#endregion Attributes

		#region Properties

		/// <summary>
		/// Primary key without IsDbGenerated, so the caller assigns the id before inserting.
		/// </summary>
		[Column(Name = "idLgMetadata", IsPrimaryKey = true)]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		[Column(Name = "fieldName", CanBeNull = false)]
		public string FieldName
		{
			get { return _fieldName; }
			set { _fieldName = value; }
		}

		[Column(Name = "idPrirenorTable")]
		public int IdPrirenorTable
		{
			get { return _idPrirenorTable; }
			set { _idPrirenorTable = value; }
		}

		[Column(Name = "nameMetadata", CanBeNull = false)]
		public string NameMetadata
		{
			get { return _nameMetadata; }
			set { _nameMetadata = value; }
		}

		[Association(OtherKey = "idLgMetadata")]
		public List<LocalizationResourceMDData> Data
		{
			get { return data; }
			set { data = value; }
		}

		#endregion Properties
	}

	#endregion Localization/LgMetadata
}
