/*
 * Stores values under a pair of keys by keeping one inner dictionary of minor keys per major key,
 * all held in an outer dictionary. Writers create the inner dictionary on first use through
 * GetValuesForMajorKey, readers ask that method not to create one, and Remove drops an inner
 * dictionary once it becomes empty. The optional minor comparer is kept in a field and applied to
 * every inner dictionary that CreateValuesForMajorKey builds later. The single-key indexer,
 * KeyMajors and Values expose the live internal containers rather than copies.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Commons.Collections
{
	/// <summary>
	/// Class that creates a dictionary with two-level nested keys: major keys and minor keys
	/// </summary>
	/// <typeparam name="TKeyMajor">Type of the major keys</typeparam>
	/// <typeparam name="TKeyMinor">Type of the minor keys</typeparam>
	/// <typeparam name="TValue">Type of the values</typeparam>
	public class MultiDictionary<TKeyMajor, TKeyMinor, TValue>
    {
		#region Private variables

		/// <summary>
		/// Dictionary of values organized by nested keys: major and minor
		/// </summary>
		private CDictionary<TKeyMajor, CDictionary<TKeyMinor, TValue>> _valuesByKeyMajor;

		/// <summary>
		/// Custom equality comparer for the minor keys
		/// </summary>
		private IEqualityComparer<TKeyMinor> _minorComparer;

		#endregion Private variables

		#region Class constructors

		/// <summary>
		/// Initializes a class instance with default values
		/// </summary>
		public MultiDictionary()
		{
			// _minorComparer is left null here, so inner dictionaries use the default comparer for
			// TKeyMinor.
			_valuesByKeyMajor = new CDictionary<TKeyMajor,CDictionary<TKeyMinor,TValue>>();
		}

		/// <summary>
		/// Initializes a class instance specifying a custom equality comparer
		/// for the major keys
		/// </summary>
		/// <param name="majorComparer">The custom equality commparer for the major keys</param>
		public MultiDictionary(IEqualityComparer<TKeyMajor> majorComparer)
		{
			_valuesByKeyMajor = new CDictionary<TKeyMajor,CDictionary<TKeyMinor,TValue>>(majorComparer);
		}

		/// <summary>
		/// Initializes a class instance specifying a custom equality comparer
		/// for the major and the minor keys
		/// </summary>
		/// <param name="majorComparer">The custom equality commparer for the major keys</param>
		/// <param name="minorComparer">The custom equality commparer for the minor keys</param>
		public MultiDictionary(IEqualityComparer<TKeyMajor> majorComparer, IEqualityComparer<TKeyMinor> minorComparer) : this(majorComparer)
		{
			// The chained constructor builds the outer dictionary first. The minor comparer only
			// has to be set before the first inner dictionary is created, which happens later.
			_minorComparer = minorComparer;
		}

		#endregion Class constructors

		#region Public properties

		/// <summary>
		/// Gets the set of values identified by a major key
		/// </summary>
		/// <param name="keyMajor">Major key for obtaining the set of values</param>
		/// <returns>A dictionary with minor key value pairs</returns>
		public CDictionary<TKeyMinor, TValue> this[TKeyMajor keyMajor]
		{
			// Returns the stored inner dictionary itself, so edits made through it change this
			// container directly. A missing major key raises KeyNotFoundException from the outer
			// dictionary. Values removed through the returned dictionary do not prune the major
			// key the way Remove does, so an emptied entry still counts for ContainsMajorKey.
			get	{ return _valuesByKeyMajor[keyMajor]; }
		}

		/// <summary>
		/// Gets or sets a value identified by two keys: major and minor
		/// </summary>
		/// <param name="keyMajor">Major key for the value lookup</param>
		/// <param name="keyMinor">Minor key for the value lookup</param>
		/// <returns>The specified value</returns>
		public TValue this[TKeyMajor keyMajor, TKeyMinor keyMinor]
		{
			get
			{
				// Both lookups use the throwing indexer, so an absent major or minor key raises
				// KeyNotFoundException. TryGetValue is the form that does not throw.
				return _valuesByKeyMajor[keyMajor][keyMinor];
			}

			set
			{
				CDictionary<TKeyMinor, TValue> oValuesByMajorKey;
				// Creation is requested, so setting a value under an unknown major key first adds
				// an empty inner dictionary for that key.
				if ( !GetValuesForMajorKey(keyMajor, true, out oValuesByMajorKey) )
					// Cannot access values for key
					throw new InvalidOperationException();

				// Indexer assignment overwrites an existing minor entry, unlike Add below.
				oValuesByMajorKey[keyMinor] = value;
			}
		}

		/// <summary>
		/// Gets a list of the major keys stored in the internal dictionary
		/// </summary>
		public System.Collections.Generic.ICollection<TKeyMajor> KeyMajors
		{
			// A live view of the outer dictionary's keys, so it reflects later additions and
			// removals.
			get { return _valuesByKeyMajor.Keys; }
		}

		/// <summary>
		/// Gets the collection of dictionaries with minor keys
		/// </summary>
		public System.Collections.Generic.ICollection<CDictionary<TKeyMinor,TValue>> Values
		{
			get { return _valuesByKeyMajor.Values; }
		}

		#endregion Public properties

		#region Public methods

		/// <summary>
		/// Adds a new value with the specified keys to the dictionary
		/// </summary>
		/// <param name="keyMajor">Major key of value</param>
		/// <param name="keyMinor">Minor key of the value</param>
		/// <param name="value">Value to be added</param>
		public void Add (TKeyMajor keyMajor, TKeyMinor keyMinor, TValue value)
		{
			CDictionary<TKeyMinor, TValue> oValuesByMajorKey;
			if ( !GetValuesForMajorKey(keyMajor, true, out oValuesByMajorKey) )
				// Cannot access values for key
				throw new InvalidOperationException();

			// Dictionary.Add throws ArgumentException if the minor key is already present under
			// this major key, whereas the setter replaces the existing value.
			oValuesByMajorKey.Add(keyMinor, value);
		}

		/// <summary>
		/// Determines whether a major key is stored in the dictionary
		/// </summary>
		/// <param name="keyMajor">Key to be verified</param>
		/// <returns>boolean Value if the key has an associated value</returns>
		public bool ContainsMajorKey (TKeyMajor keyMajor)
		{
			return _valuesByKeyMajor.ContainsKey(keyMajor);
		}

		/// <summary>
		/// Determines whether the minor key exists in the dictionary identified by a major key
		/// </summary>
		/// <param name="keyMajor">Major key linked to the minor key value</param>
		/// <param name="keyMinor">Minor key to be verified</param>
		/// <returns>boolean Value with the value of the search result</returns>
		public bool ContainsKey (TKeyMajor keyMajor, TKeyMinor keyMinor)
		{
			CDictionary<TKeyMinor, TValue> oValuesByMajorKey;
			// Looks up without creating, so asking about an unknown major key leaves the container
			// unchanged.
			if ( GetValuesForMajorKey(keyMajor, false, out oValuesByMajorKey) )
				// Search for minor key
				return oValuesByMajorKey.ContainsKey(keyMinor);
			else
				// Major key doesn't exists
				return false;
		}

		/// <summary>
		/// Removes a minor value with the specified major and minor keys from the dictionary
		/// </summary>
		/// <param name="keyMajor">Major key of the value to be removed</param>
		/// <param name="keyMinor">Minor key of the value to be removed</param>
		/// <returns>True if the value was removed successfully, False otherwise</returns>
		public bool Remove (TKeyMajor keyMajor, TKeyMinor keyMinor)
		{
			CDictionary<TKeyMinor, TValue> oValuesByMajorKey;
			// Pruning the emptied inner dictionary keeps this rule: a major key added through Add
			// or the setter is present only while it holds at least one value. Example: after
			// Add(1, x, v) and Remove(1, x), ContainsMajorKey(1) is false.
			if ( GetValuesForMajorKey(keyMajor, false, out oValuesByMajorKey) )
			{
				// Remove the specified value
				bool bResult = oValuesByMajorKey.Remove(keyMinor);

				// Remove the dictionary from its parent container if it's empty
				if ( oValuesByMajorKey.Count == 0 )
					_valuesByKeyMajor.Remove(keyMajor);

				// Return the operation status
				return bResult;
			}
			else
				// Major key doesn't exists
				return false;
		}

		/// <summary>
		/// Obtains the associated value identified by the specified keys
		/// </summary>
		/// <param name="keyMajor">Major key of the value</param>
		/// <param name="keyMinor">Minor key of the value</param>
		/// <param name="value">The associated value with the specified keys</param>
		/// <returns>True if the value was found, False otherwise</returns>
		public bool TryGetValue(TKeyMajor keyMajor, TKeyMinor keyMinor, out TValue value)
		{
			// The out parameter must be assigned on every path. The failure paths below reset it,
			// so a caller never sees a partial result.
			value = default(TValue);

			bool bResult;
			CDictionary<TKeyMinor, TValue> oValuesByMajorKey;
			if ( GetValuesForMajorKey(keyMajor, false, out oValuesByMajorKey) )
				bResult = oValuesByMajorKey.TryGetValue(keyMinor, out value);
			else
				bResult = false;

			if ( !bResult )
				value = default(TValue);

			return bResult;
		}

		/// <summary>
		/// Deletes all values from all minor keys
		/// </summary>
		public void Clear ()
		{
			// Clear all minor key containers
			foreach ( CDictionary<TKeyMinor, TValue> oValuesByMinorKey in _valuesByKeyMajor.Values )
			{
				// Inner dictionaries are emptied before the outer one is cleared, so any inner
				// dictionary a caller still holds from the indexer or from Values is empty as
				// well.
				oValuesByMinorKey.Clear();
			}

			// Clear all major key containers
			_valuesByKeyMajor.Clear();
		}

		#endregion Public methods

		#region Private methods

		/// <summary>
		/// Gets a reference to a set of values identified by a major key, optionally creating it
		/// in case that it doesn't exists
		/// </summary>
		/// <param name="oKeyMajor">Major key for obtaining the set of values</param>
		/// <param name="bCreateIfNotExists">Indicates whether to create the major key in case that it doesn't exists</param>
		/// <param name="oValues">Out parameter that returns a reference to the associated set of values: use null indicator to determine if the major key exists</param>
		/// <returns>True if the major key exists or was created succesfully, False otherwise</returns>
		private bool GetValuesForMajorKey (TKeyMajor oKeyMajor, bool bCreateIfNotExists, out CDictionary<TKeyMinor, TValue> oValues)
		{
			// Search for the major key
			bool bResult = _valuesByKeyMajor.TryGetValue(oKeyMajor, out oValues);
			
			// Check if the major key doesn't exist, but we are allowed to create it
			if ( !bResult && bCreateIfNotExists )
			{
				// Create new instance of the minor dictionary
				oValues = CreateValuesForMajorKey();

				// Add it to the major key dictionary
				_valuesByKeyMajor.Add(oKeyMajor, oValues);

				// The entry was successfully created
				bResult = true;
			}

			// Set result in case of failure
			if ( !bResult )
				oValues = null;

			// With bCreateIfNotExists set to true, the method always returns true with a usable
			// dictionary. With false and an unknown key, it returns false and sets the out value
			// to null.
			return bResult;
		}

		/// <summary>
		/// Creates a new dictionary to be used as a container for minor keys
		/// </summary>
		/// <returns>A new CDictionary object</returns>
		private CDictionary<TKeyMinor,TValue> CreateValuesForMajorKey ()
		{
			// Each new inner dictionary gets the minor comparer chosen at construction, so minor
			// keys are matched the same way under every major key.
			if ( _minorComparer != null )
				return new CDictionary<TKeyMinor,TValue>(_minorComparer);
			else
				return new CDictionary<TKeyMinor,TValue>();
		}

		#endregion Private methods
	}
}
