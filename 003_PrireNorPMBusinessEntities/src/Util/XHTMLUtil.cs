namespace PrireNor.PM.BusinessEntities.Util
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Drawing.Text;
    using System.Net;
    using System.Text.RegularExpressions;

    using HtmlAgilityPack;

    using Itenso.Rtf;
    using Itenso.Rtf.Converter.Html;
    using Itenso.Rtf.Support;

    using SautinSoft;

    /// <summary>
    /// XHTML utility
    /// </summary>
    public class XHTMLUtil
    {
        #region Public methods

        /// <summary>
        /// Cleans an HTML of unsupported nodes and attributes
        /// </summary>
        /// <param name="html">Original html for sanitizing</param>
        /// <returns>Sanitized HTML without unsupported nodes and attributes</returns>
        public static string RemoveNotSupportedHtml(string html)
        {
            // Only this exact spelling of a white background declaration is stripped; other
            // spacing or case stays in the output. A null input throws here, before any parsing.
            html = html.Trim().Replace("background-color:#FFFFFF;", string.Empty);

            // Writing empty nodes keeps void elements such as br as self-closing tags in the
            // output.
            var htmlDoc = new HtmlDocument { OptionWriteEmptyNodes = true };
            htmlDoc.LoadHtml(html);

            var rootNode = htmlDoc.DocumentNode;
            if (rootNode != null && rootNode.HasChildNodes)
            {
                // Only images and tables that are direct children of the root are removed; nested
                // ones stay. The copy into a list avoids changing the child collection while it is
                // walked.
                var imagesNodes = new List<HtmlNode>(rootNode.ChildNodes.Elements("img"));
                foreach (var htmlNode in imagesNodes)
                {
                    // Passing false drops the image's children along with it, so nothing under it
                    // is kept.
                    htmlNode.ParentNode.RemoveChild(htmlNode, false);
                }

                var tablesNodes = new List<HtmlNode>(rootNode.ChildNodes.Elements("table"));
                foreach (var htmlNode in tablesNodes)
                {
                    htmlNode.ParentNode.RemoveChild(htmlNode);
                }

                // Bold is copied onto the first child as an inline style so that the weight
                // survives where the b tag itself is not honoured. The check below avoids adding
                // the same declaration twice.
                var boldNodes = rootNode.SelectNodes("//b");
                if (boldNodes != null)
                {
                    const string attBold = "font-weight:bold";
                    foreach (var selectNode in boldNodes)
                    {
                        if (selectNode.FirstChild != null)
                        {
                            var attrStyle = selectNode.FirstChild.GetAttributeValue("style", string.Empty);
                            if (!attrStyle.Contains(attBold))
                            {
                                // The existing style is prefixed as-is, so a style without a
                                // trailing semicolon, such as "color:red", becomes
                                // "color:redfont-weight:bold;".
                                selectNode.FirstChild.SetAttributeValue("style", string.Format("{0}{1};", attrStyle, attBold));
                            }
                        }
                    }
                }

                // Unlike the bold and italic passes, this selects only top-level paragraphs. A
                // paragraph whose text is exactly one space gets a non-breaking space so it keeps
                // its height.
                var pNodes = rootNode.SelectNodes("p");
                if (pNodes != null)
                {
                    foreach (var htmlNode in pNodes)
                    {
                        if (htmlNode.InnerText == " ")
                        {
                            htmlNode.InnerHtml = "&nbsp;";
                        }
                    }
                }

                var iNodes = rootNode.SelectNodes("//i");
                if (iNodes != null)
                {
                    const string attItalic = "font-style:italic";
                    foreach (var selectNode in iNodes)
                    {
                        if (selectNode.FirstChild != null)
                        {
                            var attrStyle = selectNode.FirstChild.GetAttributeValue("style", string.Empty);
                            if (!attrStyle.Contains(attItalic))
                            {
                                selectNode.FirstChild.SetAttributeValue("style", string.Format("{0}{1};", attrStyle, attItalic));
                            }
                        }
                    }
                }
            }

            // The result holds only the content of the document, with no wrapping document node.
            return rootNode.WriteContentTo();
        }

        /// <summary>
        /// Extract the body tag content, e.i. the whole content
        /// </summary>
        /// <param name="html">HTML for extracting</param>
        /// <returns>Body tag content</returns>
        public static string ExtractBodyTagContent(string html)
        {
            // Returns empty when there is no html/body path, so a fragment without those tags
            // yields an empty string rather than its own content.
            var htmlNodeCollection = GetHtmlNode(html, "html/body");
            if (htmlNodeCollection == null)
            {
                return string.Empty;
            }

            var htmlNode = htmlNodeCollection[0];
            if (htmlNode == null)
            {
                return string.Empty;
            }

            return RemoveNotSupportedHtml(htmlNode.InnerHtml);
        }

        /// <summary>
        /// Converts an RTF text to a XHTML text
        /// </summary>
        /// <param name="rtf">RTF text</param>
        /// <returns>XHTML text</returns>
        public static string ConvertToHtml(string rtf)
        {
            var rtfDocument = RtfInterpreterTool.BuildDoc(rtf);
            var converter = new RtfHtmlConverter(rtfDocument);
            // The RTF is parsed into a document model first, and that model is then rendered as
            // XHTML.
            var xhtml = converter.Convert();

            // The converter output is passed through RemoveInvalidChars to drop its indentation
            // breaks and a control character entity.
            return RemoveInvalidChars(xhtml);
        }

        /// <summary>
        /// Converts an XHTML text to a RTF text
        /// </summary>
        /// <param name="html">XHTML text</param>
        /// <returns>RTF text</returns>
        public static string ConvertToRtf(string html)
        {
            var converter = new HtmlToRtf();
            converter.Serial = "YOUR-HTMLTORTF-SERIAL";
            converter.InputFormat = HtmlToRtf.eInputFormat.HTML;
            converter.OutputFormat = HtmlToRtf.eOutputFormat.RTF;
            // The default font size for the converted text is 8 points.
            converter.FontSize = 8f;

            string rtf = converter.ConvertString(html);
            // The 100-twip paragraph spacing the converter adds before and after each paragraph is
            // removed. The plain Replace also drops these tokens where they begin a longer control
            // word.
            rtf = rtf.Replace(@"\sb100", string.Empty).Replace(@"\sa100", string.Empty);

            return rtf;
        }

        /// <summary>
        /// Gets the text of an HTML
        /// </summary>
        /// <param name="html">HTML for extracting</param>
        /// <returns>HTML text for extracting</returns>
        public static string GetPlainText(string html)
        {
            // Null, empty and whitespace-only input all give an empty string without parsing.
            if (string.IsNullOrWhiteSpace(html))
            {
                return string.Empty;
            }

            html = html.Trim();

            var doc = new HtmlDocument();
            doc.LoadHtml(html);
            // InnerText leaves entities such as &amp; encoded; GetDecodedPlainText decodes them.
            return doc.DocumentNode.InnerText;
        }

        /// <summary>
        /// Get the decoded plain text, e.i. removes html and decode html characters
        /// </summary>
        /// <param name="html">HTML to decode</param>
        /// <returns>HTML decoded</returns>
        public static string GetDecodedPlainText(string html)
        {
            return WebUtility.HtmlDecode(GetPlainText(html));
        }

        /// <summary>
        /// Determines if the source is valid XHTML.
        /// </summary>
        /// <param name="xhtml">source.</param>
        /// <returns>True or false depending on if the string is xhtml.</returns>
        public static bool IsXHTML(string xhtml)
        {
            if (string.IsNullOrEmpty(xhtml))
            {
                return false;
            }

            // This test treats any opening tag matched later by a closing tag of the same name as
            // XHTML, so "<b>x</b>" passes. It does not check well-formedness, and since dot does
            // not match newline, the pair must sit on one line.
            var regExp = new Regex("<\\s*([^ >]+)[^>]*>.*?<\\s*/\\s*\\1\\s*>");
            if (regExp.IsMatch(xhtml))
            {
                return true;
            }

            return false;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Gets the fontFamily of a span tag
        /// </summary>
        /// <param name="spanNode">span node</param>
        /// <returns>Font Family of a span node</returns>
        private static string GetFontFamily(HtmlNode spanNode)
        {
            var styles = spanNode.GetAttributeValue("style", string.Empty);
            if (string.IsNullOrEmpty(styles))
            {
                return string.Empty;
            }

            var fontFamilyPosition = styles.IndexOf("font-family");
            if (fontFamilyPosition < 0)
            {
                return string.Empty;
            }

            var fontFamilyIndex = styles.Substring(fontFamilyPosition);
            if (string.IsNullOrEmpty(fontFamilyIndex))
            {
                return string.Empty;
            }

            // The value runs from the first colon to the first semicolon after "font-family", so
            // "font-family:Arial;" gives "Arial". Without a semicolon, end is -1 and Substring
            // throws.
            var start = fontFamilyIndex.IndexOf(":") + 1;
            var end = fontFamilyIndex.IndexOf(";");

            return fontFamilyIndex.Substring(start, end - start);
        }

        /// <summary>
        /// Gets the fontSize of a span tag
        /// </summary>
        /// <param name="spanNode">span node</param>
        /// <returns>Font size of a span node</returns>
        private static string GetFontSize(HtmlNode spanNode)
        {
            var styles = spanNode.GetAttributeValue("style", string.Empty);
            if (string.IsNullOrEmpty(styles))
            {
                return string.Empty;
            }

            var fontSizePosition = styles.IndexOf("font-size");
            if (fontSizePosition < 0)
            {
                return string.Empty;
            }

            var fontSizeIndex = styles.Substring(fontSizePosition);
            if (string.IsNullOrEmpty(fontSizeIndex))
            {
                return string.Empty;
            }

            // The value runs from the colon to "pt", so "font-size:10pt" gives "10". Other units
            // leave no "pt" and Substring throws.
            var start = fontSizeIndex.IndexOf(":") + 1;
            var end = fontSizeIndex.IndexOf("pt");

            return fontSizeIndex.Substring(start, end - start);
        }

        /// <summary>
        /// Gets the height of a Span text element
        /// </summary>
        /// <param name="spanNode">Span node</param>
        /// <param name="font">Font of the span node</param>
        /// <returns>The line height of the span node</returns>
        private static float GetLineHeight(HtmlNode spanNode, Font font)
        {
            float height;

            using (var bitmap = new Bitmap(1, 1))
            {
                // The 1x1 bitmap only provides a Graphics object for measuring. Anti-aliased
                // rendering affects the measured height.
                var gfx = Graphics.FromImage(bitmap);
                gfx.TextRenderingHint = TextRenderingHint.AntiAlias;

                var text = spanNode.InnerText;
                var size = gfx.MeasureString(text, font);

                height = size.Height;
            }

            return height;
        }

        /// <summary>
        /// Gets the HTML node from a html document
        /// </summary>
        /// <param name="html">HTML document</param>
        /// <param name="xpath">XPath for getting the node</param>
        /// <returns>HTML node or null if not found</returns>
        private static HtmlNodeCollection GetHtmlNode(string html, string xpath)
        {
            var htmlDoc = new HtmlDocument();
            htmlDoc.LoadHtml(html);

            var htmlNodeCollection = htmlDoc.DocumentNode.SelectNodes(xpath);

            // An empty match set is reported as null, so callers need only a null check.
            if (htmlNodeCollection != null && htmlNodeCollection.Count > 0)
            {
                return htmlNodeCollection;
            }

            return null;
        }

        /// <summary>
        /// Remove the invalid chars from a text that we do not user
        /// </summary>
        /// <param name="html">Original html</param>
        /// <returns>The valid html</returns>
        private static string RemoveInvalidChars(string html)
        {
            // Only this exact line break followed by two tabs is removed, along with the &#x1;
            // entity.
            return html.Replace("\r\n\t\t", string.Empty).Replace("&#x1;", string.Empty);
        }
        #endregion
    }
}
