/*
 * Builds one shared trie of operators keyed by their spelling, each mapped to an OperatorToken
 * that carries a precedence and a creation code. Symbol operators are registered once as written,
 * while word operators are registered in every upper/lower-case combination so a lookup needs no
 * case folding. CanBeOperator tells whether a character buffer is still on some operator's path,
 * and GetOperatorToken returns the operator that ends exactly at the buffer's last character. The
 * single instance is created during static initialization and only read afterwards.
 */
using System;
using Prirenor.Expression.Exceptions;
using Prirenor.Expression.Interface;
using Prirenor.Expression.Tokens;

namespace Prirenor.Expression.Util
{
    public class OperatorTokenHashTable : CharHashTable
    {
        public static Token OPEN_PARENTHESIS = new Token("(");
        public static Token CLOSE_PARENTHESIS = new Token(")");

        public static Token SUBSTRACT_TOKEN = new Token("-");

        /// <summary>
        /// Declared after the token fields, so static initialization in textual order has already
        /// created OPEN_PARENTHESIS and CLOSE_PARENTHESIS when this constructor runs.
        /// </summary>
        private static OperatorTokenHashTable instance = new OperatorTokenHashTable();

        private OperatorTokenHashTable()
        {
            // Precedence groups: 0 parentheses, 5 logical negation and null/empty tests, 10
            // multiply and divide, 20 add and subtract, 30 comparisons, 40 and, 50 or. Synonyms
            // such as "=" and "==", or "!=" and "<>", share one creation code.
            this.AddOperatorToken(new OperatorToken(OPEN_PARENTHESIS, 0, 13));
            this.AddOperatorToken(new OperatorToken(CLOSE_PARENTHESIS, 0, 13));

            this.AddOperatorToken(new OperatorToken(new Token("!"), 5, 14));
            this.AddMassiveOperatorToken(new OperatorToken(new Token("is null"), 5, 17));
            this.AddMassiveOperatorToken(new OperatorToken(new Token("is not null"), 5, 18));
            this.AddMassiveOperatorToken(new OperatorToken(new Token("is empty"), 5, 19));
            this.AddMassiveOperatorToken(new OperatorToken(new Token("is not empty"), 5, 20));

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
            this.AddMassiveOperatorToken(new OperatorToken(new Token("not like"), 30, 21));
            this.AddMassiveOperatorToken(new OperatorToken(new Token("in"), 30, 16));
            this.AddMassiveOperatorToken(new OperatorToken(new Token("not in"), 30, 22));
            this.AddMassiveOperatorToken(new OperatorToken(new Token("between"), 30, 23));

            this.AddOperatorToken(new OperatorToken(new Token("&&"), 40, 5));
            // "and" and "or" take the precedence and creation code of "&&" and "||".
            this.AddMassiveOperatorToken(new OperatorToken(new Token("and"), 40, 5));
            this.AddOperatorToken(new OperatorToken(new Token("||"), 50, 6));
            this.AddMassiveOperatorToken(new OperatorToken(new Token("or"), 50, 6));
        }

        public static OperatorTokenHashTable Instance
        {
            get
            {
                return OperatorTokenHashTable.instance;
            }
        }

        /// <summary>
        /// True whenever every character follows an existing trie path, even if no operator ends
        /// there, e.g. "is" or "is n" give true as prefixes of "is null" although GetOperatorToken
        /// returns null for them.
        /// </summary>
        public Boolean CanBeOperator(char[] charBuffer)
        {
            if (charBuffer.Length == 0)
                return false;

            CharNode[] nodeArray = base.array;

            for (int i = 0; i < charBuffer.Length; i++)
            {

                char key = charBuffer[i];

                // Every trie level has only 256 slots, so a char above 255 cannot be part of an
                // operator.
                if (key >= nodeArray.Length)
                    return false;

                CharNode node = nodeArray[key];

                if (node == null)
                    return false;

                nodeArray = node.HashTable.Array;
            }
            return true;
        }

        /// <summary>
        /// Follows the same path as CanBeOperator but returns the value on the final node; a path
        /// that exists only as a prefix, or an empty buffer, gives null.
        /// </summary>
        public OperatorToken GetOperatorToken(char[] charBuffer)
        {
            if (charBuffer.Length == 0)
                return null;

            CharNode[] nodeArray = base.array;
            CharNode node = null;
            for (int i = 0; i < charBuffer.Length; i++)
            {

                char key = charBuffer[i];

                if (key >= nodeArray.Length)
                    return null;

                node = nodeArray[key];

                if (node == null)
                    return null;

                nodeArray = node.HashTable.Array;
            }

            return node.Value as OperatorToken;
        }

        private void AddOperatorToken(OperatorToken operatorToken)
        {
            base.Add(operatorToken.Representation, operatorToken);
        }

        /// <summary>
        /// Registers 2^Length case variants, where bit j of the counter picks upper case for
        /// character j, e.g. for "and" counter 5 (bits 1,0,1) gives "AnD". "is not empty" yields
        /// 4096 entries; spaces do not change case, so variants that differ only at a space repeat
        /// an earlier entry and overwrite it with an equal token.
        /// </summary>
        private void AddMassiveOperatorToken(OperatorToken operatorToken)
        {
            char[] sourceBuffer = operatorToken.ToString().ToLower().ToCharArray();

            //Calculate Number of combinations
            int numCombinations = (int)Math.Pow(2, (double)operatorToken.Length);

            for (int i = 0; i < numCombinations; i++)
            {
                // Shares sourceBuffer instead of copying it; each pass rewrites every position,
                // and the Token constructor copies the array, so stored tokens keep their own
                // casing.
                char[] tempArray = sourceBuffer;
                int[] binaryArray = getBinary(i, operatorToken.Length);

                for (int j = 0; j < operatorToken.Length; j++)
                {
                    if (binaryArray[j] == 0)
                    {
                        tempArray[j] = Char.ToLowerInvariant(tempArray[j]);
                    }
                    else
                    {
                        tempArray[j] = Char.ToUpperInvariant(tempArray[j]);
                    }
                }

                this.AddOperatorToken(new OperatorToken(new Token(tempArray), operatorToken.Precedence, operatorToken.OperatorCreationCode));
            }
        }

        /// <summary>
        /// Fills bits least significant first into an array of the given length; number must stay
        /// below 2^length so i stays in range, which the caller's loop bound keeps.
        /// </summary>
        private static int[] getBinary(int number, int length)
        {
            int[] result = new int[length];
            int i = 0;

            while (number > 0)
            {
                result[i] = number % 2;
                number = number / 2;
                i++;
            }

            return result;
        }
    }
}
