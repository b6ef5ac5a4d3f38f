/*
 * Wraps DictionaryBase as a typed map from parameter name to CInterfaceParam. Unlike the value
 * table in CEnvInterfaceParameterValues, its keys use default string hashing and compare
 * case-sensitively.
 */
using System;
using System.Collections;
using Prirenor.BusinessEntities.Systems;
using PrireNor.WFES.ExceptionManagement.Interfaces;
using PrireNor.Defs;

namespace PrireNor.WFES.Interfaces
{
	/// <summary>
	/// Collection of CInterfaceParam objects mapped by their names.
	/// </summary>
	public class CInterfaceParamDictionaryByName : DictionaryBase
	{
		#region Instance members

		public CInterfaceParam this[string sParamName]
		{
			// An absent name returns null.
			get{ return (CInterfaceParam) this.Dictionary[sParamName]; }
			set{ this.Dictionary[sParamName] = value; }
		}

		public ICollection Keys
		{
			get{ return this.Dictionary.Keys; }
		}

		public ICollection Values
		{
			get{ return this.Dictionary.Values; }
		}

		public void Add( string sParamName , CInterfaceParam oVal )
		{
			this.Dictionary.Add( sParamName , oVal );
		}

		public void Add( CInterfaceParam oVal )
		{
			// Keyed by ParamName. A null name makes the hashtable throw ArgumentNullException, and
			// a repeated name makes it throw ArgumentException.
			this.Add( oVal.ParamName , oVal );
		}

		public void Remove( string sParamName )
		{
			this.Dictionary.Remove( sParamName );
		}

		public bool Contains( string sParamName )
		{
			return this.Dictionary.Contains( sParamName );
		}

		#endregion
	}
}
