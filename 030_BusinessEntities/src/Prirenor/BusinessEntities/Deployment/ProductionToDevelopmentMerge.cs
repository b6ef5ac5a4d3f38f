/*
 * Maps a BADPLPRODTODEVMERGE row for LINQ to SQL: a named merge record with a creation date,
 * binary BasicContent, a deployment state and the key of a ProductionToDevelopmentRebase. Its
 * payload is a ProductionToDevelopmentMergeData row reached through Content, matched where that
 * row's IdProductionToDevelopmentMerge equals this Id.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Deployment
{
	[Table(Name = "BADPLPRODTODEVMERGE")]
	public class ProductionToDevelopmentMerge
	{
		#region Private members

		private int _id;
		private Guid _guid;
		private int _idProductionToDevelopmentRebase;
		private string _name;
		private DateTime _creationDate;
		private byte[] _basicContent;
		private MetadataDeploymentState _deploymentState;
		private ProductionToDevelopmentMergeData _content;
		#endregion

		#region Getters and Setters
		[Column(Name = "idProdToDevMerge", IsDbGenerated = true, IsPrimaryKey=true)]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		[Column(Name = "guidProdToDevMerge")]
		public Guid Guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		/// <summary>
		/// Plain integer column holding a ProductionToDevelopmentRebase key. No Association is
		/// declared for it, so the rebase entity must be loaded separately by this id.
		/// </summary>
		[Column(Name = "idProdToDevRebase")]
		public int IdProductionToDevelopmentRebase
		{
			get { return _idProductionToDevelopmentRebase; }
			set { _idProductionToDevelopmentRebase = value; }
		}

		/// <summary>
		/// CanBeNull = false declares pdmName non-nullable, so Name must be set before insert.
		/// </summary>
		[Column(Name = "pdmName", CanBeNull = false)]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}


		[Column(Name = "pdmCreationDate")]
		public DateTime CreationDate
		{
			get { return _creationDate; }
			set { _creationDate = value; }
		}

		[Column(Name = "pdmBasicData")]
		public byte[] BasicContent
		{
			get { return _basicContent; }
			set { _basicContent = value; }
		}

		[Column(Name = "dplyProdToDevMerge")]
		public MetadataDeploymentState DeploymentState
		{
			get { return _deploymentState; }
			set { _deploymentState = value; }
		}

		/// <summary>
		/// Unlike the rebase reference above, this link is declared: it pairs this Id with the data
		/// row's IdProductionToDevelopmentMerge.
		/// </summary>
		[Association(ThisKey = "Id", OtherKey = "IdProductionToDevelopmentMerge")]
		public ProductionToDevelopmentMergeData Content
		{
			get { return _content; }
			set { _content = value; }
		}
		#endregion

		
	}
}
