/*
 * Maps one BADPLYCONFIG row for LINQ to SQL: a database-generated key, a binary configuration
 * payload, a Guid and a MetadataDeploymentState stored in the dplyBADplyConfig column.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Deployment
{
	[Table(Name = "BADPLYCONFIG")]
	public class DeploymentMapConfiguration
	{
		#region Private members
		private int _id;
		private byte[] _content;
		private Guid _guid;
		private MetadataDeploymentState _deploymentState;
		#endregion

		#region Getters and Setters
		[Column(Name = "idBaDplyConfig", IsDbGenerated = true, IsPrimaryKey=true)]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		[Column(Name = "baDplyConfigFile")]
		public byte[] Content
		{
			get { return _content; }
			set { _content = value; }
		}

		/// <summary>
		/// Guid is a value type, so an instance whose Guid was never set writes Guid.Empty to
		/// guidBADplyConfig.
		/// </summary>
		[Column(Name = "guidBADplyConfig")]
		public Guid Guid
		{
			get { return _guid; }
			set { _guid = value; }
		}

		[Column(Name = "dplyBADplyConfig")]
		public MetadataDeploymentState DeploymentState
		{
			get { return _deploymentState; }
			set { _deploymentState = value; }
		}
		#endregion
	}
}
