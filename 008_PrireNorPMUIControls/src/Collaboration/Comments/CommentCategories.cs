/*
 * Lets the user rename six colour-coded comment categories in place. Each colour has a label that
 * shows its name and a hidden TextBoxX that acts as its editor. The constructor pairs them by
 * name: the label is named after the CommentCategory value, and the editor gets that name with the
 * TXB prefix. A caller assigns Categories to fill in the label texts and reads Categories back to
 * collect the edited names. A single click marks a label with a dotted border, and a double-click
 * or the rename button opens its editor. Enter commits the edit, and ResetStyle commits and closes
 * any open editor before another one opens or when the control is validated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.UI.Controls.Common;

namespace PrireNor.PM.UI.Controls.Collaboration.Comments
{
    public partial class CommentCategories : UserControl
        , IValidable
    {
        #region Members

        /// <summary>
        /// Holds whatever list was last assigned through the setter, or the list the getter created
        /// lazily. The getter updates this same instance in place and returns it.
        /// </summary>
        private List<PrireNor.PM.BusinessEntities.User.Category> _categories = null;
        /// <summary>
        /// Prefix that links an editor's Name to its label's Name. RenameCategory adds it to find
        /// the editor, and ResetStyle removes it to find the label, so renaming either control
        /// breaks that lookup.
        /// </summary>
        private const string TXB = "txb";

        #endregion Members

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentCategories"/> class.
        /// </summary>
        public CommentCategories()
        {
            InitializeComponent();

            #region Blue
            // The Tag carries the enum value that the Categories getter reads back. The Name
            // overrides the designer name so that the setter can find this label by
            // Color.ToString().
            ulBlue.Tag = CommentCategory.Blue;
            ulBlue.Name = CommentCategory.Blue.ToString();
            ulBlue.Text = CaptionStrings.BlueCategory;
            txbBlue.Name = TXB + CommentCategory.Blue.ToString();
            #endregion Blue

            #region Green
            ulGreen.Tag = CommentCategory.Green;
            ulGreen.Name = CommentCategory.Green.ToString();
            ulGreen.Text = CaptionStrings.GreenCategory;
            txbGreen.Name = TXB + CommentCategory.Green.ToString();
            #endregion Green

            #region Orange
            lbOrange.Tag = CommentCategory.Orange;
            lbOrange.Name = CommentCategory.Orange.ToString();
            lbOrange.Text = CaptionStrings.OrangeCategory;
            txbOrange.Name = TXB + CommentCategory.Orange.ToString();
            #endregion Orange

            #region Purple
            ulPurple.Tag = CommentCategory.Purple;
            ulPurple.Name = CommentCategory.Purple.ToString();
            ulPurple.Text = CaptionStrings.PurpleCategory;
            txbPurple.Name = TXB + CommentCategory.Purple.ToString();
            #endregion Purple

            #region Red
            ulRed.Tag = CommentCategory.Red;
            ulRed.Name = CommentCategory.Red.ToString();
            ulRed.Text = CaptionStrings.RedCategory;
            txbRed.Name = TXB + CommentCategory.Red.ToString();
            #endregion Red

            #region Yellow
            ulYellow.Tag = CommentCategory.Yellow;
            ulYellow.Name = CommentCategory.Yellow.ToString();
            ulYellow.Text = CaptionStrings.YellowCategory;
            txbYellow.Name = TXB + CommentCategory.Yellow.ToString();
            #endregion Yellow
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the categories, rebuilt from the label texts on each get.
        /// </summary>
        public List<PrireNor.PM.BusinessEntities.User.Category> Categories
        {
            get
            {
                if (_categories == null)
                {
                    _categories = new List<PrireNor.PM.BusinessEntities.User.Category>();
                }
                // Only the six labels get a Tag in the constructor, so the null check below skips
                // the picture boxes and editors.
                foreach (Control label in this.gpCategories.Controls)
                {
                    if (label.Tag != null)
                    {
                        CommentCategory color = (CommentCategory)label.Tag;
                        // Matches on colour, so a colour appears at most once even after repeated
                        // gets.
                        PrireNor.PM.BusinessEntities.User.Category category = _categories.Find(val =>  val.Color.CompareTo(color) == 0);
                        if (category == null)
                        { 
                            category = new PrireNor.PM.BusinessEntities.User.Category();
                            category.Color = color;
                            category.Text = label.Text;
                            // A category created here gets a non-empty Text from its label, so the
                            // check below always overwrites it with the label text.
                            category.ResourceText = CommentController.GetResourceText(color);
                            _categories.Add(category);
                        }

                        // Text is overwritten when the label differs from the default resource
                        // text; a label showing the default leaves an empty Text as it was.
                        if (category.ResourceText.CompareTo(label.Text) != 0 || !string.IsNullOrEmpty(category.Text))
                            category.Text = label.Text;
                    }
                }
                // Returns the same instance a caller may have passed to the setter, which has now
                // been updated in place.
                return _categories;
            }
            set
            {
                // A null assignment is ignored and the previous list stays.
                if (value != null)
                {
                    // Stores the caller's list itself, not a copy. Categories whose colour has no
                    // matching label stay in the list but are not shown.
                    _categories = value;
                    foreach (var category in _categories)
                    {
                        // Looks up the label by the Name set in the constructor, searching only
                        // the direct children of gpCategories.
                        if (this.gpCategories.Controls.ContainsKey(category.Color.ToString()))
                        {
                            Control[] arrLabel = this.gpCategories.Controls.Find(category.Color.ToString(), false);
                            if (arrLabel != null && arrLabel.Length > 0)
                            {
                                string text = category.Text;
                                // An empty Text means the default name, so the label shows the
                                // resource text. For example, a category with Text "" displays its
                                // ResourceText, and because the label then equals ResourceText,
                                // the getter leaves Text empty.
                                if (string.IsNullOrEmpty(text))
                                {
                                    text = category.ResourceText;
                                }
                                arrLabel[0].Text = text;
                            }
                        }
                    }
                }
            }
        }

        #endregion Properties

        #region Public Methods
        /// <summary>
        /// Validates this instance.
        /// </summary>
        bool IValidable.Validate()
        {
            // Commits any open editor to its label before reporting success, so that a following
            // Categories read sees the edit. Validation itself always passes.
            ResetStyle();

            return true;
        }

        /// <summary>
        /// Determines whether the changes can be cancelled.
        /// </summary>
        public bool CanCancel()
        {
            // Always allows cancelling.
            return true;
        }
        #endregion Public Methods

        #region Private Methods

        private void SelectCategory(Infragistics.Win.Misc.UltraLabel label, DevComponents.DotNetBar.Controls.TextBoxX textEditor)
        {
            // Closes any other editor that is open, keeping its non-empty text, before this one
            // opens. This means at most one editor is visible at a time.
            ResetStyle();
            // The editor takes the label's place, starting from the label's current text.
            label.Visible = false;
            label.BorderStyleInner = Infragistics.Win.UIElementBorderStyle.Default;
            textEditor.Visible = true;
            textEditor.Text = label.Text;
            textEditor.Focus();
        }

        private void ChangeCategory(Infragistics.Win.Misc.UltraLabel label, DevComponents.DotNetBar.Controls.TextBoxX textEditor)
        {
            // Empty input is ignored, and the editor stays open with the label unchanged.
            if (string.IsNullOrEmpty(textEditor.Text))
            {
                return;
            }
            label.Visible = true;
            label.Text = textEditor.Text;
            // Clears the editor so that ResetStyle does not commit it again later.
            textEditor.Text = string.Empty;
            textEditor.Visible = false;
        }

        private void ResetStyle()
        {
            // Returns every label to visible with a plain border, and closes every editor.
            foreach (Control control in this.gpCategories.Controls)
            {
                if (control is Infragistics.Win.Misc.UltraLabel)
                {
                    control.Visible = true;
                    ((Infragistics.Win.Misc.UltraLabel)control).BorderStyleInner = Infragistics.Win.UIElementBorderStyle.Default;
                }
                else if (control is DevComponents.DotNetBar.Controls.TextBoxX)
                {
                    // Only a visible editor can hold an edit in progress; hidden editors are just
                    // cleared.
                    if (control.Visible)
                    {
                        // Strips the prefix to find the paired label, for example "txbRed" gives
                        // "Red".
                        var label = this.gpCategories.Controls[control.Name.Replace(TXB, string.Empty)] as Infragistics.Win.Misc.UltraLabel;
                        // Unlike ChangeCategory, an empty editor is closed here and the label
                        // keeps its old text.
                        if (label != null && !string.IsNullOrEmpty(control.Text))
                        {
                            label.Text = control.Text;
                        }
                    }
                    control.Text = string.Empty;
                    control.Visible = false;
                }
            }
        }

        private void ChangeStyle(Infragistics.Win.Misc.UltraLabel label)
        {
            ResetStyle();
            // The dotted inner border is the only record of which label is selected. Because
            // ResetStyle clears every other label first, at most one label is dotted at a time.
            label.BorderStyleInner = Infragistics.Win.UIElementBorderStyle.Dotted;
        }

        private void RenameCategory()
        {
            foreach (Control control in this.gpCategories.Controls)
            {
                // Finds the label marked by a click. If no label is dotted, the rename button does
                // nothing.
                if (control is Infragistics.Win.Misc.UltraLabel && ((Infragistics.Win.Misc.UltraLabel)control).BorderStyleInner == Infragistics.Win.UIElementBorderStyle.Dotted)
                {
                    var textBox = this.gpCategories.Controls[TXB + control.Name] as DevComponents.DotNetBar.Controls.TextBoxX;
                    if (textBox != null)
                    {
                        // SelectCategory resets the dotted border to default, so the label no
                        // longer counts as selected once its editor is open.
                        this.SelectCategory((Infragistics.Win.Misc.UltraLabel)control, textBox);
                    }
                }
            }
        }

        #endregion Private Methods

        #region Events

        /// <summary>
        /// The six colours wire the same handlers: Click selects the label, DoubleClick opens its
        /// editor, and Enter in the editor commits the text.
        /// </summary>
        private void lbOrange_Click(object sender, EventArgs e)
        {
            this.ChangeStyle(this.lbOrange);
        }

        private void lbOrange_DoubleClick(object sender, EventArgs e)
        {
            this.SelectCategory(lbOrange, txbOrange);
        }

        private void txbOrange_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Keys other than Enter go through to the editor unchanged.
            if (e.KeyChar == (char)Keys.Enter)
            {
                this.ChangeCategory(lbOrange, txbOrange);
            }
        }

        private void ulRed_Click(object sender, EventArgs e)
        {
            ChangeStyle(ulRed);
        }

        private void ulRed_DoubleClick(object sender, EventArgs e)
        {
            SelectCategory(ulRed, txbRed);
        }

        private void txbRed_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                this.ChangeCategory(ulRed, txbRed);
            }
        }

        private void ulYellow_Click(object sender, EventArgs e)
        {
            this.ChangeStyle(this.ulYellow);
        }

        private void ulYellow_DoubleClick(object sender, EventArgs e)
        {
            this.SelectCategory(ulYellow, txbYellow);
        }

        private void txbYellow_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                this.ChangeCategory(ulYellow, txbYellow);
            }
        }

        private void ulBlue_Click(object sender, EventArgs e)
        {
            ChangeStyle(ulBlue);
        }

        private void ulBlue_DoubleClick(object sender, EventArgs e)
        {
            SelectCategory(ulBlue, txbBlue);
        }

        private void txbBlue_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                ChangeCategory(ulBlue, txbBlue);
            }
        }

        private void ulPurple_Click(object sender, EventArgs e)
        {
            this.ChangeStyle(ulPurple);
        }

        private void ulPurple_DoubleClick(object sender, EventArgs e)
        {
            SelectCategory(ulPurple, txbPurple);
        }

        private void txbPurple_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                ChangeCategory(ulPurple, txbPurple);
            }
        }

        private void ulGreen_Click(object sender, EventArgs e)
        {
            ChangeStyle(ulGreen);
        }

        private void ulGreen_DoubleClick(object sender, EventArgs e)
        {
            SelectCategory(ulGreen, txbGreen);
        }

        private void txbGreen_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                ChangeCategory(ulGreen, txbGreen);
            }
        }

        /// <summary>
        /// Opens the editor for the label marked by the last click.
        /// </summary>
        private void btnRename_Click(object sender, EventArgs e)
        {
            RenameCategory();
        }
        #endregion Events
    }
}
