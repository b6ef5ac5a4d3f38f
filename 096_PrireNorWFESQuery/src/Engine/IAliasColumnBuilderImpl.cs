/*
 * Per-attribute-type builder that returns a column's select expression and alias, given the
 * aliases already taken.
 */
using Prirenor.DA;
using System.Collections.Generic;

namespace PrireNor.WFES.Query.Engine
{
    internal interface IAliasColumnBuilderImpl
    {
        AliasColumnBuilderRet BuildColumn(IDatabaseConstants dbProperties, string tableAlias, string columnName, string columnAlias, HashSet<string> previousAlias);
    }
}
