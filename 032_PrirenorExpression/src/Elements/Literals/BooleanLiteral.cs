/*
 * Holds a fixed boolean value and writes it to SQL as 1 or 0, unless a parameter alias replaces
 * it.
 */
namespace Prirenor.Expression.Elements.Literals
{
    using System;
    using Prirenor.Expression.Interface;
    using Prirenor.Expression.Tokens;

    public class BooleanLiteral : Literal, IBooleanElement
    {
        private readonly bool bValue;

        public BooleanLiteral(Token token, bool bValue) : base(token)
        {
            this.bValue = bValue;
        }

        public override string SQLToken
        {
            get
            {
                // An alias starting with "@" is a parameter placeholder and is written in place of
                // the value.
                if (Alias != null && Alias.StartsWith("@"))

                    return Alias;

                // Convert.ToSByte maps true to 1 and false to 0.
                return Convert.ToSByte(bValue)
                    .ToString();
            }
        }

        public override void Print()
        {
            Console.Write("$B$" + token);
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
