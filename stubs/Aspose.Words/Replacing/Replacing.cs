// Stand-in for Aspose.Words.Replacing (Aspose.Words is not served by any registry): find/replace
// options and the callback that decides, per match, whether it is replaced.
using System.Text.RegularExpressions;

namespace Aspose.Words.Replacing
{
    public enum ReplaceAction
    {
        Replace,
        Skip,
        Stop
    }

    public interface IReplacingCallback
    {
        ReplaceAction Replacing(ReplacingArgs args);
    }

    public class FindReplaceOptions
    {
        public IReplacingCallback ReplacingCallback { get; set; }

        /// <summary>Kept for the callers; matches are always reported in document order.</summary>
        public bool UseLegacyOrder { get; set; }
    }

    public class ReplacingArgs
    {
        internal ReplacingArgs(Match match, Node matchNode, int matchOffset, string replacement)
        {
            Match = match;
            MatchNode = matchNode;
            MatchOffset = matchOffset;
            Replacement = replacement;
        }

        public Match Match { get; }

        /// <summary>The run in which the match starts.</summary>
        public Node MatchNode { get; }

        /// <summary>Where the match starts inside MatchNode's text.</summary>
        public int MatchOffset { get; }

        public string Replacement { get; set; }
    }
}
