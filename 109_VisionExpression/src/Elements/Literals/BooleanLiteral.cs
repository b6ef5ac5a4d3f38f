/*
 * Represents a true or false constant fixed by the factory at construction; it resolves to that
 * value and prints a $B$ marker before its token text.
 */
using Vision.Expression.Interface;
using Vision.Expression.Tokens;
using System;

namespace Vision.Expression.Elements.Literals {
    public class BooleanLiteral : Literal, IBooleanElement {

        private Boolean bValue;

        public BooleanLiteral (Token token, Boolean bValue)
            : base ( token) {

            this.bValue = bValue;
        }

        public override void Print() {
            System.Console.Write("$B$" + token.ToString());
        }

        public override object Resolve() {
            return ResolveBoolean();
        }

        public bool ResolveBoolean() {
            return bValue;
        }
    }
}
