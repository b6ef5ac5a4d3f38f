/*
 * Holds the rendered output of a user field in three mutable buffers (label, text and raw HTML),
 * plus a validation code and message. Property setters replace a buffer's content, while the
 * Append methods add to it, so callers can build output piece by piece. CUserField reads these
 * buffers to produce table cells and uses the raw HTML whenever that buffer is non-empty.
 */
using System;
using System.Text;
using System.Web;

namespace PrireNor.UI.Util
{
    public class CUserFieldResponse
    {
        protected string m_sValidationCode = string.Empty;
        protected string m_sValidationMessage = string.Empty;

        /// <summary>
        /// Validation Code
        /// </summary>
        public string ValidationCode
        {
            get { return m_sValidationCode; }
            set { m_sValidationCode = value; }
        }
        
        /// <summary>
        /// Validation Message
        /// </summary>
        public string ValidationMessage
        {
            get {return m_sValidationMessage; }
            set { m_sValidationMessage = value; }
        }

        protected StringBuilder m_sbLabel;
        protected StringBuilder m_sbText;
        protected StringBuilder m_sbHTML;

        /// <summary>
        /// All three buffers are created here, so the getters and Append methods never see a null
        /// builder.
        /// </summary>
        public CUserFieldResponse()
        {
            m_sbLabel = new StringBuilder();
            m_sbText = new StringBuilder();
            m_sbHTML = new StringBuilder();
        }

        public string Label
        {
            get { return m_sbLabel.ToString(); }
            set
            {
                // Clearing the length before appending makes assignment replace the content.
                // Assigning null leaves the buffer empty, so the getter then returns an empty
                // string.
                m_sbLabel.Length = 0;
                m_sbLabel.Append(value);
            }
        }

        public string Text
        {
            get { return m_sbText.ToString(); }
            set
            {
                m_sbText.Length = 0;
                m_sbText.Append(value);
            }
        }

        public string HTML
        {
            get { return m_sbHTML.ToString(); }
            set
            {
                m_sbHTML.Length = 0;
                m_sbHTML.Append(value);
            }
        }

        public void AppendLabel(string sText)
        {
            m_sbLabel.Append(sText);
        }

        public void AppendText(string sText)
        {
            m_sbText.Append(sText);
        }

        public void AppendHTML(string sText)
        {
            m_sbHTML.Append(sText);
        }

        #region Helper methods

        /// <summary>
        /// Static method that encodestring to be html compatible
        /// </summary>
        /// <param name="oValue"></param>
        /// <returns></returns>
        public string Encode(object oValue)
        {
            // Null and DBNull both become an empty string before encoding, and other values go
            // through ToString. For example, "<b>" is returned as "&lt;b&gt;".
            string sValue = String.Empty;
            if (oValue != null && oValue != DBNull.Value)
            {
                sValue = oValue.ToString();
            }
            return HttpUtility.HtmlEncode(sValue);
        }
        #endregion
    }
}
