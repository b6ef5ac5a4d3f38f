/*
 * Converts an RTF string into a single HTML document string and collects each embedded picture as
 * a stream with a matching extension. The constructor decodes \'hh escapes and turns line breaks
 * into spaces. GetHTML then walks the text one character at a time, splitting it into control
 * words, group braces and plain text. Control words go through ProcessWord to handlers that either
 * change the current RTFState or write markup; each brace group gets its own state on a stack.
 * Plain text is buffered and written by WriteBuffer with the current formatting, either to the
 * main output or to the open table cell's content. All progress is kept in fields, so a second
 * GetHTML call on the same instance skips every character and only appends the closing tags again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace PrireNor.Rules.Templates.Utils
{
	internal class RTFTanslator
	{
		/// <summary>
		/// Preprocessed RTF text; VerifyFontInListText inserts text into it while GetHTML is still
		/// reading it by index.
		/// </summary>
		private string rtftext = "";
		/// <summary>
		/// Formatting in effect for the current brace group; PushState saves it on statesstack at
		/// '{' and PopState restores the saved one at '}'.
		/// </summary>
		private RTFState currentstate = new RTFState();
		private Stack<RTFState> statesstack = new Stack<RTFState>();
		/// <summary>
		/// Digits read right after the current control word, such as "24" for \fs24; empty when the
		/// word has none.
		/// </summary>
		private string wordparameter = "";
		/// <summary>
		/// Holds the name of the control word being read while wordopen is true, otherwise the
		/// pending plain text.
		/// </summary>
		private StringBuilder currentbuffer = new StringBuilder();
		/// <summary>
		/// Starts with a charset meta tag and a style block that zeroes paragraph and list margins;
		/// GetHTML appends the closing body and html tags.
		/// </summary>
		private StringBuilder builthtml = new StringBuilder("<META HTTP-EQUIV=\"Content-Type\" CONTENT=\"text/html; charset=utf-8\"><html><header><style>p{margin-top: 0;margin-bottom: 0;line-height: 100%}ul,li{padding: 0px;margin: 0px;margin-top: 0;margin-bottom: 0}</style></header><body>");
		/// <summary>
		/// Keys are entry positions as strings ("0", "1", ...), added by ProcessSemicolon while the
		/// color table is read; ProcessCF looks colors up by the \cf number.
		/// </summary>
		private Dictionary<string, RTFColor> colorstable = new Dictionary<string, RTFColor>();
		/// <summary>
		/// Maps "f" plus the font number, such as "f0", to the font text read inside the font
		/// table.
		/// </summary>
		private Dictionary<string, string> fontstable = new Dictionary<string, string>();
		private bool wordopen = false;
		/// <summary>
		/// Set by any \red, \green or \blue and never cleared, so every later color-table semicolon
		/// adds the state's current color.
		/// </summary>
		private bool colorpropsreaded = false;
		private bool tableisopen = false;
		/// <summary>
		/// Running sum, in pixels, of the column widths already added for the current row; \trowd
		/// resets it.
		/// </summary>
		private int lastcellwidth = 0;
		/// <summary>
		/// Alignment of the last paragraph tag written; when the current alignment differs, the
		/// format methods open a new paragraph.
		/// </summary>
		private string lastparalign = "left";
		private bool HasNestedCells = false;
		/// <summary>
		/// Snapshot of the output, or of the cell content inside a table, taken at each \par and
		/// compared at the next \par to detect an empty paragraph.
		/// </summary>
		private string befbuilthtml = string.Empty;
		/// <summary>
		/// Highest index handled so far; GetHTML acts only on indexes above it, so handlers can
		/// consume characters by advancing it.
		/// </summary>
		private int currentposition = 0;
		/// <summary>
		/// Set by \suspendwriting; while set, braces are not treated as group delimiters and text
		/// is written HTML-encoded without formatting.
		/// </summary>
		private bool writingsuspended = false;
		/// <summary>
		/// Filled in document order together with ImageFileExtesion, so the stream and extension at
		/// the same position belong to the same picture, whose cid number is that position plus
		/// one.
		/// </summary>
		private List<Stream> imagestreams = new List<Stream>();
		private List<string> imageFileExtesion = new List<string>();
		/// <summary>
		/// Copy of the loop index so VerifyFontInListText knows where the parser stands in rtftext.
		/// </summary>
		private int icurrentindex = 0;
		/// <summary>
		/// True after text has opened an implicit paragraph; \par and CloseParagraph set it back to
		/// false.
		/// </summary>
		private bool bInParagraph = false;

		public List<Stream> ImageStreams
		{
			get { return imagestreams; }
			set { imagestreams = value; }
		}

		public List<string> ImageFileExtesion
		{
			get { return imageFileExtesion; }
			set { imageFileExtesion = value; }
		}

		public RTFTanslator(string textToTranslate)
		{
			// Hex escapes are decoded before anything else, so a decoded character that is itself
			// '{', '}', '\' or ';' is read as RTF syntax by GetHTML.
			textToTranslate = HTMLCode(textToTranslate);
			rtftext = textToTranslate;
			Regex rg = new Regex("\\\\u([0-9A-Fa-f]{4}) ?");
			if (rg.Matches(rtftext).Count > 0)
			{
				// Joins a '?' fallback that was wrapped onto the next line back to its escape,
				// before line breaks become spaces.
				rtftext = rtftext.Replace("\r\n?", "?");
			}

			// CR LF is replaced before a lone LF so each line break becomes exactly one space.
			rtftext = rtftext.Replace("\r\n", " ");
			rtftext = rtftext.Replace("\n", " ");
		}

		/// <summary>
		/// Gets the char string from from RTF escaped code.
		/// </summary>
		/// <param name="rtfCharCode">The RTF char code.</param>
		public string GetCharValue(string rtfCharCode)
		{
			try
			{
				// The hex digits become an int whose four little-endian bytes are decoded with
				// Encoding.Default and the first char is kept; for \'41 that is 65, bytes 41 00 00
				// 00, giving "A". Any parse failure returns "?".
				var temp = BitConverter.GetBytes(int.Parse(rtfCharCode.Replace("\\'", ""), System.Globalization.NumberStyles.HexNumber));
				return (System.Text.Encoding.Default.GetChars(temp))[0].ToString();
			}
			catch
			{
				return "?";
			}
		}

		/// <summary>
		/// Convert the string from HTML Code to another holder
		/// </summary>
		/// <param name="strRTFCode">string with the RTF Code</param>
		/// <returns>Returns the string transformed</returns>
		public string HTMLCode(string strRTFCode)
		{
			var result = strRTFCode;
			// Each match is replaced everywhere in the string at once, so later matches with the
			// same text find nothing left to replace.
			foreach (var item in Regex.Matches(result, "\\\\\\'([0-9]|[a-f]|[A-F])([0-9]|[a-f]|[A-F])", RegexOptions.None))
			{
				result = result.Replace(item.ToString(), GetCharValue(item.ToString()));
			}

			return result;
		}

		/// <summary>
		/// Gets the built HTML.
		/// </summary>
		public string GetHTML()
		{
			for (int i = 0; i < rtftext.Length; i++)
			{
				icurrentindex = i;
				// Index 0 is never handled because currentposition starts at 0 and the test is
				// strict; characters consumed by ProcessUnicode or ProcessFldRslt are skipped the
				// same way.
				if (i > currentposition)
				{
					//Update current position.
					currentposition = i;

					//Check tab.
					if (rtftext[i] == '\t')
					{
						// A tab becomes four spaces appended straight to the main output,
						// bypassing the text buffer, except inside the font or color table.
						if (!currentstate.LoadingFonts && !currentstate.LoadingColors)
						{
							builthtml.Append("    ");
						}
						continue;
					}
					//Check for a semicolon.
					if (rtftext[i] == ';')
					{
						// An open control word such as \red255 ends at the semicolon and is
						// handled first, then ProcessSemicolon decides whether the semicolon ends
						// a table entry or is plain text.
						if (wordopen)
						{
							ProcessWord(currentbuffer.ToString(), wordparameter);
						}
						ProcessSemicolon();
						continue;
					}

					if (rtftext[i] == '{' && !writingsuspended)
					{
						// For "\{" the backslash opened an empty word; the brace lands here as
						// literal text and closes that word instead of opening a group.
						if (i > 0 && rtftext[i - 1] == '\\')//is escaped
						{
							currentbuffer.Append(rtftext[i]);
							wordopen = false;
							continue;
						}
						if (wordopen)
						{
							ProcessWord(currentbuffer.ToString(), wordparameter);
							currentbuffer = new StringBuilder();
							wordopen = false;
						}
						PushState();
						OpenGroup();
						continue;
					}
					if (rtftext[i] == '}' && !writingsuspended)
					{
						if (i > 0 && rtftext[i - 1] == '\\')//is escaped
						{
							currentbuffer.Append(rtftext[i]);
							wordopen = false;
							continue;
						}
						// A lone '}' left by an escaped closing brace is written before the group
						// closes.
						if (currentbuffer.Length == 1 && currentbuffer.ToString() == "}" && !currentstate.LoadingFonts)
						{
							WriteBuffer();
						}
						// CloseGroup receives the closing group's own state; when that state is
						// still inside a link, the pop is skipped and the link state stays
						// current.
						RTFState gstate = currentstate;
						CloseGroup(gstate);

						if (!gstate.IsInLinkGroup)
						{
							PopState();
						}
						currentbuffer = new StringBuilder();
						continue;
					}
					// Pending plain text is written before the control word is read, so it keeps
					// the formatting in effect before that word.
					if (rtftext[i] == '\\' && !wordopen)
					{
						WriteBuffer();
						wordopen = true;
						currentbuffer = new StringBuilder();
						wordparameter = "";
						continue;
					}
					if (rtftext[i] == '\\' && wordopen)
					{
						// A doubled backslash is an escaped backslash: the second one becomes text
						// and ends the word; otherwise the previous word is handled and a new one
						// starts with wordopen still true.
						if (rtftext[i - 1] == '\\')// is escaped
						{
							currentbuffer.Append('\\');
							wordopen = false;
							continue;
						}

						ProcessWord(currentbuffer.ToString(), wordparameter);
						currentbuffer = new StringBuilder();
						wordparameter = "";
						continue;
					}
					// The space only delimits the control word and is consumed, not written.
					if (rtftext[i] == ' ' && wordopen)
					{
						ProcessWord(currentbuffer.ToString(), wordparameter);
						wordopen = false;
						currentbuffer = new StringBuilder();
						continue;
					}
					// Digits never enter the word name, so "fs24" gives word "fs" and parameter
					// "24"; a digit after a non-digit starts a new parameter.
					if (Char.IsDigit(rtftext[i]) && wordopen)
					{
						if (!Char.IsDigit(rtftext[i - 1]))
						{
							wordparameter = Char.ToString(rtftext[i]);
						}
						else
						{
							wordparameter += Char.ToString(rtftext[i]);
						}
						continue;
					}
					//Read image.
					if (currentstate.IsPictureOpen && !wordopen)
					{
						// Picture data runs up to the next '}'; if there is none, end is -1 and
						// Substring throws.
						int end = rtftext.IndexOf('}', i);
						currentbuffer = new StringBuilder(rtftext.Substring(i, end - i));
						// Takes a window starting 95 characters before the data and as long as the
						// data, for GetImageExtension; data starting before index 95 makes
						// Substring throw.
						var rtfActualImage = rtftext.Substring(i - 95, end - i);
						this.imageFileExtesion.Add(GetImageExtension(rtfActualImage));
						WriteBuffer();
						// The loop resumes after the closing brace, so that brace never reaches
						// the group-closing branch.
						i = end;
						continue;
					}
					// Regular character append	to buffer.
					currentbuffer.Append(rtftext[i]);
					//Check if we are reading font charset id.
					if (currentstate.ReadingFontCharSet)
					{
						// After \fcharset inside the font table, the text typed so far, such as
						// "Arial", is kept as the font's name until the semicolon.
						currentstate.LastFontCharset = currentbuffer.ToString();
					}
				}
			}
			//Check list.
			if (IsInListText())
			{
				builthtml.Append("</ul>");
			}
			builthtml.Append("</body></html>");

			return builthtml.ToString();
		}

		internal string GetImageExtension(string rtfActualImage)
		{
			// Matches a run of backslashes followed by characters other than '}' and '\' that ends
			// right before "blip0\"; for a window containing "\jpegblip0\" the match is "\jpeg",
			// returned as "jpeg".
			var pattern = new Regex("([" + "\\" + "\\" + "]*)[^}" + "\\" + "\\" + "]*(?=blip0" + "\\" + "\\" + ")");
			var match = pattern.Match(rtfActualImage);

			if (match.Success)
			{
				return match.Value.Replace("\\", "");
			}

			// A picture with no match in its window stops the whole conversion with this
			// exception.
			throw new System.ApplicationException("image not supported in RTF");
		}

		/// <summary>
		/// Processes the semicolon.
		/// </summary>
		public void ProcessSemicolon()
		{
			//Check if we are reading font charset id.
			if (currentstate.ReadingFontCharSet)
			{
				// The semicolon ends the font name read after \fcharset and is not written.
				currentstate.ReadingFontCharSet = false;
				return;
			}
			//Check for color table.
			if (currentstate.LoadingColors)
			{
				if (colorpropsreaded)
				{
					// Each entry is keyed by its position; with "\red255\green0\blue0;" as the
					// second entry the key is "1".
					colorstable.Add(colorstable.Count.ToString(), new RTFColor(currentstate.ColorRed, currentstate.ColorGreen, currentstate.ColorBlue));
				}
				else
				{
					// A semicolon before any color component gives the automatic entry "0" as
					// black; a second such semicolon adds "0" again and Dictionary.Add throws.
					colorstable.Add("0", new RTFColor("0", "0", "0"));
				}
				return;
			}
			// Outside the tables a semicolon is ordinary text kept in the buffer.
			if (!wordopen)
			{
				currentbuffer.Append(';');
				return;
			}
		}

		/// <summary>
		/// Opens the group.
		/// </summary>
		public void OpenGroup()
		{
			if (currentstate.LoadingFonts)
			{
				// Every group opened while the font table is being read is one font entry.
				currentstate.IsFontGroup = true;
			}
		}

		/// <summary>
		/// Closes the group.
		/// </summary>
		public void CloseGroup(RTFState groupState)
		{
			// CloseGroup is called with currentstate itself, so the group state and the current
			// state are the same object here.
			if (currentstate.LoadingFonts)
			{
				//Check font group.
				if (groupState.IsFontGroup)
				{
					if (!fontstable.ContainsKey(groupState.FontLoadIndex))
					{
						// When no \fcharset supplied a name for the first font, the buffered text,
						// including any ';' kept by ProcessSemicolon, is used as its name.
						if (fontstable.Count == 0 && currentstate.LastFontCharset.Length == 0)
						{
							currentstate.LastFontCharset = currentbuffer.ToString();
						}
						// A font number already in the table keeps its first name.
						fontstable.Add(groupState.FontLoadIndex, currentstate.LastFontCharset);
					}
					currentstate.IsFontGroup = false;
				}
				else
				{
					// Closing the \fonttbl group itself ends font loading.
					currentstate.LoadingFonts = false;
				}
			}
			//Check colors
			else if (currentstate.LoadingColors)
			{
				// Closing the color table resets the text color to entry "0".
				currentstate.LoadingColors = false;
				ProcessCF("0");
			}
			// Closes the table opened by ProcessNestcell inside the cell content.
			if (HasNestedCells)
			{
				currentstate.CellContent += "</table>";
				HasNestedCells = false;
			}
		}

		/// <summary>
		/// Decode string hex to byte array
		/// </summary>
		/// <param name="hexString">String hex to decode.</param>
		/// <returns> Byte array of string hex value.</returns>
		public static byte[] Decode(string hexString)
		{
			List<byte> lBytes = new List<byte>();
			// Whitespace is removed before pairing, so "0A 1" becomes "0A1" and decodes to 0x0A,
			// then 0x01 from the padded odd last digit.
			hexString = hexString.Replace("\r", "").Replace("\n", "").Replace(" ", "");

			for (int i = 0; i < hexString.Length; i = i + 2)
			{
				try
				{
					string data = "";
					if ((i + 2) <= hexString.Length)
					{
						data = hexString.Substring(i, 2).Trim().PadLeft(2, '0');
					}
					else
					{
						data = hexString.Substring(i, 1).Trim().PadLeft(2, '0');
					}

					if (data != System.Environment.NewLine)
					{
						lBytes.Add(Convert.ToByte(data, 16));
					}
				}
				catch (Exception ex)
				{
					// A pair that is not valid hex is written to the console and skipped, so the
					// array is shorter than half the hex length.
					Console.Write(ex.ToString());
				}
			}
			return lBytes.ToArray();
		}

		/// <summary>
		/// Pushes the state.
		/// </summary>
		public void PushState()
		{
			// The parent state is saved and the group works on a clone, so changes inside the
			// group vanish when PopState restores the parent.
			statesstack.Push(currentstate);
			currentstate = currentstate.Clone();
		}

		/// <summary>
		/// Pops the state.
		/// </summary>
		public void PopState()
		{
			// An unmatched '}' with an empty stack leaves the current state unchanged.
			if (statesstack.Count > 0)
			{
				currentstate = statesstack.Pop();
			}
		}

		/// <summary>
		/// Determines whether list text is open.
		/// </summary>
		/// <returns>true if list text is open.</returns>
		public bool IsInListText()
		{
			// A list counts as open when the last "<ul>" in the main output comes after the last
			// "</ul>"; cell content is not searched.
			int curpos = builthtml.ToString().LastIndexOf("<ul>");
			int clpos = builthtml.ToString().LastIndexOf("</ul>");
			return (curpos > -1 && curpos > clpos);
		}

		/// <summary>
		/// Closes the paragraph.
		/// </summary>
		public void CloseParagraph()
		{
			int ppos = -1;
			int clppos = -1;
			// Inside a table the paragraph tags are looked up in the cell content instead of the
			// main output.
			if (!currentstate.InTable)
			{
				ppos = builthtml.ToString().LastIndexOf("<p");
				clppos = builthtml.ToString().LastIndexOf("</p>");
			}
			else
			{
				ppos = currentstate.CellContent.LastIndexOf("<p");
				clppos = currentstate.CellContent.LastIndexOf("</p>");
			}
			// A paragraph is open only when the last "<p" comes after the last "</p>"; inside a
			// list no "</p>" is written.
			if (ppos > clppos)
			{
				bInParagraph = false;
				if (!IsInListText())
				{
					if (!currentstate.InTable)
					{
						builthtml.Append("</p>");
					}
					else
					{
						currentstate.CellContent += "</p>";
					}
				}
			}
		}

		public void VerifyFontInListText()
		{
			// Looks from the current word to the '}' that ends the list-text group and to the next
			// backslash after it; no backslash there makes Substring throw.
			int closeGroupindxOf = rtftext.IndexOf("}", icurrentindex);
			string strMatchDefaultValue = "";
			string pattern = "\\\\f?\\d";
			if (closeGroupindxOf > -1)
			{
				int indx = rtftext.IndexOf("\\", closeGroupindxOf);

				// The text between the closing brace and the next backslash, including that
				// backslash.
				string sbehindkey = rtftext.Substring(closeGroupindxOf + 1, indx - closeGroupindxOf);
				Match m = Regex.Match(sbehindkey, pattern, RegexOptions.IgnoreCase);

				// Acts only when real text follows the group and no font or numbered word sits
				// before it, so that text would otherwise keep the list-text font.
				if (sbehindkey != "\\" && !m.Success)
				{
					int loopTestCounter = 0;
					// The font word used inside the list-text group, such as "\f2".
					var sFont = Regex.Match(rtftext.Substring(this.icurrentindex, indx - this.icurrentindex), pattern, RegexOptions.IgnoreCase).ToString();
					var invtext = ReverseString(rtftext.Substring(0, this.icurrentindex));
					pattern = "\\d+f\\\\";
					// Matching the reversed earlier text with "\d+f\\" finds the nearest preceding
					// \fN, reversed back below; without one, "\f0 " is used.
					Match mf = Regex.Match(invtext, pattern, RegexOptions.IgnoreCase);
					strMatchDefaultValue = mf.ToString();
					if (!string.IsNullOrEmpty(strMatchDefaultValue))
					{
						strMatchDefaultValue = ReverseString(strMatchDefaultValue);
					}
					else
					{
						strMatchDefaultValue = @"\f0 ";//lets do the default.
					}

					// Walks further back past earlier \fN words equal to the group's own font, so
					// the chosen font differs from it.
					while (strMatchDefaultValue == sFont)
					{
						strMatchDefaultValue = ReverseString(mf.NextMatch().ToString());
						//fix for duplicate list
						if (loopTestCounter == 10)
						{
							strMatchDefaultValue = @"\f0 ";
						}
						loopTestCounter++;
					}
					// For "\f1 Hello\par{\listtext\f2 X}Item\par" the group uses \f2 and the
					// nearest earlier font is \f1, so "\f1" and spaces are inserted right after
					// the brace, before "Item".
					rtftext = rtftext.Insert(closeGroupindxOf + 1, strMatchDefaultValue + " ");
				}
			}
		}



		#region Private methods


		/// <summary>
		/// Builds an opening tag whose style lists the current alignment, font, size, color,
		/// vertical alignment and size values, such as &lt;td style="align:left;..."&gt;.
		/// </summary>
		private string CreateHTMLTagWithFormat(string tagName)
		{
			string style = "";
			style += "align:" + currentstate.Align + ";";
			style += "font-name:" + currentstate.FontName + ";";
			style += "font-size:" + currentstate.FontSize + ";";
			style += "font-color:" + currentstate.TextColor + ";";
			style += "align:" + currentstate.Align + ";";
			style += "vertical-align:" + currentstate.VAlign + ";";
			style += "width:" + currentstate.CurrentWidth + ";";
			style += "height:" + currentstate.CurrentHeight + ";";
			style += "align:" + currentstate.Align + ";";
			return "<" + tagName + " style=\"" + style + "\" >";
		}

		private void ProcessWord(string currentWord, string parameter)
		{
			// The single-letter words are matched first without returning; none of them equals a
			// later word, so the checks that follow find nothing more.
			currentWord = currentWord.Replace("\n", "");

			//Se modificó  el orden de verificar el tag, ahora se verifica la letra primero.
			if (currentWord == "i")
			{
				ProcessItalic();
			}
			else if (currentWord == "u")
			{
				ProcessUnicode(parameter);
			}
			else if (currentWord == "uldb")
			{
				ProcessUnderlined();
			}

			if (currentWord == "clvertalt")
			{
				ProcessClvertalt();
				return;
			}
			if (currentWord == "clvertalc")
			{
				ProcessClvertalc();
				return;
			}
			if (currentWord == "clvertalb")
			{
				ProcessClvertalb();
				return;
			}
			if (currentWord == "cf")
			{
				ProcessCF(parameter);
				return;
			}
			if (currentWord == "fonttbl")
			{
				ProcessFontTbl();
				return;
			}
			if (currentWord == "fnill")
			{
				ProcessFNill();
				return;
			}
			if (currentWord == "colortbl")
			{
				ProcessColorTbl();
				return;
			}
			if (currentWord == "red")
			{
				ProcessRed(parameter);
				return;
			}
			if (currentWord == "green")
			{
				ProcessGreen(parameter);
				return;
			}
			if (currentWord == "blue")
			{
				ProcessBlue(parameter);
				return;
			}
			if (currentWord == "ql")
			{
				ProcessQl(parameter);
				return;
			}
			if (currentWord == "qc")
			{
				ProcessQc(parameter);
				return;
			}
			if (currentWord == "qr")
			{
				ProcessQr(parameter);
				return;
			}
			if (currentWord == "s")
			{
				ProcessS(parameter);
				return;
			}
			if (currentWord == "par")
			{
				ProcessPar();
				return;
			}
			if (currentWord == "fcharset")
			{
				ProcessFCharSet(parameter);
				return;
			}
			if (currentWord == "pard")
			{
				ProcessPard();
				return;
			}
			if (currentWord == "f")
			{
				ProcessF(parameter);
				return;
			}
			if (currentWord == "fs")
			{
				ProcessFS(parameter);
				return;
			}
			if (currentWord == "cellx")
			{
				ProcessCelx(parameter);
				return;
			}
			if (currentWord == "cell")
			{
				ProcessCell();
				return;
			}
			if (currentWord == "intbl")
			{
				ProcessIntbl();
				return;
			}
			if (currentWord == "b")
			{
				ProcessB(parameter);
				return;
			}
			if (currentWord == "trowd")
			{
				ProcessTRowD();
				return;
			}
			if (currentWord == "row")
			{
				ProcessRow();
				return;
			}
			if (currentWord == "plain")
			{
				ProcessPlain();
				return;
			}
			if (currentWord == "listtable")
			{
				ProcessListTable();
				return;
			}
			if (currentWord == "listoverridetable")
			{
				ProcessListOverrideTable();
				return;
			}
			if (currentWord == "listtext")
			{
				ProcessListText();
				return;
			}
			if (currentWord == "li")
			{
				ProcessLi(parameter);
				return;
			}
			if (currentWord == "fldinst")
			{
				ProcessFldInst();
				return;
			}
			if (currentWord == "fldrslt")
			{
				ProcessFldRslt();
				return;
			}
			if (currentWord == "clcbpat")
			{
				ProcessBackgroundColorCell(parameter);
				return;
			}
			if (currentWord == "pict")
			{
				ProcessPict();
				return;
			}
			if (currentWord == "picwgoal")
			{
				ProcessPictWGoal(parameter);
				return;
			}
			if (currentWord == "pichgoal")
			{
				ProcessPictHGoal(parameter);
				return;
			}
			if (currentWord == "picscalex")
			{
				ProcessPictScaleX(parameter);
				return;
			}
			if (currentWord == "picscaley")
			{
				ProcessPictScaleY(parameter);
				return;
			}
			if (currentWord == "suspendwriting")
			{
				writingsuspended = true;
				return;
			}
			if (currentWord == "resumewriting")
			{
				writingsuspended = false;
				return;
			}
			//Default: nothing.
		}

		private void ProcessPictScaleY(string parameter)
		{
			// Scales the height already set by a percentage, so 200 with \picscaley50 becomes 100;
			// a later \pichgoal overwrites it.
			currentstate.PictureHeight = Convert.ToInt32((Convert.ToDecimal(currentstate.PictureHeight) * Convert.ToDecimal(parameter)) / 100);
		}

		private void ProcessPictScaleX(string parameter)
		{
			currentstate.PictureWidth = Convert.ToInt32((Convert.ToDecimal(currentstate.PictureWidth) * Convert.ToDecimal(parameter)) / 100);
		}

		private void ProcessPictHGoal(string parameter)
		{
			// Converts twips to pixels at 15 twips per pixel, so 3000 becomes 200.
			currentstate.PictureHeight = Convert.ToInt32((Convert.ToDecimal(parameter) * 0.066666667m));
		}

		private void ProcessPictWGoal(string parameter)
		{
			currentstate.PictureWidth = Convert.ToInt32((Convert.ToDecimal(parameter) * 0.066666667m));
		}

		private void ProcessPict()
		{
			currentstate.IsPictureOpen = true;
		}

		private void ProcessUnicode(string parameter)
		{
			// The number becomes four little-endian bytes read as UTF-16: 8364 is 0x20AC, bytes AC
			// 20 00 00, whose first char is U+20AC.
			byte[] temp = BitConverter.GetBytes(Convert.ToInt32(parameter));
			char[] result = System.Text.Encoding.Unicode.GetChars(temp);
			currentbuffer = new StringBuilder();
			currentbuffer.Append(result[0]);
			// Advancing currentposition makes GetHTML skip the character after the delimiting
			// space, the fallback such as '?'.
			currentposition++;
			WriteBuffer();
		}

		private void ProcessUnderlined()
		{
			// Any parameter other than "0", including none, turns the flag on.
			currentstate.FontUnderlined = wordparameter == "0" ? false : true;
		}

		private void ProcessItalic()
		{
			currentstate.FontItalic = wordparameter == "0" ? false : true;
		}

		private void ProcessBackgroundColorCell(String parameter)
		{
		}

		private void ProcessFldInst()
		{
			// Reads the field instruction from the character that ended the word up to the next
			// '}'.
			int end = rtftext.IndexOf('}', currentposition);
			string linkvalue = rtftext.Substring(currentposition, end - currentposition);
			if (linkvalue.Contains("HYPERLINK"))
			{
				currentstate.IsInLinkGroup = true;
				// For HYPERLINK "target" the word, surrounding spaces and quotes are removed,
				// leaving target.
				currentstate.LinkHREF = linkvalue.Replace("HYPERLINK", "").Trim().Trim('"');
				return;
			}
		}

		private void ProcessFldRslt()
		{
			// The result text up to the next '}' is taken whole, and currentposition moves past it
			// so GetHTML does not read it a second time.
			int end = rtftext.IndexOf('}', currentposition);
			string linktext = rtftext.Substring(currentposition, end - currentposition);
			currentstate.IsInLinkGroup = true;
			currentposition += linktext.Length;
			currentstate.LinkText = WebUtility.HtmlEncode(linktext.Trim());
			// HtmlEncode leaves backslashes alone, so \par words inside the link text can still be
			// found and turned into line breaks.
			if (currentstate.LinkText.Contains("\\par"))
			{
				currentstate.LinkText = currentstate.LinkText.Replace("\\par", "<BR>");
			}

			if (currentstate.IsInLinkGroup)
			{
				// Outside a table the link is written at once and the link flag cleared; inside
				// one, the flag stays set until ProcessCell writes the cell, and '}' does not pop
				// the state meanwhile.
				if (!currentstate.InTable)
				{
					if (currentstate.FontName.Length > 0)
					{
						builthtml.Append("<font face=\"").Append(WebUtility.HtmlEncode(currentstate.FontName)).Append("\" style=\"font-size:").Append(currentstate.FontSize).Append("pt;\" >");
					}
					builthtml.Append("<a href=\"").Append(EncodeLinkTarget(currentstate.LinkHREF)).Append("\" >").Append(currentstate.LinkText).Append("</a>");

					if (currentstate.FontName.Length > 0)
					{
						builthtml.Append("</font>");
					}
					currentstate.IsInLinkGroup = false;
				}
				else
				{
					if (currentstate.FontName.Length > 0)
					{
						currentstate.CellContent += "<font face=\"" + WebUtility.HtmlEncode(currentstate.FontName) +
							   "\" style=\"font-size:" + currentstate.FontSize + "pt;\" >";
					}
					currentstate.CellContent += "<a href=\"" + EncodeLinkTarget(currentstate.LinkHREF) + "\" >" + currentstate.LinkText + "</a>";

					if (currentstate.FontName.Length > 0)
					{
						currentstate.CellContent += "</font>";
					}
				}
			}
		}

		private void ProcessLi(string parameter)
		{
			decimal  currentIndent = decimal.Parse(parameter);
			bool bIsInList = IsInListText();
			// \li is in twips and 567 twips are about one centimeter, so \li720 gives 1.27 cm.
			decimal  realigmentIndent = decimal.Round(currentIndent / (decimal )567, 2);
			if ((currentIndent > 0) || (bIsInList && currentIndent == 0))
			{
				// A zero indent inside a list reuses the indent stored by an earlier \li.
				if (bIsInList && currentIndent == 0)
				{
					realigmentIndent = currentstate.lastIndent;
				}

				if (bIsInList)
				{
					// Inserting at index plus 3 turns the most recent "<li>" into "<li
					// style=...>".
					int indexin = builthtml.ToString().LastIndexOf("<li>");
					if (indexin > -1)
					{
						builthtml = builthtml.Insert(indexin + 3, " style=\"margin-left: " + realigmentIndent + "cm;\"");
					}
				}

				else if (currentbuffer.Length > 0 && currentbuffer.ToString() != " " && currentbuffer.ToString() != "\n")
				{
					realigmentIndent = decimal.Round(currentIndent / (decimal )567, 2);
				}

				currentstate.lastIndent = realigmentIndent;

			}
		}

		private void ProcessListText()
		{
			bool firstLi = false;
			// A new "<ul>" is needed when none exists yet or the last one is already closed; this
			// test reads the main output even when the item goes into a cell.
			int GetLastUlOpenindx = builthtml.ToString().LastIndexOf("<ul>");
			int GetLastUlClosedindx = builthtml.ToString().LastIndexOf("</ul>");
			if (GetLastUlOpenindx == -1)
			{
				firstLi = true;
			}
			else if (GetLastUlClosedindx > -1 && GetLastUlOpenindx < GetLastUlClosedindx)  //for the case -> <>p</><>p</>
			{
				firstLi = true;
			}
			currentstate.islisttextenabled = true;
			if (currentstate.CellOpen && currentstate.InTable)
			{
				if (firstLi)
				{
					currentstate.CellContent += "<ul>";
				}
				currentstate.CellContent += "<li>";
			}
			else
			{
				if (firstLi)
				{
					builthtml.Append("<ul>");
				}
				builthtml.Append("<li>");
			}

			// Makes the text after the list-text group use the font that came before the group.
			this.VerifyFontInListText();
		}

		private void ProcessListTable()
		{
			return;
		}

		private void ProcessListOverrideTable()
		{
			return;
		}

		private void ProcessClvertalt()
		{
			currentstate.VAlign = "top";
		}

		private void ProcessClvertalc()
		{
			currentstate.VAlign = "center";
		}

		private void ProcessClvertalb()
		{
			currentstate.VAlign = "bottom";
		}

		private void ProcessPlain()
		{
			//Reset values.
			currentstate.FontBold = "false";
			currentstate.FontUnderlined = false;
			currentstate.FontItalic = false;
			currentstate.FontSize = "12";
			// \plain also resets the font to f0 and the color to entry 0; ProcessF throws when the
			// font table has no f0.
			ProcessF("0");
			ProcessCF("0");
		}

		private void ProcessNestcell()
		{
			// Nested cells share one "<Table>" in the cell content; CloseGroup appends its closing
			// tag when the group ends.
			if (!HasNestedCells)
			{
				currentstate.CellContent += "<Table>";
			}
			currentstate.CellContent += "<td>";
			currentstate.CellContent += "</td>";
			HasNestedCells = true;
		}

		private void ProcessCF(string parameter)
		{
			RTFColor color = null;
			// A \cf number that is not in the color table leaves the current color unchanged.
			if (colorstable.ContainsKey(parameter))
			{
				color = colorstable[parameter];
				currentstate.ColorRed = color.Red;
				currentstate.ColorGreen = color.Green;
				currentstate.ColorBlue = color.Blue;
			}
		}

		private void ProcessFontTbl()
		{
			currentstate.LoadingFonts = true;
		}

		private void ProcessFCharSet(string parameter)
		{
			if (currentstate.LoadingFonts)
			{
				// Outside the font table \fcharset has no effect.
				currentstate.ReadingFontCharSet = true;
			}
		}

		private void ProcessFNill()
		{
		}

		private void ProcessColorTbl()
		{
			currentstate.LoadingColors = true;
		}

		private void ProcessRed(string parameter)
		{
			currentstate.ColorRed = parameter;
			colorpropsreaded = true;
		}

		private void ProcessGreen(string parameter)
		{
			currentstate.ColorGreen = parameter;
			colorpropsreaded = true;
		}

		private void ProcessBlue(string parameter)
		{
			currentstate.ColorBlue = parameter;
			colorpropsreaded = true;
		}

		private void ProcessQl(string parameter)
		{
			currentstate.Align = "left";
		}

		private void ProcessQc(string parameter)
		{
			currentstate.Align = "center";
		}

		private void ProcessQr(string parameter)
		{
			currentstate.Align = "right";
		}

		private void ProcessS(string parameter)
		{
			//Call reset.
			if (parameter == "0" && !currentstate.LoadingFonts && !currentstate.LoadingColors)
			{
				ProcessF("0");
				ProcessCF("0");
				currentstate.FontBold = "false";
			}
		}

		private void ProcessPar()
		{
			bool emptypar = false;
			bInParagraph = false;
			CloseParagraph();

			// The output is unchanged since the previous \par, so this paragraph was empty and
			// gets a line break.
			if (!currentstate.InTable && befbuilthtml == builthtml.ToString())
			{
				emptypar = true;
			}
			else if (currentstate.InTable && befbuilthtml == currentstate.CellContent)
			{
				emptypar = true;
			}

			// A \par outside a table closes a table still open in the main output.
			if (tableisopen && (!currentstate.InTable))
			{
				builthtml.Append("</table><BR>");
				tableisopen = false;
			}
			// In a list, \par closes the open item; when the last item is already closed, it
			// closes the list instead.
			if (IsInListText())
			{
				int GetLastLiClosedindx = builthtml.ToString().LastIndexOf("</li>");
				if (GetLastLiClosedindx == -1)
				{
					builthtml.Append("</li>");
				}
				else
				{
					int GetLastLiOpenIndex = builthtml.ToString().LastIndexOf("<li");
					if (GetLastLiOpenIndex > -1 && GetLastLiOpenIndex > GetLastLiClosedindx)
					{
						builthtml.Append("</li>");
						if (builthtml.ToString().LastIndexOf("<li>") > -1)
						{
							// Reapplies the stored indent to the most recent "<li>" still without
							// a style.
							this.ProcessLi("0");
						}
					}
					else
					{
						builthtml.Append("</ul>");
					}
				}

			}
			if (emptypar)
			{
				if (!currentstate.InTable)
				{
					builthtml.Append("<BR>");
				}
				else
				{
					currentstate.CellContent += "<BR>";
				}
			}


			lastparalign = currentstate.Align;
			// The snapshot comes from the same target the next \par will compare against.
			if (!currentstate.InTable)
			{
				befbuilthtml = builthtml.ToString();
			}
			else
			{
				befbuilthtml = currentstate.CellContent;
			}
		}

		private void ProcessPard()
		{
			//Reset values.
			currentstate.lastIndent = 0;
			currentstate.islisttextenabled = false;
			currentstate.CellOpen = false;
			currentstate.InTable = false;
			currentstate.FontBold = "false";
			currentstate.FontItalic = false;
			currentstate.FontUnderlined = false;
			//Reset state.
			ProcessQl("");
		}

		private void ProcessF(string parameter)
		{
			if (!currentstate.LoadingFonts)
			{
				// Outside the font table \fN selects a font; an unknown number falls back to f0,
				// and KeyNotFoundException follows when f0 is missing too.
				if (fontstable.ContainsKey("f" + parameter))
				{
					currentstate.FontName = fontstable["f" + parameter];
				}
				else
				{
					currentstate.FontName = fontstable["f0"];
				}
			}
			else
			{
				// Inside the font table \fN only names the entry being loaded.
				currentstate.FontLoadIndex = "f" + parameter;
			}
		}

		private void ProcessFS(string parameter)
		{
			// \fs is in half-points and integer division drops the half: 24 gives 12 and 23 gives
			// 11.
			currentstate.FontSize = (int.Parse(parameter) / 2).ToString();
		}

		private void ProcessCelx(string parameter)
		{
			int celw = 0;
			try
			{
				celw = int.Parse(parameter);
			}
			catch
			{
				// An unreadable boundary uses 50 twips, which becomes 3 pixels below.
				celw = 50;
			}
			// \cellx is a right edge in twips from the row start; \cellx1500 then \cellx4500 give
			// 100 px and then 300 - 100 = 200 px.
			celw = (celw / 15) - lastcellwidth;
			currentstate.TableColumnWidths.Add(celw);
			lastcellwidth += celw;
			currentstate.CurrentTableColumns++;
		}

		private void ProcessCell()
		{
			// The first cell of a row opens the table row.
			if (currentstate.CellIndex == 0)
			{
				builthtml.Append("<tr>");
			}

			int iColumnWidth = -1;
			string streamWidthCell = "";
			try
			{
				// A cell index with no width recorded throws here; the catch leaves the width out
				// of the style.
				iColumnWidth = currentstate.TableColumnWidths[currentstate.CellIndex];
				streamWidthCell = "width:" + iColumnWidth + "px;";
			}
			catch
			{
			}

			builthtml.Append("<td style=\"word-break:break-all;vertical-align:").Append(currentstate.VAlign).Append(";").Append(streamWidthCell).Append("\">").Append(currentstate.CellContent).Append("</td>");

			// A link written into this cell ends its link group here.
			if (currentstate.IsInLinkGroup && currentstate.CellContent.Contains("<a href=\""))
			{
				currentstate.IsInLinkGroup = false;
			}
			currentstate.CellOpen = false;
			currentstate.CellContent = "";
		}

		private void ProcessIntbl()
		{
			// ProcessRow sets the index to -1, so the first \intbl of a row gives 0; with 3
			// columns it runs 0, 1, 2 and wraps to 0.
			currentstate.CellIndex++;
			if (currentstate.CellIndex > currentstate.CurrentTableColumns - 1)
			{
				currentstate.CellIndex = 0;
			}
			currentstate.InTable = true;
		}

		private void ProcessB(string parameter)
		{
			if (parameter == "0")
			{
				currentstate.FontBold = "false";
			}
			else
			{
				currentstate.FontBold = "true";
			}

		}

		private void ProcessTRowD()
		{
			currentstate.TableColumnWidths.Clear();
			lastcellwidth = 0;
			// A table tag is opened only when no table context is active, so later rows join the
			// same table.
			if (!currentstate.InTable)
			{
				builthtml.Append("<Table style=\"table-layout:fixed\" border=1 borderwidth=\"0\" cellspacing=\"0\" cellpadding=\"4\" >");
			}
			currentstate.TableCounter++;
			currentstate.InTable = true;
			tableisopen = true;
			currentstate.RowOpen = true;
		}

		private void ProcessRow()
		{
			builthtml.Append("</tr>");
			currentstate.RowOpen = false;
			currentstate.RowIndex++;
			// -1 makes the next \intbl start the new row at cell 0.
			currentstate.CellIndex = -1;
		}

		private string GetHTMLWithFormat(string text)
		{
			string temp = "";

			// Detects a space left after a Unicode fallback '?' so it is written with formatting;
			// it reads two characters back and needs currentposition of at least 2.
			bool isunicode = (text == " " && rtftext[currentposition - 1] == ' ' && rtftext[currentposition - 2] == '?');

			//Check if we are not writing.
			if (writingsuspended)
			{
				return WebUtility.HtmlEncode(text);
			}
			if (text == " ")
			{
				temp = text;
			}

			//Check for alignement.
			if (currentstate.Align != lastparalign ||
			   (tableisopen && currentstate.CellContent == ""))
			{
				temp += "<p style=\"text-align:" + currentstate.Align + ";\" >";
				lastparalign = currentstate.Align;
			}

			// The text comes from currentbuffer rather than the parameter; callers pass the same
			// content. Formatting is applied only once a font name is known.
			if (currentstate.FontName.Length > 0 && (currentbuffer.ToString() != " " || isunicode) && currentbuffer.ToString() != "\n")
			{
				//El usuario abre el template y no colocó un <par> en el RTF
				//en este caso se abre de forma implicita sin margenes
				//ASUMPTION <Par> el primero debe ponerlo el usuario de lo contrario empezara sin 
				//que aparezca la letra.
				if (!this.bInParagraph)
				{
					// Outside a table, text with no open paragraph opens one, with the indent from
					// \li used once and then cleared; inside a list no paragraph is opened.
					if (!currentstate.InTable)
					{
						this.bInParagraph = true;
						if (!IsInListText())
						{
							if (currentstate.lastIndent > 0)
							{
								temp += "<p style=\"text-align:" + currentstate.Align + ";margin-left: " + currentstate.lastIndent.ToString() + "cm;\">";
								currentstate.lastIndent = 0;
							}
							else if (currentstate.CellContent == "")
							{
								temp += "<p style=\"text-align:" + currentstate.Align + ";\">";
							}
						}
					}
					else
					{
						temp += "<p style=\"text-align:" + currentstate.Align + ";\">";
					}
				}

				//Check for bold.
				if (currentstate.FontBold == "true")
				{
					temp += ("<b>");
				}
				//Check for italic.
				if (currentstate.FontItalic)
				{
					temp += "<I>";
				}
				//Check for underlined.
				if (currentstate.FontUnderlined)
				{
					temp += "<U>";
				}

				//Write text.
				temp += ("<span style=\"font-bold:" + currentstate.FontBold +
					";color:rgb(" +
					currentstate.ColorRed + "," +
					currentstate.ColorGreen + "," +
					currentstate.ColorBlue + ");\">");
				temp += ("<font face=\"" + WebUtility.HtmlEncode(currentstate.FontName) +
					"\" style=\"font-size:" + currentstate.FontSize + "pt;\" >");

				temp += WebUtility.HtmlEncode(currentbuffer.ToString());
				temp += ("</font>");
				temp += ("</span>");

				//Check for underlined.
				if (currentstate.FontUnderlined)
				{
					temp += ("</U>");
				}
				//Check for italic.
				if (currentstate.FontItalic)
				{
					temp += ("</I>");
				}
				//Check for bold.
				if (currentstate.FontBold == "true")
				{
					temp += ("</b>");
				}
			}
			else if (text.Trim().Length > 0)
			{
				temp += WebUtility.HtmlEncode(currentbuffer.ToString());
			}
			// Any CR LF pair in the fragment becomes a line break.
			string result = temp.Replace("\r\n", "<BR>");
			return result;
		}

		private string GetHTMLWithFormatForImage(string text)
		{
			string temp = "";

			//Check if we are not writing.
			if (writingsuspended)
			{
				return text;
			}

			//Check for alignement.
			if (currentstate.Align != lastparalign ||
				(tableisopen && currentstate.CellContent == ""))
			{
				temp += "<p style=\"text-align:" + currentstate.Align + ";\" >";
				lastparalign = currentstate.Align;
			}

			// Opens the span and font elements without closing them; WriteBuffer appends the image
			// tag and the closing tags.
			if (currentstate.FontName.Length > 0 && currentbuffer.ToString() != " " && currentbuffer.ToString() != "\n")
			{
				//El usuario abre el template y no colocó un <par> en el RTF
				//en este caso se abre de forma implicita sin margenes
				//ASUMPTION <Par> el primero debe ponerlo el usuario de lo contrario empezara sin 
				//que aparezca la letra.
				if (!this.bInParagraph)
				{
					if (!currentstate.InTable)
					{
						this.bInParagraph = true;
						if (!IsInListText())
						{
							if (currentstate.lastIndent > 0)
							{
								temp += "<p style=\"text-align:" + currentstate.Align + ";margin-left: " + currentstate.lastIndent.ToString() + "cm;\">";
								currentstate.lastIndent = 0;
							}
							else
							{
								temp += "<p style=\"text-align:" + currentstate.Align + ";\">";
							}
						}
					}
					else
					{
						temp += "<p style=\"text-align:" + currentstate.Align + ";\">";
					}
				}

				//Write text.
				temp += ("<span style=\"font-bold:" + currentstate.FontBold +
					";color:rgb(" +
					currentstate.ColorRed + "," +
					currentstate.ColorGreen + "," +
					currentstate.ColorBlue + ");\">");
				temp += ("<font face=\"" + WebUtility.HtmlEncode(currentstate.FontName) +
					"\" style=\"font-size:" + currentstate.FontSize + "pt;\" >");
			}

			string result = temp.Replace("\r\n", "<BR>");
			return result;
		}

		private void WriteBuffer()
		{
			// Nothing is written while the font or color table is being read, or for an empty
			// buffer or a lone CR LF.
			if (currentbuffer.Length > 0 && !currentstate.LoadingFonts && !currentstate.LoadingColors && currentbuffer.ToString() != "\r\n")
			{
				if (!currentstate.IsPictureOpen)
				{//No es imagen
					// Inside a table all text goes to the cell content and is written only when
					// ProcessCell emits the cell.
					if (currentstate.InTable)
					{
						currentstate.CellContent += GetHTMLWithFormat(currentbuffer.ToString());
						return;
					}
					else
					{
						if (tableisopen)
						{
							builthtml.Append("</table>");
							tableisopen = false;
						}
						string cadena = currentbuffer.ToString();
						// A buffer made of only one of these listed marker strings is not written.
						if (!(cadena == "?" || cadena == "? " || cadena == "\uF0B7" || cadena == "·" || cadena == "\uF0A7" || cadena == "\x0001"))
						{
							if (cadena.Contains("**[") || cadena.Contains("**]"))
							{
								// "**[" and "**]" in the text are written as literal braces.
								currentbuffer = currentbuffer.Replace("**[", "{").Replace("**]", "}");
							}
							builthtml.Append(GetHTMLWithFormat(currentbuffer.ToString()));
						}
					}
				}
				else
				{
					string cadena = string.Empty;
					//Construir imagen ya qu btemp si es uan imagen
					byte[] bytes = Decode(currentbuffer.ToString());
					MemoryStream ms = new MemoryStream(bytes, 0, bytes.Length, true, true);
					this.imagestreams.Add(ms);
					// The cid is the picture's number, padded to seven digits, so the first
					// picture gets "cid:0000001".
					string cid = "cid:" + imagestreams.Count.ToString().PadLeft(7, '0');
					cadena = "<img src=\"" + cid + "\" width=" + currentstate.PictureWidth
								   + " height=" + currentstate.PictureHeight + " >";
					currentstate.IsPictureOpen = false;
					currentbuffer = new StringBuilder();

					if (currentstate.InTable)
					{
						currentstate.CellContent += GetHTMLWithFormatForImage("");
						currentstate.CellContent += cadena;
						currentstate.CellContent += "</font>";
						currentstate.CellContent += ("</span>");
					}
					else
					{
						builthtml.Append(cadena);
					}
				}
			}
		}

		private static string EncodeLinkTarget(string href)
		{
			// The scheme test ignores whitespace, control characters and quotes, so " java
			// script:..." still counts as javascript: and becomes "#".
			string compact = Regex.Replace(href ?? string.Empty, "[\\s\\x00-\\x1F\"']", "");
			if (compact.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase) ||
				compact.StartsWith("vbscript:", StringComparison.OrdinalIgnoreCase))
			{
				return "#";
			}
			// The unmodified href is returned, HTML-encoded for use inside a quoted attribute.
			return WebUtility.HtmlEncode(href);
		}

		//Recibe la cadena y la reversa
		private string ReverseString(string sText)
		{
			// Reverses the string char by char so a regex can search backward from a position by
			// matching the reversed text.
			char[] ar = sText.ToCharArray();
			Array.Reverse(ar);
			return new string(ar);
		}

		#endregion
	}
}
