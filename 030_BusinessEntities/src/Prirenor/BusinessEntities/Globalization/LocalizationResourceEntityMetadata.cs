/*
 * Maps LGENTITYMETADATA rows for LINQ to SQL. Each row is tied to an attribute through IdAttrib
 * and owns its translated values in Data. Data is the one-to-many side of the relationship, whose
 * elements are LocalizationResourceEntityData entries associated on idLgEntityMetadata.
 */
using System.Collections.Generic;
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Globalization
{
	#region Localization/LgEntityMetadata

	[Table(Name = "LGENTITYMETADATA")]
	public class LocalizationResourceEntityMetadata
	{
		#region Attributes

		private int _id;
		private int _idAttrib;
		private Guid _guid;
		private MetadataState _deploymentState;
		/// <summary>
		/// Initialised to an empty list, so Data can be read or appended to on a new object;
		/// assigning Data swaps out the whole list.
		/// </summary>
		private List<LocalizationResourceEntityData> data = new List<LocalizationResourceEntityData>();

		#endregion Attributes

		#region Properties

		/// <summary>
		/// Database-generated key, so it is only meaningful after the row has been inserted.
		/// </summary>
		[Column(Name = "idLgEntityMetadata", IsPrimaryKey = true, IsDbGenerated = true)]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		} //Property idLgEntityMetadata

		[Column(Name = "idAttrib")]
		public int IdAttrib
		{
			get { return _idAttrib; }
			set { _idAttrib = value; }
		} //Property idAttrib

		[Column(Name = "guidLgEntityMetadata")]
		public Guid Guid
		{
			get { return _guid; }
			set { _guid = value; }
		} //Property guidLgEntityMetadata

		[Column(Name = "dplyLgEntityMetadata")]
		public MetadataState DeploymentState
		{
			get { return _deploymentState; }
			set { _deploymentState = value; }
		} //Property dplyLgEntityMetadata

		[Association(OtherKey = "idLgEntityMetadata")]
		public List<LocalizationResourceEntityData> Data
        {
			get { return data; }
			set { data = value; }
		} //Property data

		#endregion Properties
	}

	#endregion Localization/LgEntityMetadata
}
