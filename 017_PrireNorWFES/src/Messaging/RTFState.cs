/*
 * Holds the current text formatting and layout as public, mutable fields covering link, picture,
 * list indent, table row and cell position, font, color and alignment. Callers read and change the
 * fields directly. Clone makes a new instance that starts with the same values, apart from the
 * picture fields.
 */
namespace PrireNor.WFES.Messaging
{
	using System.Collections.Generic;
	
	public class RTFState
	{
		public bool IsInLinkGroup = false;
		public string LinkHREF = "";
		public string LinkText = "";
		public bool IsPictureOpen = false;
		public int PictureWidth = 0;
		public int PictureHeight = 0;
		public bool islisttextenabled = false;
		public decimal lastIndent = 0;
		
		public string CellContent = "";
		public int CurrentTableColumns = 0;
		public bool ReadingFontCharSet = false;
		public string LastFontCharset = "";
		/// <summary>
		/// FontBold is a string starting as "false", unlike the bool flags beside it, so it must be
		/// compared as text.
		/// </summary>
		public string FontBold = "false";
		public bool FontItalic = false;
		public bool FontUnderlined = false;
		public bool IsFontGroup = false;
		public bool InTable = false;
		public int TableCounter = 0;
		public bool LoadingColors = false;
		public bool LoadingFonts = false;
		
		public List<int> TableColumnWidths = new List<int>();
		public int RowIndex = 0;
		public bool RowOpen = false;
		public bool CellOpen = false;
		/// <summary>
		/// CellIndex starts at -1, while RowIndex and the other counters start at 0.
		/// </summary>
		public int CellIndex = -1;
		public int CurrentWidth = 30, CurrentHeight = 30;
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
		/// Builds a new state and copies the fields one by one. IsPictureOpen, PictureWidth and
		/// PictureHeight are not copied, so the copy has false, 0 and 0 for them.
		/// </summary>
		public RTFState Clone()
		{
			RTFState rtfstate1 = new RTFState();
			rtfstate1.IsInLinkGroup = IsInLinkGroup;
			rtfstate1.LinkHREF = LinkHREF;
			rtfstate1.LinkText = LinkText;
			rtfstate1.islisttextenabled = islisttextenabled;
			rtfstate1.lastIndent = lastIndent;
			rtfstate1.CellContent = CellContent;
			rtfstate1.CurrentTableColumns = CurrentTableColumns;
			rtfstate1.ReadingFontCharSet = ReadingFontCharSet;
			rtfstate1.LastFontCharset = LastFontCharset;
			rtfstate1.FontBold = FontBold;
			rtfstate1.FontItalic = FontItalic;
			rtfstate1.FontUnderlined = FontUnderlined;
			rtfstate1.IsFontGroup = IsFontGroup;
			rtfstate1.InTable = InTable;
			rtfstate1.TableCounter = TableCounter;
			rtfstate1.LoadingColors = LoadingColors;
			rtfstate1.LoadingFonts = LoadingFonts;
			// Copies the list reference, not its items, so widths added through the clone also
			// appear in this state's list.
			rtfstate1.TableColumnWidths = TableColumnWidths;
			rtfstate1.RowIndex = RowIndex;
			rtfstate1.RowOpen = RowOpen;
			rtfstate1.CellOpen = CellOpen;
			rtfstate1.CellIndex = CellIndex;
			rtfstate1.CurrentWidth = CurrentWidth;
			rtfstate1.CurrentHeight = CurrentHeight;
			rtfstate1.TextColor = TextColor;
			rtfstate1.BackColor = BackColor;
			rtfstate1.FontLoadIndex = FontLoadIndex;
			rtfstate1.FontName = FontName;
			rtfstate1.FontSize = FontSize;
			rtfstate1.Align = Align;
			rtfstate1.VAlign = VAlign;
			rtfstate1.ColorRed = ColorRed;
			rtfstate1.ColorGreen = ColorGreen;
			rtfstate1.ColorBlue = ColorBlue;
			
			return rtfstate1;
		}
	}
}
