/*
 * Turns a parsed filter expression tree into the text of a SQL WHERE condition, either with values
 * written inline or with values collected as numbered parameters. The public Transform overloads
 * and TransformWithParameters handle empty input and wrap the work in a catch that yields "[]" on
 * any failure. BuildWhere walks the tree recursively, writing into one shared StringBuilder and,
 * in parameter mode, into one shared ParametrizedSQL. Leaf nodes write nothing themselves: each
 * parent writes its operands' tokens, and helpers render LIKE patterns, date functions and
 * multi-part paths.
 */
using Prirenor.Injection.Attributes;
using Prirenor.oData.Core.Query.Actions.Parsers;
using Prirenor.oData.Core.Query.Actions.Parsers.Elements;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Prirenor.Util.Rest.QueryFilter
{
    /// <summary>
    /// Registered with a singleton lifetime, so one instance, and its one FilterParser, serves
    /// every caller.
    /// </summary>
    [DefaultInterfaceImplementationAttribute(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class FilterTransformerToSQL : IFilterTransformerToSQL
    {
        private FilterParser _parser;

        public FilterTransformerToSQL()
        {
            _parser = new FilterParser();
        }

        /// <summary>
        /// Null or empty text gives an empty string. Text that the parser or the builder cannot
        /// handle gives "[]" instead of an exception, so callers must tell that value apart from a
        /// real condition.
        /// </summary>
        public string Transform(string filters, bool filterNotInLambda = false)
        {
            try
            {
                if (String.IsNullOrEmpty(filters))
                {
                    return String.Empty;
                }
                var parsedFilters = _parser.Parse(filters);
                return Transform(parsedFilters, filterNotInLambda);
            }
            catch
            {
                return "[]";
            }
        }
        /// <summary>
        /// Null gives an empty string. A tree whose shape BuildWhere cannot index, such as a binary
        /// node with one child, throws inside and comes back as "[]".
        /// </summary>
        public string Transform(Element<Filter> parsedFilters, bool filterNotInLambda = false)
        {
            try
            {
                if (parsedFilters == null)
                {
                    return String.Empty;
                }
                StringBuilder query = new StringBuilder();
                BuildWhere(query, parsedFilters);

                return query.ToString();
            }
            catch
            {
                return "[]";
            }
        }

        /// <summary>
        /// Null input gives a result whose Query is null and whose parameter list is empty. A
        /// failure gives Query "[]" and a new empty list, so names added before the failure are
        /// dropped.
        /// </summary>
        public ParametrizedSQL TransformWithParameters(Element<Filter> parsedFilters, bool filterNotInLambda = false)
        {
            try
            {
                if (parsedFilters == null)
                {
                    return new ParametrizedSQL();
                }
                StringBuilder query = new StringBuilder();
                // The builder and the list are shared with every recursive BuildWhere call, so
                // parameter numbers run across the whole tree.
                var parameterizedSQL = new ParametrizedSQL()
                {
                    NamesAndParameters = new List<Tuple<String, Object>>(),
                    Query = query
                };
                BuildWhere(query, parsedFilters, parameterizedSQL);

                return parameterizedSQL;
            }
            catch
            {
                return new ParametrizedSQL() { Query = new StringBuilder("[]") }; ;
            }
        }
        /// <summary>
        /// Index 0 holds the left operand and index 1 the right one. Each "(" before the left
        /// operand moves the left index by one and the right index by two, because a matching ")"
        /// sits between the operands. Each "(" before the right operand moves only the right index.
        /// A node without children writes nothing.
        /// </summary>
        private void BuildWhere(StringBuilder strWhere, Element<Filter> element, ParametrizedSQL parametrizedSQL = null)
        {
            int firstIndex = 0;
            int secondIndex = 1;
            bool idxFirstHasParenthesis = false;
            int numberOfParenthesisIdxFirst = 0;
            bool idxSecondHasParenthesis = false;
            int numberOfParenthesisIdxSecond = 0;
            if (element.HasChildren)
            {
                var right = element.Children[secondIndex];
                var left = element.Children[firstIndex];

                // Example: for a node eq with children Age and the constant 30, inline mode writes
                // Age = 30. Parameter mode writes Age = @parameter1 and adds ("@parameter1", "30")
                // to the list.
                if (element.Type != null && element.Type == "BinaryOperator")
                {
                    #region BinaryOperator
                    while (left.Token == "(")
                    {
                        firstIndex++;
                        secondIndex += 2;
                        idxFirstHasParenthesis = true;
                        numberOfParenthesisIdxFirst++;
                        strWhere.Append(" (");
                        left = element.Children[firstIndex];
                    }
                    // Nested binary expressions, functions and a parenthesised left side are
                    // rendered by recursion. Otherwise the left side is a path or a single token,
                    // written directly.
                    if (idxFirstHasParenthesis || (left.HasChildren && left.Type == "BinaryOperator") || (left.HasChildren && left.Type == "Function"))
                    {
                        BuildWhere(strWhere, left, parametrizedSQL);
                    }
                    else
                    {
                        string firstElement;
                        if (left.HasChildren && left.Type == "Variable")
                        {
                            firstElement = BuildComplexPath(left);
                        }
                        else
                        {
                            firstElement = element.Children[firstIndex].Token;
                        }
                        strWhere.Append(firstElement);
                    }


                    if (idxFirstHasParenthesis)
                    {
                        // Closes as many parentheses as were opened before the left operand.
                        strWhere.Append(new String(')', numberOfParenthesisIdxFirst) + " ");
                    }
                    else
                    {
                        strWhere.Append(" ");

                    }
                    // An operator token that GetSQLOperator does not know maps to an empty string,
                    // which leaves no operator in the output.
                    var operatorAux = GetSQLOperator(element.Token);


                    strWhere.Append(operatorAux);
                    right = element.Children[secondIndex];
                    while (right.Token == "(")
                    {
                        secondIndex++;
                        numberOfParenthesisIdxSecond++;
                        idxSecondHasParenthesis = true;
                        strWhere.Append(" (");
                        right = element.Children[secondIndex];
                    }

                    strWhere.Append(" ");
                    if (idxSecondHasParenthesis)
                    {
                        BuildWhere(strWhere, right, parametrizedSQL);
                    }
                    else if (right.HasChildren && right.Type == "BinaryOperator")
                    {
                        BuildWhere(strWhere, right, parametrizedSQL);
                    }
                    else
                    {
                        string secondElement;
                        string complexPath;
                        // The test looks at this node's first child. When that child is a Variable
                        // and the right side has children, the right side is flattened with
                        // BuildComplexPath.
                        if (right.HasChildren && element.Children[0].Type == "Variable")
                        {
                            secondElement = BuildComplexPath(right);
                            complexPath = secondElement;
                        }
                        else
                        {
                            secondElement = right.Token;

                            // For a constant, the parameter value is its Value converted to text,
                            // so the number 30 is stored as the string "30", not as an integer.
                            if (right is ConstantElement<Filter> cVal)
                                complexPath = cVal.Value.ToString();
                            else
                                complexPath = secondElement;
                        }

                        if (parametrizedSQL != null)
                        {
                            // Numbers come from the list size, so the first parameter is
                            // @parameter1, the next is @parameter2, and names never repeat within
                            // one tree.
                            var parameterName = string.Format("@parameter{0}", parametrizedSQL.NamesAndParameters.Count + 1);
                            parametrizedSQL.NamesAndParameters.Add(new Tuple<String, Object>(parameterName, complexPath));
                            strWhere.Append(parameterName);
                        }
                        else if (right is ConstantElement<Filter> constant && constant.Value is string text)
                        {
                            // String constants are quoted and each single quote is doubled, so the
                            // value O'Hara is written as 'O''Hara'. Other values are written as
                            // their token.
                            strWhere.Append("'" + text.Replace("'", "''") + "'");
                        }
                        else
                        {
                            strWhere.Append(secondElement);
                        }

                    }

                    if (idxSecondHasParenthesis)
                    {
                        strWhere.Append(new String(')', numberOfParenthesisIdxSecond) + " ");
                    }
                    #endregion BinaryOperator End 
                }
                else if (element.Type != null && element.Type == "LogicalOperator")
                {
                    #region LogicalOperator
                    // Uses the same parenthesis counting as the binary branch, but both sides are
                    // always rendered by recursion.
                    while (left.Token == "(")
                    {
                        firstIndex++;
                        secondIndex += 2;
                        idxFirstHasParenthesis = true;
                        numberOfParenthesisIdxFirst++;
                        strWhere.Append(" (");
                        left = element.Children[firstIndex];
                    }
                    BuildWhere(strWhere, left, parametrizedSQL);
                    if (idxFirstHasParenthesis)
                    {
                        strWhere.Append(new String(')', numberOfParenthesisIdxFirst) + " ");
                    }
                    // The logical token is copied as it appears and is not mapped to another
                    // keyword.
                    strWhere.Append(" " + element.Token + " ");

                    right = element.Children[secondIndex];
                    while (right.Token == "(")
                    {
                        secondIndex++;
                        idxSecondHasParenthesis = true;
                        numberOfParenthesisIdxSecond++;
                        strWhere.Append(" (");
                        right = element.Children[secondIndex];
                    }
                    strWhere.Append(" ");
                    BuildWhere(strWhere, right, parametrizedSQL);
                    if (idxSecondHasParenthesis)
                    {
                        strWhere.Append(new String(')', numberOfParenthesisIdxSecond) + " ");
                    }
                    #endregion LogicalOperator End
                }
                else if (element.Type != null && element.Type == "UnaryOperator")
                {
                    //UnaryOperator
                    strWhere.Append(string.Format(" {0}( ", element.Token));
                    // Only the child at index 1 is rendered inside the parentheses that follow the
                    // operator token.
                    BuildWhere(strWhere, element.Children[secondIndex], parametrizedSQL);
                    strWhere.Append(")");
                    //UnaryOperator End
                }
                else if (element.Type != null && element.Type == "Function")
                {
                    // Function names outside the string group and the date group below add nothing
                    // to the output.
                    if (element.Token == "Contains" || element.Token == "EndsWith" || element.Token == "StartsWith")
                    {
                        #region StringContainsFunction
                        // The first child typed Arguments supplies the field and the literal. If
                        // there is no such child, the resulting null error is caught by the public
                        // callers.
                        strWhere.Append(BuildStringContainsFunction(element.Token, element.Children.Find(e => e.Type == "Arguments")));
                        #endregion StringContainsFunction End
                    }
                    else if (element.Token == "Year"
                        || element.Token == "Month"
                        || element.Token == "Day"
                        || element.Token == "Hour"
                        || element.Token == "Minute"
                        || element.Token == "Second"
                        || element.Token == "Date")
                    {
                        #region Date Functions
                        strWhere.Append(BuildDateFunctions(element.Token, element.Children.Find(e => e.Type == "Variable")));
                        #endregion End date Functions
                    }

                }
                else if (element.Type != null && element.Type == "Value")
                {
                    // A Value node renders its first child, wrapped in " (" and ") " when that
                    // child is "(".
                    if (left.Token == "(")
                    {
                        firstIndex++;
                        secondIndex += 2;
                        idxFirstHasParenthesis = true;
                        strWhere.Append(" (");
                    }
                    BuildWhere(strWhere, left, parametrizedSQL);
                    if (idxFirstHasParenthesis)
                    {
                        strWhere.Append(") ");
                    }
                }
            }
        }

        /// <summary>
        /// Matching ignores case, so EQ and eq both give =. Unknown tokens give an empty string
        /// rather than an error.
        /// </summary>
        public string GetSQLOperator(string operatorToken)
        {
            var sqlOperator = String.Empty;
            switch (operatorToken.ToLower())
            {
                case "eq":
                    sqlOperator = "=";
                    break;
                case "ne":
                    sqlOperator = "<>";
                    break;
                case "gt":
                    sqlOperator = ">";
                    break;
                case "ge":
                    sqlOperator = ">=";
                    break;
                case "lt":
                    sqlOperator = "<";
                    break;
                case "le":
                    sqlOperator = "<=";
                    break;
                case "add":
                    sqlOperator = "+";
                    break;
                case "sub":
                    sqlOperator = "-";
                    break;
                case "mul":
                    sqlOperator = "*";
                    break;
                case "div":
                    sqlOperator = "/";
                    break;
                case "mod":
                    sqlOperator = "%";
                    break;
            }

            return sqlOperator;
        }

        private String BuildStringContainsFunction(string token, Element<Filter> arguments)
        {
            // Children[0] is the field, flattened with BuildComplexPath, and Children[2] is the
            // literal with every single quote removed. Contains adds % on both sides, StartsWith
            // only after and EndsWith only before, so StartsWith on Name with literal 'Jo' gives
            // Name like 'Jo%'. The literal is written inline even when parameters are being
            // collected.
            return string.Format("{0} like '{1}{2}{3}'", BuildComplexPath(arguments.Children[0]), token == "Contains" || token == "EndsWith" ? "%" : string.Empty, arguments.Children[2].Token.Replace("'", string.Empty), token == "Contains" || token == "StartsWith" ? "%" : string.Empty);
        }

        private String BuildDateFunctions(string token, Element<Filter> variable)
        {
            if (token == "Year"
                || token == "Month"
                || token == "Day"
                || token == "Hour"
                || token == "Minute"
                || token == "Second")
            {
                // Uses the SQL Server DATEPART and CONVERT functions. The token is lower-cased to
                // name the date part, so Year on OrderDate gives DATEPART(year, OrderDate).
                return string.Format("DATEPART({0}, {1})", token.ToLower(), BuildComplexPath(variable));
            }
            else if (token == "Date")
            {

                return string.Format("CONVERT(date, {0})", BuildComplexPath(variable));
            }

            // Reached only for tokens outside both groups, which BuildWhere never passes here.
            return string.Empty;
        }

        private string BuildComplexPath(Element<Filter> element)
        {
            // Child tokens are joined with no separator, so any separator must be a child token of
            // its own.
            StringBuilder stringBuilder = new StringBuilder();
            foreach (var p in element.Children)
            {
                stringBuilder.Append(p.Token);
            }

            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// Query starts as null unless it is set. NamesAndParameters starts as an empty list of name
    /// and value pairs.
    /// </summary>
    public class ParametrizedSQL
    {
        public StringBuilder Query { get; set; }
        public List<Tuple<string, object>> NamesAndParameters { get; set; } = new List<Tuple<string, object>>();
    }
}
