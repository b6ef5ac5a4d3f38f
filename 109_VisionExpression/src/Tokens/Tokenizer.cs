/*
 * Splits an expression into operand and operator tokens, recognising operators by prefix through
 * the shared OperatorTokenHashTable as characters build up. GetEnumerator is an iterator that
 * appends each character to a buffer and decides whether that character ends the current token. It
 * then yields either a plain Token or the OperatorToken found in the table. Spaces split tokens
 * unless a comma is next to them, and text inside single or double quotes is never split. The
 * non-generic MoveNext drives the iterator lazily and copies its Current, and IsOperator tells
 * whether the token just yielded is an operator. For "x > 5" the tokens are "x", the ">" operator
 * and "5".
 */
using System;
using System.Collections.Generic;
using Vision.Expression.Util;
namespace Vision.Expression.Tokens
{
    public class Tokenizer : IEnumerator<Token>
    {
        const int SPACE = (int)' ';
        const int QUOTE = (int)'\'';
        const int DOUBLEQUOTE = (int)'\"';
        const int BACKSLASH = (int)'\\';
        const int COMMA = (int)',';
        const int OPEN_PARENTHESIS = (int)'(';
        const int CLOSE_PARENTHESIS = (int)')';

        private string sExpression;
        private char[] expChars;
        private Token currentToken;
        /// <summary>
        /// True while the buffer is a prefix of some operator; it decides whether the next
        /// character extends the operator or closes it.
        /// </summary>
        private bool isOperator = false;
        private int iIndex;
        private int iLength;
        private IEnumerator<Token> tokenEnumerator;

        public string Expression { get { return sExpression; } }
        public bool IsOperator { get { return isOperator; } }
        public Token Current { get { return currentToken; } }

        #region IEnumerator Members

        object System.Collections.IEnumerator.Current { get { return currentToken; } }

        #endregion

        public Tokenizer(string sExpression)
        {
            this.sExpression = sExpression;
            expChars = sExpression.ToCharArray();
            iLength = sExpression.Length;
        }

        public IEnumerator<Token> GetEnumerator()
        {
            // Set when the current character ends the buffered token, and cleared once that
            // boundary has been handled.
            bool isSeparator = false;

            bool isInQuote = false;
            // These record which quote kind opened the quote, so a double quote inside single
            // quotes, or the reverse, is kept as plain text.
            bool isInSimpleQuote = false;
            bool isInDoubleQuote = false;

            List<char> charBufferList = new List<char>();
            iIndex = 0;
            isOperator = false;
            while (iIndex < iLength)
            {
                char cCurrentToken = expChars[iIndex];
                char cPreviousToken = iIndex > 0 ? expChars[iIndex - 1] : (char)'\0';

                charBufferList.Add(cCurrentToken);
                char[] charBuffer = charBufferList.ToArray();

                // True when the buffer, new character included, is still a path in the operator
                // trie. For example "a" is true because of "and", even though no operator ends
                // there.
                bool isCurrentTokenOp = opTokenHashTable.CanBeOperator(charBuffer);

                bool isCurrentTokenSp = isSpecialChar(cCurrentToken);

                // Separation is judged with the quote state from before this character, so the
                // closing quote itself still counts as quoted.
                if (!isInQuote)
                {


                    // A space separates only when no comma is the nearest non-space character on
                    // either side. "a, b" therefore stays the one token "a, b", spaces included.
                    if (cCurrentToken == ' ')
                    {
                        bool bCommaFound = false;
                        for (int i = iIndex; i < iLength; i++)
                        {
                            if (expChars[i] == ',')
                            {
                                bCommaFound = true;
                                break;
                            }
                            if (expChars[i] != ' ') break;
                        }

                        for (int i = iIndex; i > 0; i--)
                        {
                            if (expChars[i] == ',')
                            {
                                bCommaFound = true;
                                break;
                            }
                            if (expChars[i] != ' ') break;
                        }
                        
                        isSeparator = !bCommaFound;
                    }
                    else if ((!isCurrentTokenOp && isOperator) ||
                        (isCurrentTokenOp && !isOperator) ||
                        isCurrentTokenSp)
                    {
                        // Reached when an operator prefix starts after plain text, when a prefix
                        // stops growing, or at any special character.
                        isSeparator = true;

                        // If a letter or digit breaks a prefix made only of letters and digits,
                        // the word is an identifier. "order" stops matching at "ord", so it is
                        // kept whole and is not cut after "or".
                        if(!isCurrentTokenOp && isOperator && Char.IsLetterOrDigit(cCurrentToken))
                        {
                            bool foundOperator = true;
                            foreach (char c in charBuffer)
                            {
                                if (!Char.IsLetterOrDigit(c))
                                {
                                    foundOperator = false;
                                    break;
                                }
                            }

                            if (foundOperator)
                            {
                                isSeparator = false;
                                isOperator = false;
                            }
                        }
                    }
                }

                // A flag turns on only while no quote is open, so it marks the kind of quote that
                // opened the quoted text.
                isInSimpleQuote = !isInQuote && cCurrentToken == '\'' || isInSimpleQuote;
                isInDoubleQuote = !isInQuote && cCurrentToken == '\"' || isInDoubleQuote;


                if (isInSimpleQuote)
                {
                    // Only the opening kind toggles the state, and a quote preceded by a backslash
                    // does not.
                    isInQuote = cCurrentToken == '\'' && cPreviousToken != '\\' ? !isInQuote : isInQuote;
                }

                if (isInDoubleQuote)
                {
                    isInQuote = cCurrentToken == '\"' && cPreviousToken != '\\' ? !isInQuote : isInQuote;
                }
                // Once the quote closes, both kind flags clear so the next quote of either kind
                // can open a new one.
                if (!isInQuote)
                {
                    isInSimpleQuote = isInDoubleQuote = false;
                }

                if (isSeparator)
                {
                    // The buffer has just outgrown an operator prefix, so everything except the
                    // new character is looked up as a complete operator.
                    if (!isCurrentTokenOp && isOperator)
                    {
                        OperatorToken foundOperator = opTokenHashTable.GetOperatorToken(getCharBuffer(charBufferList, charBufferList.Count - 1));
                        if (foundOperator != null)
                        {
                            this.currentToken = foundOperator;
                            // IsOperator is true only while the consumer holds this token and
                            // returns to false when the iterator resumes.
                            isOperator = true;
                            isSeparator = false;
                            yield return this.currentToken;
                            isOperator = false;
                            charBufferList.Clear();
                            // The new character starts the next buffer unless it is a space, and
                            // operator mode is recomputed for it alone.
                            if (cCurrentToken != ' ')
                            {
                                charBufferList.Add(cCurrentToken);
                                isOperator = opTokenHashTable.CanBeOperator(charBufferList.ToArray());
                            }
                        }
                        else
                        {
                            // No operator ends at that prefix, as with "a" from "and", so those
                            // characters stay in the buffer as ordinary text.
                            isOperator = false;
                            isSeparator = false;
                        }
                    }
                    else
                    {
                        // A character that begins an operator right after plain text only switches
                        // to operator mode; the earlier text stays in the buffer until a later
                        // boundary.
                        if (isCurrentTokenOp)
                        {
                            isOperator = true;
                            isSeparator = false;
                        }
                        else
                        {
                            
                            // Emits the buffer without the boundary character; a one-character
                            // buffer holds only the boundary and is discarded.
                            if (charBufferList.Count >= 2)
                            {
                                this.currentToken = new Token(getCharBuffer(charBufferList, charBufferList.Count - 1));
                                isOperator = false;
                                
                                yield return this.currentToken;
                                charBufferList.Clear();
                                // The boundary character opens the next buffer unless it is a
                                // space or an opening parenthesis.
                                if (cCurrentToken != ' ' && cCurrentToken != '(')
                                {
                                    charBufferList.Add(cCurrentToken);
                                    isOperator = opTokenHashTable.CanBeOperator(charBufferList.ToArray());
                                }
                            }
                            else
                            {
                                charBufferList.Clear();
                            }

                            isSeparator = false;
                        }
                    }
                }
                iIndex++;
            }

            // Leftover characters form the last token. Whitespace-only leftovers are dropped, and
            // a buffer that spells a whole operator is yielded as that OperatorToken.
            this.currentToken = new Token(charBufferList.ToArray());
            if (currentToken.ToString().Trim().Length > 0)
            {
                OperatorToken foundOperator = opTokenHashTable.GetOperatorToken(charBufferList.ToArray());
                if (foundOperator != null)
                {
                    isOperator = true;
                    yield return foundOperator;
                }
                else
                {
                    isOperator = false;
                    yield return this.currentToken;
                }
            }

            yield break;
        }

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <filterpriority>2</filterpriority>
        public void Dispose()
        {

        }

        #endregion

        #region IEnumerator Members

        /// <summary>
        /// Copies Current from the iterator because the final operator is yielded without being
        /// stored in currentToken.
        /// </summary>
        bool System.Collections.IEnumerator.MoveNext()
        {
            if (tokenEnumerator == null)
                tokenEnumerator = GetEnumerator();
            if (tokenEnumerator.MoveNext())
            {
                currentToken = tokenEnumerator.Current;
                return true;
            }
            return false;
        }

        void System.Collections.IEnumerator.Reset()
        {
            // Discarding the iterator makes the next MoveNext start a fresh pass from the first
            // character.
            iIndex = 0;
            tokenEnumerator = null;
        }

        #endregion

        /// <summary>
        /// A single shared trie, built once, so every Tokenizer recognises the same operator set.
        /// </summary>
        private static OperatorTokenHashTable opTokenHashTable = OperatorTokenHashTable.Instance;

        /// <summary>
        /// Letters, digits, quotes, comma, dot, @ and _ count as word characters. Anything else
        /// forces a boundary, such as a parenthesis or an operator symbol. This keeps "t.name" and
        /// "1.5" whole.
        /// </summary>
        private static bool isSpecialChar(char c)
        {
            bool r = !Char.IsLetter(c) && 
                     !Char.IsNumber(c) &&
                     c != '\'' && 
                     c != '"' &&
                     c != ',' &&
                     c != '.' &&
                     c != '@' &&
                     c != '_';
            return r;
        }

        /// <summary>
        /// Copies the first length characters; callers pass Count - 1 to leave out the character
        /// that ended the token.
        /// </summary>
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
