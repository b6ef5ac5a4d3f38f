/*
 * Maps one row of BAWPFOLDERCASE, linking a folder id to a case id under a database-generated key
 * of its own.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.WorkPortal
{
	#region VIEW FOLDERCASE

	[global::System.Data.Linq.Mapping.TableAttribute(Name = "BAWPFOLDERCASE")]
	public class FolderCase
	{
		#region Declarations

		private int _id;

		private int _idFolder;

		private int? _idCase;

		#endregion

		#region Properties

		/// <summary>
		/// Filled by the database on insert and read back by LINQ to SQL.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "idBAWPFolderCase", IsPrimaryKey = true, IsDbGenerated = true)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "idBAWPFolder")]
		public int IdFolder
		{
			get
			{
				return this._idFolder;
			}
			set
			{
				this._idFolder = value;
			}
		}

		/// <summary>
		/// Nullable, so a folder row can exist without a case and stores NULL in idCase.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "idCase")]
		public int? IdCase
		{
			get
			{
				return this._idCase;
			}
			set
			{
				this._idCase = value;
			}
		}

		#endregion
	}

	#endregion
}
