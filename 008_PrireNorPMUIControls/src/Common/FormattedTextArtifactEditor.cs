/*
 * A rich-text editing control that pairs a formatting toolbar with a RichTextBox inside a bordered
 * panel, with its layout loaded from resources. InitializeEvents wires each toolbar event to a
 * handler that changes only the current selection: font style toggles, font family, size, color,
 * alignment, bullets or indent. Each selection change in the text box sends the selection's font,
 * bullet, color and alignment back to the toolbar so its buttons show the current state. Content
 * goes in and out as RTF through the Rtf property.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;
using PrireNor.PM.BusinessEntities.EventArgs;
using DevComponents;
using Infragistics.Win.UltraWinTabControl;
using PrireNor.PM.BusinessEntities;



namespace PrireNor.PM.UI.Controls.Common
{
    public class FormattedTextArtifactEditor : UserControl
    {
        #region Fields

        /// <summary>
        /// Step in pixels by which the indent buttons move SelectionIndent up or down.
        /// </summary>
        private const int Indent = 20;
        /// <summary>
        /// Designer container; Dispose releases it only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RichTextBox rtbText;
        private DevComponents.DotNetBar.PanelEx pnlText;
        private FormattedTextBar formattedTextBar;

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
        /// Sizes, positions and docking come from the resource file through ApplyResources; only
        /// the text box's SelectionChanged is wired here, and the toolbar events are wired later in
        /// InitializeEvents.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormattedTextArtifactEditor));
            this.rtbText = new System.Windows.Forms.RichTextBox();
            this.pnlText = new DevComponents.DotNetBar.PanelEx();
            this.formattedTextBar = new PrireNor.PM.UI.Controls.Common.FormattedTextBar();
            this.pnlText.SuspendLayout();
            this.SuspendLayout();
            // 
            // rtbText
            // 
            this.rtbText.AcceptsTab = true;
            this.rtbText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.rtbText, "rtbText");
            this.rtbText.Name = "rtbText";
            this.rtbText.SelectionChanged += new System.EventHandler(this.rtbText_SelectionChanged);
            // 
            // pnlText
            // 
            resources.ApplyResources(this.pnlText, "pnlText");
            this.pnlText.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlText.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
            this.pnlText.Controls.Add(this.rtbText);
            this.pnlText.Name = "pnlText";
            this.pnlText.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlText.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlText.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.pnlText.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlText.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlText.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlText.Style.GradientAngle = 90;
            // 
            // formattedTextBar
            // 
            resources.ApplyResources(this.formattedTextBar, "formattedTextBar");
            this.formattedTextBar.Name = "formattedTextBar";
            // 
            // FormattedTextArtifactEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.formattedTextBar);
            this.Controls.Add(this.pnlText);
            this.MinimumSize = new System.Drawing.Size(451, 250);
            this.Name = "FormattedTextControl";
            this.pnlText.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
        #region Constructors

        public FormattedTextArtifactEditor()
        {
            this.InitializeComponent();
            // Must run after InitializeComponent, because formattedTextBar is still null until
            // InitializeComponent creates it.
            this.InitializeEvents();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Straight pass-through to the text box, so setting it replaces the whole document,
        /// formatting included.
        /// </summary>
        public string Rtf
        {
            get
            {
                return rtbText.Rtf;
            }
            set
            {
                rtbText.Rtf = value;
            }
        }

        #endregion

        #region Events

        //Asociate events to delegate
        private void InitializeEvents()
        {
            this.formattedTextBar.BoldButtonClick += new EventHandler<ItemEventArgs<string>>(this.OnBoldButtonClick);
            this.formattedTextBar.ItalicButtonClick += new EventHandler<ItemEventArgs<string>>(this.OnItalicButtonClick);
            this.formattedTextBar.UnderlineButtonClick += new EventHandler<ItemEventArgs<string>>(this.OnUnderlineButtonClick);
            this.formattedTextBar.StrikethroughButtonClick += new EventHandler<ItemEventArgs<string>>(this.OnStrikethroughButtonClick);
            this.formattedTextBar.SelectedFontChanged += new EventHandler<ItemEventArgs<string>>(this.OnSelectedFontChanged);
            this.formattedTextBar.BulletsButtonClick += new EventHandler<ItemEventArgs<bool>>(this.OnBulletsButtonClick);
            this.formattedTextBar.LeftButtonClick += new EventHandler(this.OnLeftButtonClick);
            this.formattedTextBar.RightButtonClick += new EventHandler(this.OnRightButtonClick);
            this.formattedTextBar.CenterButtonClick += new EventHandler(this.OnCenterButtonClick);
            this.formattedTextBar.IncreaseIndentButtonClick += new EventHandler(this.OnIncreaseIndentButtonClick);
            this.formattedTextBar.DecreaseIndentButtonClick += new EventHandler(this.OnDecreaseIndentButtonClick);
            this.formattedTextBar.SelectedColorChanged += new EventHandler<ItemEventArgs<Color>>(this.OnSelectedColorChanged);
            this.formattedTextBar.SelectedSizeChanged += new EventHandler<ItemEventArgs<int>>(this.OnSelectedSizeChanged);
        }

        private void OnStrikethroughButtonClick(object sender, ItemEventArgs<string> e)
        {
            // RichTextBox returns a null SelectionFont when the selection mixes several fonts; the
            // toggle then does nothing.
            if (rtbText.SelectionFont == null)
            {
                return;
            }

            // e.Item is the family name passed by the toolbar; building a FontFamily from a name
            // that is not installed throws before the style is touched.
            FontFamily fontFamily = new FontFamily(e.Item);
            FontStyle fontStyle = rtbText.SelectionFont.Style;

            if (rtbText.SelectionFont.Strikeout || !fontFamily.IsStyleAvailable(FontStyle.Underline))
            {
                fontStyle &= ~FontStyle.Strikeout;
            }
            else
            {
                fontStyle |= FontStyle.Strikeout;
            }

            // The Font(prototype, style) constructor keeps the current family and size and swaps
            // only the style flags.
            rtbText.SelectionFont = new Font(rtbText.SelectionFont, fontStyle);
        }

        private void OnUnderlineButtonClick(object sender, ItemEventArgs<string> e)
        {
            if (rtbText.SelectionFont == null)
            {
                return;
            }

            FontFamily fontFamily = new FontFamily(e.Item);
            FontStyle fontStyle = rtbText.SelectionFont.Style;

            // Underline is removed when it is already on, or when the family has no underline
            // face; otherwise it is added, and the other style bits are kept.
            if (rtbText.SelectionFont.Underline || !fontFamily.IsStyleAvailable(FontStyle.Underline))
            {
                fontStyle &= ~FontStyle.Underline;
            }
            else
            {
                fontStyle |= FontStyle.Underline;
            }

            rtbText.SelectionFont = new Font(rtbText.SelectionFont, fontStyle);
        }

        private void OnItalicButtonClick(object sender, ItemEventArgs<string> e)
        {
            if (rtbText.SelectionFont == null)
            {
                return;
            }

            FontFamily fontFamily = new FontFamily(e.Item);
            FontStyle fontStyle = rtbText.SelectionFont.Style;

            // Italic toggles: for an italic selection the flag is cleared, for a regular one it is
            // set, and a family with no italic face always ends up without italic.
            if (rtbText.SelectionFont.Italic || !fontFamily.IsStyleAvailable(FontStyle.Italic))
            {
                fontStyle &= ~FontStyle.Italic;
            }
            else
            {
                fontStyle |= FontStyle.Italic;
            }

            rtbText.SelectionFont = new Font(rtbText.SelectionFont, fontStyle);
        }

        private void OnBoldButtonClick(object sender, ItemEventArgs<string> e)
        {
            if (rtbText.SelectionFont == null)
            {
                return;
            }

            FontFamily fontFamily = new FontFamily(e.Item);
            FontStyle fontStyle = rtbText.SelectionFont.Style;

            // Bold follows a different rule: it is cleared only when the text is bold and the
            // family has a Regular face, so a family with only a bold face stays bold on every
            // click.
            if (rtbText.SelectionFont.Bold && fontFamily.IsStyleAvailable(FontStyle.Regular))
            {
                fontStyle &= ~FontStyle.Bold;
            }
            else
            {
                fontStyle |= FontStyle.Bold;
            }

            rtbText.SelectionFont = new Font(rtbText.SelectionFont, fontStyle);
        }

        private void OnCenterButtonClick(object sender, System.EventArgs e)
        {
            rtbText.SelectionAlignment = HorizontalAlignment.Center;
            // Alignment applies to every paragraph touched by the selection; Focus hands the
            // keyboard back to the text after the toolbar click.
            rtbText.Focus();
        }

        private void OnRightButtonClick(object sender, System.EventArgs e)
        {
            rtbText.SelectionAlignment = HorizontalAlignment.Right;
            rtbText.Focus();
        }

        private void OnLeftButtonClick(object sender, System.EventArgs e)
        {
            rtbText.SelectionAlignment = HorizontalAlignment.Left;
            rtbText.Focus();
        }

        private void OnBulletsButtonClick(object sender, ItemEventArgs<bool> e)
        {
            // e.Item is the bullet state the toolbar asks for, not a toggle, so the same value can
            // be applied twice.
            rtbText.SelectionBullet = e.Item;
        }

        private void OnDecreaseIndentButtonClick(object sender, System.EventArgs e)
        {
            // Only an indent above zero is reduced, by one 20-pixel step each click.
            if (rtbText.SelectionIndent > 0)
            {
                this.rtbText.SelectionIndent -= FormattedTextArtifactEditor.Indent;
            }
        }

        private void OnIncreaseIndentButtonClick(object sender, System.EventArgs e)
        {
            // The limit is checked before adding, so 300 still grows to 320, and after that the
            // button has no effect.
            if (rtbText.SelectionIndent <= 300)
            {
                this.rtbText.SelectionIndent += FormattedTextArtifactEditor.Indent;
            }
        }

        private void OnSelectedColorChanged(object sender, ItemEventArgs<Color> e)
        {
            rtbText.SelectionColor = e.Item;
        }

        private void OnSelectedFontChanged(object sender, ItemEventArgs<string> e)
        {
            if (rtbText.SelectionFont == null)
            {
                return;
            }

            FontFamily fontFamily = new FontFamily(e.Item);
            FontStyle fontStyle = rtbText.SelectionFont.Style;
            try
            {
                // A family with a Regular face keeps the selection's current style; a family
                // without one gets plain Bold, which drops italic, underline and strikeout. Size,
                // unit and character set carry over, and any failure to build the font leaves the
                // selection unchanged.
                rtbText.SelectionFont = new Font(e.Item, rtbText.SelectionFont.Size, (fontFamily.IsStyleAvailable(FontStyle.Regular) == true ? rtbText.SelectionFont.Style : FontStyle.Bold), rtbText.SelectionFont.Unit, rtbText.SelectionFont.GdiCharSet, rtbText.SelectionFont.GdiVerticalFont);
            }
            catch (System.Exception)
            { }
        }

        private void OnSelectedSizeChanged(object sender, ItemEventArgs<int> e)
        {
            if (rtbText.SelectionFont == null)
            {
                return;
            }

            // Only the size changes: the int from the toolbar becomes the em size in the font's
            // own unit, and family, style and character set are kept.
            rtbText.SelectionFont = new Font(rtbText.SelectionFont.FontFamily, e.Item, rtbText.SelectionFont.Style, rtbText.SelectionFont.Unit, rtbText.SelectionFont.GdiCharSet, rtbText.SelectionFont.GdiVerticalFont);
        }

        private void rtbText_SelectionChanged(object sender, System.EventArgs e)
        {
            if (rtbText.SelectionFont == null)
            {
                return;
            }

            // Pushes the selection's formatting back to the toolbar; skipped for mixed-font
            // selections, which leaves the toolbar as it was.
            formattedTextBar.UpdateBarButtons(rtbText.SelectionFont, rtbText.SelectionBullet, rtbText.SelectionColor, rtbText.SelectionAlignment);
        }

        #endregion
    }
}
