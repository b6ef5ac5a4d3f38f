/*
 * Turns one query parameter and its values into an expression tree for the WHERE clause. Exact
 * parameters become a single IN or NOT IN over all values, unless the search type is not Exact, in
 * which case each value becomes a LIKE or NOT LIKE prefix match chained with OR or AND. Range
 * parameters become one comparison or BETWEEN per range, with all ranges joined by OR. The Include
 * flag picks the operator variant in every builder, and oParam.DataType and MaxLength are copied
 * onto each argument.
 */
using System;
using System.Collections.Generic;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;

namespace PrireNor.WFES.Query.Engine
{
    /// <summary>
    /// Concrete implementation of ISearchCriteriaParser
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class SearchCriteriaParser : ISearchCriteriaParser
    {
        /// <summary>
        /// Create a filter expression using the specified parameter
        /// </summary>
        /// <param name="parameter">Query MD parameter</param>
        /// <param name="oParam">parameter value</param>
        /// <returns>filter expression</returns>
        public IExpression BuildSearchCriteria(QueryMDParameter parameter, CQueryParam oParam)
        {
            // Any ParameterType other than Exact or Range yields null, so no condition is added.
            switch (oParam.ParameterType)
            {
                case EParamType.Exact:
                    // Only ESearchType.Exact gives an IN list; every other search type goes to the
                    // LIKE builder.
                    return oParam.SearchType != ESearchType.Exact ? BuildApproxSearch(parameter, oParam) : BuildExactSearch(parameter, oParam);
                case EParamType.Range:
                    return BuildRangeSearch(parameter, oParam);
            }
            return null;
        }

        /// <summary>
        /// Build exact search expression.
        /// </summary>
        /// <param name="parameter">Query MD parameter</param>
        /// <param name="oParam">Parameter value</param>
        /// <returns>Expression for exact search</returns>
        private static IExpression BuildExactSearch(QueryMDParameter parameter, CQueryParam oParam)
        {
            // All values share one DataGroupArgument, and Values is a fresh array copied from the
            // parameter's list.
            return new InExpression
            {
                Operator = new Operator { Type = oParam.Include ? EOperatorType.In : EOperatorType.NotIn },
                LeftArgument = new ParameterArgument
                {
                    Parameter = parameter,
                    ExpectedType = oParam.DataType
                },
                RightArgument = new DataGroupArgument
                {
                    Values = oParam.Values.ToArray(),
                    Type = oParam.DataType,
                    Size = oParam.MaxLength
                }
            };
        }

        /// <summary>
        /// Build approximated search expression.
        /// </summary>
        /// <param name="parameter">Query MD parameter</param>
        /// <param name="oParam">Parameter value</param>
        /// <returns>Expression for approximated search</returns>
        private static IExpression BuildApproxSearch(QueryMDParameter parameter, CQueryParam oParam)
        {
            // Size starts at the parameter's MaxLength and grows to the longest value after "%" is
            // appended. With MaxLength 5 and the values "abc" and "abcdef", the longest is
            // "abcdef%", so every argument gets Size 7.
            var maxLength = oParam.MaxLength;

            // Generates the different parameters
            var values = new List<object>(oParam.Values.Count);
            foreach (var value in oParam)
            {
                // Appending "%" turns each value into a prefix match. A null value concatenates to
                // just "%".
                var compareValue = value + "%";

                values.Add(compareValue);

                maxLength = compareValue.Length > maxLength ? compareValue.Length : maxLength;
            }

            // The type check runs only after the values are built. Any type other than Guid, Text,
            // LongText or NText throws a plain Exception.
            if (!IsStringParameter(oParam.DataType))
            {
                throw new Exception(string.Format("This Type of Parameter: {0} can not be used on Approximate Searches", oParam.DataType));
            }

            // Generate the expression
            IExpression current = null;
            // Walking backwards and wrapping keeps the values in input order: a, b, c give a OR (b
            // OR c), or AND when excluding.
            for (var index = values.Count - 1; index >= 0; index--)
            {
                var value = values[index];

                var expression = new BinaryExpression
                {
                    Operator = new Operator { Type = oParam.Include ? EOperatorType.Like : EOperatorType.NotLike },
                    LeftArgument = new ParameterArgument
                    {
                        Parameter = parameter,
                        ExpectedType = oParam.DataType
                    },
                    RightArgument = new DataArgument
                    {
                        Value = value,
                        Type = oParam.DataType,
                        Size = maxLength
                    }
                };

                // The first item handled is the last value, so it ends up as the innermost right
                // operand.
                if (current == null)
                {
                    current = expression;
                }
                else if (oParam.Include)
                {
                    current = new OrExpression
                    {
                        Operator = new Operator { Type = EOperatorType.Or },
                        LeftArgument = expression,
                        RightArgument = current
                    };
                }
                else
                {
                    // Exclusion needs every NOT LIKE to hold, so the terms are joined with an And
                    // operator on a BinaryExpression instead of an OrExpression.
                    current = new BinaryExpression
                    {
                        Operator = new Operator { Type = EOperatorType.And },
                        LeftArgument = expression,
                        RightArgument = current
                    };
                }

            }

            // With no values the loop never runs and null is returned.
            return current;
        }

        /// <summary>
        /// Build range search expression.
        /// </summary>
        /// <param name="parameter">
        /// Query MD parameter
        /// </param>
        /// <param name="oParam">
        /// Parameter value
        /// </param>
        /// <returns>
        /// Expression for range search
        /// </returns>
        private static IExpression BuildRangeSearch(QueryMDParameter parameter, CQueryParam oParam)
        {
            var list = new List<IExpression>();

            // Here Include controls whether the bound itself is included, not whether the range is
            // negated. For example, From 10 with no To gives >= 10 when Include is set and > 10
            // when it is not.
            foreach (CFilterRange range in oParam)
            {
                var filter = new BinaryExpression();
                // A range with both ends null also takes this branch and compares against a null
                // To value.
                if (range.From == null)
                {
                    filter.LeftArgument =
                        new ParameterArgument { Parameter = parameter, ExpectedType = oParam.DataType };
                    filter.Operator =
                        new Operator { Type = oParam.Include ? EOperatorType.LowerOrEqualsThan : EOperatorType.LowerThan };

                    filter.RightArgument = new DataArgument { Value = range.To, Type = oParam.DataType, Size = oParam.MaxLength };

                    list.Add(filter);
                    continue;
                }

                if (range.To == null)
                {
                    filter.LeftArgument =
                        new ParameterArgument { Parameter = parameter, ExpectedType = oParam.DataType };
                    filter.Operator =
                        new Operator { Type = oParam.Include ? EOperatorType.GreaterOrEqualsThan : EOperatorType.GreaterThan };
                    filter.RightArgument = new DataArgument { Value = range.From, Type = oParam.DataType, Size = oParam.MaxLength };

                    list.Add(filter);
                    continue;
                }

                // Only two-ended ranges use BETWEEN, where Include switches between Between and
                // NotBetween.
                filter = new BetweenExpression();

                filter.LeftArgument = new ParameterArgument { Parameter = parameter, ExpectedType = oParam.DataType };
                filter.Operator = new Operator { Type = oParam.Include ? EOperatorType.Between : EOperatorType.NotBetween };

                // Date ranges are widened to whole days by BuildDateRange, while other types pass
                // From and To unchanged.
                if (oParam.DataType == EDataType.DateTime || oParam.DataType == EDataType.DateTime)
                {
                    filter.RightArgument = new DataGroupArgument
                    {
                        Values = BuildDateRange(range),
                        Type = oParam.DataType,
                        Size = oParam.MaxLength,
                    };
                }
                else
                {
                    filter.RightArgument = new DataGroupArgument
                    {
                        Values = new object[] { range.From, range.To },
                        Type = oParam.DataType,
                        Size = oParam.MaxLength,
                    };
                }

                list.Add(filter);
            }

            // Construct the expression
            var index = list.Count - 1;

            // At least one range is required, because with an empty list this index is -1 and
            // indexing throws ArgumentOutOfRangeException.
            IExpression current = list[index];

            index--;

            // The ranges are folded right to left, so r0, r1 and r2 become r0 OR (r1 OR r2),
            // keeping input order.
            for (; index >= 0; index--)
            {
                current = new OrExpression
                {
                    Operator = new Operator { Type = EOperatorType.Or },
                    LeftArgument = list[index],
                    RightArgument = current
                };
            }

            return current;
        }

        /// <summary>
        /// Constructs a proper date range based in the DateTime nature of the range
        /// </summary>
        /// <param name="range">Range of dates to search</param>
        /// <returns>The range of values evaluated</returns>
        private static object[] BuildDateRange(CFilterRange range)
        {
            // Index 0 holds the lower bound and index 1 the upper bound, in the order that BETWEEN
            // expects.
            var values = new object[2];

            //From
            if (range.From is DateTime)
            {
                var date = (DateTime)range.From;
                // Only an exact midnight counts as a date without a time. 00:00:00.5 has
                // TotalSeconds 0.5 and is kept unchanged.
                if (date.TimeOfDay.TotalSeconds > 0)
                {
                    values[0] = range.From;
                }
                else
                {
                    // The date is rebuilt at 00:00:00, and a DateTime created this way has Kind
                    // Unspecified.
                    values[0] = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
                }
            }
            else
            {
                values[0] = range.From;
            }

            //To
            if (range.To is DateTime)
            {
                var date = (DateTime)range.To;
                if (date.TimeOfDay.TotalSeconds > 0)
                {
                    values[1] = range.To;
                }
                else
                {
                    // A date-only upper bound is moved to the end of its day, so 2013-06-14
                    // becomes 2013-06-14 23:59:59 and the whole day is included.
                    values[1] = new DateTime(date.Year, date.Month, date.Day, 23, 59, 59);
                }
            }
            else
            {
                values[1] = range.To;
            }

            return values;
        }

        /// <summary>
        /// Check to see if the type of the parameter is compatible with the search algoritms
        /// </summary>
        /// <param name="type">Data type</param>
        /// <returns>
        /// true if it's a string compatible type, false otherwise
        /// </returns>
        private static bool IsStringParameter(EDataType type)
        {
            // This is the same type set as IsStringArgument in SearchCriteriaQueryBuilder, and it
            // decides which types may use LIKE.
            return type == EDataType.Guid ||
                   type == EDataType.Text ||
                   type == EDataType.LongText ||
                   type == EDataType.NText;
        }
    }
}
