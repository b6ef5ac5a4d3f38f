/*
 * Maps LGMDDATA rows for LINQ to SQL. Each row is one translated ResValue for a language, a
 * metadata entry (IdLgMetadata) and an integer surrogate key. It is the element type of
 * LocalizationResourceMetadata.Data.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Globalization
{
	#region Localization/LgMdData

	[Table(Name = "LGMDDATA")]
	public class LocalizationResourceMDData
	{
		#region Attributes

		private int _id;
		private int _idLgMetadata;
		private int _idLgLanguage;
		private int _idSurrogateKey;
		private string _resValue;
		private Guid _guid;
		private MetadataState _deploymentState;

		#endregion Attributes

		#region Properties

		/// <summary>
		/// Database-generated key; any value set before the insert is replaced by the one the
		/// database assigns.
		/// </summary>
		[Column(Name = "idLgMdData", IsPrimaryKey = true, IsDbGenerated = true)]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		/// <summary>
		/// Holds the key of the LocalizationResourceMetadata row this translation belongs to.
		/// </summary>
		[Column(Name = "idLgMetadata")]
		public int IdLgMetadata
		{
			get { return _idLgMetadata; }
			set { _idLgMetadata = value; }
		}

		[Column(Name = "idLgLanguage")]
		public int IdLgLanguage
		{
			get { return _idLgLanguage; }
			set { _idLgLanguage = value; }
		}

		[Column(Name = "idSurrogateKey")]
		public int IdSurrogateKey
		{
			get { return _idSurrogateKey; }
			set { _idSurrogateKey = value; }
		}

		[Column(Name = "resValue", CanBeNull = false)]
		public string ResValue
		{
			get { return _resValue; }
			set { _resValue = value; }
		}

		[Column(Name = "guidLgMdData")]
		public Guid Guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		[Column(Name = "dplyLgMdData")]
		public MetadataState DeploymentState
		{
			get { return _deploymentState; }
			set { _deploymentState = value; }
		}

		#endregion Properties
	}

	#endregion Localization/LgMdData
}
