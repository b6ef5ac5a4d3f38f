/*
 * Exception carrying an enum error code and ErrorType flags, which PolicyException reads to choose
 * between logging and user messages. It also holds optional additional information, free
 * parameters and a count of how often it was treated. ToString produces a log-style report:
 * timestamp, numeric and named code, additional information, each parameter with its type, the
 * count, then the base exception text.
 */
using System;
using System.Text;

namespace PrireNor.Commons.Exceptions
{
    public class TreatableException : ApplicationException
    {

        private const string FORMAT_ADDINFORMATION = "Additional Information: {0}\r\n";
        private const string FORMAT_CODE_ERROR = "\r\nError code: {0}-{1}\r\n";
        private const string PARAMETER_FORMAT = "\r\ntype:'{0}'-value:'{1}'";
        /// <summary>
        /// The angle brackets are copied literally, and the month abbreviation follows the current
        /// culture.
        /// </summary>
        private const string DATE_FORMAT = "<dd-MMM-yy HH:mm:ss.fff>";
        private const string FORMAT_COUNT_TREATED = "\r\nTreated count: {0}\r\n";

        #region Properties

        public Int32 CountTreated { get; set; }

        public Additionalnformation AdditionalInformation { get; set; }

        public Enum ErrorCode { get; set; }

        public ErrorType ErrorType { get; set; }

        public Object[] Parameters { get; set; }

        #endregion

        /// <summary>
        /// Omitting the params arguments gives an empty array, but passing null explicitly stores
        /// null, which ToString skips.
        /// </summary>
        public TreatableException(String message, Exception innerException, Enum errorCode, ErrorType errorType, Additionalnformation additionalInformation, params Object[] parameters)
            : base(message, innerException) {
            AdditionalInformation = additionalInformation;
            ErrorCode = errorCode;
            ErrorType = errorType;
            Parameters = parameters;
        }

        /// <summary>
        /// innerException must not be null, since its Message is read. Its Data entries are copied
        /// so that context attached to it stays visible on the wrapper.
        /// </summary>
        public TreatableException(Exception innerException, Enum errorCode, ErrorType errorType, Additionalnformation additionalInformation, params Object[] parameters)
            : base(innerException.Message, innerException) {
            AdditionalInformation = additionalInformation;
            ErrorCode = errorCode;
            ErrorType = errorType;
            Parameters = parameters;

            foreach (System.Collections.DictionaryEntry entry in innerException.Data) {
                Data.Add(entry.Key, entry.Value);
            }
        }

        /// <summary>
        /// This overload and the ones below leave AdditionalInformation and Parameters null, so
        /// ToString omits those sections.
        /// </summary>
        public TreatableException(string message, Enum erroCode, ErrorType errorType)
            : base(message) {
            ErrorCode = erroCode;
            ErrorType = errorType;
        }

        public TreatableException(Exception innerException, Enum erroCode, ErrorType errorType)
            : base(innerException.Message, innerException) {
            ErrorCode = erroCode;
            ErrorType = errorType;
        }

        public TreatableException(Enum erroCode, ErrorType errorType) {
            ErrorCode = erroCode;
            ErrorType = errorType;
        }

        public override string ToString() {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine();
            builder.AppendLine();

            //show (date - log - hour)
            builder.Append(DateTime.Now.ToString(DATE_FORMAT));

            if (ErrorCode != null) {
                // ChangeType with the enum's own TypeCode yields the underlying number. For
                // example, a member Timeout = 12 prints "Error code: 12-Timeout".
                builder.Append(string.Format(FORMAT_CODE_ERROR, Convert.ChangeType(ErrorCode, ErrorCode.GetTypeCode()), ErrorCode));
            }

            //show AdditionalInformation
            if (AdditionalInformation != null) {
                builder.Append(string.Format(FORMAT_ADDINFORMATION, AdditionalInformation));
            }

            //show Parameters
            if (Parameters != null) {
                foreach (object parameter in Parameters) {
                    builder.Append(FormatParameter(parameter));
                }
            }

            //show Treated counter
            builder.Append(string.Format(FORMAT_COUNT_TREATED, CountTreated));
            builder.AppendLine();

            //Exception to string
            builder.Append(base.ToString());

            return builder.ToString();
        }

        /// <summary>
        /// For a null parameter the type prints as empty and the value as "[null]", giving
        /// type:''-value:'[null]'.
        /// </summary>
        private static string FormatParameter(Object parameter) {
            Type type = parameter != null ? parameter.GetType() : null;
            parameter = parameter ?? "[null]";

            return String.Format(PARAMETER_FORMAT, type, parameter);
        }
    }
}
