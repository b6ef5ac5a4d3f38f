#region

using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prirenor.RulesAnalysis.StaticAnalysis.Entities;

#endregion

namespace Prirenor.RulesAnalysis.StaticAnalysis.Expand
{
    /// <summary>
    /// Contains the reference replacement logic
    /// </summary>
    internal class ExpressionReplacer
    {
        /// <summary>
        /// Represents the reference format used to replace the implicit expressions
        /// </summary>
        internal const string RefFormat = "{{{0}:{1}}}";

        /// <summary>
        /// The resolver of the replacements
        /// </summary>
        private readonly ExpressionReplacementSolver replacementSolver;

        /// <summary>
        /// Gets the XPaths.
        /// </summary>
        /// <value>
        /// The X paths.
        /// </value>
        internal List<ImplicitXpathReference> XPaths { get; private set; }

        /// <summary>
        /// Gets the XPaths.
        /// </summary>
        /// <value>
        /// The X paths.
        /// </value>
        internal List<ImplicitXpathReference> AdditiveXPaths { get; private set; }

        /// <summary>
        /// Gets the References.
        /// </summary>
        /// <value>
        /// The references.
        /// </value>
        internal List<ImplicitObjectReference> References { get; private set; }

        /// <summary>
        /// Gets the analysis details.
        /// </summary>
        /// <value>
        /// The references.
        /// </value>
        internal List<ResultDetail> Details { get { return replacementSolver.ResultDetail.Details; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpressionReplacer"/> class.
        /// </summary>
        /// <param name="expReplacementSolver">The expression replacement solver.</param>
        internal ExpressionReplacer(ExpressionReplacementSolver expReplacementSolver)
        {
            XPaths = new List<ImplicitXpathReference>();
            References = new List<ImplicitObjectReference>();
            AdditiveXPaths = new List<ImplicitXpathReference>();
            replacementSolver = expReplacementSolver;
        }

        /// <summary>
        /// Replaces the expressions.
        /// </summary>
        /// <param name="rawCode">The raw code.</param>
        /// <returns></returns>
        internal string ReplaceExpressions(string rawCode)
        {
            // Replacements are applied from the last position in the code to the first, so each
            // edit leaves the offsets of every earlier replacement valid. Processing them in
            // ascending order would shift every later start point by the length difference of each
            // placeholder.
            var replacementsToSolve = replacementSolver.ResultDetail.Replacements.OrderByDescending(replace => replace.Line).ThenByDescending(replace => replace.Column).ToList();

            // The line ending scan runs before the builder is created because it may remove lone
            // carriage returns from rawCode. The builder must see the same text the line offsets
            // were computed against.
            var lineIndexes = LoadLineIndexes(ref rawCode);

            // Ids are counted down from the totals because the walk runs backwards. For example,
            // with 3 xpaths, the last one in the code gets id 2 and the first gets id 0.
            int iProc = replacementSolver.ResultDetail.TotalXpaths,
                iRef = replacementSolver.ResultDetail.TotalReferences;
            StringBuilder result = new StringBuilder(rawCode);

            foreach (var replacement in replacementsToSolve)
            {
                // The xpath and ref counters are separate, so each type gets its own zero-based id
                // sequence.
                int id = replacement.Type == "xpath" ? --iProc : --iRef;
                int startPoint = GetStartPoint(lineIndexes, replacement);

                if (replacement.Type == "xpath")
                    ReplaceXpath(result, replacement, id, startPoint);
                else
                    ReplaceReference(result, replacement, id, startPoint);
            }

            // The lists were filled last to first. Reversing them puts each list in source order,
            // so that the id equals the list index.
            XPaths.Reverse();
            References.Reverse();

            // Additive xpaths are only copied across here. They never get a placeholder in the
            // code and always carry id 0.
            LoadAdditiveXPaths();

            return result.ToString();
        }

        /// <summary>
        /// Replaces the xpath.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="replacement">The replacement.</param>
        /// <param name="id">The id.</param>
        /// <param name="startPoint">The start point.</param>
        private void ReplaceXpath(StringBuilder result, Replacement replacement, int id, int startPoint)
        {
            // This gives a placeholder such as "{xpath:3}". The doubled braces in RefFormat are
            // escapes for literal braces.
            string toReplace = string.Format(RefFormat, replacement.Type, id);

            // Exactly replacement.Length characters are removed at the computed offset, without
            // checking that they match OriginalCode.
            result.Remove(startPoint, replacement.Length);
            result.Insert(startPoint, toReplace);

            var newXpath = new ImplicitXpathReference(id, replacement.Context.Value, replacement.Reference, replacement.OriginalCode, replacement.RuleContextType);
            XPaths.Add(newXpath);
        }

        /// <summary>
        /// Replaces the reference.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="replacement">The replacement.</param>
        /// <param name="id">The id.</param>
        /// <param name="startPoint">The start point.</param>
        private void ReplaceReference(StringBuilder result, Replacement replacement, int id, int startPoint)
        {
            string toReplace = string.Format(RefFormat, replacement.Type, id);
            // Unlike xpaths, the text is matched against OriginalCode inside a window at the start
            // point of that length. If the text there differs, nothing is replaced, but the
            // reference is still added to the list.
            result.Replace(replacement.OriginalCode, toReplace, startPoint, replacement.OriginalCode.Length);

            var newReference = new ImplicitObjectReference(id, replacement);
            References.Add(newReference);
        }

        /// <summary>
        /// Loads the additive X paths.
        /// </summary>
        private void LoadAdditiveXPaths()
        {
            foreach (var xPathReplacement in replacementSolver.ResultDetail.AdditiveXPaths)
            {
                // The context is read with .Value, so a replacement with a null Context throws
                // InvalidOperationException here.
                var newXpath = new ImplicitXpathReference(0, xPathReplacement.Context.Value, xPathReplacement.Reference, xPathReplacement.OriginalCode, xPathReplacement.RuleContextType);
                AdditiveXPaths.Add(newXpath);
            }
        }

        /// <summary>
        /// Loads the line indexes.
        /// </summary>
        /// <param name="rawCode">The raw code.</param>
        /// <returns></returns>
        private List<int> LoadLineIndexes(ref string rawCode)
        {
            // Each entry is the offset where a line starts, so line 0 starts at 0. Lines are
            // looked up by zero-based index.
            var lineIndexes = new List<int> { 0 };
            var index = 0;
            while (index != -1)
            {
                var endLineWindowsIndex = rawCode.IndexOf("\r\n", index);
                // When a lone "\r" is found, it is removed from rawCode and no line start is
                // recorded. The loop then searches again from the same index, so the lines on both
                // sides of that "\r" are counted as one line.
                var endLineLinuxMacIndex = rawCode.IndexOf("\r", index);
                var endLineUnixIndex = rawCode.IndexOf("\n", index);

                // "\r\n" is preferred when it comes first. Its "\r" index equals the lone "\r"
                // index, hence the <= comparison. An IndexOf result of -1 on the other searches
                // makes the < checks fail.
                var isWindowsLineEnded = endLineWindowsIndex != -1 && endLineWindowsIndex <= endLineLinuxMacIndex && endLineWindowsIndex < endLineUnixIndex;
                var isLinuxLineEnded = endLineLinuxMacIndex != -1 && endLineLinuxMacIndex < endLineUnixIndex;

                index = isWindowsLineEnded ? endLineWindowsIndex : (isLinuxLineEnded ? endLineLinuxMacIndex : endLineUnixIndex);

                if (index != -1)
                {
                    if (!isWindowsLineEnded && isLinuxLineEnded)
                        rawCode = rawCode.Remove(endLineLinuxMacIndex, 1);
                    else
                    {
                        // The recorded start skips past the terminator: 2 characters for "\r\n"
                        // and 1 for "\n". For example, "ab\r\ncd" records line starts 0 and 4.
                        index += isWindowsLineEnded ? 2 : 1;
                        lineIndexes.Add(index);
                    }
                }
            }
            return lineIndexes;
        }

        /// <summary>
        /// Gets the start point.
        /// </summary>
        /// <param name="lineIndexes">The line indexes.</param>
        /// <param name="replacement">The replacement.</param>
        /// <returns></returns>
        private int GetStartPoint(List<int> lineIndexes, Replacement replacement)
        {
            // The result is the absolute offset, given a zero-based Line and a zero-based Column
            // within that line. A Line beyond the recorded lines throws
            // ArgumentOutOfRangeException.
            return lineIndexes[replacement.Line] + replacement.Column;
        }
    }
}
