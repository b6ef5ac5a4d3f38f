/*
 * Maps BAUSERGROUPUSER rows, each linking one user, by integer id, to one user group, by Guid,
 * with an Include flag; the row has its own generated key.
 */
using System.Data.Linq.Mapping;
using System;

namespace Prirenor.BusinessEntities.Organization
{
    [Table(Name = "BAUSERGROUPUSER")]
    public class UserGroupUser
    {
		#region Attributes
        
		private int _id;
        private Guid _idUserGroup;
		private int _idUser;
		private bool _include;

		#endregion

		#region Properties
        
		[Column(Name = "idBAUserGroupUser", IsPrimaryKey = true, IsDbGenerated = true)]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		/// <summary>
		/// IdUserGroup holds a Guid read from the GuidUserGroup column, while IdUser holds an
		/// integer.
		/// </summary>
		[Column(Name = "GuidUserGroup")]
        public Guid IdUserGroup
		{
            get { return _idUserGroup; }
            set { _idUserGroup = value; }
		}

		[Column(Name = "idUser")]
		public int IdUser
		{
            get { return _idUser; }
            set { _idUser = value; }
		}

		[Column(Name = "userGroupUserInclude")]
		public bool Include
		{
			get { return _include; }
			set { _include = value; }
		}

		#endregion
	}
}
