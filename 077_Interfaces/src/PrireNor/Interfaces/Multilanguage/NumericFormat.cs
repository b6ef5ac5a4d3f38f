using System;

namespace Prirenor.Interfaces.Multilanguage
{
    /// <summary>
    /// Class with numeric format culture
    /// </summary>
    public class NumericFormat
    {
        /// <summary>
        /// DecimalSymbol and DigitGroupSymbol default to '\0' until set, and GroupDigits to false.
        /// </summary>
        public NumericFormat()
        {

        }

        /// <summary>
        /// Symbols
        /// </summary>
        public  string Symbol { get; set; }

        /// <summary>
        /// Positive format
        /// </summary>
        public  string PositiveFormat { get; set; }

        /// <summary>
        /// Negative format
        /// </summary>
        public  string NegativeFormat { get; set; }

        /// <summary>
        /// Decimal symbol
        /// </summary>
        public  char DecimalSymbol { get; set; }

        /// <summary>
        /// Digit group symbol
        /// </summary>
        public  char DigitGroupSymbol { get; set; }

        /// <summary>
        /// Group digits
        /// </summary>
        public  bool GroupDigits { get; set; }
    }
}
