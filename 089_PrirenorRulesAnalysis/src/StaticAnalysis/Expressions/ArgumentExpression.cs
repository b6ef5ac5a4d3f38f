/*
 * Holds one argument of an analysed call: its text, extra text, number and kind, with the token
 * read from the underlying node.
 */
using Prirenor.RulesAnalysis.StaticAnalysis.Entities;
using GOLD;

namespace Prirenor.RulesAnalysis.StaticAnalysis.Expressions
{
    internal class ArgumentExpression : Expression
    {
        internal string Text { get; set; }

        internal string AdditiveText { get; set; }

        internal double Number { get; set; }

        internal ArgumentType Type { get; set; }

        internal Token Token => Node.Token;

        /// <summary>
        /// Zero when Text is null, so callers need no null check.
        /// </summary>
        internal int Length 
        {
            get
            {
                if(Text != null)
                {
                    return Text.Length;
                }

                return 0;
            }
        }
    }
}
