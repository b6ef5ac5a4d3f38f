using System;
using System.Globalization;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
    /// <summary>
    /// Evaluates that the expression is an IComparable object, this will be used
    /// for every comparison operation in the XPath engine, this allows extensibility
    /// in the comparison operation
    /// </summary>
    public abstract class ComparisonExpression : AbstractXPathExpression
    {
        private IComparable _leftelement;
        private IComparable _rightelement;

        /// <summary>
        /// Allows you to use any implementation of IComparable, is a must for this
        /// expression to work correctly
        /// </summary>
        /// <param name="leftElement">IComparable element</param>
        /// <param name="rightElement">IComparabl element</param>
        public ComparisonExpression(IComparable leftElement, IComparable rightElement)
        {
            _leftelement = leftElement;
            _rightelement = rightElement;
        }

        /// <summary>
        /// Gets or sets the left element.
        /// </summary>
        /// <value>The leftelement.</value>
        public IComparable Leftelement
        {
            get
            {
                return _leftelement;
            }
            set
            {
                _leftelement = value;
            }
        }

        /// <summary>
        /// Gets or sets the right element.
        /// </summary>
        /// <value>The rightelement.</value>
        public IComparable Rightelement
        {
            get
            {
                return _rightelement;
            }
            set
            {
                _rightelement = value;
            }
        }

        /// <summary>
        /// Compare both elements in the expression and returns the result of the
        /// IComparable.CompareTo operation evaluated between this both elements
        /// </summary>
        /// <returns>Returns the IComparable.CompareTo operation performed using this two elements</returns>
        public int Compare()
        {
            // Two nulls are equal; a single null is handled by the swapped comparison at the end.
            if (Leftelement == null && Rightelement == null)
            {
                return 0;
            }

            // Numbers of different types are turned into double first, so 1 and 1.0 compare equal
            // instead of failing on a type mismatch.
            Leftelement = ValidateNumber(Leftelement);

            // Compares Bool values with 1 and 0 as a special case
            if (Rightelement != null && Leftelement is bool && !(Rightelement is bool))
            {
                // A bool on the left compared with "1" or "0" becomes true or false, so true
                // compares equal to 1.
                if (Rightelement.ToString().CompareTo("1") == 0 || Rightelement.ToString().CompareTo("0") == 0)
                {
                    Rightelement = Rightelement.ToString().CompareTo("1") == 0;
                }
                else
                    Rightelement = ValidateNumber(Rightelement);
            }
            else
            {
                Rightelement = ValidateNumber(Rightelement);
            }

            // If only the left side is null, the right side is compared against null and the sign
            // is flipped to keep left-to-right order.
            return (Leftelement != null) ? Leftelement.CompareTo(Rightelement) : Rightelement.CompareTo(Leftelement) * -1;
        }

        /// <summary>
        /// Validates a Comparable object to see if it is a number, if so, it is converted to double.  DateTimes are
        /// unaffected.
        /// </summary>
        /// <param name="value">The <see cref="IComparable"/> to validate</param>
        /// <returns>If the object is an int, short, long, float or decimal, it returns a double, else it returns the original value.</returns>
        protected IComparable ValidateNumber(IComparable value)
        {
            if (value != null)
            {
                var valueType = value.GetType();
                // Exact type checks: byte, sbyte, unsigned and other numeric types are left
                // unconverted.
                if (valueType == typeof(Int64) ||
                    valueType == typeof(Int32) ||
                    valueType == typeof(Int16) ||
                    valueType == typeof(Double) ||
                    valueType == typeof(Decimal) ||
                    valueType == typeof(Single))
                    value = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }

            return value;
        }
    }
}
