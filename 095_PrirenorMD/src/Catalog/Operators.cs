/*
 * Groups Operator values into a string set and a numeric set, each reached as a shared instance on
 * Operators. Callers write Operators.Strings.Contains or Operators.Numerics.GreaterThan and see
 * only the operators that fit that kind of value. Both sets map SameValue to Operator.Equals.
 */
namespace Prirenor.MD.Catalog
{
    public class NumericOperator
    {
        /// <summary>
        /// SameValue maps to Operator.Equals, so the names differ here.
        /// </summary>
        public Operator SameValue { get { return Operator.Equals; } }
        public Operator GreaterThan { get { return Operator.GreaterThan; } }
        public Operator LessThan { get { return Operator.LessThan; } }
        public Operator GreaterThanOrEqualTo { get { return Operator.GreaterThanOrEqualTo; } }
        public Operator LessThanOrEqualTo { get { return Operator.LessThanOrEqualTo; } }
        public Operator NotEqualTo { get { return Operator.NotEqualTo; } }

    }

    public static class Operators
    {
        private static StringOperator _strings;
   
        public static StringOperator Strings
        {
            get
            {
                // Created on first read, and later reads return the same instance; Numerics
                // follows the same pattern.
                if (_strings == null)
                {
                    _strings = new StringOperator();
                }
                return _strings;
            }
        }

        private static NumericOperator _numbers;

        public static NumericOperator Numerics
        {
            get
            {
                if(_numbers == null)
                {
                    _numbers = new NumericOperator();
                }
                return _numbers;
            }
        }

    }

    /// <summary>
    /// Strings offer only equality and containment, with no ordering comparisons.
    /// </summary>
    public class StringOperator
    {
        public Operator SameValue { get { return Operator.Equals; } }
        public Operator Contains { get { return Operator.Contains; } }
    }
}
