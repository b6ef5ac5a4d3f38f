/*
 * Holds a piece of expression text as its own char array. Since Equals matches only the same
 * instance, tokens are compared through GetTokenHashCode, a cached sum of character codes.
 * Enumerating a token yields only the token itself, so a single token can stand where a sequence
 * of tokens is expected.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Vision.Expression.Tokens
{
	public class Token : IEnumerable<Token>
	{
		protected char[] representation;
		protected long hashCode = -1;

		public Token(string stringRepresentation)
		{
			this.representation = stringRepresentation.ToCharArray();
		}

		public Token(char[] representation)
		{
			this.representation = new char[representation.Length];
			for (int i = 0; i < representation.Length; i++)
			{
				this.representation[i] = representation[i];
			}
		}

		/// <summary>
		/// Copies only the first numChars characters; a numChars larger than the array throws
		/// IndexOutOfRangeException.
		/// </summary>
		public Token(char[] representation, int numChars)
		{
			this.representation = new char[numChars];
			for (int i = 0; i < numChars; i++)
			{
				this.representation[i] = representation[i];
			}
		}

		public char[] Representation
		{
			get { return representation; }
		}

		public int Length
		{
			get { return representation.Length; }
		}

		/// <summary>
		/// Equals returns true only when obj is this same token instance, so two Tokens with equal
		/// text are never equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if ((object)this == obj)
			{
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override System.String ToString()
		{
			return new System.String(representation);
		}

		/// <summary>
		/// Summed once and cached, with -1 meaning not yet computed: "ab" gives 97 + 98 = 195. Any
		/// arrangement of the same characters gives the same code.
		/// </summary>
		public long GetTokenHashCode()
		{
			if (hashCode == -1)
			{
				int sum = 0;
				for (int i = 0; i < representation.Length; i++)
				{
					sum += representation[i];
				}
				hashCode = sum;
			}
			return hashCode;
		}

		public char GetCharAt(int n)
		{
			return this.representation[n];
		}

		/// <summary>
		/// Returns the characters from index from up to, but not including, index to.
		/// </summary>
		public System.String GetStringFromTo(int from, int to)
		{
			int len = to - from;
			char[] aux = new char[len];
			int i = from, j = 0;
			while (i < to)
			{
				aux[j] = this.representation[i];
				i++;
				j++;
			}
			return new System.String(aux);
		}

		public bool Contains(char charToFind)
		{
			foreach (char chr in this.representation)
			{
				if (chr == charToFind)
				{
					return true;
				}
			}
			return false;
		}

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
