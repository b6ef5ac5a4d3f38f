/*
 * Parses a boolean rule given as XML and resolves the items in it through the reference cache:
 * each xPathElement value, function, businessKeyValue entity with its columns, and definition id.
 * Each resolved item is rewritten in place as a numbered placeholder such as {xpath:0} or {ref:3}.
 * Its target goes into the xpaths or references list at the index given by that number. The
 * rewritten XML is serialized on one line as CodeToSave. An item that cannot be resolved stays
 * untouched and adds a Warning, and any exception yields an Error result carrying the input code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text;
using System.Xml.XPath;
using Prirenor.RulesAnalysis.Cache;
using Prirenor.RulesAnalysis.Solvers;
using Prirenor.RulesAnalysis.StaticAnalysis.Entities;

namespace Prirenor.RulesAnalysis
{
    internal class BooleanRuleAnalyzer
    {
        /// <summary>
        /// Doubled braces are literal in string.Format, so ("ref", 3) yields "{ref:3}", the form
        /// RuleSynthesizer.RefPattern later matches and replaces.
        /// </summary>
        internal const string RefFormat = "{{{0}:{1}}}";

        /// <summary>
        /// Function ids "1" to "6" are swapped for these fixed GUIDs directly in the XML and get
        /// neither a placeholder nor an entry in references.
        /// </summary>
        private static readonly IDictionary<string, Guid> InternalFunction = new Dictionary<string, Guid>
        {
            { "1", new Guid("5174ED87-93F5-4398-9A2B-B79A64765E86") },
            { "2", new Guid("33519141-BD79-4ED7-A6B0-DBB4217B0940") },
            { "3", new Guid("0E2CD48D-D018-42BB-9B01-827064F1A79A") },
            { "4", new Guid("BF918CB7-48C2-4AE8-BA75-B70DF33E23E6") },
            { "5", new Guid("87A7713C-1651-46F0-AF29-A7A7C2B00955") },
            { "6", new Guid("7CFE8F2E-E3FC-45CD-B91E-24B88D306A7C") },
        };

        /// <summary>
        /// The index of an entry here equals N in its {xpath:N} placeholder, because an entry is
        /// added and the counter advanced only when a solve succeeds.
        /// </summary>
        private List<ImplicitXpathReference> xpaths;
        /// <summary>
        /// The index of an entry here equals N in its {ref:N} placeholder; one counter spans
        /// functions, business keys, columns and definitions. These lists are filled on the
        /// instance and never cleared, so one analyzer serves one rule.
        /// </summary>
        private List<ImplicitObjectReference> references;
        private ReferenceCache rc;

        internal BooleanRuleAnalyzer(ReferenceCache referenceCache)
        {
            xpaths = new List<ImplicitXpathReference>();
            references = new List<ImplicitObjectReference>();
            rc = referenceCache;
        }

        internal RuleAnalysisResult AnalyzeRule(RuleContext context, string ruleCode)
        {
            // Null or empty code returns a result with both codes as given, empty lists and null
            // Details.
            if (string.IsNullOrEmpty(ruleCode))
            {
                return GetResult(ruleCode, ruleCode);
            }
            try
            {
                return AnalyzeBooleanRule(context, ruleCode);
            }
            catch (Exception ex)
            {
                // Any failure, such as malformed XML or a definition id that is not a GUID,
                // becomes a single Error detail, and CodeToSave is the untouched input. Entries
                // added to the lists before the exception are still returned.
                var details = new List<ResultDetail> { new ResultDetail(ResultLevel.Error, ex.Message) };
                return GetResult(ruleCode, ruleCode, details);
            }
        }

        private RuleAnalysisResult AnalyzeBooleanRule(RuleContext context, string ruleCode)
        {
            var document = GetXmlDocument(ruleCode);
            var details = new List<ResultDetail>();
            var navigator = document.CreateNavigator();

            GenerateXpaths(context, details, navigator);

            GenerateReferences(details, navigator);

            return GetResult(ruleCode, WriteXml(document).ToString(), details);
        }

        private static XmlDocument GetXmlDocument(string ruleCode)
        {
            var xmlDoc = new XmlDocument();
            // LoadXml throws XmlException on text that is not well-formed XML, which AnalyzeRule
            // catches.
            xmlDoc.LoadXml(ruleCode);
            return xmlDoc;
        }

        private void GenerateXpaths(RuleContext context, List<ResultDetail> details, XPathNavigator navigator)
        {
            var counter = 0;
            // With two xPathElements where the first fails and the second resolves, the second
            // gets {xpath:0}, because the counter only moves on success.
            foreach (XPathNavigator xPathElementNavigator in navigator.Select("//xPathElement"))
            {
                xPathElementNavigator.MoveToAttribute("value", string.Empty);
                var xPathValue = xPathElementNavigator.Value;

                var solverResponse = rc.SolveXPath(context, xPathValue, false);
                if (solverResponse.Sucess)
                {
                    // A successful SolveXPath response must carry a Context, as set by the
                    // three-argument SolverResponse constructor. Calling .Value on a null Context
                    // throws, and AnalyzeRule turns that into an Error result.
                    var xpath = new ImplicitXpathReference(counter, solverResponse.Context.Value, solverResponse.Reference, xPathValue, solverResponse.ContextType);
                    xpaths.Add(xpath);

                    var replace = string.Format(RefFormat, "xpath", counter++);
                    xPathElementNavigator.SetValue(replace);
                }
                else
                {
                    details.Add(new ResultDetail(ResultLevel.Warning, solverResponse.ErrorMessage));
                }
            }
        }

        private void GenerateReferences(List<ResultDetail> details, XPathNavigator navigator)
        {
            var counter = 0;
            foreach (XPathNavigator navReference in navigator.Select("//function"))
            {
                // GetAttribute leaves the navigator on the element and returns an empty string for
                // a missing attribute. Such an id fails both parses below and ends with the "could
                // not be converted" warning.
                var id = navReference.GetAttribute("id", string.Empty);
                Guid id1;
                if (InternalFunction.TryGetValue(id, out id1))
                {
                    // Internal ids only have their id attribute replaced; the name attribute keeps
                    // its text because the loop continues before the placeholder step.
                    navReference.MoveToAttribute("id", string.Empty);
                    navReference.SetValue(id1.ToString());
                    continue;
                }

                var name = navReference.GetAttribute("name", string.Empty);
                var solverResponse = default(SolverResponse);
                if (Guid.TryParse(id, out id1))
                {
                    // A GUID id is verified as given, and the id attribute is left unchanged.
                    solverResponse = rc.VerifyLibraryRule(id1, name);
                }
                else
                {
                    int id2;
                    if (int.TryParse(id, out id2))
                    {
                        // A numeric id is verified by number, and on success the id attribute is
                        // overwritten with the resolved GUID. MoveToParent then returns to the
                        // element so the name attribute can be reached below.
                        solverResponse = rc.VerifyLibraryRule(id2, name);
                        if (solverResponse.Sucess)
                        {
                            navReference.MoveToAttribute("id", string.Empty);
                            navReference.SetValue(solverResponse.Reference.ToString());
                            navReference.MoveToParent();
                        }
                    }
                    else
                    {
                        solverResponse = new SolverResponse("the id: " + id + " could not be converted");
                    }
                }

                if (solverResponse.Sucess)
                {
                    var reference = new ImplicitObjectReference(counter, solverResponse.Reference, name);
                    references.Add(reference);

                    // The name attribute becomes the placeholder, while the original name is kept
                    // in the ImplicitObjectReference.
                    navReference.MoveToAttribute("name", string.Empty);
                    navReference.SetValue(string.Format(RefFormat, "ref", counter++));
                }
                else
                {
                    details.Add(new ResultDetail(ResultLevel.Warning, solverResponse.ErrorMessage));
                }
            }

            foreach (XPathNavigator navReference in navigator.Select("//businessKeyValue"))
            {
                navReference.MoveToAttribute("entity", string.Empty);
                var entityName = navReference.Value;
                var solverResponse = rc.SolveEntity(entityName);
                if (!solverResponse.Sucess)
                {
                    details.Add(new ResultDetail(ResultLevel.Warning, solverResponse.ErrorMessage));
                    continue;
                }

                var reference = new ImplicitObjectReference(counter, solverResponse.Reference, entityName);
                references.Add(reference);
                // The entity attribute becomes the placeholder. entityName was read before this
                // call, so the columns below are still solved against the real entity name.
                navReference.SetValue(string.Format(RefFormat, "ref", counter++));
                // Returning to the element is required because an attribute node has no
                // descendants, so selecting columns from it would find none.
                navReference.MoveToParent();


                // ".//column" is relative to this business key, so only its own columns are
                // selected.
                foreach (XPathNavigator xPathElement in navReference.Select(".//column"))
                {
                    xPathElement.MoveToAttribute("name", string.Empty);
                    var xPathValue = xPathElement.Value;

                    // With an entity that took {ref:1}, its two columns take {ref:2} and {ref:3}.
                    // A column that fails only adds a warning, and the entity reference stays in
                    // place.
                    solverResponse = rc.SolveAttrib(0, entityName, 0, xPathValue);
                    if (!solverResponse.Sucess)
                    {
                        details.Add(new ResultDetail(ResultLevel.Warning, solverResponse.ErrorMessage));
                        continue;
                    }

                    var implicitObjectReference = new ImplicitObjectReference(counter, solverResponse.Reference, xPathValue);
                    references.Add(implicitObjectReference);
                    xPathElement.SetValue(string.Format(RefFormat, "ref", counter++));
                }
            }

            foreach (XPathNavigator navReference in navigator.Select("//definition"))
            {
                navReference.MoveToAttribute("id", string.Empty);
                // A non-GUID id makes new Guid throw FormatException. This aborts the whole
                // analysis through AnalyzeRule's catch, unlike the other loops, which only warn.
                var id = new Guid(navReference.Value);
                var solverResponse = rc.SolveDefinition(id);
                if (!solverResponse.Sucess)
                {
                    details.Add(new ResultDetail(ResultLevel.Warning, solverResponse.ErrorMessage));
                    continue;
                }

                // The GUID text is recorded as the reference name.
                var reference = new ImplicitObjectReference(counter, solverResponse.Reference, id.ToString());
                references.Add(reference);
                navReference.SetValue(string.Format(RefFormat, "ref", counter++));
            }
        }

        private static StringBuilder WriteXml(XmlDocument document)
        {
            var sb = new StringBuilder();
            // No indentation, no newlines and no XML declaration keep the output compact. A rule
            // whose root is booleanExpression therefore still starts with that tag, which
            // RuleSynthesizer.IsBooleanRule checks.
            var settings = new XmlWriterSettings { Indent = false, NewLineChars = string.Empty, OmitXmlDeclaration = true };

            // Disposing the writer flushes it into sb before the builder is returned.
            using (var writer = XmlWriter.Create(sb, settings))
            {
                document.Save(writer);
            }

            return sb;
        }

        /// <summary>
        /// The instance lists themselves are handed to the result, not copies.
        /// </summary>
        private RuleAnalysisResult GetResult(string originalCode, string codeToSave, List<ResultDetail> details = null)
        {
            return new RuleAnalysisResult(originalCode)
            {
                XPaths = xpaths,
                References = references,
                CodeToSave = codeToSave,
                Details = details
            };
        }
    }
}
