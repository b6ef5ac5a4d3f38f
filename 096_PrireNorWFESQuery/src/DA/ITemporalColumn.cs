/*
 * Name and data type of a column in a temporal table.
 */
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Query.DA
{
    internal interface ITemporalColumn
    {
        string ColumnName { get; }
        EDataType ColumnType { get; }
    }
}
