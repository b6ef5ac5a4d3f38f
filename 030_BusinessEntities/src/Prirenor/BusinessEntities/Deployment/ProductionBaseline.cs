/*
 * Maps a BADPLPRODBASELINE row for LINQ to SQL: a named, versioned record with a creation date, a
 * binary BasicContent column and a deployment state. Its larger payload is a single
 * ProductionBaselineData row reached through Content, matched where that row's
 * IdProductionBaseline equals this Id.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Deployment
{
	[Table(Name = "BADPLPRODBASELINE")]
	public class ProductionBaseline
	{
		#region Private members

		private int _id;
		private Guid _guid;
		private string _name;
		private int _version;
		private DateTime _creationDate;
		private byte[] _basicContent;
		private MetadataDeploymentState _deploymentState;
		private ProductionBaselineData _content;

		#endregion

		#region Getters and Setters
		[Column(Name = "idProdBaseline", IsDbGenerated = true, IsPrimaryKey=true)]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		[Column(Name = "guidProdBaseline")]
		public Guid Guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		/// <summary>
		/// CanBeNull = false declares pbName non-nullable in the mapping, so Name must hold a value
		/// before the row is inserted.
		/// </summary>
		[Column(Name = "pbName", CanBeNull = false)]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		[Column(Name = "pbVersion")]
		public int Version
		{
			get { return _version; }
			set { _version = value; }
		}

		[Column(Name = "pbCreationDate")]
		public DateTime CreationDate
		{
			get { return _creationDate; }
			set { _creationDate = value; }
		}

		[Column(Name = "pbBasicData")]
		public byte[] BasicContent
		{
			get { return _basicContent; }
			set { _basicContent = value; }
		}

		[Column(Name = "dplyProdBaseline")]
		public MetadataDeploymentState DeploymentState
		{
			get { return _deploymentState; }
			set { _deploymentState = value; }
		}

		/// <summary>
		/// One-to-one link keyed from this side's Id; ProductionBaselineData.Owner declares the
		/// same join in the other direction.
		/// </summary>
		[Association(ThisKey = "Id", OtherKey = "IdProductionBaseline")]
		public ProductionBaselineData Content
		{
			get { return _content; }
			set { _content = value; }
		}
		#endregion

	}
}
