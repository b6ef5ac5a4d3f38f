/*
 * Maps one translated value of LGENTITYDATA for LINQ to SQL. ResValue holds the text for a
 * language (IdLgLanguage) and an entity metadata entry (IdLgEntityMetadata), together with a
 * string IdSurrogateKey. The properties only hold values.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Globalization
{
	#region LocalizationResourceEntityData

	[Table(Name = "LGENTITYDATA")]
	public class LocalizationResourceEntityData
	{
		#region Attributes

		private int _id;
		private int _idLgLanguage;
		private long _idLgEntityMetadata;
		private string _idSurrogateKey;
		private string _resValue;
		private Guid _guid;
		private MetadataState _deploymentState;

		#endregion Attributes

		#region Properties

		/// <summary>
		/// Database-generated key, read back into this property after SubmitChanges.
		/// </summary>
		[Column(Name = "idLgEntityData", IsPrimaryKey = true, IsDbGenerated = true)]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		} //Property idLgEntityData

		[Column(Name = "idLgLanguage")]
		public int IdLgLanguage
		{
			get { return _idLgLanguage; }
			set { _idLgLanguage = value; }
		} //Property idLgLanguage

		[Column(Name = "idLgEntityMetadata")]
		public long IdLgEntityMetadata
		{
			get { return _idLgEntityMetadata; }
			set { _idLgEntityMetadata = value; }
		} //Property idLgEntityMetadata

        /// <summary>
        /// A string here, unlike the int of the same name in LocalizationResourceMDData, so keys
        /// compare as text. Both this and ResValue are non-null columns and must be set before an
        /// insert.
        /// </summary>
        [Column(Name = "idSurrogateKey", CanBeNull = false)]
		public string IdSurrogateKey
		{
			get { return _idSurrogateKey; }
			set { _idSurrogateKey = value; }
		} //Property idSurrogateKey

        [Column(Name = "resValue", CanBeNull = false)]
		public string ResValue
		{
			get { return _resValue; }
			set { _resValue = value; }
		} //Property resValue

		[Column(Name = "guidLgEntityData")]
		public Guid Guid
		{
			get { return _guid; }
			set { _guid = value; }
		} //Property guidLgEntityData

		[Column(Name = "dplyLgEntityData")]
		public MetadataState DeploymentState
		{
			get { return _deploymentState; }
			set { _deploymentState = value; }
		} //Property dplyLgEntityData

		#endregion Properties
	}

	#endregion Localization/LgEntityData
}
