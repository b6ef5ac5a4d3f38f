/*
 * Marks a property or field as a mapped column, holding its name plus flags for database
 * generation, nullability, primary key, unique name and metadata guid, and an optional database
 * type string. Only the name is required; every other setting is an optional named argument.
 */
using System;

namespace PrireNor.PL.PersistenceEngine.Attributes
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple= false)]
	public sealed class ColumnAttribute : Attribute
	{
		private string _name;
		private bool _isDbGenerated;
		/// <summary>
		/// Defaults to true, so a column counts as nullable unless CanBeNull = false is given.
		/// </summary>
		private bool _canBeNull = true;
		/// <summary>
		/// Only the CanBeNull setter sets this to true, so readers can tell an explicit CanBeNull =
		/// true from the untouched default.
		/// </summary>
		private bool _canBeNullSet = false;
		private bool _isPrimaryKey;
		private bool _isUniqueName;
		private bool _isMetadataGuid;
		private String _dbType;

		public string Name
		{
			get { return _name; }
			set { _name = value;}
		}

		public bool IsDbGenerated
		{
			get { return _isDbGenerated; }
			set { _isDbGenerated = value; }
		}

		public bool CanBeNull
		{
			get { return _canBeNull; }
			set { _canBeNullSet = true; _canBeNull = value; }
		}

		internal bool CanBeNullSet
		{
			get { return _canBeNullSet; }
		}

		public bool IsPrimaryKey
		{
			get { return _isPrimaryKey; }
			set { _isPrimaryKey = value; }
		}

		public bool IsUniqueName
		{
			get { return _isUniqueName; }
			set { _isUniqueName = value;}
		}

		public bool IsMetadataGuid
		{
			get { return _isMetadataGuid; }
			set { _isMetadataGuid = value; }
		}

		public String DbType
		{
			get { return _dbType; }
			set { _dbType = value; }
		}

		public ColumnAttribute(string name)
		{
			_name = name;
		}

	}
}
