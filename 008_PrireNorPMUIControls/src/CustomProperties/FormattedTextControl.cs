/*
 * A rich-text editing control in which a toolbar drives an Infragistics formatted-text editor, and
 * the editor's caret style drives the toolbar back. Button clicks and combo selections become
 * CSS-like style strings passed to EditInfo.ApplyStyle or ClearStyleAttributes. Whenever the edit
 * state changes, the style at the caret is read and the buttons and combos are reset to match it.
 * The updatingToolbar flag guards that return path so that resetting the combos does not reapply
 * their values to the text. The Tab key is kept in the editor and inserts a non-breaking space
 * entity.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win.FormattedLinkLabel;
using DevComponents.Editors;

namespace PrireNor.PM.UI.Controls.CustomProperties
{
    public partial class FormattedTextControl : UserControl
    {
        // True while the toolbar is being brought in line with the caret style, so the combo
        // handlers do not apply that style back to the selection.
        private bool updatingToolbar;

        #region Constructors
        public FormattedTextControl()
        {
            InitializeComponent();
            // Must run after InitializeComponent, since it fills and selects items in combos that
            // the designer creates.
            this.InitializeFormatUserControl();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Passes straight through to the editor's Value, which holds the formatted markup; the
        /// designer starts it as an empty string.
        /// </summary>
        public object Value
        {
            get { return this.utfeField.Value; }
            set { this.utfeField.Value = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Installs the CreatorFilter on the editor, fills the size combo with fixed point sizes
        /// from 8 to 28, then selects Segoe UI at size 8 as the starting toolbar state.
        /// updatingToolbar is false here, so if these selections raise SelectedIndexChanged, the
        /// combo handlers apply them to the editor just like a user's choice.
        /// </summary>
        private void InitializeFormatUserControl()
        {
            this.utfeField.CreationFilter = new PrireNor.PM.UI.Controls.CustomProperties.CreatorFilter();

            //Load sizes
            this.cbSizes.Items.Clear();
            ComboItem comboItem = new ComboItem();
            comboItem.Text = "8";
            this.cbSizes.Items.Add(comboItem);
            comboItem = new ComboItem();
            comboItem.Text = "9";
            this.cbSizes.Items.Add(comboItem);
            comboItem = new ComboItem();
            comboItem.Text = "10";
            this.cbSizes.Items.Add(comboItem);
            comboItem = new ComboItem();
            comboItem.Text = "11";
            this.cbSizes.Items.Add(comboItem);
            comboItem = new ComboItem();
            comboItem.Text = "12";
            this.cbSizes.Items.Add(comboItem);
            comboItem = new ComboItem();
            comboItem.Text = "14";
            this.cbSizes.Items.Add(comboItem);
            comboItem = new ComboItem();
            comboItem.Text = "16";
            this.cbSizes.Items.Add(comboItem);
            comboItem = new ComboItem();
            comboItem.Text = "18";
            this.cbSizes.Items.Add(comboItem);
            comboItem = new ComboItem();
            comboItem.Text = "20";
            this.cbSizes.Items.Add(comboItem);
            comboItem = new ComboItem();
            comboItem.Text = "22";
            this.cbSizes.Items.Add(comboItem);
            comboItem = new ComboItem();
            comboItem.Text = "24";
            this.cbSizes.Items.Add(comboItem);
            comboItem = new ComboItem();
            comboItem.Text = "26";
            this.cbSizes.Items.Add(comboItem);
            comboItem = new ComboItem();
            comboItem.Text = "28";
            this.cbSizes.Items.Add(comboItem);

            //Select default font and font size
            this.SelectFont("Segoe UI");
            this.SelectFontSize("8");
        }

        /// <summary>
        /// Selects the first font item whose FontName matches exactly, which is case-sensitive;
        /// with no match the combo keeps its previous selection.
        /// </summary>
        private void SelectFont(string fontName)
        {
            ComboItem Item;

            foreach (ComboItem Item_loopVariable in this.cbFonts.Items)
            {
                Item = Item_loopVariable;
                if (Item.FontName == fontName)
                {
                    this.cbFonts.SelectedItem = Item;
                    break;
                }
            }
        }

        /// <summary>
        /// Uses the same lookup as SelectFont but on the item Text, so the size must be written as
        /// the list writes it: "12" matches, while "12.0" or "12pt" does not.
        /// </summary>
        private void SelectFontSize(string fontSize)
        {
            ComboItem Item;

            foreach (ComboItem Item_loopVariable in this.cbSizes.Items)
            {
                Item = Item_loopVariable;
                if (Item.Text == fontSize)
                {
                    this.cbSizes.SelectedItem = Item;
                    break;
                }
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Reads Checked as the state to apply: checked sets bold, and unchecked sets normal weight
        /// explicitly rather than removing the attribute. The second argument is false here, unlike
        /// in the alignment handlers.
        /// </summary>
        private void btnBold_Click(object sender, EventArgs e)
        {
            if (this.btnBold.Checked)
                this.utfeField.EditInfo.ApplyStyle("font-weight:bold", false);
            else
                this.utfeField.EditInfo.ApplyStyle("font-weight:normal", false);
        }

        private void btnItalic_Click(object sender, EventArgs e)
        {
            if (this.btnItalic.Checked)
                this.utfeField.EditInfo.ApplyStyle("font-style:italic", false);
            else
                this.utfeField.EditInfo.ApplyStyle("font-style:normal", false);
        }

        private void btnUnderlined_Click(object sender, EventArgs e)
        {
            if (this.btnUnderlined.Checked)
                this.utfeField.EditInfo.ApplyStyle("text-decoration:underline", false);
            else
                this.utfeField.EditInfo.ApplyStyle("text-decoration:none", false);
        }

        /// <summary>
        /// Skipped while updatingToolbar is set, so mirroring the caret's font into the combo does
        /// not write that font back into the text. Otherwise the item's FontName becomes a
        /// font-family style; for example, Segoe UI gives "font-family:Segoe UI".
        /// </summary>
        private void cbFonts_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboItem comboItem = null;

            if (!this.updatingToolbar && (this.cbFonts.SelectedItem != null) && this.cbFonts.SelectedItem is ComboItem)
            {
                comboItem = (ComboItem)this.cbFonts.SelectedItem;
                this.utfeField.EditInfo.ApplyStyle("font-family:" + comboItem.FontName, false);
            }
        }

        /// <summary>
        /// Uses the same guard as the font combo. The size text gets a pt suffix, so item "12"
        /// applies "font-size:12pt".
        /// </summary>
        private void cbSizes_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboItem comboItem = null;

            if (!this.updatingToolbar && (this.cbSizes.SelectedItem != null) && this.cbSizes.SelectedItem is ComboItem)
            {
                comboItem = (ComboItem)this.cbSizes.SelectedItem;
                this.utfeField.EditInfo.ApplyStyle("font-size:" + comboItem.Text + "pt", false);
            }
        }

        /// <summary>
        /// The four alignment buttons act as a radio group: checking one unchecks the other three
        /// and applies text-align with true as the second argument. Unchecking the active one
        /// removes the text-align attribute instead of choosing another value.
        /// </summary>
        private void btnLeft_Click(object sender, EventArgs e)
        {
            if (this.btnLeft.Checked)
            {
                this.btnRight.Checked = false;
                this.btnJustify.Checked = false;
                this.btnCenter.Checked = false;
                this.utfeField.EditInfo.ApplyStyle("text-align:left", true);
            }
            else
            {
                this.utfeField.EditInfo.ClearStyleAttributes(new string[] { "text-align" }, true);
            }
        }

        /// <summary>
        /// Follows the same pattern as btnLeft_Click, with justify as the value.
        /// </summary>
        private void btnJustify_Click(object sender, EventArgs e)
        {
            if (this.btnJustify.Checked)
            {
                this.btnRight.Checked = false;
                this.btnLeft.Checked = false;
                this.btnCenter.Checked = false;
                this.utfeField.EditInfo.ApplyStyle("text-align:justify", true);
            }
            else
            {
                this.utfeField.EditInfo.ClearStyleAttributes(new string[] { "text-align" }, true);
            }
        }

        /// <summary>
        /// Follows the same pattern as btnLeft_Click, with right as the value.
        /// </summary>
        private void btnRight_Click(object sender, EventArgs e)
        {
            if (this.btnRight.Checked)
            {
                this.btnLeft.Checked = false;
                this.btnJustify.Checked = false;
                this.btnCenter.Checked = false;
                this.utfeField.EditInfo.ApplyStyle("text-align:right", true);
            }
            else
            {
                this.utfeField.EditInfo.ClearStyleAttributes(new string[] { "text-align" }, true);
            }
        }

        /// <summary>
        /// Follows the same pattern as btnLeft_Click, with center as the value.
        /// </summary>
        private void btnCenter_Click(object sender, EventArgs e)
        {
            if (this.btnCenter.Checked)
            {
                this.btnLeft.Checked = false;
                this.btnJustify.Checked = false;
                this.btnRight.Checked = false;
                this.utfeField.EditInfo.ApplyStyle("text-align:center", true);
            }
            else
            {
                this.utfeField.EditInfo.ClearStyleAttributes(new string[] { "text-align" }, true);
            }
        }

        /// <summary>
        /// Pulls the style at the caret through GetCurrentStyle and resets every toggle from it. A
        /// Default alignment counts as left, so btnLeft is checked on text with no alignment set.
        /// </summary>
        private void utfeField_EditStateChanged(object sender, EditStateChangedEventArgs e)
        {
            StyleInfo styleInfo = this.utfeField.EditInfo.GetCurrentStyle();

            this.btnBold.Checked = styleInfo.Appearance.FontData.Bold == Infragistics.Win.DefaultableBoolean.True;
            this.btnItalic.Checked = styleInfo.Appearance.FontData.Italic == Infragistics.Win.DefaultableBoolean.True;
            this.btnUnderlined.Checked = styleInfo.Appearance.FontData.Underline == Infragistics.Win.DefaultableBoolean.True;
            this.btnLeft.Checked = (styleInfo.LineAlignment == Infragistics.Win.FormattedLinkLabel.LineAlignment.Default | styleInfo.LineAlignment == Infragistics.Win.FormattedLinkLabel.LineAlignment.Left);
            this.btnCenter.Checked = (styleInfo.LineAlignment == Infragistics.Win.FormattedLinkLabel.LineAlignment.Center);
            this.btnRight.Checked = (styleInfo.LineAlignment == Infragistics.Win.FormattedLinkLabel.LineAlignment.Right);
            this.btnJustify.Checked = (styleInfo.LineAlignment == Infragistics.Win.FormattedLinkLabel.LineAlignment.Justify);

            // The flag is set only around the combo selections and is cleared in finally, so an
            // exception cannot leave the combo handlers switched off.
            this.updatingToolbar = true;
            try
            {
                // A font name of "Default" or null shows Segoe UI, the same font the control
                // starts with.
                if (styleInfo.Appearance.FontData.Name == "Default" || styleInfo.Appearance.FontData.Name == null)
                    this.SelectFont("Segoe UI");
                else
                    this.SelectFont(styleInfo.Appearance.FontData.Name);

                // The size is compared through its string form. When it prints as this value, the
                // combo falls back to "8", the starting size; any other size selects an entry only
                // if its text equals one in the list, so 12 selects an entry but 13 does not.
                if (styleInfo.FontSize.Size.ToString() == "-3.402823E+38")
                    this.SelectFontSize("8");
                else
                    this.SelectFontSize(styleInfo.FontSize.Size.ToString());
            }
            finally
            {
                this.updatingToolbar = false;
            }
        }

        /// <summary>
        /// Marking Tab as an input key keeps WinForms from using it to move focus, so the key
        /// reaches the KeyPress handler below.
        /// </summary>
        private void utfeField_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Tab)
                e.IsInputKey = true;
        }

        /// <summary>
        /// Inserts one &amp;nbsp; entity at the caret for each tab character typed.
        /// </summary>
        private void utfeField_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\t')
                this.utfeField.EditInfo.InsertValue("&nbsp;");
        }
        #endregion
    }
}
