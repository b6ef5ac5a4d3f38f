/*
 * Maps a row of the BASCOPEITEMDEF table describing one item of a scope definition: its name,
 * display name, description and help text, plus numeric item type, data type and display type
 * codes, and nullable keys for an entity and a scope definition. No associations are declared, so
 * related records have to be loaded by key separately. The type fields are plain ints rather than
 * enums, so no range is checked here.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Scopes
{
	[Table(Name = "BASCOPEITEMDEF")]
	public class ScopeItemDefinition
	{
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
		/// Non-nullable, so an item without an assigned type reads 0, whereas DataType and
		/// DisplayType can be null.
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
		/// Key only; unlike Rule.IdContextEntity, there is no association to Entity here.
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
		/// Nullable, so an item definition can exist without a parent scope definition.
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
	}
}
