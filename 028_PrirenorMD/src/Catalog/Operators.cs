/*
 * Groups the Operator values into two families, numeric comparisons and string matches, each
 * exposed as read-only properties on a small class. The static Operators class hands out one
 * lazily created instance of each family. Callers can therefore write
 * Operators.Numerics.GreaterThan or Operators.Strings.Contains instead of naming Operator members
 * directly.
 */
namespace Prirenor.MD.Catalog
{
    public class NumericOperator
    {
        /// <summary>
        /// SameValue maps to Operator.Equals; the numeric and string families both return this same
        /// member.
        /// </summary>
        public Operator SameValue
        {
            get
            {
                return Operator.Equals;
            }
            
        }

        public Operator GreaterThan
        {
            get
            {
                return Operator.GreaterThan;
            }

        }


        public Operator LessThan
        {
            get
            {
                return Operator.LessThan;
            }

        }

        public Operator GreaterThanOrEqualTo
        {
            get
            {
                return Operator.GreaterThanOrEqualTo;
            }

        }

        public Operator LessThanOrEqualTo
        {
            get
            {
                return Operator.LessThanOrEqualTo;
            }
        }

        public Operator NotEqualTo
        {
            get
            {
                return Operator.NotEqualTo;
            }
        }

    }

    public static class Operators
    {
        private static StringOperator _strings;
        private static NumericOperator _numbers;

        public static StringOperator Strings
        {
            get
            {
                // Created on first access and reused afterwards; the class holds no state, so any
                // instance returns the same Operator values.
                if (_strings == null)
                {
                    _strings = new StringOperator();
                }
                return _strings;
            }
        }

        public static NumericOperator Numerics
        {
            get
            {
                if (_numbers == null)
                {
                    _numbers = new NumericOperator();
                }
                return _numbers;
            }
        }
    }

    public class StringOperator
    {
        public Operator SameValue
        {
            get
            {
                return Operator.Equals;
            }
        }

        /// <summary>
        /// Contains exists only on the string family; NumericOperator has no such property.
        /// </summary>
        public Operator Contains
        {
            get
            {
                return Operator.Contains;
            }
            
        }

    }
}
