using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace PrireNor.PL.PersistenceEngine.Cache
{
    /// <summary>
    /// Thread-safe cache of generated SQL keyed by slot number plus entity type, capped at 1000
    /// entries.
    /// </summary>
    public class QueryCache
    {
        #region Variables

        //The maximun number of query access in cache
        private int _cacheQueryLimit = 1000;
        private List<Query> _queryList = new List<Query>();

        #endregion
        #region Constructors

        public QueryCache()
        {
            _cacheQueryLimit = 1000;
        }

        #endregion
        #region Methods

        public void Add(int type, Type reflection, string sqlQuery)
        {
            //One thread can access only in one time the methods of this class
            //other threads will need wait until the first tread is released
            Monitor.Enter(_queryList);

            try
            {
                Query query = new Query(type, reflection, sqlQuery);

                // Equals matches on slot and type only, so a re-add replaces the old SQL and moves
                // the entry to the end.
                if (_queryList.Contains(query))
                    _queryList.Remove(query);

                _queryList.Add(query);

                //Drop the oldest query when the limit is exceeded
                if (_queryList.Count > _cacheQueryLimit)
                    _queryList.RemoveAt(0);
            }
            finally
            {
                Monitor.Exit(_queryList);
            }
        }

        public string Get(int type, Type reflection)
        {
            //One thread can access only in one time the methods of this class
            //other threads will need wait until the first tread is released
            Monitor.Enter(_queryList);

            try
            {
                // Linear search with Equals, since Add keeps entries in arrival order rather than
                // sorted by CompareTo.
                int index = _queryList.IndexOf(new Query(type, reflection, null));

                return (index > -1) ? _queryList[index].SQL : null;
            }
            finally
            {
                Monitor.Exit(_queryList);
            }
        }

        #endregion
    }

    class Query : IComparable
    {
        #region Variables

        private int _type;
        private Type _reflection;
        private string _sqlQuery;

        #endregion
        #region Constructors

        public Query(int type, Type reflection, string sqlQuery)
        {
            _type = type;
            _reflection = reflection;
            _sqlQuery = sqlQuery;
        }

        #endregion
        #region Properties
        public int Type
        {
            get { return _type; }
        }

        public Type Reflection
        {
            get { return _reflection; }
        }

        public string SQL
        {
            get { return _sqlQuery; }
        }
        #endregion
        #region Methods

        public override bool Equals(object obj)
        {
            Query theOtherQuery = obj as Query;

            // The SQL text is ignored, which lets a probe with null SQL match a stored entry.
            return theOtherQuery != null && theOtherQuery.Type.Equals(_type) && theOtherQuery.Reflection.Equals(_reflection);
        }

        public override int GetHashCode()
        {
            return _type.GetHashCode() ^ (_reflection == null ? 0 : _reflection.GetHashCode());
        }

        #endregion
        #region IComparable Members

        public int CompareTo(object obj)
        {
            Query theOtherQuery = obj as Query;

            // Reflection must be non-null, since FullName is dereferenced. The comparison is from
            // the other entry's side, so the order is reversed.
            return theOtherQuery.Type.Equals(_type) ? theOtherQuery.Reflection.FullName.CompareTo(_reflection.FullName) : theOtherQuery.Type.CompareTo(_type);
        }

        #endregion
    }
}
