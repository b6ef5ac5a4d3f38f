/*
 * Maps one BABIZAGICATALOG row for LINQ to SQL. Its large text is held in a separate
 * CatalogEntryContent that shares the same table and key. The GuidObject and Content setters both
 * copy the key into the attached content, so they can be assigned in either order.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Catalog
{
	[Table(Name="BABIZAGICATALOG")]
	public class CatalogEntry
	{
		public CatalogEntry() {}

		/// <summary>
		/// Has no Column attribute, so it lives only in memory and is never read from or written to
		/// the table.
		/// </summary>
		private bool persisted = false;

		public bool Persisted
		{
			get { return persisted; }
			set { persisted = value; }
		}

		/// <summary>
		/// Each new instance gets a fresh random key, so a new entry needs no key assigned before
		/// insert.
		/// </summary>
		private Guid guidobject = Guid.NewGuid();

		[Column(Name="guidObject", IsPrimaryKey = true)]
		public Guid GuidObject
		{
			get { return guidobject; }
			set
			{
				guidobject = value;
				if (content != null) content.GuidObject = value;
			}
		}

		private Guid guidparent = Guid.Empty;

		[Column(Name="guidObjectParent")]
		public Guid GuidParentObject
		{
			get { return guidparent; }
			set { guidparent = value; }
		}

		private string objectname;

		[Column(Name="objName")]
		public string ObjectName
		{
			get { return objectname; }
			set { objectname = value; }
		}

		private int objecttype = 0;

		[Column(Name="objType")]
		public int ObjectType
		{
			get { return objecttype; }
			set { objecttype = value; }
		}

		private string modifiedbyuser = string.Empty;

		[Column(Name = "ModifiedByUser")]
		public string ModifiedByUser
		{
			get { return modifiedbyuser; }
			set { modifiedbyuser = value; }
		}

		private bool deployonparent = false;

		[Column(Name="deployOnParent")]
		public bool DeployOnParent
		{
			get { return deployonparent; }
			set { deployonparent = value; }
		}

		private DateTime modifieddate = new DateTime(2000, 1, 1);

		/// <summary>
		/// IsDbGenerated makes LINQ to SQL leave this column out of inserts and read the database
		/// value back after submitting.
		/// </summary>
		[Column(Name = "ModifiedDate", IsDbGenerated = true)]
		public DateTime ModifiedDate
		{
			get { return modifieddate; }
			set { modifieddate = value; }
		}

		private CatalogEntryContent content;

		public CatalogEntryContent Content
		{
			get { return content; }
			set 
			{
				content = value;
				if (content != null) content.GuidObject = this.GuidObject;
			}
		}
	}
}
