/*
 * Wraps a character array as one token of an expression. It offers the token's text, a
 * character-sum hash used to match operators, substring helpers and a one-element enumeration of
 * itself. Equality is by instance, so code that matches tokens by text compares GetTokenHashCode
 * instead.
 */
using System.Collections;
using System.Collections.Generic;
namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens
{
	public class Token : IEnumerable<Token>
	{

		protected char[] representation;
		protected long hashCode = -1;
        public char[] Representation => representation;
        public int Length => representation.Length;

        public Token(string stringRepresentation)
		{
			representation = stringRepresentation.ToCharArray();
		}
		public Token(char[] representation)
		{
			// Copies the array, so later changes to the caller's buffer do not alter the token.
			this.representation = new char[representation.Length];
			for (int i = 0; i < representation.Length; i++)
			{
				this.representation[i] = representation[i];
			}
		}
		public Token(char[] representation, int numChars)
		{
			// Copies the first numChars characters; numChars must not exceed the source length.
			this.representation = new char[numChars];
			for (int i = 0; i < numChars; i++)
			{
				this.representation[i] = representation[i];
			}
		}

		/// <summary>
		/// True only when obj is this same token instance; another token or a string with the same
		/// text returns false.
		/// </summary>
		public override bool Equals(object obj)
		{
			if ((object)this == obj)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Uses the object hash, which matches the reference equality of Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		public override string ToString()
		{
			return new string(representation);
		}
		/// <summary>
		/// Sum of character codes, computed once and cached. The value -1 marks not-yet-computed,
		/// which a sum of non-negative codes never equals, and an empty token gives 0. For example,
		/// "!=" is 33 + 61 = 94. The same characters in another order give the same value.
		/// </summary>
		public long GetTokenHashCode()
		{
			if (this.hashCode == -1)
			{
				long hashCode = 0;
				for (int i = 0; i < this.representation.Length; i++)
				{
					hashCode += (int)this.representation[i];
				}
				this.hashCode = hashCode;
			}
			return this.hashCode;
		}
		public char GetCharAt(int n)
		{
			return this.representation[n];
		}
		/// <summary>
		/// from is inclusive and to is exclusive: on "abcd", GetStringFromTo(1, 3) returns "bc".
		/// </summary>
		public string GetStringFromTo(int from, int to)
		{
			int iPosI;
			int iPosF;
			char[] subArray = new char[to - from];
			for (iPosI = from, iPosF = 0; iPosI < to; iPosI++, iPosF++) 
			{
				subArray[iPosF] = representation[iPosI];
			}
			return new string(subArray);
		}
		public bool Contains(char charToFind)
		{
			foreach (char c in representation)
			{
				if (c == charToFind)
				{
					return true;
				}
			}
			return false;
		}
        /// <summary>
        /// Yields this token once, so a single token can stand where a sequence of tokens is
        /// expected.
        /// </summary>
        public IEnumerator<Token> GetEnumerator()
        {
            yield return this;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            yield return this;
        }
    }
}
