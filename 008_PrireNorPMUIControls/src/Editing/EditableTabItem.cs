/*
 * Lets a user rename a DotNetBar super tab in place. StartEdit lays an Infragistics text editor
 * over the tab's display area, and keystrokes and focus loss on that editor drive StopEdit.
 * StopEdit raises TextChanging so listeners can veto the new name, then CancelEdit tears the
 * editor down. The full name lives in _realText, while the visible tab Text is a copy that SetText
 * cuts to fit 200 pixels. _textBox is non-null only between StartEdit and CancelEdit, and StopEdit
 * skips all work while it is null.
 */
#region Imports

using System;
using System.Windows.Forms;

using DevComponents.DotNetBar;

using Infragistics.Win.UltraWinEditors;
using System.Drawing;
#endregion

namespace PrireNor.PM.UI.Controls.Editing
{
    public class EditableTabItem : SuperTabItem
    {

        private const String FormatTextString = "{0}";
        /// <summary>
        /// Editor that exists only during an edit; StopEdit and CancelEdit treat null as "not
        /// editing".
        /// </summary>
        private UltraTextEditor _textBox;
        /// <summary>
        /// Untruncated tab name; the tab's Text may be a shortened copy of it.
        /// </summary>
        private string _realText;

        public event EventHandler<TextChangingEventArgs> TextChanging;

        protected virtual void OnTextChanging(TextChangingEventArgs e)
        {
            if (TextChanging != null)
            {
                TextChanging(this, e);
            }
        }

        #region Properties
        public UltraTextEditor TextBox
        {
            get
            {
                return _textBox;
            }
        }

        /// <summary>
        /// Setting it stores the full name and refreshes the tab Text through SetText, so the
        /// visible text may be cut to fit 200 pixels.
        /// </summary>
        public string RealText
        {
            get
            {
                return _realText;
            }
            set
            {
                // Save the new value
                _realText = value;

                // Set the tab text
                SetText(_realText);
            }
        }
        #endregion

        #region Methods

        public virtual void StartEdit()
        {
            // Set format to text
            Text = String.Format(FormatTextString, Text);
            // Re-measures the tab so DisplayRectangle, used below to place the editor, matches the
            // current text.
            RecalcSize();

            /// Add textbox to edit text
            _textBox = new UltraTextEditor();
            // Editor sits 2 pixels inside the display rectangle on the left and top, with width
            // reduced by 4 and height by 6; a 120 by 24 rectangle gives a 116 by 18 editor.
            _textBox.Location = new System.Drawing.Point(DisplayRectangle.X + 2, DisplayRectangle.Y + 2);
            _textBox.AutoSize = false;
            _textBox.Size = new System.Drawing.Size(DisplayRectangle.Width - 4, DisplayRectangle.Height - 6);
            _textBox.Margin = new Padding(3, 0, 6, 0);
            _textBox.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.WindowsVista;
            _textBox.TextRenderingMode = Infragistics.Win.TextRenderingMode.GdiPlus;
            _textBox.Appearance.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            _textBox.MaxLength = 100;
            _textBox.Appearance.TextVAlign = Infragistics.Win.VAlign.Middle;

            // Tab text wrapped in angle brackets opens an empty editor instead of showing
            // _realText; committed edits can't produce such text because removeSpecialCharacters
            // strips < and >.
            if (this.Text.StartsWith("<") && this.Text.EndsWith(">"))
            {
                _textBox.Text = String.Empty;
            }
            else
            {
                _textBox.Text = _realText;
            }

            if (_textBox.Text != null)
            {
               // Doubled ampersands in the stored name appear as single ones in the editor.
               _textBox.Text = _textBox.Text.Replace("&&", "&");
            }

            // Without a SuperTabStrip container the editor is never added to any control and gets
            // fixed styling instead.
            SuperTabStrip container = base.TabStripItem.ContainerControl as SuperTabStrip;
            if (container != null)
            {
                container.Controls.Add(_textBox);
                _textBox.Font = container.SelectedTabFont;
                _textBox.Appearance.BackColor = container.ColorScheme.ItemBackground;
                _textBox.Appearance.ForeColor = container.ColorScheme.ItemText;
            }
            else
            {
                _textBox.Font = new System.Drawing.Font("Segoe UI", 8.5F);
                _textBox.Appearance.BackColor = System.Drawing.Color.White;
                _textBox.Appearance.ForeColor = System.Drawing.Color.Black;
            }

            // Add events
            _textBox.KeyPress += new KeyPressEventHandler(OnTextBoxKeyPress);
            _textBox.TextChanged += new EventHandler(OnTextBoxTextChanged);
            _textBox.Leave += new EventHandler(OnTextBoxLeave);
            _textBox.Visible = true;

            this._textBox.Focus();
        }

        public virtual void StopEdit(bool isCancelled)
        {
            if (_textBox != null)
            {
                if (!isCancelled)
                {
                    // Trims first, then strips characters; the event args then turn any remaining
                    // CR or LF into spaces.
                    string newValue = removeSpecialCharacters(_textBox.Text.Trim());
                    TextChangingEventArgs e = new TextChangingEventArgs(newValue, _realText);
                    OnTextChanging(e);
                    // Only Cancel is read back from the args; the value stored is newValue as
                    // computed above.
                    if (!e.Cancel)
                    {
                        _realText = newValue;
                    }
                    // Reassigning runs SetText either way, so a vetoed edit restores the tab text
                    // that live typing had overwritten.
                    RealText = _realText;
                } else {
                    // Set the text
                    RealText = _realText;
                }

                // Cancel edit
                CancelEdit();
            }
        }

        public virtual void CancelEdit()
        {
            if (_textBox != null)
            {
                // Handlers are detached before the editor is hidden and removed, so a Leave raised
                // by the focus loss can't re-enter StopEdit while this edit is ending.
                _textBox.KeyPress -= new KeyPressEventHandler(OnTextBoxKeyPress);
                _textBox.TextChanged -= new EventHandler(OnTextBoxTextChanged);
                _textBox.Leave -= new EventHandler(OnTextBoxLeave);
                _textBox.Visible = false;

                SuperTabStrip parent = base.TabStripItem.ContainerControl as SuperTabStrip;
                if (parent != null)
                {
                    parent.Controls.Remove(_textBox);
                }
                _textBox = null;
            }

            // Refresh runs even when no edit was active.
            this.Refresh();
        }

        /// <summary>
        /// Asegura que el texto del uleditor se encuentre completamente visible
        /// </summary>
        public void SetAllTextVisible(UltraTextEditor tbTextBox)
        {
            /* hay que saber si teniamos un texto seleccionado:
             * ya que cuando asignemos la posici?n del cursor a 0, se enviaria un
             * evento de SelectionChanged, por ende, haciendo que el texto seleccionado
             * se pierda.
             * Entonces hay que guardarnos los datos antes de dicho evento y se reasignan despu?s*/

            //Se guarda la posici?n del cursor
            int istSelektionStart = tbTextBox.SelectionStart;
            //Se guarda la cantidad de texto seleccionado
            int istSelektionLengh = tbTextBox.SelectionLength;
             
            //Se le da una longitud de 0 a la selecci?n para que no haya eventos al cambiar la posici?n del cursor
            tbTextBox.Select(0, 0);
            //Se asigna la posici?n del cursor al principio del texto
            tbTextBox.SelectionStart = 0;
            //Se refesca
            tbTextBox.Refresh();          

            //Se reasigna la posici?n del curso y la cantidad de texto seleccionado
            tbTextBox.Select(istSelektionStart, istSelektionLengh);
            // This second refresh repaints with the restored selection; the first, with the caret
            // at 0, scrolled the view back to the start of the text.
            tbTextBox.Refresh();   
        }

        /// <summary>
        /// Remove invalid characters from text
        /// </summary>
        private string removeSpecialCharacters(string text)
        {
            // Strips the characters \ / : * ? " < > |, the set Windows forbids in file names; for
            // example "a/b:c" becomes "abc".
            text = text.Replace("\\", string.Empty);
            text = text.Replace("/", string.Empty);
            text = text.Replace(":", string.Empty);
            text = text.Replace("*", string.Empty);
            text = text.Replace("?", string.Empty);
            text = text.Replace("\"", string.Empty);
            text = text.Replace("<", string.Empty);
            text = text.Replace(">", string.Empty);
            text = text.Replace("|", string.Empty);
            return text;
        }

        #endregion

        #region Events Handlers
        /// <summary>
        /// Moving focus away commits the edit the same way Enter does.
        /// </summary>
        private void OnTextBoxLeave(object sender, EventArgs e)
        {
            StopEdit(false);
        }

        private void OnTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            //Enter: save the new name
            if (e.KeyChar == Convert.ToChar(Keys.Enter))
            {
                StopEdit(false);
                return;
            }

            //Escape: cancel edition
            if (e.KeyChar == Convert.ToChar(Keys.Escape))
            {
                StopEdit(true);
                return;
            }           
        }

        private void OnTextBoxTextChanged(object sender, EventArgs e)
        {
            if (sender != null && sender is UltraTextEditor)
            {
                UltraTextEditor textBox = (sender as UltraTextEditor);
                string text = textBox.Text;
                // Typing updates the tab Text live, cut to 200 pixels, while _realText stays
                // unchanged until StopEdit.
                SetText(text);
                
                Text = String.Format(FormatTextString, Text);
                RecalcSize();

                // The tab was re-measured for the new text, so the editor is widened to match,
                // again 4 pixels narrower than the display rectangle.
                textBox.Width = DisplayRectangle.Width - 4;

                SetAllTextVisible(textBox);
            }
        }
        #endregion

        #region Methods
        private void SetText(string text)
        {
            String tName = text;
            // With no strip item or no SuperTabStrip container, the text is used as is, uncut.
            if (base.TabStripItem != null)
            {
                SuperTabStrip container = base.TabStripItem.ContainerControl as SuperTabStrip;
                if (container != null)
                {
                    Graphics g = container.CreateGraphics();
                    SizeF realSize = g.MeasureString(tName, base.GetTabFont());
                    // Drops one trailing character per pass, re-measuring each time, until the
                    // width is at most 200 pixels; a name measuring 230 pixels loses characters
                    // from the end until it fits.
                    while (realSize.Width > 200)  // hasta el lado edit
                    {
                        tName = tName.Substring(0, tName.Length - 1);
                        realSize = g.MeasureString(tName, base.GetTabFont());
                    }
                    g.Dispose();
                }
            }
            Text = tName;
        }

        #endregion
        
    }

    #region Edit arguments
    /// <summary>
    /// Event data for TextChanging: the proposed and previous names, plus a Cancel flag a handler
    /// sets to reject the proposed name.
    /// </summary>
    public class TextChangingEventArgs : EventArgs
    {

        private bool cancel;
        private string newText;
        private string oldText;

        /// <summary>
        /// Leaves every field at its default: both texts null and Cancel false.
        /// </summary>
        public TextChangingEventArgs()
        {
        }

        public TextChangingEventArgs(string newText, string oldText)
        {
            // Each CR and LF becomes a space, so "a\r\nb" becomes "a  b" with two spaces; a null
            // newText throws here on Contains.
            if (newText.Contains("\n") || newText.Contains("\r"))
            {
                newText = newText.Replace("\n", " ");
                newText = newText.Replace("\r", " ");
            }

            this.newText = newText;
            this.oldText = oldText;
        }

        public bool Cancel
        {
            get
            {
                return cancel;
            }
            set
            {
                cancel = value;
            }
        }

        public string NewText
        {
            get
            {
                return newText;
            }
            set
            {
                newText = value;
            }
        }

        public string OldText
        {
            get
            {
                return oldText;
            }
            set
            {
                oldText = value;
            }
        }
    }
    #endregion
}
