/*
 * Maps one row of BASIMPLESMARTFOLDERFILTERS: a filter on one simple smart folder made of a field
 * id, an XPath and a value. Every mapped member is a plain column with no association. The extra
 * Delete flag is unmapped, so it only marks the object in memory. Both non-default constructors
 * assign through the properties, so any later logic added to a setter also runs during
 * construction.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.SmartFolders
{
	#region BASIMPLESMARTFOLDERFILTERS

	[global::System.Data.Linq.Mapping.TableAttribute(Name = "BASIMPLESMARTFOLDERFILTERS")]
	public class SimpleSmartFolderFilter
	{
		#region Declarations

		private Int32 _idSimpleSmartFolderFilter;

		private Int32 _idSimpleSmartFolder;

		private Int32 _idField;

		private String _xPath;

		private String _value;

		private Boolean _delete;

		public SimpleSmartFolderFilter()
		{
		}

		/// <summary>
		/// Leaves Delete false; otherwise identical to the six-argument form.
		/// </summary>
		public SimpleSmartFolderFilter(Int32 idSimpleSmartFolderFilter, Int32 idSimpleSmartFolder, Int32 idField, String xPath, String value)
		{
			this.IdSimpleSmartFolderFilter = idSimpleSmartFolderFilter;
			this.IdSimpleSmartFolder = idSimpleSmartFolder;
			this.IdField = idField;
			this.XPath = xPath;
			this.Value = value;
		}

		public SimpleSmartFolderFilter(Int32 idSimpleSmartFolderFilter, Int32 idSimpleSmartFolder, Int32 idField, String xPath, String value, Boolean delete)
		{
			this.IdSimpleSmartFolderFilter = idSimpleSmartFolderFilter;
			this.IdSimpleSmartFolder = idSimpleSmartFolder;
			this.IdField = idField;
			this.XPath = xPath;
			this.Value = value;
			this.Delete = delete;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Not database-generated: the caller supplies the key, so two filters built with the same
		/// IdSimpleSmartFolderFilter collide on insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "IDSIMPLEFOLDERFILTER", IsPrimaryKey = true, IsDbGenerated = false)]
		public Int32 IdSimpleSmartFolderFilter
		{
			get
			{
				return this._idSimpleSmartFolderFilter;
			}
			set
			{
				this._idSimpleSmartFolderFilter = value;
			}
		}
        
		/// <summary>
		/// Uses the same IDSIMPLEFOLDER column as SimpleSmartFolderAllowedUser, so filters and
		/// allowed users of one folder share this value.
		/// </summary>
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
        
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "IDFIELD", IsPrimaryKey = false, IsDbGenerated = false)]
		public Int32 IdField
		{
			get
			{
				return this._idField;
			}
			set
			{
				this._idField = value;
			}
		}
        
		/// <summary>
		/// Stored as plain text; nothing here parses or checks the expression.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "XPATH", IsPrimaryKey = false, IsDbGenerated = false)]
		public String XPath
		{
			get
			{
				return this._xPath;
			}
			set
			{
				this._xPath = value;
			}
		}
        
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "VALUE", IsPrimaryKey = false, IsDbGenerated = false)]
		public String Value
		{
			get
			{
				return this._value;
			}
			set
			{
				this._value = value;
			}
		}

		/// <summary>
		/// No ColumnAttribute, so LINQ to SQL ignores it on load and save.
		/// </summary>
		public Boolean Delete
		{
			get
			{
				return this._delete;
			}
			set
			{
				this._delete = value;
			}
		}

		#endregion
	}

	#endregion
}
