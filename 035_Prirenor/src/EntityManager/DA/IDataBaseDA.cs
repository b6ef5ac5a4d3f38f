/*
 * Defines two reads that fill DataSets of entity attributes and of entity task attributes from a
 * DataQueryFill argument.
 */
using System.Data;

namespace PrireNor.EntityManager.DA
{
    internal interface IDataBaseDA
    {
        DataSet GetEntityAttributes(DataQueryFill dataQueryFill);
        DataSet GetEntityTaskAttributes(DataQueryFill dataQueryFill);
    }
}
