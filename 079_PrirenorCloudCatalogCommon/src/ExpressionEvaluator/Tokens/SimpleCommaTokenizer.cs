/*
 * Splits a string into Tokens at commas that lie outside single quotes. Spaces are dropped unless
 * they are inside quotes, and a quote preceded by a backslash does not toggle quoting.
 * GetEnumerator is an iterator that yields tokens lazily and also stores each one in currentToken.
 * The explicit IEnumerator members drive that iterator, and foreach can use the public
 * GetEnumerator directly. For "a, 'b c'" the tokens are "a" and "'b c'".
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens
{
	public class SimpleCommaTokenizer : IEnumerator<Token>
	{
		private const int COMMA = ',';
		private const int QUOTE = '\'';
		private const int BACKSLASH = '\\';
		private const int SPACE = ' ';
		//Inner state
		private string sExpression;
		public string Expression => sExpression;
	    private char[] expChars;
        public Token Current => currentToken;
	    object IEnumerator.Current => currentToken;
	    private Token currentToken;
		private int iIndex = 0;
		private int iLength;
		private IEnumerator<Token> innerEnumerator;
		public SimpleCommaTokenizer(string sExpression) 
		{
			this.sExpression = sExpression;
			expChars = sExpression.ToCharArray();
			iLength = sExpression.Length;
		}
        #region IEnumerator implementation
		/// <summary>
		/// Iterator over the whole input. It advances the shared iIndex, which each enumeration
		/// starts again from the first character.
		/// </summary>
		public IEnumerator<Token> GetEnumerator () 
		{
			// Set when an unquoted comma is seen; it triggers emitting the buffer as a token.
			bool bChanged = false;
			bool bEnquoted = false;
			List<char> buffer = new List<char>();
			iIndex = 0;
			while (iIndex < iLength) 
			{
				char currentChar = expChars[iIndex];
				char lastChar = iIndex > 0 ? expChars[(iIndex - 1)] : '\0';
				bool isComma = currentChar == COMMA;
				
				if (!bEnquoted) 
				{
					if (isComma)
					{
						bChanged = true;
					}
				}
				// Toggles quoting on each quote not preceded by a backslash. The quote character
				// itself is still added to the buffer.
				bEnquoted = currentChar == QUOTE && lastChar != BACKSLASH ? !bEnquoted : bEnquoted;
				if (currentChar != SPACE)
				{
					buffer.Add(currentChar);
				}
				else if (bEnquoted)
				{
					buffer.Add(currentChar);
				}
				if (bChanged)
				{
					if (! ((buffer.Count == 1) && currentChar == SPACE)) 
					{						
						// The buffer ends with the comma just added, so Count - 1 leaves it out.
						// Two commas in a row give an empty token.
						currentToken = new Token(getCharBuffer(buffer, (buffer.Count - 1)));
						bChanged = false;
						yield return currentToken;
					}
					buffer.Clear();
					if (currentChar != SPACE && currentChar != COMMA)
					{
						buffer.Add(currentChar);
					}
				}
				iIndex++;
			}
			// The text after the last comma is emitted only if it is not blank, so "a," yields
			// just "a".
			currentToken = new Token(getCharBuffer(buffer, buffer.Count));
			if (currentToken.ToString().Trim().Length > 0) 
			{
				yield return currentToken;
			}
		}
        public void Dispose()
        {
        }
        /// <summary>
        /// Advances through the tokens produced by GetEnumerator and sets Current.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            // The iterator is created on the first MoveNext; Reset discards it so that the next
            // MoveNext starts over.
            if (innerEnumerator == null)
                innerEnumerator = GetEnumerator();
            return innerEnumerator.MoveNext();
        }
        void IEnumerator.Reset()
        {
            iIndex = 0;
            innerEnumerator = null;
        }
        #endregion
        private static char[] getCharBuffer (List<char> charBufferList, int length) 
		{
			char[] charBuffer = new char[length];
			for (int i = 0; i < length; i++)
			{
				charBuffer[i] = charBufferList[i];
			}
			return charBuffer;
		}
	}
}
