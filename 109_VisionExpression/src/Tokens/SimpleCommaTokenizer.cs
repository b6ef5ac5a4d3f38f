/*
 * Splits an expression string into tokens at commas outside single quotes. Spaces outside quotes
 * are dropped and spaces inside quotes are kept. GetEnumerator is an iterator that walks the
 * cached character array with the shared iIndex field and assigns currentToken before each yield,
 * so Current follows the last token. The non-generic MoveNext creates that iterator lazily and
 * drives it. Reset discards it, so the next MoveNext starts again from the first character. For
 * "a, 'b c'" the tokens are "a" and "'b c'".
 */
using System;
using System.Collections.Generic;

namespace Vision.Expression.Tokens
{
    public class SimpleCommaTokenizer : IEnumerator<Token>
    {
        const int COMMA = (int)',';
        const int QUOTE = (int)'\'';
        const int BACKSLASH = (int)'\\';
        const int SPACE = (int)' ';

        private string sExpression;
        private char[] expChars;
        private Token currentToken;
        private int iIndex;
        private int iLength;
        private IEnumerator<Token> innerEnumerator;

        public string Expression { get { return sExpression; } }
        public Token Current { get { return currentToken; } }
        #region IEnumerator Members
        object System.Collections.IEnumerator.Current { get { return currentToken; } }

        #endregion

        /// <summary>
        /// Caches the characters and the length once, and iteration reads only those cached values.
        /// </summary>
        public SimpleCommaTokenizer(string sExpression)
        {
            this.sExpression = sExpression;
            expChars = sExpression.ToCharArray();
            iLength = sExpression.Length;
        }

        /// <summary>
        /// Iteration reads and advances the shared index, which each call to GetEnumerator starts
        /// again from the first character.
        /// </summary>
        public IEnumerator<Token> GetEnumerator()
        {
            bool isComma = false;
            bool isInQuote = false;
            // Collects the token being built; the comma itself is also added and is cut off when
            // the token is emitted.
            List<char> charBufferList = new List<char>();
            iIndex = 0;
            while (iIndex < iLength)
            {
                char cCurrentToken = expChars[iIndex];
                // The preceding character lets a backslash-escaped quote leave the quote state
                // unchanged; at index 0 '\0' is used, which never equals a backslash.
                char cPreviousToken = iIndex > 0 ? expChars[iIndex - 1] : (char)'\0';

                bool isCurrentSepEqualsComma = cCurrentToken == ',';

                // A comma splits only outside quotes, so "'x,y'" stays a single token.
                if (!isInQuote && isCurrentSepEqualsComma)
                {
                    isComma = true;
                }

                // Toggles on each single quote not preceded by a backslash; the quote characters
                // stay part of the token.
                isInQuote = cCurrentToken == '\'' && cPreviousToken != '\\' ? !isInQuote : isInQuote;

                // Spaces outside quotes are dropped rather than splitting, so "a b" yields the
                // single token "ab".
                if (cCurrentToken != SPACE)
                {
                    charBufferList.Add(cCurrentToken);
                }
                else
                {
                    if (isInQuote)
                        charBufferList.Add(cCurrentToken);
                }

                if (isComma)
                {
                    bool bNotValid = charBufferList.Count == 1 && cCurrentToken == ' ';
                    if (bNotValid)
                    {
                        charBufferList.Clear();
                        if (cCurrentToken != ' ' && cCurrentToken != ',')
                            charBufferList.Add(cCurrentToken);
                    }
                    else
                    {
                        // Emits everything before the comma, which is the last buffered character,
                        // so "a,,b" yields "a", an empty token and "b".
                        currentToken = new Token(getCharBuffer(charBufferList, charBufferList.Count - 1));
                        isComma = false;
                        yield return currentToken;
                        charBufferList.Clear();
                        if (cCurrentToken != ' ' && cCurrentToken != ',')
                            charBufferList.Add(cCurrentToken);
                    }
                }

                iIndex++;
            }

            // Text after the last comma becomes the final token only if it has non-space
            // characters, so a trailing comma adds no empty token.
            currentToken = new Token(getCharBuffer(charBufferList, charBufferList.Count));
            if (currentToken.ToString().Trim().Length > 0)
            {
                yield return currentToken;
            }

            yield break;
        }

        #region IDisposable Members
        public void Dispose()
        {

        }

        #endregion

        #region IEnumerator Members

        /// <summary>
        /// Advances through the tokens produced by GetEnumerator and sets Current.
        /// </summary>
        bool System.Collections.IEnumerator.MoveNext()
        {
            // Current needs no copy here because the iterator stores each token in currentToken
            // before yielding it.
            if (innerEnumerator == null)
                innerEnumerator = GetEnumerator();
            return innerEnumerator.MoveNext();
        }

        void System.Collections.IEnumerator.Reset()
        {
            // With the iterator dropped, the next MoveNext builds a fresh one, whose body resets
            // iIndex to 0 again.
            iIndex = 0;
            innerEnumerator = null;
        }

        #endregion

        /// <summary>
        /// Copies the first length characters, which lets callers leave out the trailing comma by
        /// passing Count - 1.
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
