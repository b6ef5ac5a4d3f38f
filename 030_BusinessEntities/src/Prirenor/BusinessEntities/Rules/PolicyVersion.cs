/*
 * Maps a row of BAPOLICYVERSION, one numbered version of a policy. IdPolicy points at Policy.Id
 * and the Policy association resolves that key, while Policy.Versions walks the same column in the
 * reverse direction.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Rules
{
	[Table(Name = "BAPOLICYVERSION")]
	public class PolicyVersion
	{
		private int _id;

		private int _idPolicy;

		private int _version;

		private Guid _guid;

		private MetadataState _deploymentState;

		private Policy _policy;

		[Column(Name = "idBAPolicyVersion", IsDbGenerated = true, IsPrimaryKey = true)]
		public int Id
		{
			get
			{
				return this._id;
			}
			set
			{
				this._id = value;
			}
		}

		/// <summary>
		/// Non-nullable, so every version row names a policy, and an unassigned key reads 0.
		/// </summary>
		[Column(Name = "idBAPolicy")]
		public int IdPolicy
		{
			get
			{
				return this._idPolicy;
			}
			set
			{
				this._idPolicy = value;
			}
		}

		/// <summary>
		/// Stored as an integer, unlike Rule.Version, which is a string.
		/// </summary>
		[Column(Name = "version")]
		public int Version
		{
			get
			{
				return this._version;
			}
			set
			{
				this._version = value;
			}
		}

		[Column(Name = "guidBAPolicyVersion")]
		public Guid Guid
		{
			get
			{
				return this._guid;
			}
			set
			{
				this._guid = value;
			}
		}

		[Column(Name = "dplyBAPolicyVersion")]
		public MetadataState DeploymentState
		{
			get
			{
				return this._deploymentState;
			}
			set
			{
				this._deploymentState = value;
			}
		}

		[Association(ThisKey = "IdPolicy", OtherKey = "Id")]
		public Policy Policy
		{
			get
			{
				return this._policy;
			}
			set
			{
				this._policy = value;
			}
		}
	}
}
