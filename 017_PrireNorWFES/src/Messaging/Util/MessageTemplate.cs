/*
 * Resolves a message template's subject and body by replacing each angle-bracket tag with the
 * value rendered by ExpressionTagHandler, and escapes the results for RTF output. The constructor
 * keeps the raw templates, removing line breaks from the subject and from inside grid tags.
 * resolveTemplate then fills the resultant texts through replaceExpressions, which calls getValue
 * for each tag and uses GetGridParametersArray for grid tags. Each resolve starts again from the
 * stored templates, so it can be repeated with another context.
 */
using System;
using System.Text.RegularExpressions;
using Prirenor.Expression;
using Prirenor.Settings;
using PrireNor.Defs;
using PrireNor.PAL.Util;
using RegExpressions = PrireNor.PAL.Util.RegExpressions;

namespace PrireNor.WFES.Messaging.Util
{
    public class MessageTemplate : IMessageTemplate
    {
        protected Guid m_iId;
        protected EMessageTemplateType m_templateType;
        protected string m_sTemplateSubject;
        protected string m_sTemplateBody;
        protected string m_sResultantSubject;
        protected string m_sResultantBody;
        private CMessage m_message;
        private CWorkItem m_workItem;

        /// <summary>
        /// Plain tag such as &lt;Case.Status&gt;: an optional "prefix:", a dotted path with
        /// optional bracketed filters, and an optional ":suffix".
        /// </summary>
        public const string BASIC_PATTERN = @"<(\w+\:)?\w+((\[.+\])?\.\w+)*(\:\w+)?(\[.+\])?>";
        /// <summary>
        /// Grid tag: a name, an optional path and filter, then colon-separated word or number parts
        /// and optional key="..." named parameters.
        /// </summary>
        public const string GRID_PATTERN = @"<\w+(\:\w+(\.\w+)*)?(\[.+\])?\:(\w+|\d+)\:(\d\.\d)?(\ )?((\w+\=\""(\w+\:.+\;?)*\"")\s*)*>";

        /// <summary>
        /// Read once when the type is first used. When the setting is "1", a tag that cannot be
        /// resolved throws instead of being left in the text.
        /// </summary>
        private static bool WRONG_MAPPINGS = CSettingsFactory.Settings["WrongMappings"] == "1";

        public string getMessageBody()
        {
            return m_sResultantBody;
        }


        public void setMessageBody(string body)
        {
            m_sResultantBody = body;
        }


        public string getMessageSubject()
        {
            return m_sResultantSubject;
        }


        public void setMessageSubject(string subject)
        {
            m_sResultantSubject = subject;
        }
        
        public MessageTemplate(
            Guid iId,
            EMessageTemplateType templateType,
            string sTemplateSubject,
            string sTemplateBody,
            CMessage message,
            CWorkItem workItem
            )
        {
            m_iId = iId;
            m_templateType = templateType;
            // A null subject throws here; otherwise the subject is flattened to one line.
            m_sTemplateSubject = sTemplateSubject.Replace("\r", "").Replace("\n", "");

            // Blank bodies are kept as given; only non-blank ones have line breaks stripped from
            // inside grid tags.
            if (string.IsNullOrEmpty(sTemplateBody) || string.IsNullOrWhiteSpace(sTemplateBody))
            {
                m_sTemplateBody = sTemplateBody;
            }
            else
            {
                m_sTemplateBody = ReplaceGridBreakLines(sTemplateBody);
            }

            // Until resolveTemplate runs, the resultant texts are the unmodified inputs, line
            // breaks included.
            m_sResultantSubject = sTemplateSubject;
            m_sResultantBody = sTemplateBody;
            m_workItem = workItem;
            m_message = message;
        }

        /// <summary>
        /// This method replace line brakes inside a grid tag. ('\n','\r'),
        /// so that when a tag is replaced with the grid information,
        /// the resulted RTF doesn't have problems.
        /// </summary>
        /// <param name="text">Template text.</param>
        /// <returns>Replaced text.</returns>
        private string ReplaceGridBreakLines(string text)
        {
            string newText = text;
            int idx = 0;
            int end = 0;

            do
            {
                // Each pass finds the next "<Grid:" after the previous one and removes CR and LF
                // from the text up to its closing '>'. Every identical occurrence in newText is
                // replaced.
                idx = text.IndexOf("<Grid:", idx+1);
                if (idx == -1)
                    break;
                end = text.IndexOf(">", idx);
                string textToReplace = text.Substring(idx, end - idx);
                newText = newText.Replace(textToReplace, textToReplace.Replace("\n", "").Replace("\r", ""));
            }
            while (idx > 0);
            return newText;
        }

        private string replaceExpressions(string text, string sEntityContext)
        {

            // matchExpressions may rewrite text through the ref argument, so newText starts from
            // the rewritten text.
            RegExpressions.Matches matches = RegExpressions.matchExpressions(ref text);
            string newText = text;
            while (matches.hasNext())
            {
                string match = matches.nextValue();
                // Only tags matching the plain or grid pattern are resolved; all others stay as
                // written.
                if (RegExpressions.match(match, BASIC_PATTERN, true) || RegExpressions.match(match, GRID_PATTERN, true))
                {
                    string val = match;
                    try
                    {
                        val = getValue(match, sEntityContext, m_message);
                        if (val.Contains("{") || val.Contains("}"))
                        {
                            // Braces are RTF group delimiters, so they are swapped for "**[" and
                            // "**]".
                            val = val.Replace("{", "**[").Replace("}", "**]");
                        }
                    }
                    catch (Exception)
                    {
                        // When a tag fails, val keeps the raw tag text, unless WrongMappings is
                        // on. In that case the failure becomes an InvalidOperationException naming
                        // the template id and the tag.
                        if (WRONG_MAPPINGS)
                        {
                            throw new InvalidOperationException(
                                string.Format("Cannot process message template '{0}', the following xpath is invalid: '{1}'", m_iId, match)
                                );
                        }
                    }

                    // UNICODE
                    val = val.Replace("\\", "\\\\");
                    // After the backslash doubling above, line breaks become RTF \par, and the
                    // doubled \' sequences are turned back into \' escapes.
                    val = val.Replace("\n", "\\par ");
                    val = val.Replace("\\\\'", "\\'");

                    if (val.Contains("{") || val.Contains("}"))
                    {
                        val = val.Replace("{", "**[").Replace("}", "**]");
                    }

                    // Nothing is replaced when the value equals the tag's inner text, as happens
                    // after a failed resolution; otherwise every occurrence of the tag is
                    // replaced.
                    if (val != match.Substring(1, match.Length - 2))
                    {
                        newText = CommonUtil.replaceAll(newText, match, val);
                    }
                }
            }

            //UNICODE
            newText = ReplaceUnicodeCharacters(newText);

            return newText;
        }

        #region UNICODE
        public const string UNICODE_PATTERN = @"\\\\u+[\d\w]{4}";

        private string ReplaceUnicodeCharacters(string sText)
        {
            string sNewText = sText;
            Regex re = new Regex(UNICODE_PATTERN);
            foreach (Match m in re.Matches(sText))
            {
                sNewText = sNewText.Replace(m.Value, m.Value.Replace(@"\\u", @"\u"));
            }
            return sNewText;
        }
        #endregion

        public void resolveTemplate(string sEntityContext, CMessage message, CWorkItem workitem)
        {
            // A work item given at construction is kept; the argument only fills in a missing one.
            if (m_workItem == null && workitem != null)
            {
                m_workItem = workitem;
            }

            m_sResultantBody = m_sTemplateBody;
            m_sResultantSubject = m_sTemplateSubject;
            
            m_sResultantSubject = replaceExpressions(m_sTemplateSubject, sEntityContext);
            // Rule tags can render further tags, so a template that starts with "<Rule:" is
            // resolved a second time.
            if(m_sTemplateSubject.StartsWith("<Rule:"))
            {
                m_sResultantSubject = replaceExpressions(m_sResultantSubject, sEntityContext);
            }
            
            // A null body stays null.
            m_sResultantBody = m_sTemplateBody == null ? null : replaceExpressions(m_sTemplateBody, sEntityContext);
            if(m_sTemplateBody != null && m_sTemplateBody.StartsWith("<Rule:"))
            {
                m_sResultantBody = replaceExpressions(m_sResultantBody, sEntityContext);
            }
        }

        /// <summary>
        /// Splits the grip tag in picesses by ':' to retrieve the following
        /// tags parameters:
        /// df, comma decimals format
        /// tf, comma thousands format
        /// border, border's width
        /// scope xpath.
        /// </summary>
        /// <param name="match">Grid tag content, for example: 
        /// Grid:Y1064:33:2:border=\"1\" df=\"50000.1\" tf=\"tf[39]:Dolar\" Resource:GRID_LABEL_DOCUMENTS
        /// </param>
        /// <returns>Parameters array with four elements.</returns>
        private string[] GetGridParametersArray(string match)
        {
            // Always returns four entries. For Grid:Y1064:33:2:border="1" df="50000.1" tf=... the
            // entries are "Y1064", "33", "2" and the text after the first space, df="50000.1"
            // tf=.... Fewer than three colon-separated parts after the first colon throw
            // IndexOutOfRangeException.
            var gridParams = new string[4];
            int firstColonIndex = match.IndexOf(':', 0);
            string[] gridTag = match.Substring(firstColonIndex + 1, match.Length - firstColonIndex - 1).Split(':');            
            gridParams[0] = gridTag[0];
            gridParams[1] = gridTag[1];
            gridParams[2] = gridTag[2].Split(' ')[0];
            // Everything from the third part on is rejoined with ':' so that colons inside named
            // values such as tf survive.
            gridParams[3] = string.Join(":", gridTag, 2, gridTag.Length - 2);

            //Erase gridTag:x:y part to get only named parameters area
            var gridParamIndex = gridParams[3].IndexOf(' ');
            // If the rejoined text has no space, the index is -1 and the whole text is kept.
            gridParams[3] = gridParams[3].Substring(gridParamIndex + 1, gridParams[3].Length - gridParamIndex - 1);
                        
            return gridParams;
        }

        /// <summary>
        /// Gets the tag's value.
        /// </summary>
        private string getValue(string match, string sEntityContext, CMessage message)
        {

            string sTagHeader = "";
            string sDateFormat = "";
            string sDecimalFormat = "";
            string sResource = "";
            int idProcess;

            if (RegExpressions.match(match, GRID_PATTERN, true))
            {
                // Grid tags lose their angle brackets here, so the later markup check does not
                // apply to them.
                match = match.Substring(1, match.Length - 2);
                string[] gridParams = GetGridParametersArray(match);
                // The header is HTML-decoded. Entry 1 is the date format, entry 2 the decimal
                // format, and entry 3, the named-parameter text, is passed as the resource.
                sTagHeader = UtilServer.HtmlDecode(gridParams[0]);
                sDateFormat = gridParams[1];

                if (gridParams.Length > 3)
                {
                    sResource = gridParams[3];
                }
                else
                {
                    sResource = "";
                }

                if (gridParams.Length > 2)
                {
                    sDecimalFormat = gridParams[2];
                }
                else
                {
                    sDecimalFormat = "1.0";
                }
            }

            //Remove tag markups
            if (match.StartsWith("<"))
            {
                match = match.Substring(1, match.Length - 2);
            }


            // Without a work item, the handler gets process id 0.
            idProcess = 0;
            if (m_workItem != null)
                idProcess = m_workItem.Process.Id;
            ExpressionTagHandler eth = new ExpressionTagHandler(
                message,
                sTagHeader,
                sDateFormat,
                sDecimalFormat,
                sResource,
                sEntityContext,
                m_workItem,
                idProcess,
                1);


            return eth.RenderTag(match);
        }

    }
}
