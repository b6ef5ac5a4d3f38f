/*
 * Maps a BADPLPRODTODEVREBASE row for LINQ to SQL: a named rebase record with a creation date,
 * binary BasicContent and a deployment state. ProductionToDevelopmentMerge refers back to it
 * through its IdProductionToDevelopmentRebase column. Its payload is the
 * ProductionToDevelopmentRebaseData row reached through Content.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Deployment
{
	[Table(Name = "BADPLPRODTODEVREBASE")]
	public class ProductionToDevelopmentRebase
	{
		#region Private members

		private int _id;
		private Guid _guid;
		private string _name;
		private DateTime _creationDate;
		private byte[] _basicContent;
		private MetadataDeploymentState _deploymentState;
		private ProductionToDevelopmentRebaseData _content;
		#endregion

		#region Getters and Setters
		[Column(Name = "idProdToDevRebase", IsDbGenerated = true, IsPrimaryKey=true)]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		[Column(Name = "guidProdToDevRebase")]
		public Guid Guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		/// <summary>
		/// CanBeNull = false declares pdrName non-nullable, so Name must hold a value before
		/// insert.
		/// </summary>
		[Column(Name = "pdrName", CanBeNull = false)]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		[Column(Name = "pdrCreationDate")]
		public DateTime CreationDate
		{
			get { return _creationDate; }
			set { _creationDate = value; }
		}

		[Column(Name = "pdrBasicData")]
		public byte[] BasicContent
		{
			get { return _basicContent; }
			set { _basicContent = value; }
		}

		[Column(Name = "dplyProdToDevRebase")]
		public MetadataDeploymentState DeploymentState
		{
			get { return _deploymentState; }
			set { _deploymentState = value; }
		}

		/// <summary>
		/// Matches this Id against the data row's IdProductionToDevelopmentRebase;
		/// ProductionToDevelopmentMerge stores the same key without an association.
		/// </summary>
		[Association(ThisKey = "Id", OtherKey = "IdProductionToDevelopmentRebase")]
		public ProductionToDevelopmentRebaseData Content
		{
			get { return _content; }
			set { _content = value; }
		}
		#endregion

		
	}
}
