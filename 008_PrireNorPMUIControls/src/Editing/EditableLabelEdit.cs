using System;
using System.Drawing;
using Crainiate.ERM4;
using Crainiate.ERM4.Editing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace PrireNor.PM.UI.Controls.Editing
{
    public class EditableLabelEdit : LabelEdit
    {
        #region Declarations
        /// <summary>
        /// Generic key down constant.
        /// </summary>
        private const int WM_KEYDOWN = 0x100;
        /// <summary>
        /// Generic key system down constant.
        /// </summary>
        private const int WM_SYSKEYDOWN = 0x104;

        /// <summary>
        /// This variable keeps the maximum lenght of the text that a label can contain
        /// </summary>
        private int _maxLenght = 0;

        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// Constructor
        /// </summary>
        public EditableLabelEdit() : base()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or Sets the maximum lenght of the text a label can contain
        /// </summary>
        public int MaxLenght
        {
            get
            {
                return _maxLenght;
            }
            set
            {
                _maxLenght = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Executes a command
        /// </summary>
        /// <param name="command">Command name</param>
        public void DoCommand(string command)
        {
            // A null or empty command does nothing.
            if (string.IsNullOrEmpty(command))
            {
                return;
            }

            // Command names are matched without regard to case or surrounding spaces. Unknown
            // names are ignored.
            switch (command.Trim().ToLower())
            {
                case "copy":
                    DoCutCopy(false);
                    break;
                case "cut":
                    DoCutCopy(true);
                    break;
                case "delete":
                    DoDelete();
                    break;
                case "paste":
                    DoPaste();
                    break;
            }
        }

        /// <summary>
        /// Sends a character
        /// </summary>
        /// <param name="Value">Character value</param>
        public override void SendCharacter(char Value)
        {
            // A maximum of 0 means there is no limit. Otherwise a character is accepted only while
            // the text is shorter than the maximum: with a maximum of 5, a text of length 4
            // accepts one more character and a text of length 5 accepts none.
            if (_maxLenght == 0 || this.Text == null || this.Text.Length < _maxLenght)
            {
                base.SendCharacter(Value);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Determines whether the character is an input character
        /// </summary>
        /// <param name="charCode">Character to check</param>
        /// <returns>True if the character is an input character</returns>
        protected override bool IsInputChar(char charCode)
        {
            // Letters and digits count as input characters, so the editor receives them instead of
            // treating them as command keys.
            if (char.IsLetterOrDigit(charCode))
            {
                return true;
            }
            return base.IsInputChar(charCode);
        }

        /// <summary>
        /// Handles the ProcessCmdKey event
        /// </summary>
        /// <param name="msg">Message received</param>
        /// <param name="keyData">Key pressed</param>
        /// <returns>True if the event was executed</returns>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            // Only key-down and system key-down messages are handled. All other messages go
            // straight to the base class.
            if (msg.Msg == WM_KEYDOWN || msg.Msg == WM_SYSKEYDOWN)
            {
                if ((keyData == (Keys.V | Keys.Control)) || (keyData == (Keys.Insert | Keys.Shift)))
                {
                    return DoPaste();
                }
                else if ((keyData == (Keys.C | Keys.Control)) || (keyData == (Keys.Insert | Keys.Control)) || (keyData == (Keys.X | Keys.Control)))
                {
                    // Ctrl+Insert copies here because only Ctrl+X counts as a cut.
                    return DoCutCopy(keyData == (Keys.X | Keys.Control));
                }
                else if (keyData == (Keys.Home))
                {
                    this.SendHomeLine();
                    this.Refresh();
                    return true;
                }
                else if (keyData == (Keys.End))
                {
                    this.SendEndLine();
                    this.Refresh();
                    return true;
                }
                else if (keyData == (Keys.Control | Keys.End))
                {
                    this.SendEnd();
                    // After jumping to the very end or start of the text, the selection is
                    // collapsed so no text stays marked.
                    base.SelectionStart = base.SelectionEnd;
                    this.Refresh();
                    return true;
                }
                else if (keyData == (Keys.Control | Keys.Home))
                {
                    this.SendHome();
                    base.SelectionStart = base.SelectionEnd;
                    this.Refresh();
                    return true;
                }
                else if (keyData == (Keys.Control | Keys.Left))
                {
                    // The selection collapses to its end first, so a word jump starts from the
                    // caret rather than extending an existing selection.
                    base.SelectionStart = base.SelectionEnd;
                    string s = this.Text.Substring(0, base.SelectionStart);
                    this.ArrowText(s, Keys.Left);
                    base.SelectionStart = base.SelectionEnd;
                    this.Refresh();
                    return true;
                }
                else if (keyData == (Keys.Control | Keys.Right))
                {
                    base.SelectionStart = base.SelectionEnd;
                    string s = this.Text.Substring(base.SelectionStart, this.Text.Length - base.SelectionStart);
                    this.ArrowText(s, Keys.Right);
                    base.SelectionStart = base.SelectionEnd;
                    this.Refresh();
                    return true;
                }
                else if (keyData == Keys.Up)
                {
                    // The selection collapses to its start before a vertical move, and
                    // SelectionStart is the anchor that MoveDown and MoveUp measure from.
                    base.SelectionEnd = base.SelectionStart;
                    this.MoveUp();
                    this.Refresh();
                    return true;
                }
                else if (keyData == Keys.Down)
                {
                    base.SelectionEnd = base.SelectionStart;
                    this.MoveDown();
                    this.Refresh();
                    return true;
                }
                else if (keyData == (Keys.Shift | Keys.Control | Keys.Left))
                {
                    // With Shift held, the selection is not collapsed, so the arrows extend the
                    // selection from SelectionEnd.
                    string s = this.Text.Substring(0, base.SelectionEnd);
                    this.ArrowText(s, Keys.Left);
                    this.Refresh();
                    return true;
                }
                else if (keyData == (Keys.Shift | Keys.Control | Keys.Right))
                {
                    string s = this.Text.Substring(base.SelectionEnd, this.Text.Length - base.SelectionEnd);
                    this.ArrowText(s, Keys.Right);
                    this.Refresh();
                    return true;
                }
                else if ((keyData != (Keys.Enter | Keys.Control))
                            && (((keyData & Keys.Control) == Keys.Control) || (keyData == (Keys.Back | Keys.Shift))))
                {
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// This method mark forwards or backwards the text of a label
        /// </summary>
        /// <param name="text">Text to mark</param>
        /// <param name="key">Key pressed</param>
        private void ArrowText(string text, Keys key)
        {
            // For a leftward move the text before the caret is reversed by ChangeText, which may
            // already move the caret one step.
            if (key == Keys.Left)
            {
                text = this.ChangeText(text);
            }

            foreach (char caracter in text)
            {
                // Going right, the arrow is sent before the check, so the caret ends just after
                // the first space. Going left, the check comes first, so the caret stops just
                // after the space, at the start of the word.
                if (key == Keys.Right)
                {
                    this.SendArrow(Keys.Right);
                    if (caracter.CompareTo((char)(32)) == 0)
                    {
                        return;
                    }
                }
                else if (key == Keys.Left)
                {
                    if (caracter.CompareTo((char)(32)) == 0)
                    {
                        return;
                    }
                    this.SendArrow(Keys.Left);
                }
            }
        }

       
        /// <summary>
        /// This method changes the recht when marking text backwards
        /// </summary>
        /// <param name="rect">Positions of the characters</param>
        /// <returns>Posiions of the characters after marking</returns>
        private RectangleF[] Change(RectangleF[] rect)
        {
            RectangleF[] rectNew = new RectangleF[rect.Length];
            int i = 0;
            // The loop stops at j > 0, so rect[0] is never copied and the last slot keeps a
            // default RectangleF. For example, rectangles a, b, c become c, b, empty.
            for (int j = rect.Length - 1; j > 0; j--)
            {
                rectNew[i] = rect[j];
                i++;
            }
            return rectNew;
        }

        /// <summary>
        /// This method changes the positions of the words for 
        /// mark it forwards in the marquee
        /// </summary>
        /// <param name="text">Text to mark</param>
        /// <returns>Tet in the new stance</returns>
        private string ChangeText(string text)
        {
            char[] texto = text.ToCharArray();
            text = string.Empty;
            // This builds the text reversed so that a leftward walk can read it front to back. A
            // single trailing space is left out and the caret is moved one step left over it
            // instead: "ab " gives "ba" plus one left arrow.
            for (int i = texto.Length - 1; i >= 0; i--)
            {
                //Sends the cursor forward one position this is so the
                //first character of a group of characters is not lost
                if (i == texto.Length - 1 && texto[texto.Length - 1] == ' ')
                {
                    this.SendArrow(Keys.Left);
                }
                else
                {
                    text = text + texto[i].ToString();
                }
            }
            return text;
        }

        /// <summary>
        /// Executes Cut and Copu Operations
        /// </summary>
        /// <param name="cut">True to Cut, False to Copy</param>
        /// <returns>True if the operation was successfull</returns>
        private bool DoCutCopy(bool cut)
        {
            int iStart = 0;
            int iEnd = 0;
            if (this.Text != null && this.Text.Length > 0)
            {
                //Swap for clipboard
                if (base.SelectionStart > base.SelectionEnd)
                {
                    iStart = base.SelectionEnd;
                    iEnd = base.SelectionStart;
                }
                else
                {
                    iStart = base.SelectionStart;
                    iEnd = base.SelectionEnd;
                }

                //Return the selected part of the text
                string result = this.Text.Substring(iStart, iEnd - iStart);
                if (!string.IsNullOrEmpty(result))
                {
                    //Place it in the clipboard
                    System.Windows.Forms.Clipboard.SetText(result);
                }
            }

            //If we cut then delte selection
            if (cut)
            {
                //Get the edited text
                string edit = this.Text.Substring(0, iStart) + this.Text.Substring(iEnd, this.Text.Length - iEnd);

                //Reset the selection and set the edited text
                this.SelectionStart = base.SelectionEnd = 0;
                this.Text = edit;
                // After a cut, the selection becomes an empty caret at the cut point.
                iEnd = iStart;
            }

            base.SelectionStart = iStart;
            base.SelectionEnd = iEnd;

            return true;
        }

        /// <summary>
        /// Executes Delete operation
        /// </summary>
        /// <returns>True if the operation was successfull</returns>
        private bool DoDelete()
        {
            // The base editor's delete is used, and the label is then redrawn.
            base.SendDelete();
            this.Refresh();
            return true;
        }

        /// <summary>
        /// Executes Paste operation
        /// </summary>
        /// <returns>True if the operation was successfull</returns>
        private bool DoPaste()
        {
            //Check if the clipboard has any supported
            //data (for simplicity just text is implemented).
            if (System.Windows.Forms.Clipboard.ContainsText())
            {
                // Every pasted character goes through SendCharacter, so the length limit applies
                // to pastes too. Characters beyond the limit are dropped without notice, and a
                // paste into a full label still returns true.
                char[] words = System.Windows.Forms.Clipboard.GetText().ToCharArray();
                foreach (char character in words)
                {
                    this.SendCharacter(character);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// This method returns the maximum number of characters that exist in a line
        /// </summary>
        /// <returns>Maximmum number of characters in a line</returns>
        private int MaxCharacters()
        {
            int result = 0;
            float linePositino = 0.0f;

            //Measure all characters
            RectangleF[] rect = this.MeasureCharacters();
            char[] text = this.Text.ToCharArray();

            //Ensure that the edit setup is set
            this.MeasureText();

            //List of lines
            List<string> lines = new List<string>();
            string textLine = string.Empty;
            int i = 0;

            //Search all rectangles for the y postion change
            //meaning a new line.
            foreach (RectangleF rectangle in rect)
            {
                // The line position is reseeded at the first rectangle, or whenever it has been
                // left at 0.
                if (i == 0 || linePositino == 0)
                {
                    linePositino = rectangle.Y;
                }

                // A change in Y, or a Y of 0, ends the current line. A rectangle that ends a line
                // adds no character, and i does not advance for it.
                if ((rectangle.Y == 0 || linePositino != rectangle.Y))
                {
                    if (!string.IsNullOrEmpty(textLine))
                    {
                        lines.Add(textLine);
                    }
                    textLine = "";
                }
                else if (i <= text.Length)
                {
                    textLine += text[i];
                    i++;
                }
                linePositino = rectangle.Y;
            }
            if (!string.IsNullOrEmpty(textLine))
            {
                lines.Add(textLine);
            }

            foreach (string linea in lines)
            {
                if (linea.Length > result)
                {
                    result = linea.Length;
                }
            }

            return result;
        }

        /// <summary>
        /// This method sends a downward arrow to the text editor manually because the
        /// SendDown() method doesn't work
        /// </summary>
        private void MoveDown()
        {
            RectangleF[] rect = this.MeasureCharacters();
            //Variable to skip measurement of each charactar of text.
            int iSkip = 0;

            //Number of additional lines skipped with x position greater than 
            //the anchor (this is necessary to get the set postion reached
            //before traversing up the text x position less than the anchor
            int iLine = 0;

            //Marks position on the line the cursor is on
            float fX = 0;

            //Stores a reference to the y of the last character so the
            //anchor line is not skipped.
            float fY = 0;

            //Anchor character where the cursor was at the start of the 
            //operation (we search for the next position downwards)
            int iAnchor = SelectionStart;

            RectangleF rectangle = this.SelectionRectangle(iAnchor, rect);

            //Mark the character co-ordinate
            fX = rectangle.X;
            fY = rectangle.Y;

            //Measure the cursor position
            foreach (RectangleF rectanglex in rect)
            {
                //Skip all the characters until the anchor is reached
                if (iSkip > iAnchor)
                {
                    // On the anchor's own line, the caret moves right for each character to the
                    // right of the anchor column.
                    if (rectanglex.X > fX && iLine == 0)
                    {
                        SendArrow(Keys.Right);
                    }
                    // A Y change marks a new visual line. Walking stops once the search has passed
                    // more than two line changes beyond the anchor's line, and then steps back one
                    // position.
                    if (rectanglex.Y != fY && rectanglex.Y != 0)
                    {
                        iLine++;
                        if (iLine > 2)
                        {
                            SendArrow(Keys.Left);
                            break;
                        }
                        fY = rectanglex.Y;
                    }
                    // On the next line, the caret moves right until the anchor column is reached.
                    if (rectanglex.X < fX && iLine == 1)
                    {
                        SendArrow(Keys.Right);
                        if (rectanglex.Y != 0)
                        {
                            fY = rectanglex.Y;
                        }
                    }
                }

                //Increment skip
                iSkip++;
            }

            //Update the selection
            SelectionStart = base.SelectionEnd;

        }

        /// <summary>
        /// This thod sends a upwards arrow to the text editor manually because the
        /// SendUp() method doesn't work
        /// </summary>
        private void MoveUp()
        {
            RectangleF[] rect = this.MeasureCharacters();
            rect = this.Change(rect);
            //Variable to skip measurement of each charactar of text.
            int iSkip = 0;

            //Number of additional lines skipped with x position less than 
            //the anchor (this is necessary to get the set postion reached
            //before traversing up the text x position greater than the anchor
            int iLine = 0;

            //Marks position on the line the cursor is on
            float fX = 0;

            //Stores a reference to the y of the last character so the
            //anchor line is not skipped.
            float fY = 0;

            //Anchor character where the cursor was at the start of the 
            //operation (we search for the next position downwards)
            int iAnchor = rect.Length - SelectionStart - 1;

            RectangleF rectangle = this.SelectionRectangle(iAnchor, rect);

            //Mark the character co-ordinate
            fX = rectangle.X;
            fY = rectangle.Y;

            //Measure the cursor position
            foreach (RectangleF rectanglex in rect)
            {
                //Skip all the characters until the anchor is reached
                if (iSkip > iAnchor)
                {
                    if (rectanglex.X < fX && iLine == 0)
                    {
                        SendArrow(Keys.Left);
                    }
                    // Walking up through the reversed rectangles, the search stops at the second
                    // line change and steps one position back to the right.
                    if (rectanglex.Y != fY && rectanglex.Y != 0)
                    {
                        iLine++;
                        if (iLine == 2)
                        {
                            SendArrow(Keys.Right);
                            break;
                        }
                        fY = rectanglex.Y;
                    }
                    if (rectanglex.X > fX && iLine == 1)
                    {
                        SendArrow(Keys.Left);
                        if (rectanglex.Y != 0)
                        {
                            fY = rectanglex.Y;
                        }
                    }
                }

                //Increment skip
                iSkip++;
            }

            //Update the selection
            SelectionStart = base.SelectionEnd;
        }

        /// <summary>
        /// This method returns one character of the text
        /// </summary>
        /// <param name="start">Position of the characters</param>
        /// <param name="rect">Rectangle to return</param>
        /// <returns>Rectangle of a character</returns>
        private RectangleF SelectionRectangle(int start, RectangleF[] rect)
        {
            // When start is outside the array, the result is an empty rectangle at 0,0. Otherwise
            // it is rect[start].
            RectangleF rectangle = new RectangleF();

            //Measure the cursor position
            for (int i = 0; i < rect.Length; i++)
            {
                if (i == start)
                {
                    rectangle = rect[i];
                    break;
                }
            }

            return rectangle;
        }

        /// <summary>
        /// Marks the text until the End of the line
        /// </summary>
        private void SendEndLine()
        {
            // Get the substr from the selection start to the end
            string sbstr = this.Text.Substring(SelectionStart, this.Text.Length - this.SelectionStart);

            //Remove all the \r strings
            sbstr = sbstr.Replace("\r", string.Empty);

            char lastC = (char)(0);//last character

            //Get all the chars in the new string
            foreach (char c in sbstr.ToCharArray())
            {
                //Increments one character the selection
                SendArrow(Keys.Right);

                //If the selection equals either of the prevoius charchacter stop our loop
                if (c.CompareTo((char)(10)) == 0)
                {
                    //marks the previous character so it's necessary to scroll left 
                    //one position because the character with value /n does not exit in the text
                    SendArrow(Keys.Left);
                    //Is verified for marking one position before for check if it's one space
                    if (lastC.CompareTo((char)(32)) == 0)
                    {
                        SendArrow(Keys.Left);
                    }

                    //exit from of loop
                    break;
                }

                //memorize the current character for the next loop
                lastC = c;
            }

            this.SelectionStart = this.SelectionEnd;
        }

        /// <summary>
        /// Marks the text until the Home of the line
        /// </summary>
        private void SendHomeLine()
        {
            // The last character of the label text; the label text itself is left as it is.
            char lastC = this.Text.Length > 0 ? this.Text[this.Text.Length - 1] : (char)(0);

            this.SelectionEnd = this.SelectionStart;

            string text = ChangeText(this.Text.Substring(0, SelectionStart));

            // The reversed text before the caret is walked leftwards until a line feed. The caret
            // steps back right only when the character before the line feed was a space.
            foreach (char c in text.ToCharArray())
            {
                if (c.CompareTo((char)(10)) == 0)
                {
                    if (lastC.CompareTo((char)(32)) != 0)
                    {
                        break;
                    }

                    SendArrow(Keys.Right);
                    break;
                }

                SendArrow(Keys.Left);

                lastC = c;
            }

            this.SelectionStart = this.SelectionEnd;
        }
        #endregion

    }
}
