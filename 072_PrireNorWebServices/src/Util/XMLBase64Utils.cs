using System;
using System.Xml;

using PrireNor.Render.View.Xml;
using PrireNor.Render.JQuery.View;

namespace PrireNor.Web.Services.Util
{
    /// <summary>
    /// Specific utility functions for XML Base64 manipulation
    /// </summary>
    static class XMLBase64Utils
    {
        /// <summary>
        /// Remove all the references to the CDATA tag inside the xml content
        /// </summary>
        /// <param name="xml">Xml to remove the cdata tag</param>
        /// <returns>The new xml without references to cdata tag</returns>
        public static string RemoveCDATATag(string xml)
        {
            // Trimming first lets a CDATA wrapper preceded by whitespace still be detected.
            xml = xml.Trim();
            string xmlfile = xml;

            const string CDataTagBegin = "<![CDATA[";
            const string CDataTagEnd = "]]>";

            // The wrapper is stripped only when the CDATA opener starts the text; an opener found
            // later is kept as it is.
            if (xml.IndexOf(CDataTagBegin) == 0)
            {
                xmlfile = xml.Substring(CDataTagBegin.Length);
                // The content is cut at the last terminator, so terminators nested inside it
                // survive.
                xmlfile = xmlfile.Substring(0, xmlfile.LastIndexOf(CDataTagEnd));
            }

            return xmlfile;
        }
    }
}
