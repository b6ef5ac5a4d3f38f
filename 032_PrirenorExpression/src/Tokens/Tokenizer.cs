using System;
using System.Collections;
using System.Collections.Generic;
using Prirenor.Expression.Util;

namespace Prirenor.Expression.Tokens
{
	/// <summary>
	/// Tokenizer
	/// </summary>
	public class Tokenizer : IEnumerator<Token>
	{
		/// <summary>
		/// Character codes compared against chars from the expression; a space splits tokens unless
		/// a comma is adjacent.
		/// </summary>
		private const int SPACE = 32;
		private const int QUOTE = 39;
		private const int DOUBLEQUOTE = 34;
		private const int BACKSLASH = 92;
		private const int COMMA = 44;
		private const int OPEN_PARENTHESIS = 40;
		private const int CLOSE_PARENTHESIS = 41;

		private static OperatorTokenHashTable opTokenHashTable = OperatorTokenHashTable.Instance;
		private string sExpression; // Expression to be tokenizer
		private char[] expChars;
		private Token currentToken;
		private bool isOperator;
		private int iIndex;
		private int iLength;
		private IEnumerator<Token> tokenEnumerator;

		/// <summary>
		/// Expression property
		/// </summary>
		public String Expression
		{
			get
			{ return (sExpression); }
		}

		/// <summary>
		/// IsOperator property
		/// </summary>
		public bool IsOperator
		{
			get
			{ return (this.isOperator); }
		}

		/// <summary>
		/// IEnumerator.Current
		/// </summary>
		public Token Current
		{
			get
			{ return this.currentToken; }
		}

		/// <summary>
		/// IEnumerator Current property
		/// </summary>
		object IEnumerator.Current
		{
			get
			{ return this.currentToken; }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="sExpression">Expression to be tokenized</param>
		public Tokenizer(String sExpression)
		{
			this.sExpression = sExpression;
			this.expChars = sExpression.ToCharArray();
			this.iLength = sExpression.Length;
		}

		/// <summary>
		/// Enumerates the tokens of the expression
		/// </summary>
		/// <returns> a IEnumerator object </returns>
		public IEnumerator<Token> GetEnumerator()
		{
			// Tokens are yielded lazily and progress is kept in iIndex, which each enumeration
			// starts again from the first character.
			bool bChanged = false;
			bool bEnquoted = false;
			bool bSingleQuoted = false;
			bool bDoubleQuoted = false;
			
			List<char> buffer = new List<char>();
			
			isOperator = false;
			for (iIndex = 0; iIndex < iLength; iIndex++)
			{
				char currentChar = this.expChars[this.iIndex];
				char previousChar = (this.iIndex > 0) ? this.expChars[this.iIndex - 1] : '\x0000';

				// The buffer always ends with the current character; on a token change everything
				// before it is emitted and the current character may start the next token.
				buffer.Add(currentChar);

				char[] charBuffer =  buffer.ToArray();
				// Asks whether the buffered text is, or could still grow into, an operator; a
				// switch between operator and operand text marks a token boundary.
				bool bPossibleChangeOp = opTokenHashTable.CanBeOperator(charBuffer);	// Try to found an operator
				bool isSpecial = isSpecialChar(currentChar);
				
				if (!bEnquoted)
				{
					// A space changes the token unless it is next to a comma
					if (currentChar == SPACE)
					{
						// Looks forward, then backward, over runs of spaces for a comma, so "a ,
						// b" stays one token for an IN list rather than splitting at the spaces.
						bool bCommaCharFound = false;
						int nextIndex = this.iIndex;
						while (nextIndex < this.iLength)
						{
							if (expChars[nextIndex] == COMMA)
							{
								bCommaCharFound = true;
								break;
							}
							if (expChars[nextIndex] != SPACE)
							{
								break;
							}
							++nextIndex;
						}
						// The backward scan stops at index 0 without testing it, so a comma at the
						// very start is not seen.
						nextIndex = this.iIndex;
						while (nextIndex > 0)
						{
							if (expChars[nextIndex] == COMMA)
							{
								bCommaCharFound = true;
								break;
							}
							if (expChars[nextIndex] != SPACE)
							{
								break;
							}
							--nextIndex;
						}
						
						// If comma character was found, then the change isn't allowed
						bChanged = !bCommaCharFound;
					}

					else if (!bPossibleChangeOp && isOperator 
						|| bPossibleChangeOp && !isOperator 
						|| isSpecial )
					{
						bChanged = true;

						// workaround for A!=B where there's not a space before "!"
						// which was being recognized as "!=" operator
						if (!bPossibleChangeOp && isOperator && IsLetterOrDigitOrUnderscore(currentChar))
						{
							bool allLettersOrDigitsorUnderscore = true;
							foreach (char letter in charBuffer)
							{
								if (!IsLetterOrDigitOrUnderscore(letter))
								{
									allLettersOrDigitsorUnderscore = false;
									break;
								}
							}

							if (allLettersOrDigitsorUnderscore)
							{
								bChanged = false;
								this.isOperator = false;
							}
						}
					}
				}


				// Quote tracking comes after the boundary check, so the character that opens a
				// quote can still close the previous token.
				bSingleQuoted = (!bEnquoted && currentChar == '\'') ? true : bSingleQuoted;
				bDoubleQuoted = (!bEnquoted && currentChar == '\"') ? true : bDoubleQuoted;

				if (bSingleQuoted)
					bEnquoted = (currentChar == '\'' && previousChar != '\\') ? !bEnquoted : bEnquoted;

				if (bDoubleQuoted)
					bEnquoted = (currentChar == '\"' && previousChar != '\\') ? !bEnquoted : bEnquoted;

				if (!bEnquoted)
				{
					bSingleQuoted = false;
					bDoubleQuoted = false;
				}


				if (bChanged)
				{
					// The buffer held an operator up to the previous character; the last character
					// is left out and only that prefix is looked up.
					if (!bPossibleChangeOp && isOperator) // this expression is the operator
					{
						// Check here if it's a valid operator (IE: "<>" is not a valid operator token: "=<>" is considered as ONLY 1 operator (right arg "=" and left "<>"))
						// In that case, the equals operator must be returned and the result should continue
						char[] token = getCharBuffer(buffer, buffer.Count -1);
						OperatorToken opToken = opTokenHashTable.GetOperatorToken(token);
						if (opToken != null)
						{
							this.currentToken = opToken;
							this.isOperator = true;
							bChanged = false;

							// isOperator is true while the operator token is current, so callers
							// can read IsOperator between MoveNext calls.
							yield return currentToken;

							this.isOperator = false;
						
							buffer.Clear();						

							// If current character is not a space, add it to the buffer
							// Else revisa próximo caracter.
							if (currentChar != SPACE)
								buffer.Add(currentChar);
							else
								continue;
							
							// Carries the new one-character buffer's operator state into the next
							// iteration, so "<" followed by ">" is seen as one operator.
							this.isOperator = opTokenHashTable.CanBeOperator(buffer.ToArray());
							continue;
						}
						else
						{
							this.isOperator = false;
							bChanged = false;
						}
					}
					else if (bPossibleChangeOp) // is operator
					{
						// The buffer may still grow into an operator, so no token is emitted yet;
						// only the mode switches.
						this.isOperator = true;
						bChanged = false;
						continue;
					}

					// A single character is a bare separator with nothing before it, so it is
					// dropped instead of emitted as a token.
					if (buffer.Count >= 2)
					{
						this.currentToken = new Token(getCharBuffer(buffer, buffer.Count - 1));

						this.isOperator = false;

						yield return this.currentToken;
										
						buffer.Clear();

						// If current character is not a space, add it to the buffer
						if (currentChar != SPACE && currentChar != OPEN_PARENTHESIS)
						{
							buffer.Add(currentChar);
							this.isOperator = opTokenHashTable.CanBeOperator(buffer.ToArray());
						}
					}
					else
					{
						buffer.Clear();
					}
					
					bChanged = false;
				}
			} // for

			// Return last token
			this.currentToken = new Token(buffer.ToArray());
			// Leftover text is emitted only if it is not blank; an operator lookup runs first so a
			// trailing operator such as ")" comes out as an OperatorToken.
			if (this.currentToken.ToString().Trim().Length > 0)
			{
				OperatorToken op = opTokenHashTable.GetOperatorToken(buffer.ToArray());
				if (op != null)
				{
					this.isOperator = true;
					yield return op;
				}
				else
				{
					this.isOperator = false;
					yield return this.currentToken;
				}
			}
		}

		private bool IsLetterOrDigitOrUnderscore(char c)
		{
			return char.IsLetterOrDigit(c) || c == '_';
		}

		/// <summary>
		/// Checks information about a special char. It may be a point, a @, etc
		/// </summary>
		/// <param name="c">char</param>
		/// <returns></returns>
		private static bool isSpecialChar(char c)
		{ 
			return !char.IsLetter(c) && !char.IsNumber(c) && c != '\'' && c != '\"' && c != ',' && c != '.' && c != '@' && c != '_';
		}


		public void Dispose()
		{
		}

		/// <summary>
		/// Move iterator pointer to next item
		/// </summary>
		/// <returns>true if exists an incoming token</returns>
		bool IEnumerator.MoveNext()
		{
			if (this.tokenEnumerator == null)
				this.tokenEnumerator = GetEnumerator();
			if (this.tokenEnumerator.MoveNext())
			{
				this.currentToken = this.tokenEnumerator.Current;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Reset iterator pointer
		/// </summary>
		void IEnumerator.Reset()
		{
			// Sets the index to 0, so a later scan from this state begins at the first
			// character.
			this.iIndex = 0;
			this.tokenEnumerator = null;
		}

		/// <summary>
		/// Obtains a char[] from List of char
		/// </summary>
		/// <param name="charBufferList"></param>
		/// <param name="length"></param>
		/// <returns></returns>
		private static char[] getCharBuffer(List<char> charBufferList, int length)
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
