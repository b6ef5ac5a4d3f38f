/*
 * Maps ORG table rows to Organization objects through LINQ to SQL attributes, each property naming
 * its column; Id is the primary key and is filled in by the database on insert.
 */
using System.Data.Linq.Mapping;
using System;

namespace Prirenor.BusinessEntities.Organization
{
    [Table(Name = "ORG")]
    public class Organization
    { 
		#region Attributes
		
		private int _id;        
		private string _name;
		private Guid _guid;

		#endregion

		#region Properties

		[Column(Name = "idOrg", IsPrimaryKey = true, IsDbGenerated = true)]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		[Column(Name = "orgName")]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

        [Column(Name = "guidOrganization")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

		#endregion
    }
}
