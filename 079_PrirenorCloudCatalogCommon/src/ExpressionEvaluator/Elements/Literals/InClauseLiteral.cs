/*
 * Literal holding the comma-separated values of an IN list. On its first Resolve it splits the
 * token text with SimpleCommaTokenizer, turns each piece into a literal through LiteralFactory
 * using this node's context, and keeps the list. Later calls return the same list instance.
 */
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;
using System;
using System.Collections.Generic;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Util;

namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Literals
{
    public class InClauseLiteral : Literal
    {
        List<Literal> innerLiterals;

        public InClauseLiteral(Token token):base(token)
        {
        }

        public override void Print()
        {
            Console.Write("$IN$" + token);
        }

        public override Object Resolve()
        {
            // The list is built on first use, once the context has been set.
            if (innerLiterals == null)
            {
                // Once assigned, the list is never rebuilt, so the tokenizer and factory run only
                // on the first call.
                innerLiterals = new List<Literal>();
                SimpleCommaTokenizer commaTokenizer = new SimpleCommaTokenizer(token.ToString());
                foreach (Token t in commaTokenizer)
                {
                    innerLiterals.Add(LiteralFactory.CreateLiteral(t, context));
                }
            }
            return innerLiterals;
        }
    }
}
