namespace Prirenor.Expression.Elements.Literals
{
    using System.Collections.Generic;
    using System.Linq;
    using Prirenor.Expression.Tokens;

    /// <summary>
    ///     Valid Format
    ///     Examples:
    ///     "SELECT * FROM X WHERE THING IN ('T1', 'T2', 'T3', 'T4')"
    /// </summary>
    public class InClauseLiteral : Literal
    {
        private readonly List<Literal> innerLiterals = new List<Literal>();
        private readonly bool reentry;
        private bool innerLiteralsBuilt;

        public InClauseLiteral(Token token, bool reentry = false) : base(token)
        {
            this.reentry = reentry;
        }

        private void BuildInnerLiterals()
        {
            // The token is split on commas into one literal per element, so "'A', 'B'" yields two
            // inner literals.
            var splittedElements =
                new SimpleCommaTokenizer(token.ToString());
            
            // On a first pass each element is created with reentry set; on reentry an element
            // equal to the whole token is skipped, which keeps a single-element list from
            // rebuilding itself endlessly.
            foreach (var tok in splittedElements)
                if (!reentry) innerLiterals.Add(LiteralFactory.CreateLiteral(tok, context, true));
                else if (tok != token) innerLiterals.Add(LiteralFactory.CreateLiteral(tok, context, reentry));
            innerLiteralsBuilt = true;
        }

        public override void Print()
        {
            System.Console.Write("$IN$" + token);
        }

        public override object Resolve()
        {
            if (!innerLiteralsBuilt) BuildInnerLiterals();
            return innerLiterals;
        }

        public override string SQLParameter
        {
            get
            {
                // We need to extract the elements, send them to parametrized query in PetitionExecutor and finally 
                // remove them to avoid SQL Injection
                var unquotedParameters = 
                    token.ToString()
                        .Split(new char[] { ',' })
                        .Select(s => s.Trim())
                        .Select(UnquoteString)
                        .ToArray();
                return string.Join(",", unquotedParameters);
            }
        }
    }
}
