/*
 * A rich-text editing control with a formatting toolbar docked above a bordered panel that holds a
 * RichTextBox. Toolbar events are wired to handlers that change the style, family, size, color,
 * alignment, bullets or indent of the current selection. Each selection change pushes the
 * selection's formatting back to the toolbar, and it resets the indent when the caret leaves
 * bulleted text. Content is read and written as RTF, or read as converted markup through Xml.
 * Ctrl+V goes through two steps: ProcessCmdKey first reduces the clipboard to plain text, then the
 * KeyDown handler inserts that text itself and blocks the box's own paste.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Util;
using DevComponents;


namespace PrireNor.PM.UI.Controls.Common
{
    public class FormattedTextEditor : UserControl
    {
        #region Fields

        /// <summary>
        /// Step in pixels for the indent buttons, matching the 20-pixel BulletIndent set on the
        /// text box.
        /// </summary>
        private const int Indent = 20;
        /// <summary>
        /// Designer container; Dispose releases it only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private FormattedTextBar formattedTextBar;
        private DevComponents.DotNetBar.PanelEx pnlText;
        private System.Windows.Forms.RichTextBox richTextBox;
        
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Layout is fixed in code: the toolbar docks at the top with a height of 86, and the panel
        /// starts at y = 86 with a height of 164, so together they fill the 250-pixel control. The
        /// panel is anchored on all four sides so it follows resizing, and the text box fills the
        /// panel inside its 3-pixel padding.
        /// </summary>
        private void InitializeComponent()
        {
        	this.pnlText = new DevComponents.DotNetBar.PanelEx();
            this.richTextBox = new System.Windows.Forms.RichTextBox();
            this.formattedTextBar = new PrireNor.PM.UI.Controls.Common.FormattedTextBar();
            this.pnlText.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlText
            // 
            this.pnlText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlText.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlText.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
            this.pnlText.Controls.Add(this.richTextBox);
            this.pnlText.Location = new System.Drawing.Point(0, 86);
            this.pnlText.Name = "pnlText";
            this.pnlText.Padding = new System.Windows.Forms.Padding(3);
            this.pnlText.Size = new System.Drawing.Size(451, 164);
            this.pnlText.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlText.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlText.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.pnlText.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlText.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlText.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlText.Style.GradientAngle = 90;
            this.pnlText.TabIndex = 1;
            // 
            // richTextBox
            // 
            this.richTextBox.AcceptsTab = true;
            this.richTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox.BulletIndent = 20;
            this.richTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBox.Location = new System.Drawing.Point(3, 3);
            this.richTextBox.Name = "richTextBox";
            this.richTextBox.Size = new System.Drawing.Size(445, 158);
            this.richTextBox.TabIndex = 1;
            this.richTextBox.Text = "";
            this.richTextBox.SelectionChanged += new System.EventHandler(this.richTextBox_SelectionChanged);
            this.richTextBox.KeyDown+= new  System.Windows.Forms.KeyEventHandler(this.richTextBox_KeyDown);
            
            // 
            // formattedTextBar
            // 
            this.formattedTextBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.formattedTextBar.Location = new System.Drawing.Point(0, 0);
            this.formattedTextBar.Name = "formattedTextBar";
            this.formattedTextBar.Size = new System.Drawing.Size(451, 86);
            this.formattedTextBar.TabIndex = 0;
            // 
            // FormattedTextEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlText);
            this.Controls.Add(this.formattedTextBar);
            this.MinimumSize = new System.Drawing.Size(451, 250);
            this.Name = "FormattedTextEditor";
            this.Size = new System.Drawing.Size(451, 250);
            this.pnlText.ResumeLayout(false);
            this.ResumeLayout(false);
        }

       
        #endregion

        #region Attributes
        /// <summary>
        /// Bullet state of the previous selection, kept so SelectionChanged can tell when the caret
        /// moves from bulleted into non-bulleted text; it starts false.
        /// </summary>
        private bool oldSelectionBullet;
        #endregion
        #region Constructors

        public FormattedTextEditor()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, which creates the formattedTextBar these
            // subscriptions use.
            this.InitializeEvents();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Return the text in formatted xml internal
        /// </summary>
        public string Xml
        {
            get
            {	
                // Computed from the current RTF on every read; nothing is cached between calls.
                return XHTMLUtil.ConvertToHtml(richTextBox.Rtf);
            }
        }
        /// <summary>
        /// Resturn the rtf formatted content
        /// </summary>
        public string Rtf
        {
            get
            {
                return richTextBox.Rtf;
            }
            set
            {
                // Setting it replaces the whole document, formatting included.
                richTextBox.Rtf = value;
            }
        }

        #endregion

        #region Events

        //Asociate events to delegate
        private void InitializeEvents()
        {
            this.formattedTextBar.BoldButtonClick += this.OnBoldButtonClick;
            this.formattedTextBar.ItalicButtonClick += this.OnItalicButtonClick;
            this.formattedTextBar.UnderlineButtonClick += this.OnUnderlineButtonClick;
            this.formattedTextBar.StrikethroughButtonClick += this.OnStrikethroughButtonClick;
            this.formattedTextBar.SelectedFontChanged += this.OnSelectedFontChanged;
            this.formattedTextBar.BulletsButtonClick += this.OnBulletsButtonClick;
            this.formattedTextBar.LeftButtonClick += this.OnLeftButtonClick;
            this.formattedTextBar.RightButtonClick += this.OnRightButtonClick;
            this.formattedTextBar.CenterButtonClick += this.OnCenterButtonClick;
            this.formattedTextBar.IncreaseIndentButtonClick += this.OnIncreaseIndentButtonClick;
            this.formattedTextBar.DecreaseIndentButtonClick += this.OnDecreaseIndentButtonClick;
            this.formattedTextBar.SelectedColorChanged += this.OnSelectedColorChanged;
            this.formattedTextBar.SelectedSizeChanged += this.OnSelectedSizeChanged;
        }

        /// <summary>
        /// Ask the richtext paste events form clipboard to clean html filthy.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Runs during key preprocessing, before the text box's KeyDown. SetText replaces the
            // clipboard contents with the plain text alone, so the paste that follows never sees
            // rich or HTML formats; when there is no text, the clipboard is emptied.
            if (keyData == (Keys.Control | Keys.V))
            {
                string clipBoardText = Clipboard.GetText(TextDataFormat.Text);
                if (!string.IsNullOrEmpty(clipBoardText))
                {
                    Clipboard.SetText(clipBoardText);                    
                }
                else 
                {
                    Clipboard.Clear();
                }
            }
            // The key is always passed on to the base processing, so the paste itself still
            // reaches the KeyDown handler.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void OnStrikethroughButtonClick(object sender, ItemEventArgs<string> e)
        {
            // A null SelectionFont means the selection mixes fonts; the toggle then does nothing.
            if (richTextBox.SelectionFont == null)
            {
                return;
            }
            
            FontFamily fontFamily = new FontFamily(e.Item);
            FontStyle fontStyle = richTextBox.SelectionFont.Style;

            // Strikeout is cleared when it is already on or when the family's underline check
            // fails; otherwise it is set, and the other style bits are kept.
            if (richTextBox.SelectionFont.Strikeout || !fontFamily.IsStyleAvailable(FontStyle.Underline))
            {
                fontStyle &= ~FontStyle.Strikeout;
            }
            else
            {
                fontStyle |= FontStyle.Strikeout;
            }

            richTextBox.SelectionFont = new Font(richTextBox.SelectionFont, fontStyle);
        }

        private void OnUnderlineButtonClick(object sender, ItemEventArgs<string> e)
        {
            if (richTextBox.SelectionFont == null)
            {
                return;
            }

            FontFamily fontFamily = new FontFamily(e.Item);
            FontStyle fontStyle = richTextBox.SelectionFont.Style;

            if (richTextBox.SelectionFont.Underline || !fontFamily.IsStyleAvailable(FontStyle.Underline))
            {
                fontStyle &= ~FontStyle.Underline;
            }
            else
            {
                fontStyle |= FontStyle.Underline;
            }

            richTextBox.SelectionFont = new Font(richTextBox.SelectionFont, fontStyle);
        }

        private void OnItalicButtonClick(object sender, ItemEventArgs<string> e)
        {
            if (richTextBox.SelectionFont == null)
            {
                return;
            }

            FontFamily fontFamily = new FontFamily(e.Item);
            FontStyle fontStyle = richTextBox.SelectionFont.Style;

            // Italic is cleared when it is already on or when the family has no italic face;
            // otherwise it is set.
            if (richTextBox.SelectionFont.Italic || !fontFamily.IsStyleAvailable(FontStyle.Italic))
            {
                fontStyle &= ~FontStyle.Italic;
            }
            else
            {
                fontStyle |= FontStyle.Italic;
            }

            richTextBox.SelectionFont = new Font(richTextBox.SelectionFont, fontStyle);
        }

        private void OnBoldButtonClick(object sender, ItemEventArgs<string> e)
        {
            if (richTextBox.SelectionFont == null)
            {
                return;
            }

            FontFamily fontFamily = new FontFamily(e.Item);
            FontStyle fontStyle = richTextBox.SelectionFont.Style;

            // Bold is cleared only when the text is bold and the family has a Regular face; a
            // family with only a bold face stays bold on every click.
            if (richTextBox.SelectionFont.Bold && fontFamily.IsStyleAvailable(FontStyle.Regular))
            {
                fontStyle &= ~FontStyle.Bold;
            }
            else
            {
                fontStyle |= FontStyle.Bold;
            }

            richTextBox.SelectionFont = new Font(richTextBox.SelectionFont, fontStyle);
        }

        private void OnCenterButtonClick(object sender, EventArgs e)
        {
            richTextBox.SelectionAlignment = HorizontalAlignment.Center;
            // Focus returns the keyboard to the text after the toolbar button took it.
            richTextBox.Focus();
        }

        private void OnRightButtonClick(object sender, EventArgs e)
        {
            richTextBox.SelectionAlignment = HorizontalAlignment.Right;
            richTextBox.Focus();
        }

        private void OnLeftButtonClick(object sender, EventArgs e)
        {
            richTextBox.SelectionAlignment = HorizontalAlignment.Left;
            richTextBox.Focus();
        }

        private void OnBulletsButtonClick(object sender, ItemEventArgs<bool> e)
        {
            richTextBox.SelectionBullet = e.Item;
        }

        private void OnDecreaseIndentButtonClick(object sender, EventArgs e)
        {
            // Only an indent above zero is reduced, by one 20-pixel step each click.
            if (richTextBox.SelectionIndent > 0)
            {
                this.richTextBox.SelectionIndent -= FormattedTextEditor.Indent;
            }
        }

        private void OnIncreaseIndentButtonClick(object sender, EventArgs e)
        {
            // The limit is checked before adding, so 300 still grows to 320, and after that the
            // button has no effect.
            if (richTextBox.SelectionIndent <= 300)
            {
                this.richTextBox.SelectionIndent += FormattedTextEditor.Indent;
            }
        }

        private void OnSelectedColorChanged(object sender, ItemEventArgs<Color> e)
        {
            richTextBox.SelectionColor = e.Item;
        }

        private void OnSelectedFontChanged(object sender, ItemEventArgs<string> e)
        {
            if (richTextBox.SelectionFont == null)
            {
                return;
            }

            FontFamily fontFamily = new FontFamily(e.Item);
            FontStyle fontStyle = richTextBox.SelectionFont.Style;
            try
            {
            // A family without a Regular face gets plain Bold in place of the current style; size,
            // unit and character set carry over, and a font that cannot be built leaves the
            // selection unchanged.
            richTextBox.SelectionFont = new Font(e.Item, richTextBox.SelectionFont.Size, (fontFamily.IsStyleAvailable(FontStyle.Regular) == true ? richTextBox.SelectionFont.Style : FontStyle.Bold), richTextBox.SelectionFont.Unit, richTextBox.SelectionFont.GdiCharSet, richTextBox.SelectionFont.GdiVerticalFont);
            }catch(System.Exception)
            {}
        }

        private void OnSelectedSizeChanged(object sender, ItemEventArgs<int> e)
        {
            if (richTextBox.SelectionFont == null)
            {
                return;
            }

            // Only the size changes: the int from the toolbar becomes the em size in the font's
            // unit.
            richTextBox.SelectionFont = new Font(richTextBox.SelectionFont.FontFamily, e.Item, richTextBox.SelectionFont.Style, richTextBox.SelectionFont.Unit, richTextBox.SelectionFont.GdiCharSet, richTextBox.SelectionFont.GdiVerticalFont);
        }

        private void richTextBox_SelectionChanged(object sender, EventArgs e)
        {
            if (richTextBox.SelectionFont == null)
            {
                return;
            }
            // Leaving bulleted text for non-bulleted text clears any leftover indent, so the plain
            // paragraph starts at the margin.
            if (this.oldSelectionBullet && !richTextBox.SelectionBullet)
            {
                this.richTextBox.SelectionIndent = 0;
            }

            // Keeps the toolbar buttons in step with the selection's font, bullet, color and
            // alignment.
            formattedTextBar.UpdateBarButtons(richTextBox.SelectionFont, richTextBox.SelectionBullet, richTextBox.SelectionColor, richTextBox.SelectionAlignment);
            // Stored after the update, so the next selection change compares against this
            // selection.
            this.oldSelectionBullet = richTextBox.SelectionBullet;
        }

        private void richTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // The paste is done by hand: the clipboard text replaces the current selection, the
            // rest of the document keeps its formatting, and the caret goes just after the
            // inserted text.
            if (e.Control && e.KeyCode == Keys.V)
            {
                // Layout is suspended around the insertion and resumed right after it.
                this.richTextBox.SuspendLayout();
                // GetData returns null when no text is present, so nothing is inserted in that case.
                string pastedText = (string)Clipboard.GetData(DataFormats.Text);
                if (pastedText != null)
                {
                    // Assigning SelectedText replaces the selection, or inserts at the caret when
                    // nothing is selected, using the plain text that ProcessCmdKey left on the
                    // clipboard.
                    this.richTextBox.SelectedText = pastedText;
                }
                this.richTextBox.ResumeLayout();

                //avoid paste normal
                e.Handled = true;
            }
        }
        #endregion
    }
}
