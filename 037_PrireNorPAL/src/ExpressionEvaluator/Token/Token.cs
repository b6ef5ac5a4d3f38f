/*
 * Holds a copied array of the characters that form one token and offers string views of it and a
 * multiplicative hash code over it.
 */
namespace PrireNor.PAL.ExpressionEvaluator.Token
{
	public class Token
	{
		private char[] representation;

		public Token(char[] representation)
		{
			this.representation = new char[representation.Length];
			for (int i = 0; i < representation.Length; i++)
			{
				this.representation[i] = representation[i];
			}
		}
		
		/// <summary>
		/// Copies only the first numChars characters, so the shared parse buffers can be reused
		/// once the token is built.
		/// </summary>
		public Token(char[] representation, int numChars)
		{
			this.representation = new char[numChars];
			for (int i = 0; i < numChars; i++)
			{
				this.representation[i] = representation[i];
			}
		}

		public bool equals(System.Object obj)
		{
			if (representation == (char[]) obj)
			{
				return true;
			}
			return false;
		}
		public char[] getRepresentation()
		{
			return representation;
		}
		public char getCharAt(int n)
		{
			return (representation[n]);
		}
		public int getLength()
		{
			return (representation.Length);
		}

		/// <summary>
		/// from is inclusive and to exclusive: for abcd, getStringFromTo(1, 3) returns bc.
		/// </summary>
		public System.String getStringFromTo(int from, int to)
		{
			int i, j;
			char[] chString = new char[to - from];
			i = from;
			j = 0;
			
			while (i < to)
			{
				chString[j] = representation[i];
				i++;
				j++;
			}
			return new System.String(chString);
		}

		public System.String toString()
		{
			return new System.String(representation);
		}

        public override System.String ToString()
        {
            return toString();
        }
		/// <summary>
		/// Product of the character codes, e.g. ( gives 40 and &gt;= gives 62 * 61 = 3782. Long
		/// tokens can wrap around int.
		/// </summary>
		public int getTokenHashCode()
		{
			int i = 1;
			for (int c = 0; c < representation.Length; c++)
			{
				i *= representation[c];
			}
			return i;
		}
	}
}
