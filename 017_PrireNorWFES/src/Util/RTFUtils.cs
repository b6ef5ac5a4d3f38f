using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using PrireNor.WFES.Messaging.Util;

namespace Vision.RTF
{
    /// <summary>
    /// The RTF template a message is rendered into, as far as ExpressionTagHandler uses it: the
    /// colour and font tables that the RTF tables it writes refer to by index. (Stands in for the
    /// class of the Vision.RTF library, which is not in the tree; CRTFTableHelper's AddColorToTable/
    /// AddFontToTable handlers call it.) A colour or font already in the table keeps its index; colour
    /// indexes start at 1 (\colortbl entry 0 is the automatic colour), font indexes at 0.
    /// </summary>
    public class RTFUtils
    {
        /// <summary>
        /// Renders the value of one template tag (the tag's text without its angle brackets).
        /// </summary>
        public delegate string RenderTag(string sKey);

        private readonly List<Color> _colors = new List<Color>();
        private readonly List<string> _fonts = new List<string>();

        public int AddColor(Color oColor)
        {
            int index = _colors.FindIndex(c => c.ToArgb() == oColor.ToArgb());
            if (index < 0)
            {
                _colors.Add(oColor);
                index = _colors.Count - 1;
            }
            return index + 1;
        }

        public int AddFont(string sFont)
        {
            int index = _fonts.IndexOf(sFont);
            if (index < 0)
            {
                _fonts.Add(sFont);
                index = _fonts.Count - 1;
            }
            return index;
        }

        /// <summary>
        /// Writes the RTF template with each of its tags (MessageTemplate's tag patterns) replaced
        /// by the value the handler renders for it (the letter page, 042 lecture.aspx).
        /// </summary>
        public void RTFFromTemplate(string sTemplateFile, string sOutputFile, RenderTag tagHandler, bool bEditable)
        {
            string template = File.ReadAllText(sTemplateFile);
            string rtf = Regex.Replace(template, MessageTemplate.BASIC_PATTERN + "|" + MessageTemplate.GRID_PATTERN,
                match => tagHandler(match.Value.Substring(1, match.Value.Length - 2)));
            File.WriteAllText(sOutputFile, rtf);
        }

        public void Dispose()
        {
        }
    }
}
