/*
 * Holds state for turning RTF into HTML. RTFColor keeps the three components of one color as
 * strings. RTFState keeps flags and values for pictures, links, list text, fonts, tables, cells,
 * colors and alignment. Clone returns a field-by-field copy.
 */
using System.Collections.Generic;
// ReSharper disable once RedundantUsingDirective
// ReSharper disable once RedundantUsingDirective
// ReSharper disable once RedundantUsingDirective
// ReSharper disable once RedundantUsingDirective

namespace PrireNor.Rules.Templates.Utils
{
    /// <summary>
    /// All three components default to "0" as text. The constructor overwrites all of them.
    /// </summary>
    internal class RTFColor
    {
        public string Red = "0";
        public string Green = "0";
        public string Blue = "0";

        public RTFColor(string r, string g, string b)
        {
            Red = r;
            Green = g;
            Blue = b;
        }
    }

    /// <summary>
    /// The defaults are: cell index -1 (no cell yet), width and height 30, left and top alignment,
    /// and bold kept as the string "false".
    /// </summary>
    internal class RTFState
    {
        public bool IsPictureOpen;
        public int PictureWidth;
        public int PictureHeight;
        public bool IsInLinkGroup;
        public bool islisttextenabled;         
        public decimal lastIndent;
        public string LinkHREF = "";
        public string LinkText = "";
        public string CellContent = "";
        public int CurrentTableColumns;
        public bool ReadingFontCharSet;
        public string LastFontCharset = "";
        public bool FontItalic;
        public bool FontUnderlined;
        public string FontBold = "false";
        public bool IsFontGroup;
        public bool InTable;
        public int TableCounter;
        public bool LoadingColors;
        public bool LoadingFonts;
        public List<int> TableColumnWidths = new List<int>();
        public int RowIndex;
        public bool RowOpen;
        public bool CellOpen;
        public int CellIndex = -1;
        public int CurrentWidth = 30;
        public int CurrentHeight = 30;
        public string TextColor = "";
        public string BackColor = "";
        public string FontLoadIndex = "";
        public string FontName = "";
        public string FontSize = "";
        public string Align = "left";
        public string VAlign = "top";
        public string ColorRed = "0";
        public string ColorGreen = "0";
        public string ColorBlue = "0";

        /// <summary>
        /// Copies every field except IsPictureOpen, PictureWidth and PictureHeight, which start
        /// again at false, 0 and 0 in the copy.
        /// </summary>
        public RTFState Clone()
        {

            RTFState s;
            s = new RTFState();
            s.IsInLinkGroup = this.IsInLinkGroup;
            s.LinkHREF = this.LinkHREF;
            s.LinkText = this.LinkText;
            s.islisttextenabled = this.islisttextenabled;
            s.lastIndent = this.lastIndent;
            s.CellContent = this.CellContent;
            s.CurrentTableColumns = this.CurrentTableColumns;
            s.ReadingFontCharSet = this.ReadingFontCharSet;
            s.LastFontCharset = this.LastFontCharset;
            s.FontBold = this.FontBold;
            s.FontItalic = this.FontItalic;
            s.FontUnderlined = this.FontUnderlined;
            s.IsFontGroup = this.IsFontGroup;
            s.InTable = this.InTable;
            s.TableCounter = this.TableCounter;
            s.LoadingColors = this.LoadingColors;
            s.LoadingFonts = this.LoadingFonts;
            // The width list is shared by reference, so adding widths through the copy also
            // changes the original.
            s.TableColumnWidths = this.TableColumnWidths;
            s.RowIndex = this.RowIndex;
            s.RowOpen = this.RowOpen;
            s.CellOpen = this.CellOpen;
            s.CellIndex = this.CellIndex;
            s.CurrentWidth = this.CurrentWidth;
            s.CurrentHeight = this.CurrentHeight;
            s.TextColor = this.TextColor;
            s.BackColor = this.BackColor;
            s.FontLoadIndex = this.FontLoadIndex;
            s.FontName = this.FontName;
            s.FontSize = this.FontSize;
            s.Align = this.Align;
            s.VAlign = this.VAlign;
            s.ColorRed = this.ColorRed;
            s.ColorGreen = this.ColorGreen;
            s.ColorBlue = this.ColorBlue;

            return s;
        }
    }
}
