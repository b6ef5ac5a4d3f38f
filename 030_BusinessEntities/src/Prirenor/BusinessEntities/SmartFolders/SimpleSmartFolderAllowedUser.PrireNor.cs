/*
 * Maps BASIMPLESMARTFOLDERUSERSALLOW rows, each linking a simple smart folder to a user. Delete
 * and UserName carry no Column attribute, so LINQ to SQL never reads or writes them.
 * SmartFolderDefinition gathers these objects into its allowed-user list.
 */
using System;
using System.Xml.XPath;
using System.Data.Linq;
using System.Data.Linq.Mapping;

using PrireNor.BusinessEntities.Processes;
using PrireNor.BusinessEntities.Security;

namespace PrireNor.BusinessEntities.SmartFolders
{
	[Table(Name = "BASIMPLESMARTFOLDERUSERSALLOW")]
	public class SimpleSmartFolderAllowedUser
	{
		#region Private Attributes

		private int _idSimpleSmartFolderUsers;
		private int _idSimpleSmartFolder;
		private int _idUser;
		private string _userName;
		private bool _delete;

		#endregion

		#region Public Properties

		/// <summary>
		/// The database does not generate this key, so the caller must supply a value before the
		/// row is inserted.
		/// </summary>
		[Column(Name = "IDSIMPLEFOLDERUSERS", IsDbGenerated = false, IsPrimaryKey = true)]
		public int IdSimpleSmartFolderUsers
		{
			get
			{
				return _idSimpleSmartFolderUsers;
			}
			set
			{
				_idSimpleSmartFolderUsers = value;
			}
		}

		[Column(Name = "IDSIMPLEFOLDER")]
		public int IdSimpleSmartFolder
		{
			get
			{
				return _idSimpleSmartFolder;
			}
			set
			{
				_idSimpleSmartFolder = value;
			}
		}

		[Column(Name = "IDUSER")]
		public int IdUser
		{
			get
			{
				return _idUser;
			}
			set
			{
				_idUser = value;
			}
		}

		/// <summary>
		/// Held in memory only. Only the four-argument constructor sets it; otherwise it stays
		/// false.
		/// </summary>
		public bool Delete
		{
			get
			{
				return _delete;
			}
			set
			{
				_delete = value;
			}
		}

		public string UserName
		{
			get
			{
				return _userName;
			}
			set
			{
				_userName = value;
			}
		}

		#endregion

		public SimpleSmartFolderAllowedUser()
		{ }

		/// <summary>
		/// Sets UserName to an empty string, whereas the parameterless constructor leaves it null.
		/// Delete stays false.
		/// </summary>
		public SimpleSmartFolderAllowedUser(int idSimpleSmartFolderUsers,int idSimpleSmartFolder,int idUser)
		{
			this.IdSimpleSmartFolderUsers = idSimpleSmartFolderUsers;
			this.IdSimpleSmartFolder = idSimpleSmartFolder;
			this.IdUser = idUser;
			this.UserName = String.Empty;			
		}

		public SimpleSmartFolderAllowedUser(int idSimpleSmartFolderUsers, int idSimpleSmartFolder, int idUser, bool delete)
		{
			this.IdSimpleSmartFolderUsers = idSimpleSmartFolderUsers;
			this.IdSimpleSmartFolder = idSimpleSmartFolder;
			this.IdUser = idUser;
			this.UserName = String.Empty;
			this.Delete = delete;
		}
	}
}
