using System;
using System.Collections.Generic;

namespace Prirenor.Expression.Tokens
{
    /// <summary>
    /// Splits a comma list into tokens. Commas inside single quotes are kept, and a quote preceded
    /// by a backslash does not toggle quoting.
    /// </summary>
    public class SimpleCommaTokenizer : IEnumerator<Token>
    {
        private const int COMMA = ',';
        private const int QUOTE = '\'';
        private const int BACKSLASH = '\\';
        private const int SPACE = ' ';

        private String sExpression;
        private char[] expChars;
        private Token currentToken;
        private int iIndex;
        private int iLength;
        private IEnumerator<Token> innerEnumerator;


        public String Expression
        {
            get
            {
                return this.sExpression;
            }
        }

        /// <summary>
        /// A null expression throws here. The position state belongs to the instance, and each
        /// call to GetEnumerator starts it again from the first character.
        /// </summary>
        public SimpleCommaTokenizer(String sExpression) 
        {
            this.sExpression = sExpression;
            this.expChars = sExpression.ToCharArray();
            this.iLength = sExpression.Length;
        }

        #region IEnumerator<Token> Members

        public Token Current
        {
            get { return currentToken; }
        }

        /// <summary>
        /// Spaces outside quotes are dropped. A token is yielded at each unquoted comma, without
        /// the comma, and the last non-blank text is yielded at the end.
        /// </summary>
        public IEnumerator<Token> GetEnumerator()
        {
            bool bChanged = false;
            bool bEnquoted = false;

            List<char> buffer = new List<char>();
            iIndex = 0;
            while (iIndex < this.iLength)
            {
                char currentChar = expChars[iIndex];
                char previousChar = (iIndex > 0 ? expChars[iIndex - 1] : '\0');
                
                // Despite its name, this flag means the current character is a comma.
                bool insideEnquoted = currentChar == COMMA;

                // continue if enquoted
                if (!bEnquoted)
                {
                    if (insideEnquoted)
                    {
                        //Por cada coma debe resetear el buffer
                        bChanged = true;
                    }
                }

                // Quoting is toggled after the comma check, so a comma that is itself quoted is
                // never treated as a separator.
                bEnquoted = (currentChar == QUOTE && previousChar != BACKSLASH ? !bEnquoted : bEnquoted); //This determines if COMMA is enquoted by single quote
                
                //If first char is not a space get it
                if (currentChar != SPACE)
                {
                    buffer.Add(currentChar);
                }
                else //Is a space
                {
                    //If is enquouted add it
                    if (bEnquoted)
                    {
                        buffer.Add(currentChar);
                    }
                }

                //If there is a comma reset the buffer
                if (bChanged)
                {
                    // The buffer still holds the comma as its last character, which is why count -
                    // 1 characters are taken.
                    if (!(buffer.Count == 1 && currentChar == SPACE))
                    {
                        currentToken = new Token(getCharBuffer(buffer, buffer.Count - 1));
                        bChanged = false;
                        yield return currentToken;
                    }
                    buffer.Clear();
                    if (currentChar != SPACE && currentChar != COMMA)
                        buffer.Add(currentChar);
                }

                iIndex++;
            }

            currentToken = new Token(getCharBuffer(buffer, buffer.Count));
            //yield the last token
            if(currentToken.ToString().Trim().Length>0)
                yield return currentToken;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {  
        }

        #endregion

        #region IEnumerator Members

        object System.Collections.IEnumerator.Current
        {
            get { return this.currentToken; }
        }

        /// <summary>
        /// Advances through the tokens produced by GetEnumerator and sets Current.
        /// </summary>
        bool System.Collections.IEnumerator.MoveNext()
        {
            if (innerEnumerator == null)
                innerEnumerator = GetEnumerator();
            return innerEnumerator.MoveNext();
        }

        void System.Collections.IEnumerator.Reset()
        {
            // Sets the index to 0, so a later scan from this state begins at the first character.
            this.iIndex = 0;
            this.innerEnumerator = null;
        }

        #endregion

        private static char[] getCharBuffer(List<char> charBufferList, int length)
        {
            char[] resultCharBuffer = new char[length];

            for (int i = 0; i < length; i++)
            {
                resultCharBuffer[i] = charBufferList[i];
            }
            return resultCharBuffer;
        }
    }
}
