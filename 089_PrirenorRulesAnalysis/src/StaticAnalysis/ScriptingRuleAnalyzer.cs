using System.Text.RegularExpressions;
using System;
using Prirenor.RulesAnalysis.Cache;
using Prirenor.RulesAnalysis.ASTParsing;
using Prirenor.RulesAnalysis.StaticAnalysis.Expand;
using Prirenor.RulesAnalysis.StaticAnalysis.Entities;
using System.Collections.Generic;


namespace Prirenor.RulesAnalysis.StaticAnalysis
{
	/// <summary>
	/// This class performs the static code analysis on a code sentence.
	/// </summary>
	internal class ScriptingRuleAnalyzer
	{
		//It is necesary to get the xpath expresions before passing them to the parser:
		//	replacing the '<' and '>' characters and save them for later reuse.
		private const String XPATH_PATTERN = @"<((?:[^\d\s][^\s\[><]\()?[^\d\s][^\n\[<>]*(?:\[[^\]]+\])*(?:\.[^\d\s][^\n\[<>]*(?:\[[^\]]+\])*)*\)?)>";

		private ExpressionLoader expLoader;
		private ExpressionReplacer expReplacer;
		private ExpressionReplacementSolver replacementSolver;

		/// <summary>
		/// Each analyzer instance owns its own parser. Root, FailLine, FailColumn and FailMessage are
		/// read after Parse, so they only reflect this instance's latest Parse call.
		/// </summary>
		JSParser parser = new JSParser();

		internal ScriptingRuleAnalyzer(ReferenceCache referenceCache)
		{
			// The loader and the replacer get the same solver, so the context defined in
			// ExpandCode is seen by both.
			replacementSolver = new ExpressionReplacementSolver(referenceCache);
			expLoader = new ExpressionLoader(replacementSolver);
			expReplacer = new ExpressionReplacer(replacementSolver);
		}


		internal RuleAnalysisResult AnalyzeRule(RuleContext context, String ruleCode)
		{
			RuleAnalysisResult ra = new RuleAnalysisResult(ruleCode);

			// Null or empty code returns at once with empty output and no details, and ParsingTime
			// stays unset.
			if (String.IsNullOrEmpty(ruleCode))
			{
				ra.CodeToSave = "";
				ra.Details = new List<ResultDetail>();
				return ra;
			}

			DateTime startTime = DateTime.Now;

			//Adding a line break at the end of the code to avoid parsing exception for dangling inline comments at the end of the code
			ruleCode += "\r\n";

			// Example: "x = <Client.Name>;" becomes "x = ɛClient.Nameɜ;". A path must start right
			// after '<' with a non-digit, non-space character and close on the same line, so "a <
			// b" and "a<5" stay operators.
			string preCode = Regex.Replace(ruleCode, XPATH_PATTERN, (m) =>
			{
				string val = m.Groups[1].Value; //I use group 1 to exlude the '<' and '>'
				// A match starting with '=', as in "a<=b>c", is put back unchanged so that "<="
				// stays an operator.
				if(val[0] == '=')
				{
					return "<" + val + ">";
				}

				return "ɛ" + val + "ɜ";
			});

			if (parser.Parse(preCode, true).Succeed)
			{
				ra = ExpandCode(context, ra);
			}
			else
			{
				// Each pass repairs one '<' ... '>' pair at the reported failure and parses again.
				// It stops on success, when no repair applies, or after 20 passes.
				int loopCounter = 0;
				bool seekNecesary;
				bool seekMore = true;
				do
				{
					//check if replacing '<' and '>' characters by XPath_Start and XPathEnd solves the parsing problem
					//if so the try a new parsing:
					preCode = CheckForXpathTokenFailedReplacement(preCode, out seekNecesary);

					if (seekNecesary && parser.Parse(preCode, true).Succeed)
					{
						ra = ExpandCode(context, ra);
						seekMore = false;
					}
					loopCounter++;
				} while (seekMore && seekNecesary && loopCounter < 20);

				//guard against this situation or else the result would be wrong
				if (seekMore)
				{
					//getting the fail message relative to the second parsing, the code after replacing the "<" for "XPathStart".
					ResultDetail rdError = GetResultDetailError(parser.FailMessage);
					ra.Details = new List<ResultDetail>() { rdError };
					ra.CodeToSave = ra.OriginalCode;
				}
			}
			// The time covers marking, every parse attempt and the expansion.
			ra.ParsingTime = DateTime.Now.Subtract(startTime).TotalMilliseconds;
			return ra;
		}

		private RuleAnalysisResult ExpandCode(RuleContext context, RuleAnalysisResult result)
		{
			try
			{
				//getting the root node of the AST:
				JSNode jsTree = (JSNode)parser.Root;

				string code = null;
				if (jsTree == null)
				{
					// With no root node the code is saved unchanged and nothing is loaded or
					// replaced.
					code = result.OriginalCode;
				}
				else
				{
					// The context must be set on the shared solver before loading, because both
					// the loader and the replacer use it.
					replacementSolver.DefineContext(context);

					//preprocess the parse tree to load the necessary expressions(think Java annotations)
					expLoader.LoadExpressions(jsTree, null);
					// Replacement runs over the original code, not over the marked preCode.
					code = expReplacer.ReplaceExpressions(result.OriginalCode);
				}

				//parsing succeeded, set result properties accordingly:
				result.CodeToSave = code;
				result.XPaths = expReplacer.XPaths;
				result.AdditiveXPaths = expReplacer.AdditiveXPaths;
				result.References = expReplacer.References;
				result.Details = expReplacer.Details;
				result.AdditionalInfo.Add("Variables", replacementSolver.GetAllContexts());
			}
			catch (Exception ex)
			{
				result.Details = new List<ResultDetail>() { new ResultDetail(ResultLevel.Error, ex.Message) };
				result.CodeToSave = result.OriginalCode;
			}
			return result;
		}

		/// <summary>
		///  Does a single replacement on a parsing exception satisfying certain conditions:
		/// 1. The culprit character is the '<' sign.
		/// intended to solve casses like 2<domicilioViviendaNivel> and case> <will>
		/// </summary>
		/// <param name="code">code</param>
		/// <returns>resolution</returns>
		private string CheckForXpathTokenFailedReplacement(string code, out bool replaceFound)
		{
			// The code is split on '\n' only, so each line keeps its '\r' and the join below
			// rebuilds the text exactly.
			replaceFound = false;
			//get the lines
			String[] lines = code.Split('\n');
			// FailLine and FailColumn are used as zero-based indices. Positions outside the text
			// leave the code unchanged.
			if (parser.FailLine < lines.Length)
			{
				String culprit = lines[parser.FailLine];
				if (parser.FailColumn < culprit.Length && culprit[parser.FailColumn] == '<')
				{
					//revisar si en la misma línea se encuentra el otro corchete
					String newCulprit = culprit.Substring(0, parser.FailColumn) + "ɛ";
					// The last '>' on the line closes the marker. Example: a failure at column 6
					// of "case> <will>" gives "case> ɛwillɜ".
					int endTokenPosition = culprit.LastIndexOf('>');
					//si lo encuentra convertirlo también
					if (endTokenPosition > parser.FailColumn)
					{
						newCulprit = newCulprit + culprit.Substring(parser.FailColumn + 1, endTokenPosition - parser.FailColumn - 1) + "ɜ";
						newCulprit += culprit.Substring(endTokenPosition + 1);
						lines[parser.FailLine] = newCulprit;
						code = String.Join("\n", lines);
						replaceFound = true;
					}
				}
			}
			return code;
		}

		/// <summary>
		/// Gets the <seealso cref="ResultDetail"/> parsing error based on expected parsing errors relative to the XPath "<" ">" characters.
		/// </summary>
		/// <returns>The result detail error.</returns>
		/// <param name="failMessage">Fail message.</param>
		private static ResultDetail GetResultDetailError(string failMessage)
		{
			//check for wrong usage of '>' or '<' in the regular code
			var rd = new ResultDetail(ResultLevel.Error);
			rd.SolveMessage(failMessage);
			return rd;
		}
	}
}
