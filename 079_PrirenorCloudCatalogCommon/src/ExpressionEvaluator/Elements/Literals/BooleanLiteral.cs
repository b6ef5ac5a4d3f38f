/*
 * Boolean constant whose value is fixed at construction, independent of the token text. Resolve
 * and ResolveBoolean both return the stored flag, and Print writes the token to the console after
 * a $B$ marker.
 */
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;
using System;

namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Literals
{
    public class BooleanLiteral : Literal, IBooleanElement
    {
        private bool bValue;

        public BooleanLiteral(Token token, bool bValue) : base(token)
        {
            this.bValue = bValue;
        }

        public override void Print()
        {
            Console.Write("$B$" + token.ToString());
        }

        public override object Resolve()
        {
            return ResolveBoolean();
        }

        public bool ResolveBoolean()
        {
            return bValue;
        }
    }
}
