/*
 * Holds every operator the Tokenizer recognises in a character trie, built once by the private
 * constructor and shared through Instance. Each operator is registered with two numbers passed to
 * OperatorToken. Aliases get the same pair, such as "=" and "==", "!=" and "<>", or "&&" and
 * "and". Word operators go through AddMassiveOperatorToken, which registers every upper- and
 * lower-case spelling. CanBeOperator tells whether a buffer is a prefix of some operator, and
 * GetOperatorToken returns the operator the buffer spells exactly.
 */
using System;
using Vision.Expression.Tokens;

namespace Vision.Expression.Util
{
    public class OperatorTokenHashTable : CharHashTable
    {
        /// <summary>
        /// Shared parenthesis and minus tokens; the constructor registers both parenthesis tokens
        /// as operators.
        /// </summary>
        public static Vision.Expression.Tokens.Token OPEN_PARENTHESIS = new Vision.Expression.Tokens.Token("(");
        public static Vision.Expression.Tokens.Token CLOSE_PARENTHESIS = new Vision.Expression.Tokens.Token(")");
        public static Vision.Expression.Tokens.Token SUBSTRACT_TOKEN = new Vision.Expression.Tokens.Token("-");
        private static OperatorTokenHashTable instance = new OperatorTokenHashTable();
        private OperatorTokenHashTable()
            : base()
        {
            // AddMassiveOperatorToken copies the first number as Precedence. It is 0 for
            // parentheses, 5 for "!" and the null tests, 10 for * and /, 20 for + and -, 30 for
            // comparisons, 40 for and, and 50 for or.
            this.AddOperatorToken(new OperatorToken(OPEN_PARENTHESIS, 0, 13));
            this.AddOperatorToken(new OperatorToken(CLOSE_PARENTHESIS, 0, 13));

            this.AddOperatorToken(new OperatorToken(new Token("!"), 5, 14));
            this.AddMassiveOperatorToken(new OperatorToken(new Token("is null"), 5, 17));
            this.AddMassiveOperatorToken(new OperatorToken(new Token("is not null"), 5, 18));

            this.AddOperatorToken(new OperatorToken(new Token("*"), 10, 1));
            this.AddOperatorToken(new OperatorToken(new Token("/"), 10, 2));
            this.AddOperatorToken(new OperatorToken(new Token("+"), 20, 3));
            this.AddOperatorToken(new OperatorToken(new Token("-"), 20, 4));
            this.AddOperatorToken(new OperatorToken(new Token("="), 30, 7));
            this.AddOperatorToken(new OperatorToken(new Token("=="), 30, 7));
            this.AddOperatorToken(new OperatorToken(new Token("!="), 30, 8));
            this.AddOperatorToken(new OperatorToken(new Token("<>"), 30, 8));
            this.AddOperatorToken(new OperatorToken(new Token(">"), 30, 9));
            this.AddOperatorToken(new OperatorToken(new Token(">="), 30, 10));
            this.AddOperatorToken(new OperatorToken(new Token("<"), 30, 11));
            this.AddOperatorToken(new OperatorToken(new Token("<="), 30, 12));
            this.AddOperatorToken(new OperatorToken(new Token("<="), 30, 12));
            this.AddMassiveOperatorToken(new OperatorToken(new Token("like"), 30, 15));
            this.AddMassiveOperatorToken(new OperatorToken(new Token("in"), 30, 16));
            this.AddOperatorToken(new OperatorToken(new Token("&&"), 40, 5));
            this.AddMassiveOperatorToken(new OperatorToken(new Token("and"), 40, 5));
            this.AddOperatorToken(new OperatorToken(new Token("||"), 50, 6));
            this.AddMassiveOperatorToken(new OperatorToken(new Token("or"), 50, 6));
        }

        public static OperatorTokenHashTable Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Walks one trie level per character and returns true when the whole buffer is a path. "is
        /// n" on the way to "is null" counts, even though no operator ends there. A character code
        /// of 256 or more has no slot and returns false.
        /// </summary>
        public bool CanBeOperator(char[] charBuffer)
        {
            if (charBuffer.Length == 0)
            {
                return false;
            }

            CharNode[] _array = array;
            for (int i = 0; i < charBuffer.Length; i++)
            {
                char c = charBuffer[i];
                if (c >= _array.Length)
                {
                    return false;
                }
                CharNode node = _array[c];
                if (node == null)
                {
                    return false;
                }
                else
                {
                    _array = node.HashTable.Array;
                }
            }
            return true;
        }

        /// <summary>
        /// Same walk as CanBeOperator, but a result comes back only when the last node carries an
        /// OperatorToken. "is n" returns null, while "is null" returns the operator.
        /// </summary>
        public OperatorToken GetOperatorToken(char[] charBuffer)
        {
            if (charBuffer.Length == 0)
            {
                return null;
            }

            CharNode[] _array = array;
            CharNode node = null;
            for (int i = 0; i < charBuffer.Length; i++)
            {
                char c = charBuffer[i];
                if (c >= _array.Length)
                {
                    return null;
                }
                node = _array[c];
                if (node == null)
                {
                    return null;
                }
                else
                {
                    _array = node.HashTable.Array;
                }
            }
            return node.Value as OperatorToken;
        }

        private void AddOperatorToken(OperatorToken operatorToken)
        {
            // Registers under the token's Representation and replaces any value already stored at
            // that exact sequence.
            this.Add(operatorToken.Representation, operatorToken);
        }

        /// <summary>
        /// Registers one variant for each bit pattern below 2^Length, where a 1 at position j
        /// upper-cases character j. For "in", patterns 0 to 3 give "in", "In", "iN" and "IN". In
        /// "is null" the space does not change with case, so several patterns give the same
        /// spelling and overwrite one another.
        /// </summary>
        private void AddMassiveOperatorToken(OperatorToken operatorToken)
        {
            char[] chars = operatorToken.ToString().ToLower().ToCharArray();
            int iMaxValue = (int) Math.Pow(2.0f, operatorToken.Length);
            for (int i = 0; i < iMaxValue; i++)
            {
                char[] newChars = chars;
                int[] bin = getBinary(i, operatorToken.Length);
                for (int j = 0; j < operatorToken.Length; j++)
                {
                    if(bin[j] == 0)
                    {
                        newChars[j] = Char.ToLowerInvariant(newChars[j]);
                    }
                    else
                    {
                        newChars[j] = Char.ToUpperInvariant(newChars[j]);
                    }
                }
                this.AddOperatorToken(new OperatorToken(new Token(newChars), operatorToken.Precedence, operatorToken.OperatorCreationCode));
            }
        }
        /// <summary>
        /// Writes the bits of number least significant first into an array of the given length; 2
        /// with length 2 gives {0, 1}.
        /// </summary>
        private static int[] getBinary(int number, int length)
        {
            int[] tempBin = new int[length];
            int i = 0;
            while (number > 0)
            {
                tempBin[i] = number % 2;
                number = number / 2;
                i++;
            }
            return tempBin;
        }
    }
}
