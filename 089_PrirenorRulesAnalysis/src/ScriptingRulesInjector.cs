/*
 * Prepares a script rule for injection. XPath tags in angle brackets are rewritten to ɛ…ɜ and the
 * result is parsed. ExpressionInjectionLoader collects variables and statements from the syntax
 * tree, and ExpressionInjection builds the code to save from the original text. Parse failures and
 * exceptions do not propagate; they leave the original code as CodeToSave with a single warning.
 */
using Prirenor.RulesAnalysis.ASTParsing;
using Prirenor.RulesAnalysis.StaticAnalysis.Entities;
using Prirenor.RulesAnalysis.StaticAnalysis.Injection;
using Prirenor.RulesAnalysis.Validator;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Prirenor.RulesAnalysis
{
    internal class ScriptingRulesInjector
    {
        /// <summary>
        /// "&lt;Order.Total&gt;" matches and becomes "ɛOrder.Totalɜ", while "a &lt; b" does not,
        /// because the first character after "&lt;" may be neither a digit nor whitespace.
        /// </summary>
        private const string XPATH_PATTERN = @"<((?:[^\d\s][^\s\[><]\()?[^\d\s][^\s\[<>]*(?:\[[^\]]+\])*(?:\.[^\d\s][^\s\[<>]*(?:\[[^\]]+\])*)*\)?)>";
        private const string XPATH_REPLACEMENT = "ɛ$1ɜ";

        private ExpressionInjectionLoader expInjectionLoader;
        private ExpressionInjection expReplacer;          
        /// <summary>
        /// Each injector instance owns its own parser, created in the constructor.
        /// </summary>
        private JSParser parser;

        internal ScriptingRulesInjector()
        {
            expInjectionLoader = new ExpressionInjectionLoader();
            expReplacer = new ExpressionInjection();
            parser = new JSParser();
        }

        internal RuleInjectorResult InjectCode(string rawCode)
        {
            var result = new RuleInjectorResult(rawCode);

            if (string.IsNullOrEmpty(rawCode))
            {
                GetEmptyResul(result);
                return result;
            }

            // The newline is appended after the result is built, so only the text handed to the
            // parser carries it.
            rawCode = rawCode + "\r\n";

            var jsCode = ReplaceTagsXpath(rawCode);

            if (parser.Parse(jsCode, trim: true).Succeed)
            {
                try
                {
                    // A successful parse with no root keeps the original code.
                    result.CodeToSave = parser.Root != null ? ExpandCodeAndInject((JSNode)parser.Root, ref result) : result.OriginalCode;
                }
                catch (Exception ex)
                {
                    SetMessageFail(result, ex.Message);
                }
            }
            else
            {
                SetMessageFail(result, parser.FailMessage);
            }

            return result;
        }

        private string ExpandCodeAndInject(JSNode root, ref RuleInjectorResult result)
        {
            // LoadExpressions must run first, since the sort, the copied lists and InjectionCode
            // all read the loader's state from it.
            expInjectionLoader.LoadExpressions(root, null);

            // Sorting in place orders both the copied Statements and InterrumptionsPoints by line,
            // giving e.g. "3,7,12".
            expInjectionLoader.Result.Statements.Sort((p, q) => p.Line.CompareTo(q.Line));

            result.Variables.AddRange(expInjectionLoader.Result.Variables);
            result.Statements.AddRange(expInjectionLoader.Result.Statements);
            result.InterrumptionsPoints = string.Join(",", expInjectionLoader.Result.Statements.Select(x => x.Line));

            return expReplacer.InjectionCode(result.OriginalCode, expInjectionLoader);
        }

        private static void SetMessageFail(RuleInjectorResult result, string message)
        {
            result.Warnings = new List<string>() { message };
            result.CodeToSave = result.OriginalCode;
        }

        private static string ReplaceTagsXpath(string jsCode)
        {
            return Regex.Replace(jsCode, XPATH_PATTERN, XPATH_REPLACEMENT);
        }

        private static void GetEmptyResul(RuleInjectorResult result)
        {
            // Empty input only sets CodeToSave to an empty string and adds no warnings.
            result.CodeToSave = "";
        }
    }
}
