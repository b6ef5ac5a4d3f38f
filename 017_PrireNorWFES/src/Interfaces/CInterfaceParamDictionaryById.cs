/*
 * Wraps DictionaryBase as a typed map from integer ID to CInterfaceParam, with casts and ID-keyed
 * Add, Remove and Contains.
 */
using System;
using System.Collections;
using Prirenor.BusinessEntities.Systems;
using PrireNor.WFES.ExceptionManagement.Interfaces;
using PrireNor.Defs;

namespace PrireNor.WFES.Interfaces
{
	/// <summary>
	/// Collection of CInterfaceParam objects mapped by their IDs.
	/// </summary>
	public class CInterfaceParamDictionaryById : DictionaryBase
	{
		#region Instance members

		public CInterfaceParam this[int iIdEnv]
		{
			// An absent ID returns null instead of throwing.
			get{ return (CInterfaceParam) this.Dictionary[iIdEnv]; }
			set{ this.Dictionary[iIdEnv] = value; }
		}

		public ICollection Keys
		{
			get{ return this.Dictionary.Keys; }
		}

		public ICollection Values
		{
			get{ return this.Dictionary.Values; }
		}

		public void Add( int iIdEnv , CInterfaceParam oVal )
		{
			this.Dictionary.Add( iIdEnv , oVal );
		}

		public void Add( CInterfaceParam oVal )
		{
			// Uses the parameter's own Id as the key; adding a second parameter with the same ID
			// throws ArgumentException.
			this.Add( oVal.Id , oVal );
		}

		public void Remove( int iIdEnv )
		{
			this.Dictionary.Remove( iIdEnv );
		}

		public bool Contains( int iIdEnv )
		{
			return this.Dictionary.Contains( iIdEnv );
		}

		#endregion
	}
}
