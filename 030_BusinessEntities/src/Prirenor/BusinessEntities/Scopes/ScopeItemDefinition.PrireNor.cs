using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Scopes
{
	/// <summary>
	/// Scope item definition
	/// </summary>
	[Table(Name = "BASCOPEITEMDEF")]
	public class ScopeItemDefinition
	{
		#region Private Attributes

		private int _id;
		private string _name;
		private int _itemType;
		private int? _dataType;
		private int? _idEntity;
		private int? _idScopeDefinition;
		private string _displayName;
		private string _description;
		private string _helpText;
		private int? _displayType;

		private Guid _guid;

		#endregion

		#region Public properties
		/// <summary>
		/// Scope item id
		/// </summary>
		[Column(Name = "idScopeItemDef", IsPrimaryKey = true, IsDbGenerated = true)]
		public int Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		/// <summary>
		/// Item Definition Name
		/// </summary>
		[Column(Name = "sidName")]
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		/// <summary>
		/// Item Definition type
		/// </summary>
		[Column(Name = "sidItemType")]
		public int ItemType
		{
			get
			{
				return _itemType;
			}
			set
			{
				_itemType = value;
			}
		}

		/// <summary>
		/// Data Type
		/// </summary>
		[Column(Name = "sidDataType")]
		public int? DataType
		{
			get
			{
				return _dataType;
			}
			set
			{
				_dataType = value;
			}
		}

		/// <summary>
		/// Id related entity
		/// </summary>
		[Column(Name = "idEnt")]
		public int? IdEntity
		{
			get
			{
				return _idEntity;
			}
			set
			{
				_idEntity = value;
			}
		}

		/// <summary>
		/// Item Definition scope
		/// </summary>
		[Column(Name = "idScopeDef")]
		public int? IdScopeDefinition
		{
			get
			{
				return _idScopeDefinition;
			}
			set
			{
				_idScopeDefinition = value;
			}
		}

		/// <summary>
		/// Display name
		/// </summary>
		[Column(Name = "sidDisplayName")]
		public string DisplayName
		{
			get
			{
				return _displayName;
			}
			set
			{
				_displayName = value;
			}
		}

		/// <summary>
		/// Template scope item description
		/// </summary>
		[Column(Name = "sidDescription")]
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				_description = value;
			}
		}

		/// <summary>
		/// Template scope item header help
		/// </summary>
		[Column(Name = "sidHelpText")]
		public string HelpText
		{
			get
			{
				return _helpText;
			}
			set
			{
				_helpText = value;
			}
		}

		/// <summary>
		/// Display type
		/// </summary>
		[Column(Name = "sidDisplayType")]
		public int? DisplayType
		{
			get
			{
				return _displayType;
			}
			set
			{
				_displayType = value;
			}
		}

		/// <summary>
		/// Scope item definition identifier
		/// </summary>
		[Column(Name = "guidScopeItemDef")]
		public Guid Guid
		{
			get
			{
				return _guid;
			}
			set
			{
				_guid = value;
			}
		}
		#endregion
	}
}
