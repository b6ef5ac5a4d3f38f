using System;
using System.Data.Linq.Mapping;
using Prirenor.DA.Defs;


namespace Prirenor.BusinessEntities.Catalog
{
	/// <summary>
	/// Entry of the PRIRENOR internal catalog
	/// </summary>
	[Table(Name = "BABIZAGICATALOG")]
	public class CatalogEntry
	{
		#region Properties

		/// <summary>
		/// Stores the GUID of the object (big xml) to access it in the PSS
		/// </summary>
		private Guid guidobject = Guid.NewGuid();

		/// <summary>
		/// The GUID of the parent object stored in this catalog entry
		/// (null is none)
		/// </summary>
		private Guid guidparent = Guid.Empty;

		/// <summary>
		/// Date of modification
		/// </summary>
		private DateTime modifieddate = new DateTime(2000, 1, 1);	//Sql doesnt support values lower than this

		/// <summary>
		/// Stores the username of the user which modified this content
		/// </summary>
		private string modifiedbyuser = string.Empty;
		
		/// <summary>
		/// Stores whether this catalog entry has been stored in the database
		/// or it is just a placeholder from the other side of the communication
		/// (the holder is created before the entity fetching process)
		/// </summary>
		private bool persisted;
		
		/// <summary>
		/// Stores a descriptive name of the object.
		/// </summary>
		private string objectname;

		/// <summary>
		/// Stores the type of the object(match this into BIZAGIDEFS.PrirenorObjecttype)
		/// </summary>
		private int objecttype;

		/// <summary>
		/// True if this content must be deployed in case the entity
		/// containing it is deployed (and then, it must not be
		/// deployed individually)
		/// </summary>
		private bool deployonparent;

		/// <summary>
		/// The content of this catalog entry
		/// </summary>
		private CatalogEntryContent content;

		#endregion Properties

		#region PublicInterface

		/// <summary>
		/// Allows consulting whether this catalog entry has been made persistant or not
		/// (persisted is true if this entry has already been saved in the db at least once)
		/// </summary>
		public bool Persisted
		{
			get { return persisted; }
			set { persisted = value; }
		}

		/// <summary>
		/// Allows getting the content of the entry
		/// </summary>
		public CatalogEntryContent Content
		{
			get { return content; }
			set
			{
				// Assigning content also copies this entry's GuidObject onto it, so the content
				// always carries the owning entry's key. A null value clears the content without
				// error.
				content = value;
				if (content != null)
				{
					content.GuidObject = this.GuidObject;
				}
			}
		}

		#endregion PublicInterface

		#region Interface to be mapped 

		/// <summary>
		/// Stores the GUID of the object (big xml) to access it in the PSS.
		/// </summary>
		[Column(Name = "guidObject", IsPrimaryKey = true)]
		public Guid GuidObject
		{
			get { return guidobject; }
			set
			{
				// Changing the key also updates the attached content, so the entry and its content
				// keep the same GuidObject.
				guidobject = value;
				if (content != null)
				{
					content.GuidObject = value;
				}
			}
		}

		/// <summary>
		/// The guid of the parent object (null if none).
		/// </summary>
		[Column(Name = "guidObjectParent")]
		public Guid GuidParentObject
		{
			// Guid.Empty, not null, stands for "no parent", because the field is a non-nullable
			// Guid.
			get { return guidparent; }
			set { guidparent = value; }
		}

		/// <summary>
		/// Stores a descriptive name of the object
		/// </summary>
		[Column(Name = "objName")]
		public string ObjectName
		{
			get { return objectname; }
			set { objectname = value; }
		}

		/// <summary>
		/// Stores the type of the object(match this into BIZAGIDEFS.PrirenorObjecttype).
		/// </summary>
		[Column(Name = "objType")]
		public int ObjectType
		{
			get { return objecttype; }
			set { objecttype = value; }
		}

		/// <summary>
		/// Stores the username of the user which modified this content
		/// </summary>
		[Column(Name = "ModifiedByUser")]
		public string ModifiedByUser
		{
			get { return modifiedbyuser; }
			set { modifiedbyuser = value; }
		}

		/// <summary>
		/// True if this content must be deployed in case the entity
		/// containing it is deployed (and then, it must not be
		/// deployed individually)
		/// </summary>
		[Column(Name = "deployOnParent")]
		public bool DeployOnParent
		{
			get { return deployonparent; }
			set { deployonparent = value; }
		}

		/// <summary>
		/// Date of modification.
		/// </summary>
		[Column(Name = "ModifiedDate", IsDbGenerated = true)]
		public DateTime ModifiedDate
		{
			// The column is database generated, so the value read back after a submit comes from
			// the database. The default of 1 Jan 2000 keeps an unsaved entry within the range SQL
			// accepts.
			get { return modifieddate; }
			set { modifieddate = value; }
		}

		#endregion Interface to be mapped
	}
}
