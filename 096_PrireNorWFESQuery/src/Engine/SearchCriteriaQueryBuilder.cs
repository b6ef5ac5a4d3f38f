using System.Collections.Generic;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;

namespace PrireNor.WFES.Query.Engine
{
    /// <summary>
    /// Concrete implementation of ISearchCriteriaQueryBuilder
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class SearchCriteriaQueryBuilder : ISearchCriteriaQueryBuilder
    {
        /// <summary>
        /// Creates the string representation of the expression tree for the where clause
        /// </summary>
        /// <param name="dbProperties">Database properties</param>
        /// <param name="paramManager">Manage the parameters</param>
        /// <param name="rootExpression">The root expression to evaluate</param>
        /// <param name="excludeDiacritics">Exclude diacritic signs</param>
        /// <returns>
        /// String representation of the expression
        /// </returns> 
        public SearchCriteriaResult BuildExpression(IDatabaseConstants dbProperties, IParameterManager paramManager, IExpression rootExpression, bool excludeDiacritics = false)
        {
            var builder = new StringBuilder();

            // Resolve the expression tree
            if (rootExpression != null)
            {
                rootExpression.Resolve(builder, dbProperties, EOperatorType.NoOperator, paramManager, excludeDiacritics);
            }

            // Generate the Search query parameter
            return new SearchCriteriaResult { Filter = builder.ToString() };
        }

        /// <summary>
        /// Generate the parameter placeholder using the specified data and add the actual
        /// value to the parameter list of the query.
        /// </summary>
        /// <param name="dbProperties">Database properties.</param>
        /// <param name="argument">The argument.</param>
        /// <param name="paramManager">Manage the parameters</param>
        /// <param name="excludeDiacritics">Exclude diacritic signs</param>
        /// <returns>A string that represent a parameter placeholder</returns>
        public static string GetSQLParameter(IDatabaseConstants dbProperties, DataArgument argument, IParameterManager paramManager, bool excludeDiacritics)
        {
            // Create a new query parameter
            var parameter = paramManager.AddNewParameter(
                new SearchQueryParam
                {
                    Type = argument.Type,
                    MaxLength = argument.Size,
                    Value = argument.Value
                });

            // Change to UPPER if it's a string
            if (IsStringArgument(argument.Type) && dbProperties.CaseSensitive)
            {
                parameter = TraslateToUpperCase(dbProperties, parameter, excludeDiacritics);
            }

            return parameter;
        }

        /// <summary>
        /// Makes the query case insensitive if needed
        /// </summary>
        /// <param name="dbProperties">Database properties</param>
        /// <param name="expression">Expression to traslate</param>
        /// <param name="excludeDiacritics">Exclude diacritic signs</param>
        /// <returns>The expression in upper case</returns>
        private static string TraslateToUpperCase(IDatabaseConstants dbProperties, string expression, bool excludeDiacritics)
        {
            if (excludeDiacritics)
            {
                // Diacritics are stripped inside UPPER, so the upper-casing applies to the already
                // stripped text.
                return "UPPER(" + dbProperties.GetRemoveDiacriticsSignsSentence(expression) + ")";
            }
            return "UPPER(" + expression + ")";
        }


        /// <summary>
        /// Makes the query case insensitive if needed
        /// </summary>
        /// <param name="dbProperties">Database properties</param>
        /// <param name="expression">Expression to traslate</param>
        /// <param name="excludeDiacritics">Exclude diacritic signs</param>
        /// <returns>The expression in upper case</returns>
        private static string TraslateToUpperCaseWithOutLabelUpper(IDatabaseConstants dbProperties, string expression, bool excludeDiacritics)
        {
            if (excludeDiacritics)
            {
                expression = dbProperties.GetRemoveDiacriticsSignsSentence(expression);
            }
            return expression.ToUpper();
        }


        /// <summary>
        /// Create a array of string with the parameter expressions
        /// </summary>
        /// <param name="dbProperties">Database properties</param>
        /// <param name="argument">Data group to process</param>
        /// <param name="paramManager">The parameter manager</param>
        /// <param name="excludeDiacritics">Exclude diacritic signs</param>
        /// <param name="previousOperator">Operator that owns the data group</param>
        /// <returns>A list of the generated expressions</returns>
        public static List<string> GetSQLParameterArray(IDatabaseConstants dbProperties, DataGroupArgument argument, IParameterManager paramManager, bool excludeDiacritics, EOperatorType previousOperator)
        {
            var parameters = new List<string>(argument.Values.Length);

            if (IsStringArgument(argument.Type))
            {
                for (var i = 0; i < argument.Values.Length; i++)
                {
                    var tempValue = argument.Values[i].ToString();

                    // Translate to upper if needed
                    if (dbProperties.CaseSensitive)
                    {
                        // For IN / NOT IN (also NOT IN OR NULL) the stored value itself is
                        // transformed. For other operators the value is wrapped as a SQL text
                        // fragment, and that fragment becomes the stored parameter value.
                        if (previousOperator == EOperatorType.In || previousOperator == EOperatorType.NotIn || previousOperator == EOperatorType.NotInOrNull)
                        {
                            tempValue = TraslateToUpperCaseWithOutLabelUpper(dbProperties, tempValue, excludeDiacritics);
                        }
                        else
                        {
                            tempValue = TraslateToUpperCase(dbProperties, tempValue, excludeDiacritics);
                        }
                    }

                    var parameter = paramManager.AddNewParameter(
                        new SearchQueryParam
                        {
                            Type = argument.Type,
                            MaxLength = argument.Size,
                            Value = tempValue
                        });

                    parameters.Add(parameter);
                }
            }
            else
            {
                // Non-string values are bound as they are, with no case or diacritics handling.
                for (var i = 0; i < argument.Values.Length; i++)
                {
                    var value = argument.Values[i];
                    var parameter = paramManager.AddNewParameter(
                        new SearchQueryParam
                        {
                            Type = argument.Type,
                            MaxLength = argument.Size,
                            Value = value
                        });

                    parameters.Add(parameter);
                }
            }

            return parameters;
        }

        /// <summary>
        /// Check to see if the type of the parameter is compatible with the search algoritms
        /// </summary>
        /// <param name="type">Data type</param>
        /// <returns>
        /// true if it's a string compatible type, false otherwise
        /// </returns>
        public static bool IsStringArgument(EDataType type)
        {
            return type == EDataType.Guid ||
                   type == EDataType.Text ||
                   type == EDataType.LongText ||
                   type == EDataType.NText;
        }
    }
}
