using System;
using System.Text.RegularExpressions;

namespace PrireNor.Defs.EntityManager 
{
    /// <summary>
    /// Helpers that hide escaped characters in a filter behind three-character symbols and restore
    /// them later, plus Base64 wrapping of term values.
    /// </summary>
    public static class SQLInjectionUtils
    {
        // const that contains the quotes fields
        const string QUOTE = "'";
        const string ESCAPED_QUOTE = @"\'";
        /// <summary>
        /// ReplaceSymbolsByRealValues turns every occurrence of these symbols into a character,
        /// including any that were already in the text.
        /// </summary>
        const string REPLACED_QUOTE = "#$#";
        const string DOUBLE_QUOTE = "\"";
        const string ESCAPED_DOUBLE_QUOTE = "\\\"";
        const string REPLACED_DOUBLE_QUOTE = "#@#";
        const string BACKSLASH = @"\";
        const string ESCAPED_BACKSLASH = @"\\";
        const string REPLACED_BACKSLASH = "#?#";
        /// <summary>
        /// Marks the parameters that are base64 encoded value
        /// </summary>
        public const string TERM_PARAMETER_BASE64 = "_bizagib64term_";
        /// <summary>
        /// Replaces all the escaped values by symbols to identify them after 
        /// 
        /// </summary>
        /// <returns>The filter without the escaped values</returns>
        /// <param name="filter">Filter.</param>
        public static string ReplaceEscapedValuesBySymbols(this string filter)
        {
            //Backslashes are the first to be replaced in order to avoid affecting other escaped characters later
            filter = filter.Replace(ESCAPED_BACKSLASH, REPLACED_BACKSLASH);
            // Example: O\'Neil and \\ become O#$#Neil and #?#.
            filter = filter.Replace(ESCAPED_QUOTE, REPLACED_QUOTE);
            filter = filter.Replace(ESCAPED_DOUBLE_QUOTE, REPLACED_DOUBLE_QUOTE);

            return filter;
        }

        /// <summary>
        /// Replaces all symbols generate in ReplaceEscapedValuesBySymbols for the real symbol
        /// 
        /// </summary>
        /// <returns>The filter with the real values</returns>
        /// <param name="filter">Filter.</param>
        public static string ReplaceSymbolsByRealValues(this string filter)
        {
            // Each symbol becomes the bare character, not its escaped form: #$# gives ', not \'.
            filter = filter.Replace(REPLACED_QUOTE, QUOTE);
            filter = filter.Replace(REPLACED_DOUBLE_QUOTE, DOUBLE_QUOTE);
            filter = filter.Replace(REPLACED_BACKSLASH, BACKSLASH);

            return filter;
        }

        /// <summary>
        /// Replaces all the escaped quotes by quotes for the symbols quotes generate in 
        /// ReplaceEscapedValuesBySymbols 
        /// </summary>
        /// <returns>The escaped quote by quote.</returns>
        /// <param name="filter">Filter.</param>
        public static string ReplaceEscapedQuoteByQuote(this string filter)
        {
            // Only single quotes change; escaped double quotes and backslashes stay as they are.
            return filter.Replace(ESCAPED_QUOTE, QUOTE);
        } 

        /// <summary>
        /// Replaces the quote symbols for quotes.
        /// </summary>
        /// <returns>The escaped quote by quote.</returns>
        /// <param name="filter">Filter.</param>
        public static string ReplaceQuoteSymbolByQuote(this string filter)
        {
            return filter.Replace(REPLACED_QUOTE, QUOTE);
        }

        /// <summary>
        /// Replaces the two escaped single quotes by the symbol quote. 
        /// \'\' Is an empty value with quotes in Oracle and
        /// the symbol quote will be replaced by 2 single quotes for Oracle.
        /// \'\' Is interpreted as a " in SQL server.
        /// Therefore, before replacing \' by ', we replace \'\' by #$#
        /// The symbol quote will be replaced by a quote in method 
        /// SQLInjectionUtils.ReplaceSymbolsByRealValues.
        /// </summary>
        /// <returns>The filter with two escaped single quotes replaced by #$#.</returns>
        /// <param name="filter">Filter.</param>
        public static string ReplaceTwoEscapedSingleQuotesBySymbolQuote(this string filter)
        {
            // Example: \'\' becomes #$#, which ReplaceSymbolsByRealValues later turns into a
            // single '.
            return filter.Replace(ESCAPED_QUOTE + ESCAPED_QUOTE, REPLACED_QUOTE);
        }

        /// <summary>
        /// Base 64 encode of a string.
        /// </summary>
        /// <returns>The base64 encoded string</returns>
        /// <param name="plainText">Plain text.</param>
        public static string Base64Encode(this string plainText) 
        {
            // Example: "ab" encodes to "YWI=". A null input throws ArgumentNullException.
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        /// <summary>
        /// Base 64 decode of a string.
        /// </summary>
        /// <returns>The base64 decoded string</returns>
        /// <param name="base64EncodedData">Base6 encoded data.</param>
        public static string Base64Decode(this string base64EncodedData) 
        {
            // Throws FormatException when the input is not valid Base64.
            var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
            return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }

        /// <summary>
        /// Encodes a term parameter.
        /// </summary>
        /// <returns>The term parameter value encoded.</returns>
        /// <param name="plainText">Plain text.</param>
        public static string EncodeTermParameterValue(this string plainText)
        {
            // The marker on both sides lets DecodeTermParameterValue find the value inside a
            // larger filter.
            return TERM_PARAMETER_BASE64 + Base64Encode(plainText) + TERM_PARAMETER_BASE64;
        }

        /// <summary>
        /// Decodes a term parameter value.
        /// </summary>
        /// <returns>The term parameter value decoded.</returns>
        /// <param name="plainText">Plain text.</param>
        public static string DecodeTermParameterValue(this string plainText)
        {
            // The lazy group spans from each opening marker to the next marker and is
            // decoded as one value. Text without markers is returned unchanged.
            return Regex.Replace(plainText, "(" + TERM_PARAMETER_BASE64 + ")(.*?)(" + TERM_PARAMETER_BASE64 + ")", m => {
                return Base64Decode(m.Groups[2].Value);
            }
            );
        }

        /// <summary>
        /// Decodes the term parameter value and replaces all the handled sql injection symbols by the previous values
        /// </summary>
        /// <returns>The and replace parameter value.</returns>
        /// <param name="plainParameter">Plain parameter.</param>
        public static string DecodeAndReplaceParameterValue(this string plainParameter)
        {
            // Base64 terms are decoded first, then symbols become real characters, then any
            // remaining \' becomes '.
            return plainParameter.DecodeTermParameterValue().ReplaceSymbolsByRealValues().ReplaceEscapedQuoteByQuote();
        }
    }
}
