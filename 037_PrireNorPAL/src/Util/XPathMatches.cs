using System;
using System.Collections.Generic;
using System.Text;

namespace PrireNor.PAL.Util
{
    class XPathMatches : IXPathMatches
    {
        const char ESCAPE_CHAR          = '\\';
        const char OPEN_BRACKETS_CHAR   = '(';
        const char OPEN_SQUAREBRACKETS_CHAR = '[';
        const char CLOSE_SQUAREBRACKETS_CHAR    = ']';
        const char SINGLE_QUOTE_CHAR    = '\'';
        const char DOUBLE_QUOTE_CHAR    = '"';
        const char COMMENT_CHAR = '/';
        const char COMMENT_COMPLEX_CHAR = '*';

        static readonly char[] BRACKETS_CHARS = { OPEN_BRACKETS_CHAR, ')' };
        static readonly char[] SQUAREBRACKETS_CHARS = { OPEN_SQUAREBRACKETS_CHAR, CLOSE_SQUAREBRACKETS_CHAR };

        StringBuilder _buffer = new StringBuilder();
        Boolean _recolect = false;
        Boolean _isStringOpened = false;
        char _closedStringChar = ')';
        Boolean _escaped = false;

        public List<String> matches(ref String text)
        {
            _recolect = false;
            _buffer = new StringBuilder();
            _isStringOpened = false;
            _closedStringChar = ')';
            _escaped = false;

            return InternalMatches(ref text);
        }

        private List<String> InternalMatches(ref String text)
        { 
            List<String> matches = new List<String>();
            List<String> stringPendingMatches = new List<String>();
            Boolean recolectingGrid = false;
            Boolean commentLevelOne = false;
            Boolean commentComplex = false;
            Boolean recolectingExpression = false;
            Boolean checkingStringMatch = true;
            int openedBracketsCount = 0;
            Stack<char> brackets = new Stack<char>();
            
            for (int i = 0; i < text.Length; ++i)
            {
                char l = text[i];

                if (i + 1 < text.Length && (!_isStringOpened || commentLevelOne || commentComplex))
                {
                    if (l.Equals(COMMENT_CHAR))
                    {
                        if (text[i + 1].Equals(COMMENT_CHAR))
                        {
                            commentLevelOne = true;
                        }
                    }
                    if (commentLevelOne && l.Equals('\n'))
                    {
                        commentLevelOne = false;
                    }
                    else if (!commentLevelOne)
                    {
                        if (l.Equals(COMMENT_CHAR))
                        {
                            if (text[i + 1].Equals(COMMENT_COMPLEX_CHAR))
                            {
                                commentComplex = true;
                            }
                        }
                        if (l.Equals(COMMENT_COMPLEX_CHAR))
                        {
                            if (text[i + 1].Equals(COMMENT_CHAR))
                            {
                                if (i + 2 >= text.Length || !text[i + 2].Equals(COMMENT_CHAR))
                                {
                                    commentComplex = false;
                                }
                            }
                        }
                    }
                    else if (commentComplex && l.Equals(COMMENT_COMPLEX_CHAR))
                    {
                        if (text[i + 1].Equals(COMMENT_CHAR))
                        {
                            if (i + 2 >= text.Length || !text[i + 2].Equals(COMMENT_CHAR))
                            {
                                commentComplex = false;
                            }
                        }
                    }
                }

                if (CanOpenString(l))
                {
                    _closedStringChar = GetClosedString(l);
                    _isStringOpened = true;
                    if (openedBracketsCount == 0 && !recolectingGrid)
                    {
                        StopRecolection();
                    }
                    if (recolectingExpression)
                    {
                        checkingStringMatch = false;
                    }

                }
                else if (CanCloseString(l))
                {
                    _isStringOpened = false;
                    stringPendingMatches.Clear();
                    if (recolectingExpression)
                    {
                        checkingStringMatch = true;
                    }
                }
                else if (EscapeSequenceFoundOutsideString(l))
                {
                    StopRecolection();
                }
                     
                _escaped = !_escaped && IsEscapeChar(l);

                if (l.Equals('\n') || l.Equals('\r'))
                {
                    if (!recolectingGrid)
                    {
                        StopRecolection();
                        openedBracketsCount = 0;
                        _isStringOpened = false;
                        if (stringPendingMatches.Count > 0)
                        {
                            matches.AddRange(stringPendingMatches);
                        }
                        stringPendingMatches.Clear();
                    }
                }

                if (_recolect && IsOpenBracket(l))
                {
                    brackets.Push(GetCloseBracket(l));
                    openedBracketsCount++;
                }

                if (_recolect && IsCloseBracket(l))
                {
                    if (brackets.Count > 0 && l == brackets.Peek())
                    {
                        brackets.Pop();
                        openedBracketsCount--;
                    }
                    else 
                    {
                        StopRecolection();
                    }
                }

                if (l.Equals('=') && _recolect && _buffer.Length == 1)
                {
                    StopRecolection();
                }

                if (!recolectingGrid && l.Equals('<') && openedBracketsCount == 0)
                {
                    StartRecolection();
                    recolectingExpression = true;
                }

                if (_recolect && openedBracketsCount == 0 && l.Equals(' ') && !recolectingGrid)
                {
                    StopRecolection();
                }

                if (_recolect)
                {
                    _buffer.Append(l);
                    if (_buffer.ToString().Equals("<grid:", StringComparison.OrdinalIgnoreCase))
                    {
                        recolectingGrid = true;
                    }

                    if (_buffer.ToString().EndsWith(" &&") || _buffer.ToString().EndsWith(" ||"))
                    {
                        if (openedBracketsCount == 0 && !_isStringOpened)
                        {
                            _buffer = new StringBuilder();
                            _recolect = false;
                            recolectingGrid = false;
                        }
                    }
                }

                if (l.Equals('>'))
                {
                    recolectingExpression = false;
                }
                
                if (!_isStringOpened && l.Equals('>') && _recolect && openedBracketsCount == 0)
                {
                    recolectingGrid = false;
                    if (_buffer.ToString().Length > 2 && !commentLevelOne && !commentComplex)
                    {
                        matches.Add(_buffer.ToString());
                    }
                    StopRecolection();
                }

                if (_isStringOpened && l.Equals('<'))
                {
                    text = text.Remove(i, 1).Insert(i,"[&lt;]");
                    i += 3;
                }
                else if (_isStringOpened && l.Equals('>') && _recolect && openedBracketsCount == 0 && checkingStringMatch)
                {
                    stringPendingMatches.Add(_buffer.ToString());
                }
            }

            if (stringPendingMatches.Count > 0)
            {
                matches.AddRange(stringPendingMatches);
            }

            return matches;
        }

        private void StartRecolection()
        {
            _recolect = true;
            _buffer = new StringBuilder();
        }

        private void StopRecolection() 
        {
            _recolect = false;
            _buffer = new StringBuilder();
        }

        private static Boolean IsEscapeChar(char letter) 
        {
            return letter == ESCAPE_CHAR;
        }

        private Boolean EscapeSequenceFoundOutsideString(char letter) 
        {
            return IsOpenString(letter) && _escaped && !_isStringOpened;
        }

        private Boolean CanOpenString(char letter) 
        {
            switch (letter)
            { 
                case DOUBLE_QUOTE_CHAR:
                    return IsOpenString(letter) && !_escaped && !_isStringOpened;
                case SINGLE_QUOTE_CHAR:
                    return IsOpenString(letter) && !_escaped && !_isStringOpened;                
            }
            return false;
        }

        private Boolean CanCloseString(char letter) 
        {
            switch (letter)
            { 
                case DOUBLE_QUOTE_CHAR:
                    return IsCloseString(letter) && !_escaped && _isStringOpened && _closedStringChar == letter;
                case SINGLE_QUOTE_CHAR:
                    return IsCloseString(letter) && !_escaped && _isStringOpened && _closedStringChar == letter;
            }
            return false;            
        }

        private static Boolean IsOpenString(char letter)
        {
            return letter == SINGLE_QUOTE_CHAR || letter == DOUBLE_QUOTE_CHAR;
        }

        private static Boolean IsCloseString(char letter)
        {
            return letter == SINGLE_QUOTE_CHAR || letter == DOUBLE_QUOTE_CHAR;
        }

        private static char GetClosedString(char letter)
        {
            switch (letter)
            {
                case DOUBLE_QUOTE_CHAR:
                    return DOUBLE_QUOTE_CHAR;
                case SINGLE_QUOTE_CHAR:
                    return SINGLE_QUOTE_CHAR;
            }
            throw new ArgumentException();
        }

        private static Boolean IsOpenBracket(char letter)
        {
            return letter.Equals(BRACKETS_CHARS[0]) || letter.Equals(SQUAREBRACKETS_CHARS[0]);
        }

        private static Boolean IsCloseBracket(char letter)
        {
            return letter.Equals(BRACKETS_CHARS[1]) || letter.Equals(SQUAREBRACKETS_CHARS[1]);
        }

        private static char GetCloseBracket(char letter)
        {
            switch (letter)
            {
                case OPEN_BRACKETS_CHAR:
                    return BRACKETS_CHARS[1];
                case OPEN_SQUAREBRACKETS_CHAR:
                    return SQUAREBRACKETS_CHARS[1];
                default:
                    throw new ArgumentException();
            }
        }


    }
}
