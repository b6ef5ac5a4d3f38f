namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Util;
    /// <summary>
    /// The Tokenizer class converts the received expression into a list of tokens.
    /// </summary>
    public class Tokenizer : IEnumerator<Token>
    {
        /// <summary>
        /// The character constants are not referenced in this class; the scan compares char
        /// literals directly.
        /// </summary>
        private const int SPACE = 32;
        private const int QUOTE = 39;
        private const int DOUBLEQUOTE = 34;
        private const int BACKSLASH = 92;
        private const int COMMA = 44;
        private const int OPEN_PARENTHESIS = 40;
        private const int CLOSE_PARENTHESIS = 41;
        private string sExpression;
        private char[] expChars;
        /// <summary>
        /// Holds the last token yielded, so Current is only meaningful after the enumerator has
        /// produced a token.
        /// </summary>
        private Token currentToken = null;
        /// <summary>
        /// Tracks whether the characters buffered so far form an operator prefix; a flip of this
        /// state marks a token boundary.
        /// </summary>
        private bool isOperator = false;
        /// <summary>
        /// Scan position is stored on the instance; each GetEnumerator call starts it again from
        /// the first character.
        /// </summary>
        private int iIndex = 0;
        private int iLength = 0;
        private IEnumerator<Token> tokenEnumerator;

        private static OperatorTokenHashTable opTokenHashTable = OperatorTokenHashTable.Instance;

        /// <summary>
        /// Gets the expression.
        /// </summary>
        /// <value>The expression.</value>
        public string Expression
        {
            get
            {
                return this.sExpression;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is operator].
        /// </summary>
        /// <value><c>true</c> if [is operator]; otherwise, <c>false</c>.</value>
        public bool IsOperator{get{return this.isOperator;}}
        /// <summary>
        /// Gets the current token in the enumeration
        /// </summary>
        public Token Current{get{return this.currentToken;}}

        /// <summary>
        /// Implements the <see cref="T:System.Collections.IEnumerator" />
        /// </summary>
        object IEnumerator.Current{get{return this.currentToken;}}

        /// <summary>
        /// Initializes a new instance of the <see cref="Tokenizer"/> class.
        /// </summary>
        /// <param name="sExpression">The s expression.</param>
        public Tokenizer(string sExpression)
        {
            this.sExpression = sExpression;

            // A null expression throws here, before any scanning.
            this.expChars = sExpression.ToCharArray();
            iLength = sExpression.Length;

        }

        /// <summary>
        /// There is no way to distinguish operator nor assure the accuracy of the Tokenizer.
        /// So string buffering and type checking will alow the creation of tokens by gathering more specialized token types.
        /// As the work is done in the <code>GetEnumerator()</code> and <code>MoveNext()</code> method, the an iterator 
        /// request must be done directly with the <see cref="Tokenizer"/> object instead of invoking Tokenizer.GetEnumerator().
        /// <example>
        /// One-
        /// Tokenizer tokenizer = new Tokenizer(xqlExpr);
        /// foreach(Token token in tokenizer)
        /// {
        ///    //do somehthing
        /// }
        /// Two-
        /// foreach(Token token in tokenizer.GetEnumerator())
        /// {
        ///    //do somehthing
        /// }
        /// </example>
        /// The second method for iterations shown above is incorrect. You will end up with one token list generation
        /// for every iteration as your are directly calling the method.
        /// </summary>
        /// <returns>IEnumerator</returns>
        public IEnumerator<Token> GetEnumerator()
        {

            // Set when the current character ends the buffered token; the token emitted excludes
            // that character.
            bool bChanged = false;
            bool bEnquoted = false;
            bool bSingleQuoted = false;
            bool bDoubleQuoted = false;

            // Accumulates the token being built, including the character that triggered the
            // boundary.
            List<char> buffer = new List<char>();
            this.iIndex = 0;
            this.isOperator = false;
            while(this.iIndex < iLength)
            {

                //Gets the current charcter
                char currentChar = this.expChars[this.iIndex];
                //Gets the previous charcter
                char prevChar = this.iIndex > 0 ? this.expChars[this.iIndex - 1] : '\0';

                //Adds to a buffer list
                buffer.Add(currentChar);
                //Gets the chars list as a string array
                char[] chars = buffer.ToArray();


                // Asked of the whole buffer, so a multi-character operator such as "<=" keeps the
                // operator state while it grows.
                bool isPosibleOperator = opTokenHashTable.CanBeOperator(chars);
                bool isSpecial = Tokenizer.isSpecialChar(currentChar);

                //Checks when it must not be enquoted
                if(!bEnquoted)
                {
                    //Checks the space character
                    if(currentChar == ' ')
                    {

                        //Checks to assure that the space is in a Ql IN clause
                        bool hasComma = false;
                        // A space beside a comma is kept inside the token, so "1, 2, 3" stays one
                        // token for an IN list and later becomes an InClauseLiteral.
                        int i = this.iIndex;
                        //Checks to the right of the space
                        while(i < this.iLength)
                        {
                            //Finds a comma
                            if(this.expChars[i] == ',')
                            {
                                hasComma = true;
                                break;
                            }
                            else
                            {
                                //If a different character is found the break
                                if(this.expChars[i] != ' ')break;
                            }
                            i++;
                        }//end while
                        // The left scan starts on the space itself and stops before index 0, so a
                        // comma in the first position is never seen.
                        i = this.iIndex;
                        //Checks to the left of the space ... if needed
                        while(i > 0)
                        {
                            //Finds a comma
                            if(this.expChars[i] == ',')
                            {
                                hasComma = true;
                                break;
                            }
                            else
                            {
                                //If a different character is found the break
                                if(this.expChars[i] != ' ')break;
                            }
                            i--;
                        }

                        // Any other space ends the current token.
                        bChanged = !hasComma ? true : false;
                    }
                    //Anything else
                    else if((!isPosibleOperator && this.isOperator) || (isPosibleOperator && !this.isOperator) || isSpecial)
                    {
                        // A boundary is assumed whenever operator state flips or a special
                        // character appears; the checks below may cancel it.
                        bChanged = true;

                        /*********************************/
                        //Checks to assure change is valid
                        /*********************************/
                        //Checks previous operator vs. next variable valid name
                        if(!isPosibleOperator && this.isOperator && char.IsLetterOrDigit(currentChar))
                        {
                            // After an operator prefix, an all-alphanumeric buffer is read as a
                            // variable instead, so a name starting like a word operator is not
                            // split.
                            bool bPosibleVariable = true;
                            foreach(char c in chars)
                            {
                                if(!char.IsLetterOrDigit(c))
                                {
                                    bPosibleVariable = false;
                                    break;
                                }
                            }

                            if(bPosibleVariable)
                            {
                                bChanged = false;
                                this.isOperator = false;
                            }
                        }


                    }//end gral operator check
                }


                //Check if in enquoted text		
                bSingleQuoted = (!bEnquoted && currentChar == '\'') ? true : bSingleQuoted;
                // Quote tracking runs after the boundary check, so the opening quote itself is
                // still judged as a boundary character.
                bDoubleQuoted = (!bEnquoted && currentChar == '"') ? true : bDoubleQuoted;
                if(bSingleQuoted)
                {
                    // A quote preceded by a backslash does not close the string, so \' stays
                    // inside the literal.
                    bEnquoted = (currentChar == '\'' && prevChar != '\\') ? !bEnquoted : bEnquoted;
                }

                if(bDoubleQuoted)
                {
                    bEnquoted = (currentChar == '"' && prevChar != '\\') ? !bEnquoted : bEnquoted;
                }

                // Leaving quoted text clears both flags, so the next quote of either kind can open
                // a new string.
                if(!bEnquoted) bSingleQuoted = bDoubleQuoted = false;

                // On a boundary, everything except the last buffered character is the finished
                // token.
                if(bChanged)
                {
                    //Single operatiors like -, +, /, *
                    if(!isPosibleOperator && this.isOperator)
                    {

                        //Gets the previous character
                        OperatorToken opToken = opTokenHashTable.GetOperatorToken(getCharBuffer(buffer, buffer.Count - 1));
                        // The buffer minus its last character must name a known operator; if it
                        // does not, the characters are kept and scanning continues as an operand.
                        if(opToken != null)
                        {
                            this.currentToken = opToken;
                            this.isOperator = true;
                            bChanged = false;

                            //Return a token 
                            yield return this.currentToken;

                            // The boundary character starts the next token, unless it is a space.
                            this.isOperator = false;
                            buffer.Clear();
                            if(currentChar != ' ')
                            {
                                buffer.Add(currentChar);
                                this.isOperator = opTokenHashTable.CanBeOperator(buffer.ToArray());
                            }
                        }
                        else
                        {
                            this.isOperator = false;
                            bChanged = false;
                        }

                    }
                        //Compound operators like <=, >=, is not
                    else if(isPosibleOperator)
                    {
                        //Changes the operator flag and hold the token
                        this.isOperator = true;
                        // Still a possible operator prefix: keep buffering until the operator is
                        // complete.
                        bChanged = false;
                    }

                        //Evaluand tokens like variables and constants
                    else
                    {

                        // A buffer of one character holds only the boundary character, so there is
                        // no operand to emit and it is dropped.
                        if(buffer.Count >= 2)
                        {
                            //Instance the current token
                            this.currentToken = new Token(getCharBuffer(buffer, buffer.Count - 1));

                            this.isOperator = false;

                            //Return a token 
                            yield return this.currentToken;

                            buffer.Clear();
                            // An opening parenthesis is dropped here rather than starting a new
                            // token.
                            if(currentChar != ' ' && currentChar != '(')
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
                }

                this.iIndex++;
            }

            //Return last token 
            this.currentToken = new Token(buffer.ToArray());

            // The leftover buffer is emitted only if it is not blank; trailing spaces yield
            // nothing.
            if(this.currentToken.ToString().Trim().Length > 0)
            {
                // The final token may itself be an operator, for example a trailing "is null".
                OperatorToken lastOp = opTokenHashTable.GetOperatorToken(buffer.ToArray());
                if(lastOp != null)
                {
                    this.isOperator = true;
                    yield return lastOp;
                }
                else
                {
                    this.isOperator = false;
                    yield return this.currentToken;
                }
            }
        }

        /// <summary>
        /// Is special character
        /// </summary>
        /// <param name="c">The c.</param>
        /// <returns><c>true</c> if the specified character is a special character; otherwise, <c>false</c>.</returns>
        private static bool isSpecialChar(char c)
        {
            // Letters, digits, quotes, comma, dot, '@' and '_' may belong to operands; anything
            // else forces a token boundary.
            return (!char.IsLetter(c) &&
                    !char.IsNumber(c) &&
                    c != '\'' && c != '"' && c != ',' && c != '.' &&
                    c != '@' && c != '_');
        }


        /// <summary>
        /// Explicitly performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources. 
        /// </summary>
        public void Dispose()
        {

        }

        /// <summary>
        /// Implements the MoveNext method from the Interface <see cref="System.Collections.IEnumerator"/>
        /// </summary>
        /// <returns>True if move did not reach the end, othewise False</returns>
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
        /// Implements the Reset method from the Interface <see cref="System.Collections.IEnumerator"/>
        /// </summary>
        void IEnumerator.Reset()
        {
            // Sets the index to 0, so a later scan from this state begins at the first
            // character.
            this.iIndex = 0;
            this.tokenEnumerator = null;
        }


        /// <summary>
        /// Gets the char buffer.
        /// </summary>
        /// <param name="charBufferList">The char buffer list.</param>
        /// <param name="length">The length.</param>
        /// <returns>The resulting array from the original list</returns>
        private static char[] getCharBuffer(List<char> charBufferList, int length)
        {
            // Copies the first length items; length must not exceed the list count.
            char[] resultingBuffer = new char[length];
            for(int i = 0; i < length; i++)
            {
                resultingBuffer[i] = (char)charBufferList[i];
            }

            return resultingBuffer;
        }
    }
}
