/*
 * A node of a binary expression tree: an operator, a value, and left and right child nodes.
 */
namespace Prirenor.Catalog.Exceptions
{
    public class ExpressionNode
    {
        public ExpressionOperator Operator { get; set; }
        public string Value { get; set; }
        public ExpressionNode LeftNode { get; set; }
        public ExpressionNode RightNode { get; set; }
    }
}
