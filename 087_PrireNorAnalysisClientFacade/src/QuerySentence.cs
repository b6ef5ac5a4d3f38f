/*
 * Holds a query text together with the named parameters to bind to it. Each QueryParam is fixed
 * once it is built, either as a scalar with a data type and size or as a table-valued parameter.
 */
using System.Collections.Generic;
using Prirenor.DA.Defs;

namespace PrireNor.Analysis.ClientFacade
{
    public class QueryParam
    {
        public string Name { get; private set; }

        public EDataType DataType { get; private set; }

        public int Size { get; private set; }

        public object Value { get; private set; }

        public string TypeName { get; private set; }

        public QueryParam(string name, EDataType type, int size, object value)
        {
            Name = name;
            DataType = type;
            Size = size;
            Value = value;
        }

        /// <summary>
        /// In the table-valued form, DataType is always Table, Size stays 0 and TypeName holds the
        /// table type name. The scalar form leaves TypeName null.
        /// </summary>
        public QueryParam(string name, object value, string tvpName)
        {
            Name = name;
            DataType = EDataType.Table;
            TypeName = tvpName;
            Value = value;
        }
    }

    public class QuerySentence
    {
        private List<QueryParam> _params;
        public string Query { get; private set; }

        /// <summary>
        /// The list is created on first read, so Params is never null and callers can add to it
        /// directly.
        /// </summary>
        public List<QueryParam> Params
        {
            get
            {
                if (_params == null)
                {
                    _params = new List<QueryParam>();
                }
                return _params;
            }
        }

        public QuerySentence(string query)
        {
            Query = query;
        }
    }
}
