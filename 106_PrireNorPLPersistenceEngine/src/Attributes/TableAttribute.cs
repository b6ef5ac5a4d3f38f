using System;

namespace PrireNor.PL.PersistenceEngine.Attributes
{
	/// <summary>
	/// Maps a class to a data base table. The table can be a base table or a view. Table content
	/// represents information about nature of data storage.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum, AllowMultiple= false, Inherited= false)]
	public sealed class TableAttribute : Attribute
	{
		private string _name;
		private TableContentType _contentType;

		public string Name
		{
			get { return _name; }
			set { _name= value; }
		}

		public TableContentType ContentType
		{
			get { return _contentType; }
			set { _contentType= value; }
		}

		/// <summary>
		/// Name is the key BussinessObjectFactory uses to look up the business type.
		/// </summary>
		public TableAttribute(string name, TableContentType contentType)
		{
			_name= name;
			_contentType= contentType;
		}

		/// <summary>
		/// The type argument is accepted but not stored.
		/// </summary>
		public TableAttribute(Type type, string name, TableContentType contentType)
		{
			_name= name;
			_contentType= contentType;
		}
	}
}
