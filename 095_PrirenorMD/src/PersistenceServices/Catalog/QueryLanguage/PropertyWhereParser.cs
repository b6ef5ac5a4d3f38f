/*
 * Evaluates one filter condition against a tag value. When both strings parse as doubles, the six
 * ordering and equality operators compare them numerically. Otherwise only Equals and NotEquals
 * apply, as exact string comparison, and every other operator yields false. A small data class
 * carries an index name, an operator and a value for one comparison.
 */
using System;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Exceptions;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Catalog.QueryLanguage;

namespace Prirenor.MD.PersistenceServices.Catalog.QueryLanguage
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class PropertyWhereParser : IPropertyWhereParser
    {
        private IPropertyWhereLogicalSingleExpression _propertyWhereLogicalSingleExpression;
        public PropertyWhereParser(IPropertyWhereLogicalSingleExpression propertyWhereLogicalSingleExpression)
        {
            this._propertyWhereLogicalSingleExpression = propertyWhereLogicalSingleExpression;
        }

        /// <summary>
        /// Numeric comparison wins when both sides parse: 1.0 Equals 1 is true and 10 GreaterThan
        /// 9.5 is true. Text comparison uses string.Equals, which is ordinal and case-sensitive, so
        /// abc Equals ABC is false. In, Like, None and any other operator return false in both
        /// branches.
        /// </summary>
        public bool ProcessCondition(IndexValue indexValue, ExpressionOperator expressionOperator, string expressionValue)
        {
            if (this.IsNumeric(indexValue.Value) && this.IsNumeric(expressionValue))
            {
                switch (expressionOperator)
                {
                    case ExpressionOperator.Equals:
                        {
                            if (Convert.ToDouble(indexValue.Value) == Convert.ToDouble(expressionValue))
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    case ExpressionOperator.NotEquals:
                        {
                            if (Convert.ToDouble(indexValue.Value) != Convert.ToDouble(expressionValue))
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    case ExpressionOperator.LessThan:
                        {
                            if (Convert.ToDouble(indexValue.Value) < Convert.ToDouble(expressionValue))
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    case ExpressionOperator.GreaterThan:
                        {
                            if (Convert.ToDouble(indexValue.Value) > Convert.ToDouble(expressionValue))
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    case ExpressionOperator.LessOrEqualThan:
                        {
                            if (Convert.ToDouble(indexValue.Value) <= Convert.ToDouble(expressionValue))
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    case ExpressionOperator.GreatherOrEqualThan:
                        {
                            if (Convert.ToDouble(indexValue.Value) >= Convert.ToDouble(expressionValue))
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    default:
                        {
                            return false;
                        }
                }
            }
            else
            {
                switch (expressionOperator)
                {
                    case ExpressionOperator.Equals:
                        {
                            if (indexValue.Value.Equals(expressionValue))
                            {
                                return true;
                            }
                            break;
                        }
                    case ExpressionOperator.NotEquals:
                        {
                            if (!indexValue.Value.Equals(expressionValue))
                            {
                                return true;
                            }
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }

            // Reached from the text branch when no case returned true.
            return false;
        }

        private bool IsNumeric(string Value)
        {
            double result = 0;
            return double.TryParse(Value, out result);
        }

    }
    /// <summary>
    /// Class to save an property single operation
    /// </summary>
    public class PropertyWhereComparisonSingleExpression
    {
        /// <summary>
        /// Leaves all three properties at their defaults: null strings and the enum's default
        /// value.
        /// </summary>
        public PropertyWhereComparisonSingleExpression() { }
        /// <summary>
        /// The parameter names match the property names, so the this prefix is needed to assign the
        /// properties rather than the parameters.
        /// </summary>
        public PropertyWhereComparisonSingleExpression(string IndexName, ExpressionOperator Operator, string Value)
        {
            this.IndexName = IndexName;
            this.Operator = Operator;
            this.Value = Value;
        }

        public string IndexName { get; set; }
        public ExpressionOperator Operator { get; set; }
        public string Value { get; set; }
    }
}
