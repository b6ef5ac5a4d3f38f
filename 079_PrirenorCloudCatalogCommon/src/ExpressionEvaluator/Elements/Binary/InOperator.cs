/*
 * Membership node for IN. Once arguments are filled, the right operand must be a literal, and a
 * number or string literal is rewrapped as an InClauseLiteral whose comma-separated entries are
 * built on first use. Evaluation walks those entries, testing each with EqualsOperator's static
 * comparison, and stops at the first match.
 */
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Literals;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Exceptions;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;
using System;
using System.Collections.Generic;

namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Binary
{
    public class InOperator : BinaryOperator,IBooleanElement
    {
        public InOperator(OperatorToken token) : base(token)
        { 
        }

        /// <summary>
        /// The right operand is checked right after the base fills the operands, so a non-literal
        /// right side fails while the tree is built rather than at evaluation.
        /// </summary>
        public override void FillArguments(Stack<Element> arguments)
        {
            base.FillArguments(arguments);
            if (!(rightOperand is Literal))
            {
                throw new ExpressionParserException(String.Format("Cannot parse {0} as an IN argument", rightOperand.GetExpression(false)));
            }
            //"where in (x,y,z)"
            if (rightOperand is NumericLiteral || rightOperand is StringLiteral)
            {
                // The new literal takes over the original token and needs the context, because
                // InClauseLiteral.Resolve passes it to LiteralFactory for every entry.
                rightOperand = new InClauseLiteral(rightOperand.Token);
                rightOperand.Context = context;
            }
        }

        public override string GetExpression(bool useAlias)
        {
            //Since it is an 'in' clause, the expression is written as
            //"where x in (y,z)" because "(y,z)" is a collection (list) comprised of y,z
            //instead of 
            //      "[( col = y) or (col = z)]"
            //used in general programming engines without explicit collection support
            return "( " + leftOperand.GetExpression(useAlias) + " " + Alias + " (" + rightOperand.GetExpression(useAlias) + ") )";
        }

        public override object Resolve()
        {
            return ResolveBoolean();
        }

        public bool ResolveBoolean()
        {
            // A null on either side is decided before the list is read: null IN null is true, and
            // any single null gives false.
            if (leftOperand.IsNull())
            {
                if (rightOperand.IsNull())
                {
                    return true;
                }
                return false;
            }
            if (rightOperand.IsNull())
            {
                if (leftOperand.IsNull())
                {
                    return true;
                }
                return false;
            }
            // InClauseLiteral caches this list, so repeated evaluations reuse the entries parsed
            // on the first call.
            List<Literal> valueList = (rightOperand as InClauseLiteral).Resolve() as List<Literal>;
            foreach (Literal l in valueList)
            {
                // Each entry goes through the full equality rules. For example, x IN (1, 2) with x
                // = 2 returns true on the second entry, and an empty list returns false.
                if (EqualsOperator.ResolveBoolean(leftOperand, l))
                {
                    return true;
                }
            }
            return false;
        }

        protected override string GetAlias()
        {
            if (context.AliasProvider == null)
            {
                return base.GetAlias();
            }
            return context.AliasProvider.In;
        }
        
    }
}
