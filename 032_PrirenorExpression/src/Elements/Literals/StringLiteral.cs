namespace Prirenor.Expression.Elements.Literals
{
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Threading;
    using Prirenor.Expression.Exceptions;
    using Prirenor.Expression.Interface;
    using Prirenor.Expression.Tokens;
    using Prirenor.Expression.Util;

    /// <summary>
    ///     Class <see cref="StringLiteral" />
    /// </summary>
    public class StringLiteral : Literal, IDateTimeElement
    {
        private DateTime? internalDateTimeValue;

        /// <summary>
        /// Serialized form that uses '#' between every field, for example "2020#01#31#13#45#00".
        /// Only strings containing '#' are tried against it.
        /// </summary>
        private const string DATETIME_FORMAT = "yyyy#MM#dd#HH#mm#ss";
        private const string invariantDateTimeFormat = "MM/dd/yyyy HH:mm:ss";
        private const string invariantDateFormat = "MM/dd/yyyy";

        public StringLiteral(Token token) : base(token)
        {
        }

        public override string SQLParameter
        {
            get
            {
                // We need to extract the element from single quotes (tokenizer keeps them), send it to parametrized query in PetitionExecutor and finally 
                // remove them to avoid SQL Injection
                return UnquoteString(token.ToString());
            }
        }

        public override void Print()
        {
            Console.Write("$S$" + token);
        }

        public override object Resolve()
        {
            // The string is treated as a date only when the other operand of the binary operator
            // is a date, so "'01/02/2020' = 'x'" still compares as text.
            if (parent is BinaryOperator)
            {
                var other = ((BinaryOperator) parent).LeftOperand == this
                    ? ((BinaryOperator) parent).RightOperand
                    : ((BinaryOperator) parent).LeftOperand;
                if (other is IDateTimeElement && ((IDateTimeElement) other).IsDate()) return ResolveDate();
            }
            else if (parent is UnaryOperator)
            {
                // Under a unary operator a date is tried first; if parsing fails the value falls
                // back to plain text.
                try
                {
                    return ResolveDate();
                }
                catch
                {
                    /* Go on */
                }
            }
            //Otherwise we need to interpret it as a string
            //we need to unescape internal quotes here, because the
            //tokenizer escapes internal quotes with another quote
            var @string = new string(token.Representation, 1, token.Representation.Length - 2);

            return Utility.UnescapeQuotes(@string);
        }

        /// <summary>
        ///     Interprets the string content as a date time expression
        /// </summary>
        /// <returns></returns>
        public DateTime ResolveDate()
        {
            // IsDate caches a successful parse, so later calls reuse it and skip parsing again.
            if (internalDateTimeValue.HasValue) return internalDateTimeValue.Value;

            var sValue = new string(token.Representation, 1, token.Representation.Length - 2);

            DateTime? date;
            if (TryDeserializeDateTime(sValue, out date)) return date.Value;

            // The message shows the context culture's short date pattern. The error is raised only
            // after every parse attempt has failed.
            throw new ExpressionParserException(string.Format(
                "Cannot parse datetime value '{0}' against culture '{1}', Format Expected was: '{2}'",
                sValue, context.Culture.Name, context.Culture.DateTimeFormat.ShortDatePattern));
        }

        /// <summary>
        ///     Check if the string is date
        /// </summary>
        /// <returns></returns>
        public bool IsDate()
        {
            // This only checks whether the text can be read as a date. On success it caches the
            // parsed value for ResolveDate.
            var sValue = new string(token.Representation, 1, token.Representation.Length - 2);

            // Without a context the thread culture is used for the pre-check, but
            // TryDeserializeDateTime still reads context.Culture.
            var culture = context != null ?
                context.Culture
                : Thread.CurrentThread.CurrentCulture;

            if (this.canDeserializeDateTimeValue(sValue, culture))
            {
                DateTime? date;
                if (TryDeserializeDateTime(sValue, out date))
                {
                    this.internalDateTimeValue = date.Value;
                    return true;
                }
            }


            return false;
        }

        /// <summary>
        /// Check if the value can be deserialized to a datetime.
        /// 
        /// Difference with IsDate: The signature checks more cases, even the case when the value is Date, this is added because current cases when this method is invoqued. e.g. #Xpath.DAY( #Xpath.Date ) 
        /// when the value of #Xpath.Date is the current date as string as comes from Login.SystemDate.
        /// </summary>
        /// <param name="sValue">Value to check if it will be deserialized</param>
        /// <param name="culture">Culture for parsin and deserialization of the value.</param>
        /// <returns></returns>
        private bool canDeserializeDateTimeValue(string sValue, CultureInfo culture)
        {
            //Check if the string contains a value that can be deserialized to a datetime
            var success = false;
            DateTime date;
            // Text with '#' is accepted only in the exact serialized format; the looser parses are
            // never tried for it.
            if (sValue.Contains("#"))
            {
                success = DateTime.TryParseExact(sValue, DATETIME_FORMAT, culture,
                    DateTimeStyles.None, out date);
            }
            else if (this.IsInvariantFormatDate(sValue))
            {
                success = true;
            }
            else if (DateTime.TryParse(sValue, out date))
            {
                success = true;
            }
            else
            {
                success = DateTime.TryParse(sValue, culture, DateTimeStyles.None, out date);
            }
            return success;
        }

        /// <summary>
        ///     Verify if the string has this format MM/dd/yyyy HH:mm:ss or MM/dd/yyyy.
        /// </summary>
        /// <param name="sValue">String to evaluate</param>
        /// <returns>True if the string has MM/dd/yyyy HH:mm:ss or MM/dd/yyyy format , false other way.</returns>
        private bool IsInvariantFormatDate(string sValue)
        {
            // The regexes are unanchored, so a match anywhere in the text counts. The second
            // pattern alone already covers every string the first one matches.
            string datePattern = @"[0-9]{2}/[0-9]{2}/[0-9]{4} [0-9]{2}:[0-9]{2}:[0-9]{2}";
            string dateTimePattern = @"[0-9]{2}/[0-9]{2}/[0-9]{4}";

            var regexDatePattern = new Regex(datePattern);
            var regexDateTimePattern = new Regex(dateTimePattern);

            var matchDatePatterns = regexDatePattern.Matches(sValue);
            var matchDateTimePatterns = regexDateTimePattern.Matches(sValue);

            return matchDatePatterns.Count > 0 || matchDateTimePatterns.Count > 0;
        }

        /// <summary>
        ///     Deserialize a string MM/dd/yyyy HH:mm:ss or MM/dd/yyyy
        /// </summary>
        /// <returns>Datetime deserialize </returns>
        private DateTime? DeserializeInvariantDateFormat(string sValue)
        {
            DateTime? date;

            // The date-only form is tried first, then the date-time form, both invariant.
            // "01/31/2020" is read as January 31.
            if (!DateTime.TryParseExact(sValue, invariantDateFormat, CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out var deserializeDate) &&
                !DateTime.TryParseExact(sValue, invariantDateTimeFormat, CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out deserializeDate))
            {
                return null;
            }
            date = deserializeDate;

            return date;
        }

        /// <summary>
        /// Tries to parse a date from a value using different culture (InvariantCulture, context culture, CurrentCulture)
        /// </summary>
        /// <param name="sValue">Value to parse</param>
        /// <param name="date">Out parameter with the date time value parsed</param>
        /// <returns>True: if the value was parsed to datetime; otherway False</returns>
        private bool TryDeserializeDateTime(string sValue, out DateTime? date)
        {
            var success = false;
            date = null;

            //First we check if the string contains a serialized DateTime in our format
            DateTime dateOut;

            // Order of attempts: the '#' format, then invariant MM/dd/yyyy, then the context
            // culture, then the current culture. The first success wins.
            if (sValue.Contains("#"))
            {
                success = DateTime.TryParseExact(sValue, DATETIME_FORMAT, context.Culture,
                    DateTimeStyles.None, out dateOut);
                // This assignment also runs when the exact parse fails; date then holds
                // default(DateTime), but success stays false, so the next attempts still run.
                date = dateOut;
            }

            if (!success)
            {
                var invariantCultureDate = this.DeserializeInvariantDateFormat(sValue);
                if (invariantCultureDate != null)
                {
                    date = invariantCultureDate;
                    success = true;
                }

                if (!success)
                {

                    //Otherwise we try to parse normally taking into account the present interpreter context
                    success = DateTime.TryParse(sValue, context.Culture, DateTimeStyles.None, out dateOut); // Use context culture
                    if (!success)
                    {
                        try
                        {
                            // Convert.ToDateTime throws instead of returning false, so any failure
                            // is caught and reported as no date.
                            date = Convert.ToDateTime(sValue);
                            success = true;
                        }
                        catch
                        {
                            success = false;
                        }
                    }
                    else
                    {
                        date = dateOut;
                    }
                }
            }

            return success;
        }
    }
}
