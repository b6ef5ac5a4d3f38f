/*
 * Column alias and select expression returned by an alias column builder.
 */
namespace PrireNor.WFES.Query.Engine
{
    internal struct AliasColumnBuilderRet
	{
		public string ColumnAlias;
		public string SelectExpression;
	}
}
