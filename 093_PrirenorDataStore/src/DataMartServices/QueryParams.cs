/*
 * Carries SQL text together with the typed parameters that ParameterBase binds to a data provider
 * before running the query.
 */
using System.Collections.Generic;
using Prirenor.DA.Defs;

namespace Prirenor.DataStore.DataMartServices
{
public class QueryParam
{
    /// <summary>
    /// Set only through the constructor.
    /// </summary>
    public string Name { get; private set; }
    public EDataType DataType { get; private set; }
    public int Size { get; private set; }
    public object Value { get; private set; }

    public QueryParam(string name, EDataType type, int size, object value)
    {
        Name = name;
        DataType = type;
        Size = size;
        Value = value;
    }
}

public class QuerySentence
{
    private List<QueryParam> _params;
    public string Query { get; private set; }

    /// <summary>
    /// The list is created on first read, so callers can call Add without setting it up, and every
    /// read returns the same list.
    /// </summary>
    public List<QueryParam> Params
    {
        get
        {
            if (_params == null)
                _params = new List<QueryParam>();
            return _params;
        }
    }

    public QuerySentence(string query)
    {
        this.Query = query;
    }
}
}
