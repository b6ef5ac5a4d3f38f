/*
 * Describes a business key value that can be enumerated as BusinessKeyItem entries. It exposes
 * arrays of values and columns, separate arrays of those to add, and AutoColumns, also paired with
 * their data types. It also gives a Size and an IsValid check.
 */
using System.Collections.Generic;
using Prirenor.DA.Defs;

namespace PrireNor.EntityManager
{
    internal interface IBusinessKeyValue : IEnumerable<BusinessKeyItem>
    {
        object[] Values
        {
            get;
        }

        object[] ValuesToAdd
        {
            get;
        }

        string[] Columns
        {
            get;
        }

        string[] ColumnsToAdd
        {
            get;
        }

        string[] AutoColumns
        {
            get;
        }

        Dictionary<string, EDataType> AutoColumnsWithType
        {
            get;
        }

        int Size
        {
            get;
        }

        bool IsValid();
    }
}
