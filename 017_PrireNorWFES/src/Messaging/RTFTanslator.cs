/*
 * Converts an RTF string into an HTML document string in a single pass over the characters, and
 * collects any embedded pictures as byte streams for the caller to attach by content ID. The
 * constructor pre-processes the text, and GetHTML then walks it, splitting it into control words,
 * plain text and braces. Each control word goes to a Process* handler that updates the current
 * RTFState or appends markup. Braces push and pop cloned RTFState objects, so formatting set
 * inside a group does not leak out of it. Plain text builds up in currentbuffer and is flushed
 * through WriteBuffer either into the body (builthtml) or into the open table cell (CellContent).
 * Much of the paragraph, list and table logic decides what to emit by looking back at the HTML
 * already built, so handlers depend on the output produced by earlier ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace PrireNor.WFES.Messaging
{
    /// <summary>
    /// Translates rtf codes into plain HTML.
    /// </summary>
    public class RTFTanslator
    {
        /// <summary>
        /// RTF text to translate
        /// </summary>
        string rtftext = "";

        /// <summary>
        /// Contains the current parsing state.
        /// </summary>
        RTFState currentstate = new RTFState();
        /// <summary>
        /// Holds the saved parent states, one per open group: '{' pushes the current state and
        /// works on a clone, and '}' restores the parent unless the closing group is a link group.
        /// </summary>
        Stack<RTFState> statesstack = new Stack<RTFState>();

        /// <summary>
        /// Indicates that a new rtf control word was found
        /// </summary>
        bool wordopen;

        /// <summary>
        /// Parameter of current rtf control word
        /// </summary>
        string wordparameter = "";

        /// <summary>
        /// Occurs when in table cells
        /// </summary>
        bool HasNestedCells;

        /// <summary>
        /// Highest character index already consumed. The main loop only handles an index greater
        /// than this, so a handler that increments it makes the loop skip the next character.
        /// </summary>
        int currentposition;

        /// <summary>
        /// Index of the character being parsed.
        /// </summary>
        int icurrentindex;

        /// <summary>
        /// Indicates that an html table was opened and not yet closed.
        /// </summary>
        bool tableisopen;

        /// <summary>
        /// Accumulated width of the cells in the current row.
        /// </summary>
        int lastcellwidth;

        /// <summary>
        /// Indicates that writing is suspended by the rtf text.
        /// </summary>
        bool writingsuspended;

        /// <summary>
        /// \cf command receives an index, where the html color is stored.
        /// </summary>
        bool colorpropsreaded;

        /// <summary>
        /// This string will receive all html translated text 
        /// </summary>
        string builthtml = "<META HTTP-EQUIV=\"Content-Type\" CONTENT=\"text/html; charset=utf-8\"><html><header><style>p{margin-top: 0;margin-bottom: 0;line-height: 100%}ul,li{padding: 0px;margin: 0px;margin-top: 0;margin-bottom: 0}</style></header><body>";

        /// <summary>
        /// Stores the text in case we need to use unicode to draw a character.
        /// </summary>
        string currentbuffer = "";

        /// <summary>
        /// Table that always saves parsed colors.
        /// </summary>
        Dictionary<string, RTFColor> colorstable = new Dictionary<string, RTFColor>();

        /// <summary>
        /// Table that saves parsed fonts.
        /// </summary>
        Dictionary<string, string> fontstable = new Dictionary<string, string>();

        /// <summary>
        /// Allows us to avoid adding multiple new lines in case NewLine character is find multiple times.
        /// </summary>
        string lastparalign = "left";

        /// <summary>
        /// Builhtml value before we add new information to text, it is useful to know if we are adding a new paragraph or we are adding new content
        /// to an already open paragraph
        /// </summary>
        private string befbuilthtml = string.Empty;

        /// <summary>
        /// Stores the stream with each image to put in the email.
        /// </summary>
        private List<Stream> imagestreams = new List<Stream>();

        /// <summary>
        /// Images stream
        /// </summary>
        public List<Stream> ImageStreams
        {
            get { return imagestreams; }
            set { imagestreams = value; }
        }

        /// <summary>
        /// Stores the file extension for each image in the email.
        /// </summary>
        private List<string> imageFileExtesion = new List<string>();

        /// <summary>
        /// Images file extension
        /// </summary>
        public List<string> ImageFileExtesion
        {
            get { return imageFileExtesion; }
            set { imageFileExtesion = value; }
        }

        /// <summary>
        /// loads the rtf text into the processor, so parsing can start.
        /// </summary>
        /// <param name="textToTranslate">Rtf text to convert to html.</param>
        public RTFTanslator(string textToTranslate)
        {
            // Hex escapes of the form \'hh are turned into characters before anything else, so the
            // main loop never sees them as control words.
            textToTranslate = this.HTMLCode(textToTranslate);
            this.rtftext = textToTranslate;

            //Remove line return character
            // ? Only a rtf text include a line return character at end
            // After a \\n there are characters \u (Unicode character) so make sure that
            // ? only is for RTF text
            //Check for rtf escaped chars
            Regex searchScapedChars = new Regex(@"\\u([0-9A-Fa-f]{4}) ?");
            MatchCollection scapedCharacters = searchScapedChars.Matches(this.rtftext);

            if (scapedCharacters.Count > 0)
            {
                // This is a literal string replace, not a regex: each exact sequence CR, LF, '?'
                // becomes '?', so the '?' that follows a break does not get a space in front of it
                // from the next step.
                this.rtftext = rtftext.Replace("\r\n?", "?");
            }

            // Line breaks become spaces because the parser treats a space as the end of a control
            // word, so a word split across a line still terminates there.
            this.rtftext = this.rtftext.Replace("\r\n", " ");
            this.rtftext = this.rtftext.Replace("\n", " ");
        }

        /// <summary>
        /// Determines the value of the rtf \'## sequence.
        /// </summary>
        /// <param name="rtfCharCode">Raw RTF code.</param>
        /// <returns>Char that matches the given rtf code, question mark if no char matches.</returns>
        public string GetCharValue(string rtfCharCode)
        {
            try
            {
                // Strips the \' prefix, parses the remaining two hex digits, and takes the first
                // char that Encoding.Default decodes from the int's bytes; the result depends on
                // the process's default encoding. Any parse or decode exception yields "?".
                byte[] imgbytes = BitConverter.GetBytes(Int32.Parse(rtfCharCode.Replace("\\'", ""), System.Globalization.NumberStyles.HexNumber));
                char[] str = System.Text.Encoding.Default.GetChars(imgbytes);

                return str[0].ToString();
            }
            catch
            {
                return "?";
            }
        }

        /// <summary>
        /// Determines the value of the rtf \'## sequence.
        /// </summary>
        /// <param name="rtfCharCode">Raw RTF code.</param>
        /// <returns>Char that matches the given html code, question mark if no char matches.</returns>
        public string HTMLCode(string strRTFCode)
        {
            // Each matched two-digit escape is replaced throughout the string with GetCharValue's
            // result, so a repeated escape is rewritten on its first match and later matches of
            // the same text find nothing left to replace.
            string sTemp = strRTFCode;
            // find all the \'## ocurense in the code and replace them with its corrects representations
            foreach (Match match in Regex.Matches(sTemp, @"\\\'([0-9]|[a-f]|[A-F])([0-9]|[a-f]|[A-F])"))
            {
                sTemp = sTemp.Replace(match.Value, this.GetCharValue(match.Value));
            }

            return sTemp;
        }

        /// <summary>
        /// Parses the loaded rtf code, and produces HTML output.
        /// </summary>
        /// <returns>String containing HTML output from parsed rtf code.</returns>
        public string GetHTML()
        {
            int i = 0;


            // VML image src values are swapped for tokens before parsing and put back by
            // RestoreVMLImagesSrc after the loop.
            ReplaceVMLImagesSrc();
            // The bound is re-read from rtftext on every pass because VerifyFontInListText can
            // insert text into rtftext ahead of the current index during the loop, and that
            // inserted text is then parsed too.
            for (i = 0; i < this.rtftext.Length; i++)
            {
                this.icurrentindex = i;

                if (i > currentposition)
                {
                    //Increase position
                    currentposition = i;

                    // Tabs become four spaces of body output, except while a font or color table
                    // is being read.
                    if (this.rtftext[i] == '\t')
                    {
                        if (!currentstate.LoadingFonts && !currentstate.LoadingColors)
                        {
                            this.builthtml += "    ";
                        }
                    }
                    else if (this.rtftext[i] == ';')
                    {
                        // A semicolon ends a control word as well, so a pending word is processed
                        // first; wordopen and the buffer are not reset here, so the semicolon
                        // handler sees the word as still open.
                        if (this.wordopen)
                        {
                            this.ProcessWord(this.currentbuffer, this.wordparameter);
                        }

                        ProcessSemicolon();
                    }
                    else if ((this.rtftext[i] == '{') && (!this.writingsuspended))
                    {
                        // A brace preceded by a backslash is literal text: the preceding '\'
                        // opened a word with an empty buffer, and here the brace becomes the
                        // buffer and the word is cancelled.
                        if ((i > 0) && (this.rtftext[i - 1] == '\\'))
                        {
                            this.currentbuffer += this.rtftext[i];
                            this.wordopen = false;
                        }
                        else
                        {
                            if (this.wordopen)
                            {
                                this.ProcessWord(this.currentbuffer, this.wordparameter);
                                this.currentbuffer = "";
                                this.wordopen = false;
                            }

                            // The push must come before OpenGroup so that the font-group flag is
                            // set on the child's clone and not on the state that the matching '}'
                            // restores.
                            this.PushState();
                            this.OpenGroup();
                        }
                    }
                    else if ((this.rtftext[i] == '}') && (!this.writingsuspended))
                    {
                        if ((i > 0) && (this.rtftext[i - 1] == '\\'))
                        {
                            this.currentbuffer += this.rtftext[i];
                            this.wordopen = false;
                        }
                        else
                        {
                            // A buffer holding only "}" is an escaped brace that was collected
                            // just before; it is flushed now because the group is about to close.
                            if (this.currentbuffer == "}")
                            {
                                if (!currentstate.LoadingFonts)
                                {
                                    this.WriteBuffer();
                                }
                            }

                            // CloseGroup reads flags from the closing group's state before
                            // PopState replaces the current state with the parent.
                            RTFState groupState = this.currentstate;
                            this.CloseGroup(groupState);

                            // A group whose state has IsInLinkGroup set is not popped, so the link
                            // state set by \fldinst stays current for the following \fldrslt
                            // group.
                            if (!groupState.IsInLinkGroup)
                            {
                                this.PopState();
                            }

                            this.currentbuffer = "";
                        }
                    }
                    else if ((this.rtftext[i] == '\\') && (!this.wordopen))
                    {
                        // A backslash outside a word flushes any pending text, then starts
                        // collecting a new control word with an empty name and parameter.
                        this.WriteBuffer();
                        this.wordopen = true;
                        this.currentbuffer = "";
                        this.wordparameter = "";
                    }
                    else if ((this.rtftext[i] == '\\') && (this.wordopen))
                    {
                        // Two backslashes in a row are an escaped backslash and become literal
                        // text; otherwise the backslash ends the current word and immediately
                        // starts the next one, so wordopen stays true.
                        if (this.rtftext[i - 1] == '\\')
                        {
                            this.currentbuffer += "\\";
                            this.wordopen = false;
                        }
                        else
                        {
                            this.ProcessWord(this.currentbuffer, this.wordparameter);
                            this.currentbuffer = "";
                            this.wordparameter = "";
                        }
                    }
                    else if ((this.rtftext[i] == ' ') && (this.wordopen))
                    {
                        // The space that ends a control word is consumed as a delimiter and is not
                        // added to the text.
                        this.ProcessWord(this.currentbuffer, this.wordparameter);
                        this.wordopen = false;
                        this.currentbuffer = "";
                    }
                    else if ((Char.IsDigit(this.rtftext[i])) && (this.wordopen))
                    {
                        // The first digit after a letter starts a new parameter, and later digits
                        // append to it. For "\fs24", the name is "fs" and the parameter is "24". A
                        // '-' is not a digit, so it goes into the name buffer.
                        if (!Char.IsDigit(this.rtftext[i - 1]))
                        {
                            this.wordparameter = Char.ToString(this.rtftext[i]);
                        }
                        else
                        {
                            this.wordparameter += Char.ToString(this.rtftext[i]);
                        }
                    }
                    //Picture code starts here.
                    else if (this.currentstate.IsPictureOpen && !this.wordopen)
                    {
                        // Once \pict has set IsPictureOpen, everything up to the next '}' is taken
                        // as the hex image data and flushed as one picture. Assigning i to the
                        // brace's index lets the loop's own increment move past the brace itself.
                        int pictureEndPosition = rtftext.IndexOf('}', i);

                        this.currentbuffer = this.rtftext.Substring(i, pictureEndPosition - i);
                        this.WriteBuffer();

                        //Prevent repeated \p
                        i = pictureEndPosition;
                    }
                    //Picture code ends here.
                    else
                    {
                        // Ordinary characters accumulate in the buffer. While a font charset is
                        // being read, the text collected so far (the font name that follows
                        // \fcharsetN) is also kept as LastFontCharset for CloseGroup to store.
                        this.currentbuffer += this.rtftext[i];

                        //If we are reading a font char set and found an alphabet character, store it in 
                        //state.
                        if (this.currentstate.ReadingFontCharSet)
                        {
                            this.currentstate.LastFontCharset = this.currentbuffer;
                        }
                    }
                }
            }

            // The tokens are restored in both rtftext and the output before extensions are
            // scanned, so the extension regexes see the text with its original values.
            this.RestoreVMLImagesSrc();

            // Extensions are found by regex after parsing. If the short-window pattern finds fewer
            // of them than there are decoded images, the unbounded pattern is run instead, so that
            // index n can pair with image n.
            GetAllImagesExtension();
            if (imagestreams.Count > ImageFileExtesion.Count)
                GetAllImagesExtensionOld();

            //Close a failed unordered list
            if (this.IsInListText())
            {
                // IsInListText looks only at builthtml, so a list left open in the body is closed
                // before the document is finished.
                this.builthtml += "</ul>";
            }

            this.builthtml += "</body></html>";

            return this.builthtml;
        }

        /// <summary>
        /// A semicolon can mean multiple things, for instance the end of a fonttable or colortable entry.
        /// </summary>
        public void ProcessSemicolon()
        {
            // Inside a font entry the semicolon only ends charset reading. Inside the color table
            // it commits one color entry. Anywhere else it is literal text, unless a control word
            // is still open.
            if (this.currentstate.ReadingFontCharSet)
            {
                this.currentstate.ReadingFontCharSet = false;
            }
            else
            {
                if (this.currentstate.LoadingColors)
                {
                    if (this.colorpropsreaded)
                    {
                        // Entries are keyed by their ordinal as a string, matching the \cf
                        // parameter. For example, in ";\red255\green0\blue0;" the second entry
                        // gets key "1".
                        this.colorstable.Add(this.colorstable.Count.ToString(), new RTFColor(this.currentstate.ColorRed, this.currentstate.ColorGreen, this.currentstate.ColorBlue));
                    }
                    else
                    {
                        // The first entry, with no components, is stored as black under "0".
                        // colorpropsreaded is never cleared, so this branch can run only before
                        // the first \red, \green or \blue is seen.
                        this.colorstable.Add("0", new RTFColor("0", "0", "0"));
                    }
                }
                else if (!this.wordopen)
                {
                    // A semicolon seen while a word is still open (see the main loop) is dropped
                    // instead of being added to the text.
                    this.currentbuffer += ";";
                }
            }
        }

        /// <summary>
        /// Process the open curly bracket command in the unicode parser.
        /// </summary>
        public void OpenGroup()
        {
            // Inside \fonttbl, each nested group is a single font entry, and this flag makes
            // CloseGroup record it.
            if (this.currentstate.LoadingFonts)
            {
                this.currentstate.IsFontGroup = true;
            }
        }

        /// <summary>
        /// Process the close curly bracket command in the unicode parser.
        /// </summary>
        public void CloseGroup(RTFState groupState)
        {
            // Runs on the closing group's own state before it is popped. Closing a font entry
            // stores its index and name once, so a duplicate index keeps the first name. Closing
            // any other group inside the font table ends font loading.
            if (this.currentstate.LoadingFonts)
            {
                if (groupState.IsFontGroup)
                {
                    if (!this.fontstable.ContainsKey(groupState.FontLoadIndex))
                    {                       
                        // For the first font, when no text followed \fcharset, the buffer still
                        // holding the entry's text is used as the name.
                        if (this.fontstable.Count == 0 && this.currentstate.LastFontCharset.Length == 0)
                        {
                            this.currentstate.LastFontCharset = this.currentbuffer;
                        }

                        this.fontstable.Add(groupState.FontLoadIndex, this.currentstate.LastFontCharset);
                    }

                    this.currentstate.IsFontGroup = false;
                }
                else
                {
                    // The brace that closes the \fonttbl group itself has no font-group flag, so
                    // it reaches this branch.
                    this.currentstate.LoadingFonts = false;
                }
            }
            else
            {
                if (this.currentstate.LoadingColors)
                {
                    // When the color table group closes, color loading stops and color entry 0 is
                    // applied as the current color.
                    this.currentstate.LoadingColors = false;
                    this.ProcessCF("0");
                }
            }

            if (this.HasNestedCells)
            {
                this.currentstate.CellContent += "</table>";
                this.HasNestedCells = false;
            }
        }

        #region Standard html tag constructors

        private string CreateHTMLTagWithFormat(string tagName)
        {
            // Concatenates the current state's properties into one inline style attribute and
            // returns an opening tag with that style for the given tag name.
            string sStyle = "";
            sStyle += "align:" + this.currentstate.Align + ";";
            sStyle += "font-name:" + this.currentstate.FontName + ";";
            sStyle += "font-size:" + this.currentstate.FontSize + ";";
            sStyle += "font-color:" + this.currentstate.TextColor + ";";
            sStyle += "align:" + this.currentstate.Align + ";";
            sStyle += "vertical-align:" + this.currentstate.VAlign + ";";
            sStyle += "width:" + this.currentstate.CurrentWidth + ";";
            sStyle += "height:" + this.currentstate.CurrentHeight + ";";
            sStyle += "align:" + this.currentstate.Align + ";";

            string sTag = "<" + tagName + " style=\"" + sStyle + "\" >";

            return sTag;
        }

        #endregion END Standard html tag contructors

        #region RTF Word Processors

        /// <summary>
        /// Process all RTF words.
        /// </summary>
        /// <param name="currentWord"></param>
        /// <param name="parameter"></param>
        private void ProcessWord(string currentWord, string parameter)
        {

            // Dispatches on the exact control word name. Names not listed here are ignored, so
            // their parameters and following text get no special treatment.
            currentWord = currentWord.Replace("\n", "");
            // This first chain is independent of the chain below, so a name goes through both;
            // none of these three names matches anything in the second chain.
            if (currentWord == "i")
            {
                this.ProcessItalic();
            }
            else if (currentWord == "u")
            {
                this.ProcessUnicode(parameter);
            }
            else if (currentWord == "uldb")
            {
                this.ProcessUnderlined();
            }

            // The parameter is passed as a string of digits, or as "" when the word had none, and
            // each handler interprets it.
            if (currentWord == "clvertalt")
            {
                this.ProcessClvertalt();
            }
            else if (currentWord == "clvertalc")
            {
                this.ProcessClvertalc();
            }
            else if (currentWord == "clvertalb")
            {
                this.ProcessClvertalb();
            }
            else if (currentWord == "cf")
            {
                this.ProcessCF(parameter);
            }
            else if (currentWord == "fonttbl")
            {
                this.ProcessFontTbl();
            }
            else if (currentWord == "fnill")
            {
                this.ProcessFNill();
            }
            else if (currentWord == "fnil")
            {
                this.ProcessFNill();
            }
            else if (currentWord == "colortbl")
            {
                this.ProcessColorTbl();
            }
            else if (currentWord == "red")
            {
                this.ProcessRed(parameter);
            }
            else if (currentWord == "green")
            {
                this.ProcessGreen(parameter);
            }
            else if (currentWord == "blue")
            {
                this.ProcessBlue(parameter);
            }
            else if (currentWord == "ql")
            {
                this.ProcessQl(parameter);
            }
            else if (currentWord == "qc")
            {
                this.ProcessQc(parameter);
            }
            else if (currentWord == "qr")
            {
                this.ProcessQr(parameter);
            }
            else if (currentWord == "s")
            {
                this.ProcessS(parameter);
            }
            else if (currentWord == "par")
            {
                this.ProcessPar();
            }
            else if (currentWord == "fcharset")
            {
                this.ProcessFCharSet(parameter);
            }
            else if (currentWord == "pard")
            {
                this.ProcessPard();
            }
            else if (currentWord == "f")
            {
                this.ProcessF(parameter);
            }
            else if (currentWord == "fs")
            {
                this.ProcessFS(parameter);
            }
            else if (currentWord == "cellx")
            {
                this.ProcessCelx(parameter);
            }
            else if (currentWord == "cell")
            {
                this.ProcessCell();

            }
            else if (currentWord == "intbl")
            {
                this.ProcessIntbl();
            }
            else if (currentWord == "b")
            {
                this.ProcessB(parameter);
            }
            else if (currentWord == "trowd")
            {
                this.ProcessTRowD();
            }
            else if (currentWord == "row")
            {
                this.ProcessRow();
            }
            else if (currentWord == "plain")
            {
                this.ProcessPlain();
            }
            else if (currentWord == "listtable")
            {
                this.ProcessListTable();
            }
            else if (currentWord == "listoverridetable")
            {
                this.ProcessListOverrideTable();
            }
            else if (currentWord == "listtext")
            {
                this.ProcessListText();
            }
            else if (currentWord == "li")
            {
                this.ProcessLi(parameter);
            }
            else if (currentWord == "fldinst")
            {
                this.ProcessFldInst();
            }
            else if (currentWord == "fldrslt")
            {
                this.ProcessFldRslt();
            }
            else if (currentWord == "clcbpat")
            {
                this.ProcessBackgroundColorCell(parameter);
            }
            else if (currentWord == "pict")
            {
                this.ProcessPict();
            }
            else if (currentWord == "picwgoal")
            {
                this.ProcessPictWGoal(parameter);
            }
            else if (currentWord == "pichgoal")
            {
                this.ProcessPictHGoal(parameter);
            }
            else if (currentWord == "picscalex")
            {
                this.ProcessPictScaleX(parameter);
            }
            else if (currentWord == "picscaley")
            {
                this.ProcessPictScaleY(parameter);
            }
            else if (currentWord == "suspendwriting")
            {
                // While writing is suspended, braces are treated as plain characters, and
                // GetHTMLWithFormat returns buffers unformatted.
                this.writingsuspended = true;
            }
            else if (currentWord == "resumewriting")
            {
                this.writingsuspended = false;
            }
        }

        /// <summary>
        /// This is the scale of the image.
        /// </summary>
        /// <param name="parameter"></param>
        private void ProcessPictScaleY(string parameter)
        {
            // Scales the height already set, as a percentage with a decimal intermediate. For
            // example, 100 px with \picscaley50 gives 50. A later \pichgoal overwrites the result,
            // so the word order matters.
            this.currentstate.PictureHeight = Convert.ToInt32(this.currentstate.PictureHeight * Convert.ToDecimal(parameter) / 100);
        }

        /// <summary>
        /// This is the scale of the image
        /// </summary>
        /// <param name="parameter"></param>
        private void ProcessPictScaleX(string parameter)
        {
            this.currentstate.PictureWidth = Convert.ToInt32(this.currentstate.PictureWidth * Convert.ToDecimal(parameter) / 100);
        }

        /// <summary>
        /// Height of the image.
        /// </summary>
        /// <param name="parameter"></param>
        private void ProcessPictHGoal(string parameter)
        {
            // Multiplies the goal size by one fifteenth and rounds to the nearest int, following
            // the 15-twips-per-pixel rule stated in ProcessCelx. For example, \pichgoal1500 gives
            // 100.0000005, which rounds to 100.
            this.currentstate.PictureHeight = Convert.ToInt32(Convert.ToDecimal(parameter) * .066666667M);
        }

        /// <summary>
        /// Width of the pict tag.
        /// </summary>
        /// <param name="parameter"></param>
        private void ProcessPictWGoal(string parameter)
        {
            this.currentstate.PictureWidth = Convert.ToInt32(Convert.ToDecimal(parameter) * .066666667M);
        }

        private void ProcessPict()
        {
            // Marks the state so that the main loop treats the next run of non-word text as hex
            // picture data.
            this.currentstate.IsPictureOpen = true;
        }

        /// <summary>
        /// Parse the unicode character.
        /// </summary>
        /// <param name="parameter"></param>
        private void ProcessUnicode(string parameter)
        {
            byte[] imgbytes = BitConverter.GetBytes(Convert.ToInt32(parameter));
            char[] str = System.Text.Encoding.Unicode.GetChars(imgbytes);

            this.currentbuffer = "";
            this.currentbuffer += str[0];
            this.currentposition++;
            this.WriteBuffer();
        }

        /// <summary>
        /// Process underlined text.
        /// </summary>
        private void ProcessUnderlined()
        {
            this.currentstate.FontUnderlined = (this.wordparameter == "0") ? false : true;
        }

        /// <summary>
        /// Process italic command.
        /// </summary>
        private void ProcessItalic()
        {
            this.currentstate.FontItalic = (this.wordparameter == "0") ? false : true;
        }

        /// <summary>
        /// Process the \clcbpat command
        /// </summary>
        private void ProcessBackgroundColorCell(string parameter)
        {
        }

        /// <summary>
        /// Starts processing a link group.
        /// </summary>
        private void ProcessFldInst()
        {
            // Looks ahead from the current position to the next '}' without consuming anything, so
            // the field instruction text is still parsed normally afterwards. The slice must
            // contain HYPERLINK for link state to be set.
            int fieldEndPosition = this.rtftext.IndexOf('}', this.currentposition);
            string fieldText = this.rtftext.Substring(this.currentposition, fieldEndPosition - this.currentposition);

            if (fieldText.Contains("HYPERLINK"))
            {
                this.currentstate.IsInLinkGroup = true;
                // The URL is whatever is left after removing the keyword, trimming spaces and then
                // quotes. For example, ` HYPERLINK "target" ` gives target.
                this.currentstate.LinkHREF = fieldText.Replace("HYPERLINK", "").Trim().Trim('"');
            }
        }

        /// <summary>
        /// Process a link group result.
        /// </summary>
        private void ProcessFldRslt()
        {
            // Writes the whole anchor at once, using the text up to the next '}' as the link text
            // and the href saved by \fldinst, wrapped in a font tag when a font name is set.
            int fieldEndPosition = this.rtftext.IndexOf('}', this.currentposition);

            string fieldText = this.rtftext.Substring(this.currentposition, fieldEndPosition - this.currentposition);

            this.currentstate.IsInLinkGroup = true;
            this.currentstate.LinkText = fieldText.Trim();

            if (this.currentstate.IsInLinkGroup)
            {
                if (!this.currentstate.InTable)
                {
                    if (this.currentstate.FontName.Length > 0)
                    {
                        this.builthtml += "<font face=\"" + this.currentstate.FontName + "\" style=\"font-size:" + this.currentstate.FontSize + "pt;\" >";
                    }

                    // Outside a table the anchor goes to the body, and inside one it goes to the
                    // open cell.
                    this.builthtml += "<a href=\"" + this.currentstate.LinkHREF + "\" >" + this.currentstate.LinkText + "</a>";

                    if (this.currentstate.FontName.Length > 0)
                    {
                        this.builthtml += "</font>";
                    }
                }
                else
                {
                    if (this.currentstate.FontName.Length > 0)
                    {
                        this.currentstate.CellContent += "<font face=\"" + this.currentstate.FontName + "\" style=\"font-size:" + this.currentstate.FontSize + "pt;\" >";
                    }

                    this.currentstate.CellContent += "<a href=\"" + this.currentstate.LinkHREF + "\" >" + this.currentstate.LinkText + "</a>";

                    if (this.currentstate.FontName.Length > 0)
                    {
                        this.currentstate.CellContent += "</font>";
                    }
                }

                this.currentstate.IsInLinkGroup = false;
            }
        }

        /// <summary>
        /// Process HTML list item.
        /// </summary>
        /// <param name="parameter"></param>
        private void ProcessLi(string parameter)
        {
            // The parameter is divided by 567, rounded to two places and used as a cm margin. For
            // example, \li1134 gives 2.00cm. \li0 inside a list reuses the last indent, and 0
            // outside a list does nothing.
            decimal indentNumber = decimal.Parse(parameter);
            bool isinListText = this.IsInListText();
            decimal indentConvert = decimal.Round((indentNumber / 567), 2);

            if (indentNumber > 0 || (isinListText && indentNumber == 0))
            {
                if (isinListText && indentNumber == 0)
                {
                    indentConvert = this.currentstate.lastIndent;
                }

                if (isinListText)
                {
                    // Inserting at the index plus 3 lands right after "<li", so the last list item
                    // becomes <li style="margin-left: 2.00cm;">.
                    int positionForIndent = this.builthtml.LastIndexOf("<li>");

                    if (positionForIndent > -1)
                    {
                        this.builthtml = this.builthtml.Insert(positionForIndent + 3, " style=\"margin-left: " + indentConvert + "cm;\"");
                    }
                }
                else
                {
                    if ((this.currentbuffer.Length > 0) && (this.currentbuffer != " ") && (this.currentbuffer != "\n"))
                    {
                        indentConvert = decimal.Round((indentNumber / 567), 2);
                    }
                }

                this.currentstate.lastIndent = indentConvert;
            }
        }

        /// <summary>
        /// Process the \listtext command, in html it generates either an ordered or unordered list.
        /// </summary>
        private void ProcessListText()
        {
            // A new <ul> is needed when none has been written yet, or when the last one has
            // already been closed.
            bool createul = false;
            int ultagposition = this.builthtml.LastIndexOf("<ul>");
            int ulclosingposition = this.builthtml.LastIndexOf("</ul>");

            //This means we need to create the UL tag.
            if (ultagposition == -1)
            {
                createul = true;
            }
            else
            {
                if ((ulclosingposition > -1) && (ultagposition < ulclosingposition))
                {
                    createul = true;
                }
            }

            this.currentstate.islisttextenabled = true;

            // Inside an open table cell, the list markup goes to CellContent, but the ul check
            // above always looks at builthtml.
            if (this.currentstate.CellOpen && this.currentstate.InTable)
            {
                if (createul)
                {
                    this.currentstate.CellContent += "<ul>";
                }

                this.currentstate.CellContent += "<li>";
            }
            else
            {
                if (createul)
                {
                    this.builthtml += "<ul>";
                }

                this.builthtml += "<li>";
            }

            // Called after the <li> is written, so any font word it inserts into rtftext is parsed
            // as part of the item's text.
            this.VerifyFontInListText();
        }

        /// <summary>
        /// Process the \listtable command.
        /// </summary>
        private void ProcessListTable()
        {

        }

        /// <summary>
        /// Process the \listoverridetable command.
        /// </summary>
        private void ProcessListOverrideTable()
        {

        }
        
        /// <summary>
        /// Process clvertalt command
        /// </summary>
        private void ProcessClvertalt()
        {
            this.currentstate.VAlign = "top";
        }

        /// <summary>
        /// Process clvertalc command
        /// </summary>
        private void ProcessClvertalc()
        {
            this.currentstate.VAlign = "center";
        }

        /// <summary>
        /// Process clvertalb command
        /// </summary>
        private void ProcessClvertalb()
        {
            this.currentstate.VAlign = "bottom";
        }

        /// <summary>
        /// Process plain command
        /// </summary>
        private void ProcessPlain()
        {
            // Resets character formatting to defaults: size "12", font f0 (or no name if f0 is
            // unknown), and color entry 0 if the color table has one.
            this.currentstate.FontBold = "false";
            this.currentstate.FontUnderlined = false;
            this.currentstate.FontItalic = false;
            this.currentstate.FontSize = "12";

            this.ProcessF("0");
            this.ProcessCF("0");
        }

        /// <summary>
        /// Process the \nestcell command, for unordered lists.
        /// </summary>
        private void ProcessNestcell()
        {
            //If it is the first cell.
            if (!this.HasNestedCells)
            {
                // Wraps the first nested cell's markup in a table, and later calls only add cells;
                // CloseGroup appends the closing tag and clears the flag.
                this.currentstate.CellContent += "<Table>";
            }

            this.currentstate.CellContent += "<td>";
            this.currentstate.CellContent += "</td>";
            this.HasNestedCells = true;
        }

        /// <summary>
        /// Process \cf command, calls color table to produce appropriated color.
        /// </summary>
        /// <param name="parameter"></param>
        private void ProcessCF(string parameter)
        {
            RTFColor color = null;

            // An index missing from the color table leaves the current color unchanged.
            if (this.colorstable.ContainsKey(parameter))
            {
                color = this.colorstable[parameter];
                this.currentstate.ColorRed = color.Red;
                this.currentstate.ColorGreen = color.Green;
                this.currentstate.ColorBlue = color.Blue;
            }
        }

        /// <summary>
        /// Process fonttbl command.
        /// </summary>
        private void ProcessFontTbl()
        {
            // Font loading stays on in this state until CloseGroup sees a non-entry group close
            // inside the table.
            this.currentstate.LoadingFonts = true;
        }

        /// <summary>
        /// Process character charset.
        /// </summary>
        /// <param name="parameter"></param>
        private void ProcessFCharSet(string parameter)
        {
            // Outside the font table \fcharset is ignored. Inside it, the text that follows, up to
            // the next semicolon, is captured as the font's name.
            if (this.currentstate.LoadingFonts)
            {
                this.currentstate.ReadingFontCharSet = true;
            }
        }

        /// <summary>
        /// Process \fnil command.
        /// </summary>
        private void ProcessFNill()
        {

        }

        /// <summary>
        /// Process the color table command.
        /// </summary>
        private void ProcessColorTbl()
        {
            // Turning this on makes semicolons commit color entries and suppresses text output
            // until the group closes.
            this.currentstate.LoadingColors = true;
        }
        
        /// <summary>
        /// Red component for current color.
        /// </summary>
        /// <param name="parameter"></param>
        private void ProcessRed(string parameter)
        {
            this.currentstate.ColorRed = parameter;
            // Records that at least one component has been seen, which switches ProcessSemicolon
            // from the black default entry to count-keyed entries.
            this.colorpropsreaded = true;
        }
        
        /// <summary>
        /// Green component for current color
        /// </summary>
        /// <param name="parameter"></param>
        private void ProcessGreen(string parameter)
        {
            this.currentstate.ColorGreen = parameter;
            this.colorpropsreaded = true;
        }

        /// <summary>
        /// Blue component for current color
        /// </summary>
        /// <param name="parameter">Color RGB</param>
        private void ProcessBlue(string parameter)
        {
            this.currentstate.ColorBlue = parameter;
            this.colorpropsreaded = true;
        }

        /// <summary>
        /// Process alignment command
        /// </summary>
        /// <param name="parameter"></param>
        private void ProcessQl(string parameter)
        {
            this.currentstate.Align = "left";
        }

        /// <summary>
        /// Process alignment command
        /// </summary>
        /// <param name="parameter"></param>
        private void ProcessQc(string parameter)
        {
            this.currentstate.Align = "center";
        }

        /// <summary>
        /// Process alignment command
        /// </summary>
        /// <param name="parameter"></param>
        private void ProcessQr(string parameter)
        {
            this.currentstate.Align = "right";
        }

        /// <summary>
        /// Process \s command.
        /// </summary>
        /// <param name="parameter"></param>
        private void ProcessS(string parameter)
        {
            // Only style 0, or \s with no number, resets color and bold, italic and underline, and
            // never while a font or color table is being loaded.
            if (parameter == "0" || string.IsNullOrEmpty(parameter))
            {
                if (!this.currentstate.LoadingFonts && !this.currentstate.LoadingColors)
                {
                    this.ProcessCF("0");
                    this.currentstate.FontBold = "false";
                    this.currentstate.FontUnderlined = false;
                    this.currentstate.FontItalic = false;
                }
            }
        }

        /// <summary>
        /// Check if current text is already a paragraph, in case it is not, it adds a paragraph.
        /// </summary>
        private void ProcessPar()
        {
            bool matches = false;
            // Clearing the flag before CloseParagraph means the next text run opens a fresh <p>.
            this.bInParagraph = false;

            //First, verify if it is required to close a paragraph.
            this.CloseParagraph();

            // If nothing was written since the previous \par snapshot (body outside a table, cell
            // content inside one), the paragraph was empty and gets a <BR> below.
            if (!this.currentstate.InTable && befbuilthtml == this.builthtml)
                matches = true;
            else if (this.currentstate.InTable && befbuilthtml == this.currentstate.CellContent)
                matches = true;

            // Leaving a table with \par closes the open HTML table.
            if (this.tableisopen && !this.currentstate.InTable)
            {
                builthtml += "</table>";
                this.tableisopen = false;
            }

            // List bookkeeping: if no </li> exists yet, one is appended. If the last "<li" comes
            // after the last </li>, that item is closed and the indent is reapplied through
            // ProcessLi("0"). If the last </li> comes later, the list is closed.
            if (this.IsInListText())
            {
                int liopen = builthtml.LastIndexOf("</li>");
                if (liopen == -1)
                {
                    builthtml += "</li>";
                }
                else
                {
                    int liclose = builthtml.LastIndexOf("<li");
                    // The indent is reapplied only while an <li> tag still exists, because
                    // ProcessLi edits the last one.
                    if (liclose > -1 && liclose > liopen)
                    {
                        builthtml += "</li>";
                        if (builthtml.LastIndexOf("<li>") > -1)
                        {
                            ProcessLi("0");
                        }
                    }
                    else
                    {
                        // A paragraph after an already closed item ends the whole list.
                        builthtml += "</ul>";
                    }
                }
            }
            if (matches)
            {
                try 
                {
                    // Inside a cell, the <BR> is skipped when the cell content already ends with
                    // "</p>". The first four characters of a cell are never checked, so content of
                    // four characters or fewer always gets the <BR>.
                    int pos = this.currentstate.CellContent.Length - 4;
                    string cad = (pos > 0) ? this.currentstate.CellContent.Substring(pos, 4) : " ";
                    if (!this.currentstate.InTable)
                    {
                        this.builthtml += "<BR>";
                    }
                    else if (cad != "</p>")
                        this.currentstate.CellContent += "<BR>";
                }
                catch
                {
                    throw;
                }
            }

            //Reset current alingment, since \par resets align to left.
            this.lastparalign = this.currentstate.Align;
            // The snapshot is taken after all output from this \par, so the next \par can tell
            // whether anything was written in between.
            if (!this.currentstate.InTable)
                befbuilthtml = builthtml;
            else
                befbuilthtml = this.currentstate.CellContent;
        }

        /// <summary>
        /// Resets state to original state.
        /// </summary>
        private void ProcessPard()
        {
            // Resets paragraph-level state: indent, list flag, table and cell flags, character
            // emphasis, and left alignment. Font, size and color are kept.
            this.currentstate.lastIndent = 0;
            this.currentstate.islisttextenabled = false;
            this.currentstate.CellOpen = false;
            this.currentstate.InTable = false;
            this.currentstate.FontBold = "false";
            this.currentstate.FontItalic = false;
            this.currentstate.FontUnderlined = false;

            this.ProcessQl("");
        }

        /// <summary>
        /// Process font selection.
        /// </summary>
        /// <param name="parameter"></param>
        private void ProcessF(string parameter)
        {
            // Outside the font table, selects the font name stored under "f" plus the index. An
            // unknown index clears the name, and then GetHTMLWithFormat emits the text without
            // font or span tags. Inside the table it records which entry is being defined.
            if (!this.currentstate.LoadingFonts)
            {
                if (this.fontstable.ContainsKey("f" + parameter))
                {
                    this.currentstate.FontName = this.fontstable["f" + parameter];
                }
                else
                {
                    this.currentstate.FontName = string.Empty;
                }
            }
            else
            {
                this.currentstate.FontLoadIndex = "f" + parameter;
            }
        }
        
        /// <summary>
        /// Process font size.
        /// </summary>
        /// <param name="parameter"></param>
        private void ProcessFS(string parameter)
        {
            // RTF sizes are in half-points and are halved with integer division, so \fs24 gives
            // "12" and \fs23 gives "11".
            this.currentstate.FontSize = (Int32.Parse(parameter) / 2).ToString();
        }

        /// <summary>
        /// Process table columns widths at \cellx command.
        /// </summary>
        /// <param name="parameter"></param>
        private void ProcessCelx(string parameter)
        {
            // An unparseable parameter, including a missing one, becomes 50, which is 3 after the
            // division below.
            int val = 0;
            try
            {
                val = Int32.Parse(parameter);
            }
            catch
            {
                val = 50;
            }

            // Convert twips to pixels.
            // 15 twips produce 1 pixel.
            val = (val / 15) - this.lastcellwidth;

            // \cellx gives a running right edge, so the accumulated width is subtracted to get
            // this column's own width. For example, \cellx1500\cellx4500 gives 100, then 300 − 100
            // = 200, leaving lastcellwidth at 300.
            this.currentstate.TableColumnWidths.Add(val);
            this.lastcellwidth += val;

            this.currentstate.CurrentTableColumns++;
        }

        /// <summary>
        /// Cell command processor.
        /// </summary>
        private void ProcessCell()
        {
            //If this is the first cell, we need to create a new row.
            if (this.currentstate.CellIndex == 0)
            {
                // A row is opened only when the cell index is 0, which depends on ProcessIntbl
                // having wrapped or advanced the index.
                builthtml += "<tr>";
            }

            int width = -1;
            string widthString = "";

            try
            {
                // An index that is out of range, such as −1 after \row or one past the last
                // \cellx, throws and is caught, so the cell simply gets no width.
                width = this.currentstate.TableColumnWidths[this.currentstate.CellIndex];
                widthString = "width:" + width + "px;";
            }
            catch { }

            // The cell is written to the body with its vertical alignment and the content
            // collected so far, and then the content is cleared for the next cell.
            this.builthtml += "<td style=\"word-break:break-all;vertical-align:" + this.currentstate.VAlign + ";" + widthString + "\">" + this.currentstate.CellContent + "</td>";
            this.currentstate.CellOpen = false;
            this.currentstate.CellContent = "";
        }

        /// <summary>
        /// itbl command processor.
        /// </summary>
        private void ProcessIntbl()
        {
            // Advances the cell index and wraps past the last column. With 3 columns, the sequence
            // from −1 after \row is 0, 1, 2, then back to 0.
            this.currentstate.CellIndex = this.currentstate.CellIndex + 1;

            // Check if this is the last cell
            if (this.currentstate.CellIndex > (this.currentstate.CurrentTableColumns - 1))
            {
                this.currentstate.CellIndex = 0;
            }

            this.currentstate.InTable = true;
        }

        /// <summary>
        /// Process the bold command.
        /// </summary>
        /// <param name="parameter">Determines the bold format.</param>
        private void ProcessB(string parameter)
        {
            if (parameter == "0")
            {
                this.currentstate.FontBold = "false";
            }
            else
            {
                this.currentstate.FontBold = "true";
            }
        }

        /// <summary>
        /// Write a new table to the output.
        /// </summary>
        private void ProcessTRowD()
        {
            // Widths are rebuilt for every row definition, so each row's \cellx values are
            // measured from zero.
            this.currentstate.TableColumnWidths.Clear();
            this.lastcellwidth = 0;

            // The table start tag is written only when the state is not already in a table, so
            // consecutive rows share one HTML table.
            if (!this.currentstate.InTable)
            {
                this.builthtml += "<Table style=\"table-layout:fixed\" border=1 borderwidth=\"0\" cellspacing=\"0\" cellpadding=\"4\" >";
            }
            
            this.currentstate.TableCounter++;
            this.currentstate.InTable = true;
            tableisopen = true;
            this.currentstate.RowOpen = true;
        }

        /// <summary>
        /// Process table row end.
        /// </summary>
        private void ProcessRow()
        {
            // Resetting to −1 makes the next \intbl yield index 0, so the following \cell opens a
            // new <tr>.
            this.builthtml += "</tr>";
            this.currentstate.RowOpen = false;
            this.currentstate.RowIndex = this.currentstate.RowIndex + 1;
            this.currentstate.CellIndex = -1;
        }
        #endregion

        #region Auxiliar code

        /// <summary>
        /// Formats HTML tags according to built in state.
        /// </summary>
        /// <param name="text">Text to format</param>
        /// <returns>Formatted text.</returns>  
        private string GetHTMLWithFormat(string text)
        {
            string sHTML = "";

            int isUniCode = (text == " " && this.rtftext[currentposition - 1] == ' ' && this.rtftext[currentposition - 2] == '?') ? 1 : 0;
            bool isUnicode = isUniCode == 0 ? false : true;

            // When writing is suspended, the text is returned as is, with no tags.
            if (!this.writingsuspended)
            {
                if (text == " ")
                {
                    sHTML = text;
                }
                
                // A new <p> is opened when the alignment differs from that of the last opened
                // paragraph, or when a table is open and the cell is still empty.
                if (this.currentstate.Align != this.lastparalign || (this.tableisopen && this.currentstate.CellContent == "" ))
                {
                    sHTML += "<p style=\"text-align:" + this.currentstate.Align + ";\" >";
                    lastparalign = this.currentstate.Align;
                }
                if ((this.currentstate.FontName.Length > 0) && ( (this.currentbuffer != " " | isUnicode) && (this.currentbuffer != "\n")))
                {
                    // A paragraph is opened once per paragraph outside tables and lists, and
                    // carries the pending indent, which is used once and then cleared. In a table,
                    // a <p> is opened only for an empty cell.
                    if (!this.bInParagraph)
                    {
                        if (!this.currentstate.InTable)
                        {
                            this.bInParagraph = true;
                            if (!this.IsInListText())
                            {
                                if (this.currentstate.lastIndent > 0)
                                {
                                    sHTML += "<p style=\"text-align:" + this.currentstate.Align + ";" + "margin-left: " + this.currentstate.lastIndent.ToString() + "cm;\">";
                                    this.currentstate.lastIndent = 0;
                                }
                                else
                                {
                                    sHTML += "<p style=\"text-align:" + this.currentstate.Align + ";\">";
                                }
                            }
                        }
                        else if (this.currentstate.CellContent == "")
                        {
                            sHTML += "<p style=\"text-align:" + this.currentstate.Align + ";\">";
                        }
                    }
                    // Emphasis tags are opened in bold, italic, underline order and closed in
                    // reverse, around a span for the color and a font tag for face and size.
                    if (this.currentstate.FontBold == "true")
                    {
                        sHTML += "<b>";
                    }
                    if (this.currentstate.FontItalic)
                    {
                        sHTML += "<I>";
                    }
                    if (this.currentstate.FontUnderlined)
                    {
                        sHTML += "<U>";
                    }
                    //Span also works
                    sHTML += "<span style=\"font-bold:" + (this.currentstate.FontBold) + ";color:rgb(" +
                    this.currentstate.ColorRed + "," + this.currentstate.ColorGreen + "," + this.currentstate.ColorBlue + ");\">";
                    sHTML += "<font face=\"" + this.currentstate.FontName + "\" style=\"font-size:" + this.currentstate.FontSize + "pt;\" >";
                    sHTML += this.currentbuffer;
                    sHTML += "</font>";
                    sHTML += "</span>";
                    if (this.currentstate.FontUnderlined)
                    {
                        sHTML += "</U>";
                    }
                    if (this.currentstate.FontItalic)
                    {
                        sHTML += "</I>";
                    }
                    if (this.currentstate.FontBold == "true")
                    {
                        sHTML += "</b>";
                    }
                }
                else if (text.Trim().Length > 0)
                {
                    // Without a font name, non-blank text is appended with no tags.
                    sHTML += this.currentbuffer;
                }

                // Any CR LF pair left in the generated markup becomes a <BR>.
                return sHTML.Replace("\r\n", "<BR>");
            }
            else
            {
                return text;
            }
        }

        /// <summary>
        /// Formats HTML tags according to built in state.
        /// </summary>
        /// <param name="text">Text to format</param>
        /// <returns>Formatted text.</returns>  
        private string GetHTMLWithFormatForImage(string text)
        {
            // Same opening logic as GetHTMLWithFormat, but the span and font tags are left open
            // around the image, and the caller in WriteBuffer appends the closing tags.
            string sHTML = "";

            if (!this.writingsuspended)
            {
                if (this.currentstate.Align != this.lastparalign || (this.tableisopen && this.currentstate.CellContent == "") )
                {
                    sHTML += "<p style=\"text-align:" + this.currentstate.Align + ";\" >";
                    lastparalign = this.currentstate.Align;
                }

                // The caller clears currentbuffer first, so this test passes whenever a font name
                // is set.
                if ((this.currentstate.FontName.Length > 0) && ((this.currentbuffer != " ") && (this.currentbuffer != "\n")))
                {
                    if (!this.bInParagraph)
                    {
                        if (!this.currentstate.InTable)
                        {
                            this.bInParagraph = true;
                            if (!this.IsInListText())
                            {
                                if (this.currentstate.lastIndent > 0)
                                {
                                    sHTML += "<p style=\"text-align:" + this.currentstate.Align + ";" + "margin-left: " + this.currentstate.lastIndent.ToString() + "cm;\">";
                                    this.currentstate.lastIndent = 0;
                                }
                                else
                                {
                                    sHTML += "<p style=\"text-align:" + this.currentstate.Align + ";\">";
                                }
                            }
                        }
                        else
                        {
                            // Unlike text runs, an image in a table cell always opens a <p>, even
                            // in a cell that already has content.
                            sHTML += "<p style=\"text-align:" + this.currentstate.Align + ";\">";
                        }
                    }

                    //Span also works
                    sHTML += "<span style=\"font-bold:" + (this.currentstate.FontBold) + ";color:rgb(" +
                    this.currentstate.ColorRed + "," + this.currentstate.ColorGreen + "," + this.currentstate.ColorBlue + ");\">";
                    sHTML += "<font face=\"" + this.currentstate.FontName + "\" style=\"font-size:" + this.currentstate.FontSize + "pt;\" >";
                }

                return sHTML.Replace("\r\n", "<BR>");
            }
            else
            {
                return text;
            }
        }

        /// <summary>
        /// clears current text buffer.
        /// </summary>
        private void WriteBuffer()
        {
            // Nothing is flushed while a font or color table is being loaded, or when the buffer
            // is empty or only CR LF, so table definitions never reach the output.
            if ((this.currentbuffer != "") && (!this.currentstate.LoadingFonts) && (!this.currentstate.LoadingColors) && (this.currentbuffer != "\r\n"))
            {
                if (!this.currentstate.IsPictureOpen)
                {
                    if (this.currentstate.InTable)
                    {
                        this.currentstate.CellContent += GetHTMLWithFormat(this.currentbuffer);
                    }
                    else
                    {
                        // Body text after a table closes any HTML table that is still open.
                        if (this.tableisopen)
                        {
                            builthtml += "</table>";
                            this.tableisopen = false;
                        }

                        //List is not supported, it is replaced as a simple character.
                        if (this.currentbuffer != "?" && this.currentbuffer != "? " &&
                            this.currentbuffer != "\uF0B7" && this.currentbuffer != "·" &&
                            this.currentbuffer != "\uF0A7" && this.currentbuffer != "\x01")
                        {
                            // Skips buffers that are exactly one of the listed marker strings, and
                            // turns the "**[" and "**]" sequences back into braces before
                            // formatting.
                            if (this.currentbuffer.Contains("**[") || this.currentbuffer.Contains("**]"))
                            {						
                                this.currentbuffer = this.currentbuffer.Replace("**[", "{").Replace("**]", "}");
                            }
                            this.builthtml += GetHTMLWithFormat(this.currentbuffer);
                        }
                    }
                }
                else
                {
                    string imageHTML = string.Empty;
                    // The buffered hex text is decoded into image bytes held in a writable,
                    // publicly visible MemoryStream that is added to ImageStreams.
                    byte[] bytes = Decode(this.currentbuffer);

                    MemoryStream ms = new MemoryStream(bytes, 0, bytes.Length, true, true);
                    imagestreams.Add(ms);

                    // The content ID is the 1-based stream count padded to seven digits, so the
                    // first image is cid:0000001, matching its position in ImageStreams.
                    imageHTML = "<img src=\"cid:" +
                            imagestreams.Count.ToString().PadLeft(7,'0') +
                            "\" width=" + this.currentstate.PictureWidth +
                            " height=" + this.currentstate.PictureHeight + " >";

                    this.currentstate.IsPictureOpen = false;
                    this.currentbuffer = "";
                    // In a cell, the image is wrapped in the formatting opened by
                    // GetHTMLWithFormatForImage and closed here; in the body it is written bare.
                    if (this.currentstate.InTable)
                    {
                        //Apply format to avoid linebreaks not applied.
                        this.currentstate.CellContent += this.GetHTMLWithFormatForImage("");
                        this.currentstate.CellContent += imageHTML;
                        this.currentstate.CellContent += "</font>";
                        this.currentstate.CellContent += "</span>";
                    }
                    else
                    {
                        this.builthtml += imageHTML;
                    }
                }
            }
        }

        /// <summary>
        /// Decode image from hex.
        /// </summary>
        /// <param name="hexString">Image encoded as hex string.</param>
        /// <returns>Byte image.</returns>
        public static byte[] Decode(string hexString)
        {
            // As a small hack the line breaks are removed first.
            hexString = hexString.Replace("\r", "").Replace("\n", "").Replace(" ", "");

            // Whitespace is removed, then the text is read two characters at a time. A trailing
            // odd character is padded, so "ABC" gives 0xAB then 0x0C.
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < hexString.Length; i += 2)
            {
                try
                {
                    string c = "";
                    if (i + 2 <= hexString.Length)
                        c = hexString.Substring(i, 2).Trim().PadLeft(2, '0');
                    else
                        c = hexString.Substring(i, 1).Trim().PadLeft(2, '0');

                    if (c != "\r\n")
                        bytes.Add(System.Convert.ToByte(c, 16));
                }
                catch (Exception ex)
                {
                    // A pair that is not valid hex is logged to the console and skipped, so the
                    // result is shorter than half the input length.
                    Console.Write(ex.ToString());
                }
            }
            return bytes.ToArray();
        }


        #region Buffer stack

        /// <summary>
        /// Pushes current state into the stack when opening a new curly brace.
        /// </summary>
        public void PushState()
        {
            // The old object goes onto the stack and the group works on a clone, so changes made
            // inside the group stay in the clone.
            this.statesstack.Push(this.currentstate);
            this.currentstate = this.currentstate.Clone();
        }

        /// <summary>
        /// Pops the uppermost state in the stack, useful when closing a curly brace.
        /// </summary>
        public void PopState()
        {
            // A '}' with no matching saved state leaves the current state in place.
            if(this.statesstack.Count > 0)
            {
                this.currentstate = this.statesstack.Pop();
            }
        }
        #endregion

        /// <summary>
        /// Verifies if current status is required to define an ordered list.
        /// </summary>
        /// <returns>True, if status is list item.</returns>
        public bool IsInListText()
        {
            // True when the last <ul> in the body comes after the last </ul>. For example,
            // "<ul><li>a</ul><ul>" is true, and "<ul></ul>" is false. Cell content is not checked.
            int openlist = this.builthtml.LastIndexOf("<ul>");
            int closinglist = this.builthtml.LastIndexOf("</ul>");
            return (openlist > -1) && (openlist > closinglist);
        }

        /// <summary>
        /// Tracks whether a &lt;p&gt; has been opened for the current body paragraph; it is set by
        /// the formatters and cleared by \par and CloseParagraph.
        /// </summary>
        bool bInParagraph = false;

        /// <summary>
        /// Closes a paragraph opened by the user.
        /// In case some other element is created, we have to close the paragraph before creating a new element.
        /// </summary>
        public void CloseParagraph()
        {
            // Checks the body or the cell, depending on the table flag, and finds the last "<p"
            // and the last "</p>"; an unmatched opening is closed, except inside a list.
            int pOpen = -1;
            int pClose = -1;

            if (!this.currentstate.InTable)
            {
                pOpen = this.builthtml.LastIndexOf("<p");
                pClose = this.builthtml.LastIndexOf("</p>");
            }
            else
            {
                pOpen = this.currentstate.CellContent.LastIndexOf("<p");
                pClose = this.currentstate.CellContent.LastIndexOf("</p>");
            }

            // In a list the flag is still cleared but no </p> is written, because list items carry
            // no paragraph tags.
            if (pOpen > pClose)
            {
                this.bInParagraph = false;
                if (!this.IsInListText())
                {
                    if (!this.currentstate.InTable)
                    {
                        this.builthtml += "</p>";
                    }
                    else
                        this.currentstate.CellContent += "</p>";
                }
            }
        }

        /// <summary>
        /// Verify font in List text 
        /// </summary>
        public void VerifyFontInListText()
        {
            // Looks at the text between the end of the current group and the next backslash after
            // it. If that text has no digit, a font word is inserted right after the group, so the
            // list item's text gets a font.
            int iFieldTextEndPosition = rtftext.IndexOf("}", icurrentindex);
            string sCurFontInListText = "";
            string sPatternFontText = @"f?\d";
            if (iFieldTextEndPosition > -1)
            {
                int iFieldAbscissa = rtftext.IndexOf(@"\", iFieldTextEndPosition);
                // The slice runs from after the '}' up to and including the next backslash, so a
                // bare "\" means the next control word follows immediately.
                string sFieldText = rtftext.Substring(iFieldTextEndPosition + 1, iFieldAbscissa - iFieldTextEndPosition);
                Match matchFontText = Regex.Match(sFieldText, sPatternFontText, RegexOptions.IgnoreCase);
                // The pattern matches any digit, optionally preceded by f, so any digit in the
                // slice skips the insertion.
                if (sFieldText != @"\" && !matchFontText.Success)
                {
                    // Font index current text
                    int intextIndexCurFont = 0;
                    string sPatternFontTextCurTest = @"f?\d";
                    // The first font-like match between the current index and that backslash is
                    // what the chosen font must differ from.
                    string sCurText = Regex.Match(rtftext.Substring(icurrentindex, iFieldAbscissa - icurrentindex), sPatternFontTextCurTest, RegexOptions.IgnoreCase).ToString();
                    // Search last Font index
                    string sRtfTextReverse = ReverseString(rtftext.Substring(0, icurrentindex));
                    sPatternFontTextCurTest = @"\d+f";
                    // Reversing the preceding text lets the forward regex find the nearest earlier
                    // f-number word. For example, "...\f2 x" reversed starts "x 2f\...", which
                    // gives "2f" and then "f2" after reversing back.
                    Match LastFontInListText = Regex.Match(sRtfTextReverse, sPatternFontTextCurTest, RegexOptions.IgnoreCase);
                    sCurFontInListText = LastFontInListText.ToString();
                    if (!String.IsNullOrEmpty(sCurFontInListText))
                        sCurFontInListText = ReverseString(sCurFontInListText);
                    else
                        sCurFontInListText = @"\f0 ";

                    // Each pass takes the match after the nearest one. If that still equals, the
                    // counter reaches ten, and the fallback, which has a backslash and cannot
                    // equal a regex match, ends the loop.
                    while (sCurFontInListText == sCurText)
                    {
                        sCurFontInListText = ReverseString(LastFontInListText.NextMatch().ToString());
                        if (intextIndexCurFont == 10)
                        {
                            sCurFontInListText = @"\f0 ";
                        }
                        intextIndexCurFont++;
                    }
                    // The insertion lies ahead of the loop's index, so GetHTML parses it as an
                    // ordinary control word.
                    rtftext = rtftext.Insert(iFieldTextEndPosition + 1, @"\" + sCurFontInListText + " ");
                }
            }
        }

        private string ReverseString(string sText)
        {
            // Used so that a forward regex over reversed text finds the last occurrence in the
            // original.
            char[] charArray = sText.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        /// <summary>
        ///Auto detect all represents characters <img src=\""
        /// </summary>
        private void GetAllImagesExtension()
        {
            // Captures the three or four letters right before "blip" when at most ten allowed
            // characters separate them from \pict; the last group is the extension, for example
            // "\pict\pngblip" gives "png".
            string sPattern = @"\\pict([a-zA-Z0-9{}_*:.\/ ]{0,10})\\([a-zA-Z]{3,4})blip";
            ImageExtensionPattern(sPattern);
        }

        private void ImageExtensionPattern(string sPattern)
        {
            Regex rRegex = new Regex(sPattern);

            foreach (Match match in rRegex.Matches(rtftext))
            {
                // Extensions are appended in match order, and the list is not cleared here, so the
                // primary scan adds to whatever the list already holds.
                imageFileExtesion.Add(match.Groups[match.Groups.Count - 1].Value); // it is a file extensions
            }
        }

        private void GetAllImagesExtensionOld()
        {
            // The fallback clears the list first and allows any number of allowed characters,
            // including backslashes, while the lookahead stops a match from crossing into the next
            // \pict.
            imageFileExtesion.Clear();
            string sPattern = @"\\pict((?:(?!\\pict)[a-zA-Z0-9{}_*:.\\/ ])*?)\\([a-zA-Z]{3,4})blip";
            ImageExtensionPattern(sPattern);
        }

        /// <summary>
        /// Maps each generated token to the src value it replaced.
        /// </summary>
        private Dictionary<string, string> dVMLImageData = new Dictionary<string, string>();

        private void ReplaceVMLImagesSrc()
        {
            // Matches src values made only of the listed characters; a value containing anything
            // else is left untouched.
            Regex rgxVMLImageSrcData = new Regex("<v:imagedata src=\"([a-zA-Z0-9/+,=:;]*)\"");
            MatchCollection mImageSrcData = rgxVMLImageSrcData.Matches(rtftext);
            int i = 0;
            foreach (Match mDataGroup in mImageSrcData)
            {
                string sToken = "vml_image_data_src" + i.ToString();
                dVMLImageData.Add(sToken, mDataGroup.Groups[1].Value);
                // Tokens are numbered by match order, and Replace changes every occurrence of the
                // value, so identical src values all become the first token.
                rtftext = rtftext.Replace(mDataGroup.Groups[1].Value, sToken);
                i++;
            }
        }

        private void RestoreVMLImagesSrc()
        {
            // Each token is put back in both the source text and the generated HTML, since parsing
            // may have copied it into either.
            foreach (KeyValuePair<string, string> dToken in dVMLImageData)
            {
                rtftext = rtftext.Replace(dToken.Key, dToken.Value);
                builthtml = builthtml.Replace(dToken.Key, dToken.Value);
            }
        }
        #endregion
    }
}
