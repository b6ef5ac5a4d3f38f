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

        public bool ProcessCondition(IndexValue indexValue, ExpressionOperator expressionOperator, string expressionValue)
        {
            // Numeric comparison is used only when both sides parse as double, so "10" and "10.0"
            // are equal here.
            if (this.IsNumeric(indexValue.Value) && this.IsNumeric(expressionValue))
            {
                // In and Like are not handled numerically and return false.
                switch (expressionOperator)
                {
                    case ExpressionOperator.Equal:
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
                    case ExpressionOperator.NotEqual:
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
                    case ExpressionOperator.Less:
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
                    case ExpressionOperator.More:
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
                    case ExpressionOperator.LessOrEqual:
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
                    case ExpressionOperator.MoreOrEqual:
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
                // Non-numeric values support only Equal and NotEqual, as exact case-sensitive
                // string matches; other operators always yield false.
                switch (expressionOperator)
                {
                    case ExpressionOperator.Equal:
                        {
                            if (indexValue.Value.Equals(expressionValue))
                            {
                                return true;
                            }
                            break;
                        }
                    case ExpressionOperator.NotEqual:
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

            return false;
        }

        private bool IsNumeric(string Value)
        {
            double result = 0;
            // double.TryParse uses the current culture, so the decimal separator accepted depends
            // on it.
            return double.TryParse(Value, out result);
        }

    }
    /// <summary>
    /// Class to save an property single operation
    /// </summary>
    public class PropertyWhereComparisonSingleExpression
    {
        public PropertyWhereComparisonSingleExpression() { }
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
