/*
 * Rewrites script source so that before each recorded statement it sends the in-scope variable
 * values and waits, using positions gathered by ExpressionInjectionLoader, whose Result must be
 * filled first. An extra statement is added for the last line, insertions run from the last
 * statement backwards so earlier offsets stay valid, and a closing call signals the end and raises
 * a validation error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Prirenor.RulesAnalysis.StaticAnalysis.Entities;
using Prirenor.RulesAnalysis.StaticAnalysis.Expressions;

namespace Prirenor.RulesAnalysis.StaticAnalysis.Injection
{
    internal class ExpressionInjection
    {
        internal const string TagInjection = "InterruptionManager.SendVariables({0}, {1}, {2});InterruptionManager.Wait({0}); ";

        internal const string TagWait = "InterruptionManager.SendVariables({0});InterruptionManager.Wait({0}); ";

        internal string InjectionCode(string rawCode, ExpressionInjectionLoader expInjectionLoader)
        {
            rawCode += "\r\n";
            AddTheLastLine(GetLastLine(rawCode), expInjectionLoader);
            var result = new StringBuilder(rawCode);

            List<int> lineIndexes = LoadLineIndexes(ref rawCode);

            foreach (StatementInfo position in Enumerable.Reverse(expInjectionLoader.Result.Statements))
            {
                int startPoint = GetStartPoint(lineIndexes, position);
                InjectionInterruption(result, expInjectionLoader.Result.Variables, startPoint, position.Line);
            }

            result.Append("\r\nInterruptionManager.SendEnd();CHelper.ThrowValidationError(\"EndOfTracer\");");

            return result.ToString();
        }

        private void InjectionInterruption(StringBuilder result, List<VariableInfo> variables, int startPoint, int line)
        {
            IEnumerable<string> variablesNames = GetVariableNames(variables, line);

            // This tests the filtered names, so when no variable is in scope it takes the
            // wait-only branch below.
            if (variablesNames.Any())
            {
                string tempName = string.Join(",", variablesNames);
                string tempKeys = "\"" + string.Join(",", variablesNames) + "\"";
                string tag = string.Format(TagInjection, line, tempKeys, tempName);
                result.Insert(startPoint, tag);
            }
            else
            {
                string tag = string.Format(TagWait, line);
                result.Insert(startPoint, tag);
            }
        }

        private static IEnumerable<string> GetVariableNames(List<VariableInfo> variables, int line)
        {
            // A variable is in scope from StartLine through EndLine inclusive; an EndLine of 0
            // leaves it open to the end.
            return variables.Where(y => y.VarScope.StartLine <= line && (y.VarScope.EndLine == 0 || !(y.VarScope.EndLine < line))).Select(x => x.Name);
        }

        private void AddTheLastLine(int line, ExpressionInjectionLoader expInjectionLoader)
        {
            var lastStatement = new StatementInfo(line);
            expInjectionLoader.Result.Statements.Add(lastStatement);
        }

        private int GetLastLine(string rawCode)
        {
            return Regex.Split(rawCode, "\r\n|\r|\n").Length - 1;
        }

        private int GetStartPoint(List<int> lineIndexes, StatementInfo position)
        {
            // Line indexes the zero-based line-start offsets, and Column is added within that
            // line.
            return lineIndexes[position.Line] + position.Column;
        }

        private List<int> LoadLineIndexes(ref string rawCode)
        {
            var result = new List<int> { 0 };
            var pos = 0;

            while (pos != -1)
            {
                var posCR_LF_Index = rawCode.IndexOf("\r\n", pos);
                var posCR_Index = rawCode.IndexOf("\r", pos);
                var posLF_Index = rawCode.IndexOf("\n", pos);

                var stepCRLF = posCR_LF_Index != -1 && posCR_LF_Index <= posCR_Index && posCR_LF_Index < posLF_Index;
                var stepCR = posCR_Index != -1 && posCR_Index < posLF_Index;

                pos = stepCRLF ? posCR_LF_Index : (stepCR ? posCR_Index : posLF_Index);

                if (pos == -1)
                {
                    break;
                }

                if (!stepCRLF && stepCR)
                {
                    rawCode = rawCode.Remove(posCR_Index, 1);
                }
                else
                {
                    pos += stepCRLF ? 2 : 1;
                    result.Add(pos);
                }
            }

            return result;
        }
    }
}
