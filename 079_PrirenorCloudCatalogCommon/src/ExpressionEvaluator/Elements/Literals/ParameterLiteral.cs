/*
 * Subclass of VariableLiteral that adds nothing, so it behaves exactly like its base while being a
 * separate type.
 */
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;

namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Literals
{
    public class ParameterLiteral :VariableLiteral
    {
        public ParameterLiteral(Token token) : base(token)
        { 
        
        }
    }
}
