/*
 * Reads and writes the value filters of SCIM paths. TryTokenize splits the text into tokens, and
 * TryParse consumes them three at a time: attribute, operator, value. Each new filter is linked to
 * the previous one through AdditionalFilter, and the joining "and"/"or" is stored on the earlier
 * filter. Serialize walks the same chain to rebuild the text, and the parsed chain is returned as
 * a one-item collection holding only its head.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PrireNor.Organization.SCIM.Schema.Filters
{
    /// <summary>
    /// A SCIM value filter of a PATCH path, e.g. emails[type eq "work" and primary eq true]
    /// (RFC 7644 section 3.5.2): "attributePath op value", chained with "and"/"or" through
    /// AdditionalFilter. The operators are eq, ne, gt, ge, lt and le, in any casing.
    /// </summary>
    public class ScimFilter : IScimFilter
    {
        public ScimFilter(string attributePath, ComparisonOperator filterOperator, string comparisonValue)
        {
            AttributePath = attributePath;
            FilterOperator = filterOperator;
            ComparisonValue = comparisonValue;
            // Stays none unless TryParse finds a connector after this filter.
            LogicalOperator = LogicalOperator.none;
        }

        public IScimFilter AdditionalFilter { get; set; }

        public string AttributePath { get; }

        public string ComparisonValue { get; }

        public ComparisonOperator FilterOperator { get; }

        public LogicalOperator LogicalOperator { get; set; }

        public bool HasNextFilter
        {
            get { return AdditionalFilter != null; }
        }

        public string Serialize()
        {
            string text = $"{AttributePath} {OperatorName(FilterOperator)} \"{ComparisonValue}\"";
            // Recurses down the chain and quotes every value, including booleans and numbers. For
            // example, 'type eq "work" and primary eq true' comes back with primary eq "true". The
            // connector is written by its enum name.
            return HasNextFilter ? $"{text} {LogicalOperator} {AdditionalFilter.Serialize()}" : text;
        }

        /// <summary>
        /// Parses one filter expression into a single chained filter; false when the text is not
        /// a complete expression.
        /// </summary>
        public static bool TryParse(string filterExpression, out IReadOnlyCollection<IScimFilter> filters)
        {
            filters = null;

            List<string> tokens;
            if (string.IsNullOrWhiteSpace(filterExpression) || !TryTokenize(filterExpression, out tokens))
            {
                return false;
            }

            ScimFilter first = null;
            ScimFilter last = null;
            int index = 0;

            while (index < tokens.Count)
            {
                ComparisonOperator comparison;
                // Each filter needs three tokens, so a remainder such as "type eq" fails the whole
                // parse.
                if (index + 2 >= tokens.Count)
                {
                    return false;
                }
                if (!TryParseOperator(tokens[index + 1], out comparison))
                {
                    return false;
                }

                var filter = new ScimFilter(tokens[index], comparison, tokens[index + 2]);
                index += 3;

                if (first == null)
                {
                    first = filter;
                }
                else
                {
                    // Links the new filter after the previous one, so the chain keeps the text's
                    // left-to-right order.
                    last.AdditionalFilter = filter;
                }
                last = filter;

                if (index < tokens.Count)
                {
                    LogicalOperator logical;
                    // The connector must parse as a LogicalOperator other than none, in any
                    // casing, and must be followed by another token. A trailing "and" therefore
                    // fails. A quoted "and" in this position is taken as a connector too.
                    if (!Enum.TryParse(tokens[index], true, out logical) || logical == LogicalOperator.none || index + 1 >= tokens.Count)
                    {
                        return false;
                    }
                    last.LogicalOperator = logical;
                    index++;
                }
            }

            // Only the head is returned; the other filters are reached through AdditionalFilter.
            filters = new List<IScimFilter> { first }.AsReadOnly();
            return true;
        }

        private static bool TryParseOperator(string text, out ComparisonOperator comparison)
        {
            switch (text.ToLowerInvariant())
            {
                case "eq": comparison = ComparisonOperator.Equals; return true;
                case "ne": comparison = ComparisonOperator.NoEquals; return true;
                case "gt": comparison = ComparisonOperator.GreaterThan; return true;
                case "ge": comparison = ComparisonOperator.GreaterThanOrEqual; return true;
                case "lt": comparison = ComparisonOperator.LessThan; return true;
                case "le": comparison = ComparisonOperator.LessThanOrEqual; return true;
                // The assigned Equals only fills the out parameter; the false result makes
                // TryParse reject the expression.
                default: comparison = ComparisonOperator.Equals; return false;
            }
        }

        private static string OperatorName(ComparisonOperator comparison)
        {
            switch (comparison)
            {
                case ComparisonOperator.NoEquals: return "ne";
                case ComparisonOperator.GreaterThan: return "gt";
                case ComparisonOperator.GreaterThanOrEqual: return "ge";
                case ComparisonOperator.LessThan: return "lt";
                case ComparisonOperator.LessThanOrEqual: return "le";
                // Equals, and any value not listed above, is written as "eq".
                default: return "eq";
            }
        }

        /// <summary>
        /// Splits on white space; a value in double or single quotes is one token without its quotes.
        /// </summary>
        private static bool TryTokenize(string text, out List<string> tokens)
        {
            tokens = new List<string>();
            int i = 0;

            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }

                if (c == '"' || c == '\'')
                {
                    // The value runs to the next quote of the same kind, with no escaping. Such a
                    // value cannot contain its own quote character, and an unclosed quote fails
                    // the parse. Empty quotes give an empty token.
                    int end = text.IndexOf(c, i + 1);
                    if (end < 0)
                    {
                        return false;
                    }
                    tokens.Add(text.Substring(i + 1, end - i - 1));
                    i = end + 1;
                    continue;
                }

                var token = new StringBuilder();
                // An unquoted token runs to the next white space, so quotes inside it stay part of
                // the token, e.g. a"b is one token.
                while (i < text.Length && !char.IsWhiteSpace(text[i]))
                {
                    token.Append(text[i]);
                    i++;
                }
                tokens.Add(token.ToString());
            }

            return true;
        }
    }
}
