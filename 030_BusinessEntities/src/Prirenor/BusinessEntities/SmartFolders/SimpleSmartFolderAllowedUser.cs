/*
 * Maps one row of BASIMPLESMARTFOLDERUSERSALLOW, pairing a simple smart folder id with a user id.
 * It adds two in-memory members, UserName and a Delete flag, that have no column mapping, so LINQ
 * to SQL never reads them from or writes them to the table.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.SmartFolders
{
	#region BASIMPLESMARTFOLDERUSERSALLOW

	[global::System.Data.Linq.Mapping.TableAttribute(Name = "BASIMPLESMARTFOLDERUSERSALLOW")]
	public class SimpleSmartFolderAllowedUser
	{
		#region Declarations

		private Int32 _idSimpleSmartFolderUsers;

		private Int32 _idSimpleSmartFolder;

		private Int32 _idUser;

		private string _userName;

		private Boolean _delete;

		public SimpleSmartFolderAllowedUser()
		{
		}

		/// <summary>
		/// Sets UserName to string.Empty instead of leaving it null as the parameterless
		/// constructor does; Delete stays false.
		/// </summary>
		public SimpleSmartFolderAllowedUser(Int32 idSimpleSmartFolderUsers, Int32 idSimpleSmartFolder, Int32 idUser)
		{
			this.IdSimpleSmartFolderUsers = idSimpleSmartFolderUsers;
			this.IdSimpleSmartFolder = idSimpleSmartFolder;
			this.IdUser = idUser;
			this.UserName = string.Empty;
		}

		/// <summary>
		/// Same as the three-argument form, with the Delete flag supplied by the caller.
		/// </summary>
		public SimpleSmartFolderAllowedUser(Int32 idSimpleSmartFolderUsers, Int32 idSimpleSmartFolder, Int32 idUser, Boolean delete)
		{
			this.IdSimpleSmartFolderUsers = idSimpleSmartFolderUsers;
			this.IdSimpleSmartFolder = idSimpleSmartFolder;
			this.IdUser = idUser;
			this.UserName = string.Empty;
			this.Delete = delete;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Not database-generated, so the caller must supply a key value that is unique in the
		/// table before the row is inserted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "IDSIMPLEFOLDERUSERS", IsPrimaryKey = true, IsDbGenerated = false)]
		public Int32 IdSimpleSmartFolderUsers
		{
			get
			{
				return this._idSimpleSmartFolderUsers;
			}
            set
            {
                this._idSimpleSmartFolderUsers = value;
            }
		}
        
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "IDSIMPLEFOLDER", IsPrimaryKey = false, IsDbGenerated = false)]
		public Int32 IdSimpleSmartFolder
		{
			get
			{
				return this._idSimpleSmartFolder;
			}
			set
			{
				this._idSimpleSmartFolder = value;
			}
		}
        
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "IDUSER", IsPrimaryKey = false, IsDbGenerated = false)]
		public Int32 IdUser
		{
			get
			{
				return this._idUser;
			}
			set
			{
				this._idUser = value;
			}
		}
        
        /// <summary>
        /// Unmapped; the flag lives only on the object, and acting on it is left to the code that
        /// reads it.
        /// </summary>
        public Boolean Delete
        {
            get { return _delete; }
            set { _delete = value; }
        }
        
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

		#endregion
	}

	#endregion
}
