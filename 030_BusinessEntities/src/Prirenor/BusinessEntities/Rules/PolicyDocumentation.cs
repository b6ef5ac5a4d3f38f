/*
 * Maps a row of BAPDOCUMENTATION. The documentation body and an optional attachment are stored as
 * raw byte arrays, with the attachment's file name in its own column, alongside a GUID and a
 * deployment state. Policy links to a row through IdPolicyDocumentation matched against Id.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Rules
{
	[Table(Name = "BAPDOCUMENTATION")]
	public class PolicyDocumentation
	{
		public PolicyDocumentation()
		{
			throw new Exception("Please refactor this class before use it!");
		}

		private int _id;

		/// <summary>
		/// The setter keeps the array reference it is given and the getter returns that same array,
		/// so a caller changing the array's contents changes what this entity holds.
		/// </summary>
		private byte[] _documentation;

		private byte[] _attachment;

		private Guid _guid;

		private string _attachmentFileName;

		private MetadataState _deploymentState;

		[Column(Name = "idBAPDocumentation", IsDbGenerated = true, IsPrimaryKey = true)]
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

		[Column(Name = "documentation")]
		public byte[] Documentation
		{
			get
			{
				return this._documentation;
			}
			set
			{
				this._documentation = value;
			}
		}

		[Column(Name = "attachment")]
		public byte[] Attachment
		{
			get
			{
				return this._attachment;
			}
			set
			{
				this._attachment = value;
			}
		}

		[Column(Name = "guidBAPDocumentation")]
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

		/// <summary>
		/// The attachment's bytes carry no name of their own; this column is read together with
		/// Attachment.
		/// </summary>
		[Column(Name = "attachmentfileName")]
		public string AttachmentFileName
		{
			get
			{
				return _attachmentFileName;
			}
			set
			{
				_attachmentFileName = value;
			}
		}

		[Column(Name = "dplyBAPDocumentation")]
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
	}
}
