/*
 * Represents the null literal: it resolves to null, reports IsNull as true and has no SQL
 * parameter value.
 */
namespace Prirenor.Expression.Elements.Literals
{
    using System;
    using Prirenor.Expression.Tokens;

    public class NullLiteral : Literal
    {
        public NullLiteral(Token token) : base(token)
        {
            // Sets the alias so the literal shows as "null" in aliased expressions.
            sAlias = "null";
        }

        public override void Print()
        {
            System.Console.Write("[null]");
        }

        public override object Resolve()
        {
            return null;
        }

        public override bool IsNull()
        {
            return true;
        }

        public override string SQLParameter
        {
            get
            {
                return null;
            }
        }
    }
}
