/*
 * Builds a column's select expression and alias for an attribute type, given the table alias,
 * column names and aliases already used.
 */
using PrireNor.Defs.EntityManager.MD;
using Prirenor.DA;
using System.Collections.Generic;

namespace PrireNor.WFES.Query.Engine
{
  internal interface IAliasColumnBuilder
    {
        AliasColumnBuilderRet BuildColumn(IAttributeTypeMD attributeType, IDatabaseConstants dbProperties, string tableAlias, string columnName, string columnAlias, HashSet<string> previousAlias);
    }
}
