using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Scopes
{
	/// <summary>
	/// Scope definition
	/// </summary>
	[Table(Name = "BASCOPEDEF")]
	public class ScopeDefinition
	{
		#region Private Attributes

		private int _idScopeDef;
		private string _Name;
		private Guid guid;

		#endregion

		#region Public Properties
		/// <summary>
		/// Scope definition identifier
		/// </summary>
		[Column(Name = "idScopeDef", IsDbGenerated = true, IsPrimaryKey = true)]
		public int IdScopeDef
		{
			get
			{
				return _idScopeDef;
			}
			set
			{
				_idScopeDef = value;
			}
		}

		/// <summary>
		/// Scope definition name
		/// </summary>
		[Column(Name = "sdScopeDefName")]
		public string Name
		{
			get
			{
				return _Name;
			}
			set
			{
				_Name = value;
			}
		}

		/// <summary>
		/// Scope definition unique identifier
		/// </summary>
		[Column(Name = "guidScopeDef")]
		public Guid Guid
		{
			get { return guid; }
			set { guid = value; }
		}

		#endregion
	}
}
