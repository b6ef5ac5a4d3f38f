// Stand-in for Aspose.Words.Range (Aspose.Words is not served by any registry): the text of a node
// and a regular-expression replace over the runs of each paragraph, a match may span several runs.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Words.Replacing;

namespace Aspose.Words
{
    public class Range
    {
        private readonly Node _node;

        internal Range(Node node)
        {
            _node = node;
        }

        public string Text { get { return _node.GetText(); } }

        /// <summary>
        /// Replaces each match inside a paragraph; the callback may skip or stop. Returns the number
        /// of replacements made.
        /// </summary>
        public int Replace(Regex pattern, string replacement, FindReplaceOptions options)
        {
            int count = 0;
            var paragraphs = new List<Paragraph>();
            if (_node is Paragraph own) paragraphs.Add(own);
            else if (_node is CompositeNode composite) paragraphs.AddRange(composite.GetChildNodes(NodeType.Paragraph, true).Cast<Paragraph>());
            else if (_node.ParentNode is Paragraph parent) paragraphs.Add(parent);

            foreach (Paragraph paragraph in paragraphs)
            {
                List<Run> runs = paragraph.Children.OfType<Run>().Where(r => _node is CompositeNode || r == _node).ToList();
                var text = new StringBuilder();
                var starts = new List<int>();
                foreach (Run run in runs)
                {
                    starts.Add(text.Length);
                    text.Append(run.Text);
                }

                // Matches are taken from the text as it was; replacements are applied from the
                // last match back so earlier offsets stay valid.
                var replacements = new List<KeyValuePair<Match, string>>();
                foreach (Match match in pattern.Matches(text.ToString()))
                {
                    if (match.Length == 0) continue;
                    int runIndex = -1;
                    for (int i = 0; i < runs.Count && runIndex < 0; i++)
                        if (starts[i] <= match.Index && match.Index < starts[i] + runs[i].Text.Length) runIndex = i;
                    if (runIndex < 0) continue;
                    var args = new ReplacingArgs(match, runs[runIndex], match.Index - starts[runIndex], replacement);
                    ReplaceAction action = options?.ReplacingCallback == null ? ReplaceAction.Replace : options.ReplacingCallback.Replacing(args);
                    if (action == ReplaceAction.Stop) break;
                    if (action == ReplaceAction.Replace) replacements.Add(new KeyValuePair<Match, string>(match, args.Replacement));
                }

                for (int i = replacements.Count - 1; i >= 0; i--)
                {
                    ReplaceInRuns(runs, starts, replacements[i].Key.Index, replacements[i].Key.Length, replacements[i].Value);
                    count++;
                }
            }

            return count;
        }

        private static void ReplaceInRuns(List<Run> runs, List<int> starts, int index, int length, string replacement)
        {
            bool inserted = false;
            for (int i = 0; i < runs.Count; i++)
            {
                int runStart = starts[i], runEnd = starts[i] + runs[i].Text.Length;
                int from = System.Math.Max(index, runStart), to = System.Math.Min(index + length, runEnd);
                if (from >= to) continue;
                string runText = runs[i].Text;
                runs[i].Text = runText.Substring(0, from - runStart) + (inserted ? string.Empty : replacement) + runText.Substring(to - runStart);
                inserted = true;
            }
        }
    }
}
