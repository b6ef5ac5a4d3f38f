using System;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.Common
{
    /// <summary>
    /// Dictionary of PrireNor Ids and Guids for fast access by either one
    /// </summary>
    public class IdDictionary
    {
        /// <summary>
        /// Dictionary holding guids and their corresponding Ids
        /// </summary>
        private Dictionary<Guid, string> _guidIds;

        /// <summary>
        /// Dictionary holding ids and their corresponding Guids
        /// </summary>
        private Dictionary<string, Guid> _idGuids;

        /// <summary>
        /// Default constructor for PrireNor ids dictionary
        /// </summary>
        public IdDictionary()
        {
            // The two maps mirror each other and must change together, so that every guid-id pair
            // appears in both.
            _guidIds = new Dictionary<Guid, string>();
            _idGuids = new Dictionary<string, Guid>();
        }

        /// <summary>
        /// Gets to corresponding PrireNor Id by a Guid
        /// </summary>
        public string this[Guid guid]
        {
            get
            {
                // A missing key throws ArgumentOutOfRangeException rather than
                // KeyNotFoundException.
                if (_guidIds.ContainsKey(guid))
                    return _guidIds[guid];
                else
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Gets to corresponding Guid by a PrireNor Id
        /// </summary>
        public Guid this[string id]
        {
            get
            {
                if (_idGuids.ContainsKey(id))
                    return _idGuids[id];
                else
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Adds a new Id - Guid tuple to the dictionary
        /// </summary>
        /// <param name="guid">Guid</param>
        /// <param name="id">PrireNor Id</param>
        public void Add(Guid guid, string id)
        {
            // Both keys are checked before anything is added, so a duplicate leaves the two maps
            // unchanged.
            if (_guidIds.ContainsKey(guid))
            {
                throw new ArgumentException("Guid alerady exists", "guid");
            }

            if (_idGuids.ContainsKey(id))
            {
                throw new ArgumentException("Guid alerady exists", "id");
            }

            // A null id fails in the ContainsKey check above, with ArgumentNullException.
            _guidIds.Add(guid, id);
            _idGuids.Add(id, guid);
        }

        /// <summary>
        /// Returns whether a given Guid is registered in this dictionary
        /// </summary>
        /// <param name="guid">Guid</param>
        public bool Contains(Guid guid)
        {
            return _guidIds.ContainsKey(guid);
        }

        /// <summary>
        /// Returns whether a given PrireNor Id is registered in this dictionary
        /// </summary>
        /// <param name="id">PrireNor Id</param>
        public bool Contains(string id)
        {
            return _idGuids.ContainsKey(id);
        }

        /// <summary>
        /// Removes the dictionary entry of a Guid
        /// </summary>
        /// <param name="guid">Guid</param>
        public void Remove(Guid guid)
        {
            // When the guid is absent, nothing happens and no exception is thrown.
            if (_guidIds.ContainsKey(guid))
            {
                // The partner id is read first, so that its entry can be removed from the other
                // map.
                string id = _guidIds[guid];
                _idGuids.Remove(id);
                _guidIds.Remove(guid);
            }
        }

        /// <summary>
        /// Removes the dictionary entry of a PrireNor Id
        /// </summary>
        /// <param name="id">Id</param>
        public void Remove(string id)
        {
            // When the id is absent, nothing happens and no exception is thrown.
            if (_idGuids.ContainsKey(id))
            {
                Guid guid = _idGuids[id];
                _idGuids.Remove(id);
                _guidIds.Remove(guid);
            }
        }
    }
}
