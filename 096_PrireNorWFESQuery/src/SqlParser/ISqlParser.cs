/*
 * Rewrites a SQL command, or only a where expression, using an alias dictionary.
 */
using System.Collections.Generic;

namespace PrireNor.WFES.Query.SqlParser
{
    internal interface ISqlParser
    {
        string Transform(string sqlCommand, Dictionary<string, string> aliasList);

        string TransformWhereExpression(string whereCommand, Dictionary<string, string> aliasList);
    }
}
