/*
 * Plain holder for one resolved key: its surrogate value, key columns with values, an entity id
 * and a numeric id.
 */
using System.Collections.Generic;
using Prirenor.DA.Defs;
using PrireNor.Globalization;

namespace PrireNor.WFES.Query.Engine;

internal class BusinessKeyData
{
    public object SurrogateKey;
    public List<ColumnData> Columns;
    public int IdEntity;
    public long Id;
}
