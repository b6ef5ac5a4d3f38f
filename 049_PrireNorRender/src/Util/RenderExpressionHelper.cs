using System.Text.RegularExpressions;

namespace PrireNor.Render.Util
{
    /// <summary>
    /// This class resolves the parsing of render expressions: following attributes
    /// and identifying constant results.
    /// </summary>
    public class RenderExpressionHelper
    {

        private static string m_sTempEntContext;
        private static System.Collections.Generic.Dictionary<string, string> m_htRenderXpaths;
        /// <summary>
        /// Method in charge of parsing the render expression. This method manages the recursive ion
        /// of render expressions validating constants and creating a bizobject expression.
        /// </summary>
        /// <param name="sExpression">
        /// Specific render expression to parse.
        /// </param>
        /// <returns>
        /// A bizobject expression.
        /// </returns>
        public static string Parse(string sNamePrefix, string sExpression)
        {
            m_sTempEntContext = sNamePrefix;
            Regex renderreg = new Regex(@"<?""?[A-Za-z][ \w]+(\.[A-Za-z][\w]+)*""?>?", RegexOptions.Compiled);
			// Play with a MatchEvaluator
			return renderreg.Replace(sExpression,new MatchEvaluator(RenderExpressionHelper.ReplaceRender));
        }

        /// <summary>
        /// Same as Parse, but an attribute gets the prefix only when the prefixed path is one of the
        /// rendered xpaths (the keys of htRenderXpaths); other paths stay as written.
        /// </summary>
        public static string Parse(string sNamePrefix, string sExpression, System.Collections.Generic.Dictionary<string, string> htRenderXpaths)
        {
            m_htRenderXpaths = htRenderXpaths;
            try { return Parse(sNamePrefix, sExpression); }
            finally { m_htRenderXpaths = null; }
        }

        protected static string ReplaceRender(Match matchRender)
        {
            // Constants and predefined functions are kept as they are; attributes
            // get the default context prefix.
            string sReplaced = matchRender.Value;
            bool isExpressionEnd = false;
            // A trailing ">" is stripped unless the expression is fully enclosed in "<>"
            if (! sReplaced.StartsWith("<") || !sReplaced.EndsWith(">")){
                if(sReplaced.EndsWith(">")){
                sReplaced = sReplaced.Substring(0, sReplaced.Length - 1);
                isExpressionEnd = true;
                }
            }
            
            bool isConstant = (matchRender.Value[0] == '"') && (sReplaced[sReplaced.Length - 1] == '"');

            bool isPredefinedFunction = (sReplaced == "BAIsBlank") ||
  							  (sReplaced == "BABeginString") ||
  							  (sReplaced == "BAContainsString") ||
  							  (sReplaced == "BAIsChecked") ||
  							  (sReplaced == "BAYesSelected") ||
  							  (sReplaced == "BANoSelected") ||
  							  (sReplaced == "BAFileUploaded") ||
  							  (sReplaced == "BALetterEdited") ||
  							  (sReplaced == "BANow") ||
  							  (sReplaced == "BAIsInvalidEmail") ||
  							  (sReplaced == "BAIsTrue") ||
  							  (sReplaced == "BAIsFalse") ||
  							  (sReplaced == "BADate");

            bool isNotRendered = m_htRenderXpaths != null && !m_htRenderXpaths.ContainsKey(m_sTempEntContext + sReplaced.Trim());

            return (isConstant || isPredefinedFunction || isNotRendered)
                ? sReplaced + (isExpressionEnd ? ">" : "")
                : string.Format("{0}{1} {2}", m_sTempEntContext, sReplaced, isExpressionEnd ? ">" : "");
        }

    }
}
