/*
 * Wraps the root of one filter's expression tree for a table.
 */
namespace PrireNor.WFES.Query.Engine
{
    internal class FilterNode
    {
        public IExpression RootExpression;
    }
}
