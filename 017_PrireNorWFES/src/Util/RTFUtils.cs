using System.Collections.Generic;
using System.Drawing;

namespace Vision.RTF
{
    /// <summary>
    /// The RTF template a message is rendered into, as far as ExpressionTagHandler uses it: the
    /// colour and font tables that the RTF tables it writes refer to by index. (The Vision.RTF
    /// library is not in the tree; written from the callers, CRTFTableHelper's AddColorToTable/
    /// AddFontToTable handlers.) A colour or font already in the table keeps its index; colour
    /// indexes start at 1 (\colortbl entry 0 is the automatic colour), font indexes at 0.
    /// </summary>
    public class RTFUtils
    {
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
    }
}
