using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.EntityManager;
using PrireNor.EntityManager.EntityManager.Entities;
using PrireNor.PAL.XPath.Parser;
using PrireNor.Resources;

namespace PrireNor.PAL.XPath
{
    /// <summary>
    /// Static helpers only; the private constructor keeps the type from being instantiated.
    /// </summary>
    public class XPathUtil
    {
        private XPathUtil()
        {
        }

        /// <summary>
        /// Array results are wrapped as a PrirenorArrayList so callers always get a list type
        /// instead of a raw array.
        /// </summary>
        public static object evaluateXPath(IXPathable objBase, string expression)
        {
            return PrirenorArrayList.CreateWrapperIfArray(evaluateXPath(objBase, expression, ""));
        }

        /// <summary>
        /// An empty context string means the expression is evaluated directly against objBase.
        /// </summary>
        public static object evaluateXPath(IXPathable objBase, string expression, string xpathContext)
        {
            return EvaluateXPath(objBase, expression, xpathContext, null);
        }

        /// <summary>
        /// A fresh ExpressionFactory is built for each call; credential is passed through
        /// unchanged.
        /// </summary>
        public static object EvaluateXPath(IXPathable objBase, string expression, string xpathContext, object credential)
        {
            IExpressionFactory factory = new ExpressionFactory();
            return XPathParserUtil.evaluateXPath(objBase, expression, xpathContext, factory, credential);
        }

        /// <summary>
        /// As evaluateXPath(objBase, expression); useNewParser false evaluates an expression with
        /// functions through the old ANTLR parser, true through the new one, whatever the setting.
        /// </summary>
        public static object evaluateXPath(IXPathable objBase, string expression, bool useNewParser)
        {
            return PrirenorArrayList.CreateWrapperIfArray(evaluateXPath(objBase, expression, "", useNewParser));
        }

        public static object evaluateXPath(IXPathable objBase, string expression, string xpathContext, bool useNewParser)
        {
            return EvaluateXPath(objBase, expression, xpathContext, useNewParser, null);
        }

        public static object EvaluateXPath(IXPathable objBase, string expression, string xpathContext, bool useNewParser, object credential)
        {
            return XPathParserUtil.evaluateXPath(objBase, expression, xpathContext, useNewParser, new ExpressionFactory(), credential);
        }

        /// <summary>
        /// A backslash is dropped and the character after it is kept literally, so "a\\b" with two
        /// backslashes becomes "a\b" and "\'" becomes "'". A lone trailing backslash disappears.
        /// </summary>
        public static string replaceEscapeCharacters(string expression)
        {
            var sb = new StringBuilder();

            var nextCharacterIsLiteral = false;
            for (var i = 0; i < expression.Length; i++)
            {
                var ch = expression[i];

                if (ch == '\\' && !nextCharacterIsLiteral)
                {
                    nextCharacterIsLiteral = true;
                    continue;
                }

                sb.Append(ch);
                nextCharacterIsLiteral = false;
            }
            return sb.ToString();
        }

        /// <summary>
        ///     Concatenate two xpath expression
        /// </summary>
        /// <param name="xpath1">xpath</param>
        /// <param name="xpath2">xpath</param>
        /// <returns>string</returns>
        public static string concatXPath(string xpath1, string xpath2)
        {
            // Null or empty parts are skipped, so ("a","b") gives "a.b", ("","b") gives "b" and
            // (null,null) gives "".
            var concatXpath = new StringBuilder();

            if (!string.IsNullOrEmpty(xpath1))
            {
                concatXpath.Append(xpath1);
            }

            if (!string.IsNullOrEmpty(xpath2))
            {
                if (concatXpath.Length > 0)
                {
                    concatXpath.Append('.');
                }

                concatXpath.Append(xpath2);
            }

            return concatXpath.ToString();
        }

        public static string removeQuotes(string element)
        {
            if (element.StartsWith("'", StringComparison.Ordinal)
                || element.StartsWith(@"""", StringComparison.Ordinal))
            {
                // Only the first character is checked; the last is dropped without checking it, so
                // input needs at least two characters.
                return element.Substring(1, element.Length - 2);
            }
            return element;
        }

        public static string ConcatXPath(string xpath1, string xpath2)
        {
            var concatXpath = new StringBuilder();

            // When xpath2 holds "@KeyValue." it is taken as already complete and xpath1 is left
            // out: ("Order","@KeyValue.Id") gives "@KeyValue.Id", while ("Order","Id") gives
            // "Order.Id".
            if (!string.IsNullOrEmpty(xpath1) && (xpath2 == null || !xpath2.Contains("@KeyValue.")))
            {
                concatXpath.Append(xpath1);
            }

            if (!string.IsNullOrEmpty(xpath2))
            {
                if (concatXpath.Length > 0)
                {
                    concatXpath.Append('.');
                }

                concatXpath.Append(xpath2);
            }

            return concatXpath.ToString();
        }

        public static string QuoteString(string expression, char quoteChar, char escapeChar)
        {
            // A backslash must be doubled to match itself inside the regex pattern; other escape
            // characters go into the pattern as they are.
            var escapeCharToUse = (escapeChar == '\\' ? @"\\" : new string(new[] { escapeChar }));

            // Each quote or escape character is prefixed with escapeChar before wrapping: ("it's",
            // '\'', '\\') gives 'it\'s'.
            return quoteChar
                   + Regex.Replace(expression, @"(" + quoteChar + @"|" + escapeCharToUse + @")", delegate(Match match)
                    {
                        return escapeChar + match.Value;
                    }, RegexOptions.IgnoreCase)
                   + quoteChar;
        }

        public static string UnquoteString(string expression, char quoteChar, char escapeChar)
        {
            var escapeCharToUse = (escapeChar == '\\' ? @"\\" : new string(new[] { escapeChar }));

            // The first and last characters are dropped unchecked, so the input must hold at least
            // the two quotes; then each escaped quote or escaped escape turns back into the bare
            // character, the inverse of QuoteString.
            return
                Regex.Replace(expression.Substring(1, expression.Length - 2),
                    @"(" + escapeCharToUse + quoteChar + "|" + escapeCharToUse + escapeCharToUse + ")", delegate(Match match)
                    {
                        return match.Value.Substring(1, 1);
                    }, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Compiled once and shared; these handle the backslash-escaped single and double quote
        /// forms.
        /// </summary>
        private static Regex singleUnquoteRegex = new Regex(@"(\\'|\\\\)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static Regex doubleUnquoteRegex = new Regex(@"(\\""|\\\\)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        public static string UnquoteString(string element)
        {
            // An empty string is returned unchanged instead of failing on the index below.
            if (element.Length == 0)
            {
                return element;
            }
            var quote = element[0];
            if (quote == '\'')
            {
                var expression = element.Substring(1, element.Length - 2);
                return singleUnquoteRegex.Replace(expression, delegate(Match match)
                {
                    return match.Value.Substring(1, 1);
                });
            }
            if (!element.StartsWith(@"""") && quote == '"')
            {
                var expression = element.Substring(1, element.Length - 2);
                return doubleUnquoteRegex.Replace(expression, delegate(Match match)
                {
                    return match.Value.Substring(1, 1);
                });
            }
            // Input that does not start with a handled quote comes back unchanged.
            return element;
        }

        public static string ReplaceDoubleQuotesInStringFilters(string expression)
        {
            if (string.IsNullOrWhiteSpace(expression))
                return expression;
            //To skip quote identification we check if there is at least one double or single quote
            Match matcher = Regex.Match(expression, @"('|"")");
            var expressionToReturn = new StringBuilder();
            int firstQuoteIndex = -1;
            int lastQuoteIndex = -1;
            char firstQuoteChar = '\0';
            bool quoteIsOpen = false;
            // Walks every quote in order; only the kind that opened a literal can close it, so a '
            // inside "..." is kept as text.
            while (matcher.Success)
            {
                //Check if it is scaped quote
                if ((matcher.Index == 0) || (expression[matcher.Index-1] != '\\'))
                {
                    if (firstQuoteIndex==-1)
                    {
                        //This is the first not scaped quote
                        firstQuoteIndex = matcher.Index;
                        //Save the part of th expression (from 0 to this quote)
                        expressionToReturn.Append(expression.Substring(lastQuoteIndex + 1, firstQuoteIndex-1-lastQuoteIndex));
                        firstQuoteChar = matcher.Value[0];
                        quoteIsOpen = true;
                    }
                    else if (firstQuoteChar == matcher.Value[0])
                    {
                        //This is the closing quote
                        lastQuoteIndex = matcher.Index;
                        //Get the sting between the quotes
                        //this is going to be substituted if it is a double quote
                        string quotedString = expression.Substring(firstQuoteIndex, lastQuoteIndex-firstQuoteIndex+1);
                        if (firstQuoteChar == '"')
                        {
                            // A double-quoted literal is re-quoted with single quotes and its
                            // escapes redone: "a'b" becomes 'a\'b' and \" inside becomes a plain
                            // ".
                            quotedString = XPathUtil.QuoteString(XPathUtil.UnquoteString(quotedString, '"', '\\'), '\'', '\\');
                            
                        }
                        expressionToReturn.Append(quotedString);
                        //reset the values
                        firstQuoteIndex = -1;
                        firstQuoteChar = '\0';
                        quoteIsOpen = false;
                    }
                }
                
                matcher = matcher.NextMatch();
            }
            //Check if the quote is open and add the rest of the string
            if (!quoteIsOpen)
            {
                firstQuoteIndex = expression.Length;
                expressionToReturn.Append(expression.Substring(lastQuoteIndex + 1, firstQuoteIndex - 1 - lastQuoteIndex));
            }
            else
            {
                lastQuoteIndex = expression.Length;
                expressionToReturn.Append(expression.Substring(firstQuoteIndex, lastQuoteIndex - firstQuoteIndex));
            }
            return expressionToReturn.ToString();
        }


        /// <summary>
        /// Uses the context arrayList and the xPath attribute, gets the Documents( GenericFileUploadRecord) from the prirenorArray
        /// </summary>
        /// <param name="xpathContext">The ArrayList context</param>
        /// <param name="xpathAttribute">The Array List Xpath</param>
        /// <param name="scope">The Scope</param>
        /// <returns>Array List containing the Attachments</returns>
         public static List<FileUploadRecord> LoadDocumentsByXpath( string xpathContext,string xpathAttribute, IScopeable scope)
        {            
            List<FileUploadRecord> arrayDocsToSend = new List<FileUploadRecord>();
            PrirenorArrayList arrayList = null;
            Object possibleArrayList;

            // Uses the XPath of the context (the Documents Collection) found on the XPATH attribute
            if (xpathContext.Equals(string.Empty))
            {
                possibleArrayList = evaluateXPath((IXPathable)scope, xpathAttribute);
                possibleArrayList = PrirenorArrayList.CreateWrapperIfArray(possibleArrayList);
            }
            else
            {
                possibleArrayList = evaluateXPath((IXPathable)scope, xpathAttribute, xpathContext);
                possibleArrayList = PrirenorArrayList.CreateWrapperIfArray(possibleArrayList);
            }

            if (possibleArrayList is PrirenorArrayList)
            {
                arrayList = (PrirenorArrayList)possibleArrayList;
            }

                 //The xpath returns a file upload record
            else if (possibleArrayList is FileUploadRecord)
            {
                arrayList = PrirenorArrayList.CreateEmptyArray();
                arrayList.Add(possibleArrayList);
            }

            if (arrayList != null)
            {
                //Gets the XpathElements
                foreach (Object possibleFilesUpload in arrayList)
                {
                    // FileUploadRecord is tested first; items of neither type are skipped without
                    // error.
                    FileUploadRecord filesUpload = possibleFilesUpload as FileUploadRecord;
                    if (filesUpload != null)
                    {
                        arrayDocsToSend.Add(filesUpload);
                    }
                    else
                    {
                       GenericFileUploadRecord genericDocument = possibleFilesUpload as GenericFileUploadRecord;
                        if(genericDocument!=null)
                        {
                            // If it is not a FileUploadRecord, wraps it up  into a file upload record and add it to the array List
                            FileUploadRecord genericDocToSend = new FileUploadRecord();
                            genericDocToSend.SetGuid(genericDocument.GetGuid());
                            genericDocToSend.setData(genericDocument.GetData());
                            genericDocToSend.setFileName(genericDocument.GetFileName());
                            arrayDocsToSend.Add(genericDocToSend);
                        }

                    }
                }
            }

            return arrayDocsToSend;
        }

        /// <summary>
        /// Method that writes the file into the temporary directory.
        /// If the file cannot be opened there, a numbered UploadTemp folder in the temporary
        /// directory is used instead
        /// </summary>
         /// <param name="file">The file to be written</param>
        /// <returns>The Complete name of the File written in the temporal directory</returns>
        public static string WriteFileToSend(FileUploadRecord file)
        {
            // GetFileName keeps only the last path segment, so the file lands directly in the
            // temporary folder.
            string fileName = Path.GetFileName(file.getFileName());
            string fileFullName = Path.GetTempPath() + fileName;
           
            //Modified to allow more that 1 user to access the stream at the same time
            FileStream fileToAttach = null;

            bool isPathValid = false;

            try
            {
                // FileShare.None keeps other writers from opening the same temporary file while
                // this stream is open.
                fileToAttach = new FileStream(fileFullName, FileMode.Create, FileAccess.Write, FileShare.None);
                isPathValid = true;
            }
            catch (IOException)
            {
                int numberOfTempFolder = 0;
                string randomTempFolderName=string.Empty;

                // Moves to UploadTemp1, UploadTemp2 and so on until a path with no existing file
                // is found.
                while (File.Exists(fileFullName))
                {
                    numberOfTempFolder++;
                    randomTempFolderName = String.Format("{0}UploadTemp{1}", Path.GetTempPath(), numberOfTempFolder);
                    fileFullName = String.Format(@"{0}\{1}", randomTempFolderName, fileName);
                }
                if (!Directory.Exists(randomTempFolderName))
                {
                    Directory.CreateDirectory(randomTempFolderName);
                }
                isPathValid = false;
            }
           
            //In case the stream could not be opened, the file is created in the numbered folder
            
            if (!isPathValid)
            {
                // The fallback stream opens with FileShare.None, like the first attempt.
                fileToAttach = new FileStream(fileFullName, FileMode.Create, FileAccess.Write, FileShare.None);
            }
            
            BinaryWriter writer = new BinaryWriter(fileToAttach);
            // Writes the file!
            byte[] buffer = new Byte[file.getData().Length];
            Buffer.BlockCopy(file.getData(), 0, buffer, 0, buffer.Length);
            writer.Write(buffer);
            // Closing the writer flushes it before the stream is closed; the returned name is the
            // path actually written.
            writer.Close();
            fileToAttach.Close();

            return fileFullName;
        }
    }
}
