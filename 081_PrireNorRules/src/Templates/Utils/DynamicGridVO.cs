/*
 * Parses a dynamic grid definition string into the settings the resolver reads: styles, alignment,
 * header flag, column names, column XPaths, the fact XPath and an optional grid index. Load sets
 * all of these and must run before the getters are used. The definition is read as
 * whitespace-preceded key="value" pairs, and TableStyle is then read again as name:value tokens.
 * Header and body styles are converted from name:value pairs into CSS declarations. TableData
 * starts empty and is filled by the resolver afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;

namespace PrireNor.Rules.Templates.Utils
{
    internal class DynamicGridVO
    {
        private string _headerStyle;
        private string _bodyStyle;
        private string _tableStyle;
        private string _tableAlign;
        private bool _showUseHeader;
        private string[] _columnsName;
        private string[] _columnsDisplayXPath;
        private string _dinamycGridXPathFact;
        private List<List<string>> _tableData;

        public string HeaderStyle
        {
            get
            {
                return _headerStyle;
            }
        }

        public string BodyStyle
        {
            get
            {
                return _bodyStyle;
            }
        }

        public string TableStyle
        {
            get
            {
                return _tableStyle;
            }
        }

        public string TableAlign
        {
            get
            {
                return _tableAlign;
            }
        }

        public bool ShowUseHeader
        {
            get
            {
                return _showUseHeader;
            }
        }

        public string[] ColumnsName
        {
            get
            {
                return _columnsName;
            }
        }

        public string[] ColumnsDisplayXPath
        {
            get
            {
                return _columnsDisplayXPath;
            }
        }

        public string DinamycGridXPathFact
        {
            get
            {
                return _dinamycGridXPathFact;
            }
        }

        /// <summary>
        /// Load sets this to -1 when the definition has no numeric "Grid:" value.
        /// </summary>
        public int GridIndex { get; set; }

        public List<List<string>> TableData
        {
            get
            {
                // Created on first read, so callers can add rows without a null check. Load never
                // clears it, so loading a second definition keeps the earlier rows.
                if (_tableData == null)
                {
                    _tableData = new List<List<string>>();
                }

                return _tableData;
            }
        }

        public void Load(string content)
        {
            GridIndex = -1;
            // Get Grid Index
            int index;
            // Reads the text from just after "Grid:" up to the next space after it.
            // If that text is not a number, the index stays -1.
            int pos = content.IndexOf("Grid:") + 5;
            int end = pos < 5 ? -1 : content.IndexOf(" ", pos);
            if (end >= 0 && Int32.TryParse(content.Substring(pos, end - pos), out index))
            {
                GridIndex = index;
            }

            // The six keys read below must all be present; if one is missing, the dictionary
            // indexer throws KeyNotFoundException.
            var parameters = GetParametersSpace(content);

            _headerStyle = FormatStyleHtml(parameters["HeaderStyle"]);
            _bodyStyle = FormatStyleHtml(parameters["BodyStyle"]);
            _tableStyle = FormatTableStyle(parameters["TableStyle"]);

            // TableStyle is kept raw and split into name:value tokens. Align is optional, but
            // UseHeader must be present, and a non-empty UseHeader must be text that
            // Convert.ToBoolean accepts, such as "true".
            var tableStyleParameters = GetParametersSemiColon(this.TableStyle);
            if (tableStyleParameters.ContainsKey("Align"))
            {
                _tableAlign = tableStyleParameters["Align"];
            }

            string strUseHeader = tableStyleParameters["UseHeader"];
            if (!string.IsNullOrEmpty(strUseHeader))
            {
                _showUseHeader = Convert.ToBoolean(strUseHeader);
            }

            // Names and XPaths are comma-separated, and each item may be wrapped in angle
            // brackets, which are stripped.
            _columnsName = parameters["ColumnDisplayNames"].Trim().Split(',');
            _columnsName = _columnsName.Select(x => RemoveXpathTags(x)).ToArray();

            List<string> columnsDisplayXpath = new List<string>();
            columnsDisplayXpath.AddRange(parameters["ColumnDisplayXPATH"].Trim().Split(','));
            columnsDisplayXpath = columnsDisplayXpath.Select(x => RemoveXpathTags(x)).ToList();
            // A trailing comma leaves one empty last entry, which is dropped so it does not become
            // an extra column.
            if (columnsDisplayXpath.Last().Equals(string.Empty))
            {
                columnsDisplayXpath.RemoveAt((columnsDisplayXpath.Count - 1));
            }
            _columnsDisplayXPath = columnsDisplayXpath.ToArray();
            _dinamycGridXPathFact = RemoveXpathTags(parameters["XpathFact"]);
        }

        private string FormatTableStyle(string tableStyle)
        {
            return tableStyle;
        }

        /// <summary>
        /// Turns "Bold:true;ForeColor:red" into "font-weight:bold;color:red". An empty entry, such
        /// as the one after a trailing semicolon, stays null in paramStyle and joins as empty text.
        /// Each non-empty entry needs a colon.
        /// </summary>
        private string FormatStyleHtml(string styleString)
        {
            string htmlStyle = string.Empty;

            if (!string.IsNullOrEmpty(styleString))
            {
                string[] styles = styleString.Split(';');
                string[] paramStyle = new string[styles.Length];

                for (int i = 0; i < styles.Length; i++)
                {
                    string[] style = styles[i].Split(':');
                    if (!string.IsNullOrEmpty(styles[i]))
                    {
                        paramStyle[i] = FormatProperty(style[0], style[1]);
                    }
                }
                htmlStyle = string.Join(";", paramStyle);
            }

            return htmlStyle;
        }

        /// <summary>
        /// Only the seven listed names are mapped; any other name gives an empty declaration.
        /// </summary>
        private string FormatProperty(string nameProperty, string valueProperty)
        {
            string propFormat = string.Empty;

            switch (nameProperty)
            {
                case "Align":
                    propFormat = string.Format("text-align:{0}", valueProperty);
                    break;
                case "Italic":
                    propFormat = string.Format("font-style:{0}", GetValueItalicProperty(valueProperty));
                    break;
                case "Bold":
                    propFormat = string.Format("font-weight:{0}", GetValueBoldProperty(valueProperty));
                    break;
                case "ForeColor":
                    propFormat = string.Format("color:{0}", valueProperty);
                    break;
                case "BackColor":
                    propFormat = string.Format("background-color:{0}", valueProperty);
                    break;
                case "FontName":
                    propFormat = string.Format("font-family:{0}", valueProperty);
                    break;
                case "FontSize":
                    propFormat = string.Format("font-size:{0}", valueProperty);
                    break;
                default:
                    break;
            }

            return propFormat;
        }

        private string GetValueItalicProperty(string valueProperty)
        {
            // Only a case-insensitive "true" gives italic; any other text, including null, gives
            // normal.
            if (string.Compare(valueProperty, "true", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return "italic";
            }

            return "normal";
        }

        private string GetValueBoldProperty(string valueProperty)
        {
            if (string.Compare(valueProperty, "true", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return "bold";
            }

            return "normal";
        }

        private IDictionary<string, string> GetParametersSpace(string content)
        {
            IDictionary<string, string> parameters = new Dictionary<string, string>();

            // Removing the space in ">, <" makes each comma-separated list item start with "<", so
            // RemoveXpathTags can strip it. Line breaks are removed so that values spanning
            // several lines still match.
            content = content.Replace(">, <", ">,<").Replace("\r", "").Replace("\n", "");

            // Each match is whitespace, a key, '=' and a double-quoted value; for example '
            // XpathFact="<Case.Items>"' gives key "XpathFact" and value "<Case.Items>". A key at
            // the very start of the content has no leading whitespace and is not matched. A
            // repeated key makes Add throw.
            MatchCollection matches = Regex.Matches(content, @"\s+(((:\s|\w)+)=""([^""]*)"")");
            foreach (Match match in matches)
            {
                // The match begins with whitespace. The key is the name captured before "=".
                string key = match.Groups[2].Value;
                string value = match.Value.Trim().Replace("\"", "").Replace(key + "=", "");
                parameters.Add(key, value);
            }

            return parameters;
        }

        private IDictionary<string, string> GetParametersSemiColon(string content)
        {
            IDictionary<string, string> parameters = new Dictionary<string, string>();

            // Tokens are runs of word characters and colons, so ';', spaces and other punctuation
            // act as separators; "Align:center;UseHeader:true" gives Align=center and
            // UseHeader=true. Each token is expected to contain a colon, and a repeated name makes
            // Add throw.
            MatchCollection matches = Regex.Matches(content, @"[\w:]+");
            foreach (Match match in matches)
            {
                string key = match.Value.Trim().Substring(0, match.Value.IndexOf(":"));
                string value = match.Value.Trim().Replace("\"", "").Replace(key + ":", "");
                parameters.Add(key, value);
            }

            return parameters;
        }

        /// <summary>
        /// Removes at most one leading "&lt;" and one trailing "&gt;", each checked on its own, and
        /// does not trim whitespace.
        /// </summary>
        private string RemoveXpathTags(string xpath)
        {
            string xpathResult = xpath;
            if (xpathResult.StartsWith("<"))
            {
                xpathResult = xpathResult.Remove(0, 1);
            }
            if (xpathResult.EndsWith(">"))
            {
                xpathResult = xpathResult.Remove(xpathResult.Length - 1, 1);
            }

            return xpathResult;
        }
    }


}
