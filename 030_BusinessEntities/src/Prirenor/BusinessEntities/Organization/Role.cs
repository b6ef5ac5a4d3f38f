/*
 * Maps ROLE table rows through LINQ to SQL attributes: a generated integer key, a name, a Guid and
 * display and description texts, with no associations to other entities.
 */
using System.Data.Linq.Mapping;
using System.Data.Linq;
using System;

namespace Prirenor.BusinessEntities.Organization
{
    [Table(Name = "ROLE")]
    public class Role
    {
		#region Attributes
		
		private int _id;        
		private string _name;
        private Guid _guid;
        private string _displayName;
        private string _description;

		#endregion

		#region Properties

		/// <summary>
		/// IsDbGenerated means the database assigns Id on insert and LINQ to SQL copies it back
		/// into this property.
		/// </summary>
		[Column(Name = "idRole", IsPrimaryKey = true, IsDbGenerated = true)]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		[Column(Name = "roleName")]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

        [Column(Name = "guidRole")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [Column(Name = "roleDisplayName")]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        [Column(Name = "roleDescription")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

		#endregion
	}
}
