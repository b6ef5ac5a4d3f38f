/*
 * Holds the characters of one lexical token as its own char array, with copying constructors,
 * concatenation, substring and search helpers. The == and != operators compare a cached sum of the
 * character codes, while Equals and GetHashCode go by instance identity, so the two kinds of
 * comparison can give different answers for the same pair. A token also enumerates as a
 * one-element sequence of itself, so a single token can be passed where an IEnumerable<Token> is
 * expected.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Prirenor.Expression.Tokens
{
    public class Token : IEnumerable<Token>
    {
        protected char[] representation;
        /// <summary>
        /// Cache for the character-code sum, where -1 means not computed yet; GetTokenHashCode
        /// fills it on first use and returns the stored value afterwards.
        /// </summary>
        protected long hashCode = -1;

        public Token(String stringRepresentation)
        {
            this.representation = stringRepresentation.ToCharArray();
        }

        /// <summary>
        /// Copies element by element, so later changes to the caller's array do not reach this
        /// token.
        /// </summary>
        public Token(char[] representation)
        {
            this.representation = new char[representation.Length];
            for (int i = 0; i < representation.Length; i++)
            {
                this.representation[i] = representation[i];
            }
        }

        /// <summary>
        /// Copies only the first numChars characters; a numChars above the source length throws
        /// IndexOutOfRangeException, e.g. a 3-char array with numChars 4.
        /// </summary>
        public Token(char[] representation, int numChars)
        {
            this.representation = new char[numChars];
            for (int i = 0; i < numChars; i++)
            {
                this.representation[i] = representation[i];
            }
        }

        /// <summary>
        /// Writes a's characters first, then keeps i running so b's characters follow them, e.g.
        /// "ab" and "c" give "abc".
        /// </summary>
        public Token(Token a, Token b)
        {
            this.representation = new char[a.Length + b.Length];
            int i = 0;
            for (; i < a.Length; i++)
            {
                this.representation[i] = a.Representation[i];
            }

            for (int j = 0; j < b.Length; j++)
            {
                this.representation[i] = b.Representation[j];
                i++;
            }
        }

        public char[] Representation
        {
            get { return representation; }
        }

        public int Length
        {
            get
            {
                return representation.Length;
            }
        }

        /// <summary>
        /// The three null checks make two nulls equal and null against non-null unequal before any
        /// member of a null token is touched.
        /// </summary>
        public static Boolean operator ==(Token a, Token b)
        {
            if (System.Object.ReferenceEquals(a, null) &&
                System.Object.ReferenceEquals(b, null))
            {
                return true;
            }

            if (System.Object.ReferenceEquals(a, null) &&
                !System.Object.ReferenceEquals(b, null))
            {
                return false;
            }

            if (!System.Object.ReferenceEquals(a, null) &&
                System.Object.ReferenceEquals(b, null))
            {
                return false;
            }

            // Compares character-code sums, not the characters in order, so "ab" and "ba"
            // (97+98=195 each) compare equal.
            return a.GetTokenHashCode() == b.GetTokenHashCode();
        }

        public static Boolean operator !=(Token a, Token b)
        {
            if (System.Object.ReferenceEquals(a, null) &&
                System.Object.ReferenceEquals(b, null))
            {
                return false;
            }

            if (System.Object.ReferenceEquals(a, null) &&
                !System.Object.ReferenceEquals(b, null))
            {
                return true;
            }

            if (!System.Object.ReferenceEquals(a, null) &&
               System.Object.ReferenceEquals(b, null))
            {
                return true;
            }

            return a.GetTokenHashCode()!=b.GetTokenHashCode();
        }

        /// <summary>
        /// A null on either side throws instead of returning the other token unchanged.
        /// </summary>
        public static Token operator +(Token a, Token b)
        {
            if (System.Object.ReferenceEquals(a, null) ||
                System.Object.ReferenceEquals(b, null))
            {
                throw new Exception("Cannot add null tokens");
            }

            return new Token(a, b);
        }

        /// <summary>
        /// Equals returns true only when obj is this same token instance. Two distinct
        /// tokens with the same text are not Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (Object.ReferenceEquals(this, obj))
                return true;

            return false;
        }

        /// <summary>
        /// Identity hash, matching the identity-based Equals, so a dictionary keyed by Token finds
        /// only the same instance and not another token with the same text.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return new String(representation);
        }

        /// <summary>
        /// Trims any run of trailing commas and spaces, e.g. "a, ," becomes "a"; leading ones stay.
        /// </summary>
        public string ToStringWithoutCommaAtEnd()
        {

            char[] commaTrim = { ',', ' ' };
            return new String(representation).TrimEnd(commaTrim);
        }

        /// <summary>
        /// Sums the character codes once and stores the sum, e.g. "&lt;=" gives 60+61=121;
        /// OperatorToken uses this same value for its hash and for CompareTo.
        /// </summary>
        protected long GetTokenHashCode()
        {
            if (this.hashCode == -1)
            {
                int hashCode = 0;
                for (int i = 0; i < representation.Length; i++)
                {
                    hashCode = hashCode + representation[i];
                }

                this.hashCode = hashCode;
            }

            return hashCode;
        }

        public char GetCharAt(int n)
        {
            return this.representation[n];
        }

        /// <summary>
        /// Copies from index from up to but not including to, e.g. from 1 to 3 on "a+bc" gives
        /// "+b"; equal bounds give an empty string.
        /// </summary>
        public string GetStringFromTo(int from, int to)
        {
            char[] charArray = new char[to - from];
            int r, k;
            r = from;
            k = 0;
            while (r < to)
            {
                charArray[k] = this.representation[r];
                r++;
                k++;
            }

            return new String(charArray);
        }
        #region IEnumerable<Token> Members

        /// <summary>
        /// Yields this token alone, so foreach over a single token visits it exactly once.
        /// </summary>
        public IEnumerator<Token> GetEnumerator()
        {
            yield return this;
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            yield return this;
        }

        #endregion

        /// <summary>
        /// Linear scan that returns on the first match.
        /// </summary>
        public bool Contains(Char charToFind)
        {
            foreach (Char c in this.representation)
            {
                if (c == charToFind)
                    return true;
            }

            return false;
        }
    }
}
