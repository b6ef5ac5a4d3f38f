/*
 * Turns the analyzers' placeholders back into rule text. Every {xpath:N}, {XPath:N} or {ref:N} is
 * replaced by the Nth xpath string or by the display form of the Nth reference GUID. N indexes the
 * given lists directly, so they must keep the order the analyzer produced. A rule wrapped in
 * booleanExpression tags gets XML-escaped xpaths and bare names; other rules get quoted names.
 */
using Prirenor.RulesAnalysis.Loaders;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Prirenor.RulesAnalysis
{
    internal class RuleSynthesizer
    {
        /// <summary>
        /// Group 1 captures the inside without braces, e.g. "ref:12" from "{ref:12}", which is then
        /// split on the colon.
        /// </summary>
        internal const string RefPattern = "{((\\bref\\b|\\bxpath\\b|\\bXPath\\b):\\d+)}";
        internal const string RuleString = "\"{0}\"";
        private IObjNameLoader objNameLoader;
        /// <summary>
        /// Names of these object types are emitted without surrounding quotes even in non-boolean
        /// rules.
        /// </summary>
        private static List<int> IdentifierObjType = new List<int>(){4001, 4002};

        internal RuleSynthesizer(IObjNameLoader objNameLoader)
        {
            this.objNameLoader = objNameLoader;
        }

        internal string Synthesize(string expandedRule, List<string> xpaths, List<Guid> references)
        {
            var isBooleanRule = IsBooleanRule(expandedRule);
            var matches = Regex.Matches(expandedRule, RefPattern);

            var refs = new Dictionary<Guid, ObjNameResponse>();
            // Distinct is needed because Dictionary.Add throws on a duplicate key, and it also
            // means GetObjName runs once per distinct GUID.
            references.Distinct().ToList().ForEach(r => refs.Add(r, objNameLoader.GetObjName(r)));

            foreach (Match match in matches)
            {
                var internalRef = match.Groups[1].Value.Split(':');
                var refType = internalRef[0];
                // An index above 32767 makes Convert.ToInt16 throw OverflowException, and one past
                // the end of a list throws ArgumentOutOfRangeException.
                var refPos = Convert.ToInt16(internalRef[1]);
                var replace = match.Groups[0].Value;
                var with = default(string);

                // The case-insensitive compare lets both "xpath" and "XPath" placeholders take
                // this branch.
                if (string.Compare("xpath", refType, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    with = isBooleanRule ? EncodeXml(xpaths[refPos]) : xpaths[refPos];
                }
                else if (refType == "ref")
                {
                    with = GetReplacement(refs[references[refPos]], isBooleanRule);
                }
                else if (refType == "AttribRelated")
                {
                    replace = "\"" + replace;
                    with = string.Format(".{0}\"", refs[references[refPos]].Name);
                }
                else
                {
                    with = GetReplacement(refs[references[refPos]], isBooleanRule);
                }

                // Replace swaps every occurrence, so a placeholder repeated in the rule is fully
                // handled on its first match and later matches find nothing left.
                expandedRule = expandedRule.Replace(replace, with);
            }

            return expandedRule;
        }

        internal string Synthesize(string expandedRule, List<string> xpaths, List<Guid> references, Dictionary<Guid, ObjNameResponse> solvedReferences)
        {
            // With null references the rule is returned unchanged, even if it contains xpath
            // placeholders.
            if (references != null)
            {
                var isBooleanRule = IsBooleanRule(expandedRule);
                var matches = Regex.Matches(expandedRule, RefPattern);

                foreach (Match match in matches)
                {
                    var internalRef = match.Groups[1].Value.Split(':');
                    var refType = internalRef[0];
                    var refPos = Convert.ToInt16(internalRef[1]);
                    var replace = match.Groups[0].Value;
                    var with = default(string);

                    if (string.Compare("xpath", refType, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        with = isBooleanRule ? EncodeXml(xpaths[refPos]) : xpaths[refPos];
                    }
                    else if (refType == "ref")
                    {
                        // solvedReferences must hold every GUID referenced by a placeholder, or
                        // the lookup throws KeyNotFoundException.
                        with = GetReplacement(solvedReferences[references[refPos]], isBooleanRule);
                    }
                    else if (refType == "AttribRelated")
                    {
                        replace = "\"" + replace;
                        with = string.Format(".{0}\"", solvedReferences[references[refPos]].Name);
                    }
                    else
                    {
                        with = GetReplacement(solvedReferences[references[refPos]], isBooleanRule);
                    }

                    expandedRule = expandedRule.Replace(replace, with);
                }
            }
            return expandedRule;
        }

        private bool IsBooleanRule(string expandedRule)
        {
            return expandedRule.StartsWith("<booleanExpression>") && expandedRule.EndsWith("</booleanExpression>");
        }

        private string EncodeXml(string xml)
        {
            // Only angle brackets are escaped, e.g. "a<b" becomes "a&lt;b".
            return xml.Replace("<", "&lt;").Replace(">", "&gt;");
        }

        private string GetReplacement(ObjNameResponse objNameResponse, bool isBooleanRule)
        {
            string Name = objNameResponse.Name;
            Guid ObjId = objNameResponse.ObjId;
            int ObjType = objNameResponse.ObjType;
            string withReference = "";
            // For a name "Total" of type 7 in a script rule the result is "\"Total\"". For type
            // 4001, or in any boolean rule, it is Total.
            withReference = IdentifierObjType.Contains(ObjType) || isBooleanRule ? Name : String.Format(RuleString, Name);

            // In boolean rules, types 25 and 1025 are written as the object's GUID instead of its
            // name.
            if ((ObjType == 25 || ObjType == 1025)
                & isBooleanRule)
            {
                withReference = ObjId.ToString();
            }

            return withReference;
        }
    }
}
