/*
 * Extends the framework Dictionary with lookups that return a fallback value instead of throwing
 * KeyNotFoundException when a key is absent. The one-argument GetValueOrDefault forwards to the
 * two-argument one with default(TValue), so both overloads share one TryGetValue lookup.
 * MultiDictionary builds both its outer and its inner containers from this type.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;

namespace PrireNor.Commons.Collections
{
	/// <summary>
	/// Specialized version of the native dictionary
	/// with additional methods for new microsoft .NET versions
	/// </summary>
	/// <typeparam name="TKey">Type of keys in the dictionary</typeparam>
	/// <typeparam name="TValue">Type of values in the dictionary</typeparam>
	public class CDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
		#region Class constructors

		/// <summary>
		/// Every constructor forwards unchanged to the base, so capacity, copying and comparer
		/// behaviour are exactly those of Dictionary.
		/// </summary>
		public CDictionary() : base() { }
		public CDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary) { }
		public CDictionary(IEqualityComparer<TKey> comparer) : base(comparer) { }
		public CDictionary(int capacity) : base(capacity) { }
		public CDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer) : base(dictionary, comparer) { }
		public CDictionary(int capacity, IEqualityComparer<TKey> comparer) : base(capacity, comparer) { }

		#endregion Class constructors

		#region Public methods

		/// <summary>
		/// Returns the value associated with the specified key
		/// </summary>
		/// <param name="key">Key to retrieve the value for</param>
		/// <returns>Value associated with the specified key or default(TValue)</returns>
		public TValue GetValueOrDefault (TKey key)
		{
            return GetValueOrDefault(key, default(TValue));
		}

		/// <summary>
		/// Returns the value associated with the specified key
		/// </summary>
		/// <param name="key">Key to retrieve the value for</param>
		/// <param name="oDefaultValue">Value to be returned in case that the key does not exist</param>
		/// <returns>Value associated with the specified key or defaultValue</returns>
		public TValue GetValueOrDefault (TKey key, TValue oDefaultValue)
		{
			TValue oValue;

			// One TryGetValue call replaces a ContainsKey check followed by an indexer read.
			// Example: with the key absent and a fallback of 5, the result is 5; a stored value
			// that happens to equal default(TValue) is still returned as stored.
			if ( !TryGetValue(key, out oValue) )
			{
                oValue = oDefaultValue;
			}

			return oValue;
		}

		#endregion Public methods
	}
}
