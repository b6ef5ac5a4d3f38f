/*
 * Maps SKILL table rows through LINQ to SQL attributes, following the same shape as Role: a
 * generated key, a name, a Guid, a display name and a description, with no associations.
 */
using System.Data.Linq.Mapping;
using System;

namespace Prirenor.BusinessEntities.Organization
{
    [Table(Name = "SKILL")]
    public class Skill
    {
		#region Members
		
		private int _id;        
		private string _name;
        private Guid _guid;
        private string _displayName;
        private string _description;

		#endregion

		#region Properties

		/// <summary>
		/// The database supplies this key on insert, and LINQ to SQL writes the new value back into
		/// the object.
		/// </summary>
		[Column(Name = "idSkill", IsPrimaryKey = true, IsDbGenerated = true)]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		[Column(Name = "skillName")]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

        [Column(Name = "guidSkill")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }


        [Column(Name = "skillDisplayName")]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        [Column(Name = "skillDescription")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

		#endregion
	}
}
