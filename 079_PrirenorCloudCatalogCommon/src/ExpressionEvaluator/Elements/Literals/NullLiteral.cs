/*
 * Null constant. It resolves to null and reports IsNull as true, which sends comparison operators
 * down their null branches; its alias is set to the text null for rendering.
 */
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;
using System;

namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Literals
{
    public class NullLiteral : Literal
    {
        public NullLiteral(Token token) : base(token)
        {
            sAlias = "null";
        }

        public override void Print()
        {
            Console.Write("[null]");
        }

        public override Object Resolve()
        {
            return null;
        }

        public override bool IsNull()
        {
            return true;
        }       
    }
}
