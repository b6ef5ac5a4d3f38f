/*
 * Column name and output data type of an encrypted query column.
 */
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Query.Engine
{
    internal interface IEncryptedColumnOutput
    {
        string ColumnName { get; set; }
        EDataType OutputType { get; set; }
    }
}
