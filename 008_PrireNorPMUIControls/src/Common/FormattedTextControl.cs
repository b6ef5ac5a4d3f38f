/*
 * A rich-text editor control whose ribbon buttons and combo boxes change the font, style, color,
 * size, alignment, indent and bullets of the current selection in rtbText. Two directions of data
 * flow meet in the combo boxes. Toolbar handlers write formatting to the selection.
 * rtbText_SelectionChanged reads the selection's formatting back into the button states and combo
 * selections. Size buttons only change the chosen item in cbiSizes, and the combo's
 * SelectedIndexChanged handler then applies that size, so the combos are both display and input.
 * Callers load and read content through Rtf.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Ribbon;
using DevComponents.Editors; 
using DevComponents.AdvTree;

namespace PrireNor.PM.UI.Controls.Common
{
    public partial class FormattedTextControl : UserControl
    {
        /// <summary>
        /// Step in pixels by which the indent buttons move rtbText.SelectionIndent.
        /// </summary>
        public const int Indent = 20;

        /// <summary>
        /// Constructor
        /// </summary>
        public FormattedTextControl()
        {
            // Must run first: InitializeComboBoxItems uses cbiSizes and cbiFonts, which
            // InitializeComponent creates.
            InitializeComponent();
            InitializeComboBoxItems ();
        }

        /// <summary>
        /// Whole content of the editor as an RTF string, passed straight through to rtbText.
        /// </summary>
        public string Rtf
        {
            get { return rtbText.Rtf; }
            set { rtbText.Rtf = value; }
        }

        /// <summary>
        /// Fills the size list with fixed point sizes from 8 to 28, then picks the Segoe UI family
        /// and size 8 as defaults. SelectFont and SelectFontSize leave the combo selection alone if
        /// no item matches.
        /// </summary>
        private void InitializeComboBoxItems()
        {
            cbiSizes.Items.Clear();

            ComboItem ci = new ComboItem();

            ci.Text = "8";
            cbiSizes.Items.Add ( ci );

            ci = new ComboItem();
            ci.Text = "9";
            cbiSizes.Items.Add( ci );

            ci = new ComboItem();
            ci.Text = "10";
            cbiSizes.Items.Add( ci );

            ci = new ComboItem();
            ci.Text = "11";
            cbiSizes.Items.Add( ci );

            ci = new ComboItem();
            ci.Text = "12";
            cbiSizes.Items.Add( ci );

            ci = new ComboItem();
            ci.Text = "14";
            cbiSizes.Items.Add( ci );

            ci = new ComboItem();
            ci.Text = "16";
            cbiSizes.Items.Add( ci );

            ci = new ComboItem();
            ci.Text = "18";
            cbiSizes.Items.Add( ci );

            ci = new ComboItem();
            ci.Text = "20";
            cbiSizes.Items.Add( ci );

            ci = new ComboItem();
            ci.Text = "22";
            cbiSizes.Items.Add( ci );

            ci = new ComboItem();
            ci.Text = "24";
            cbiSizes.Items.Add( ci );

            ci = new ComboItem();
            ci.Text = "26";
            cbiSizes.Items.Add( ci );

            ci = new ComboItem();
            ci.Text = "28";
            cbiSizes.Items.Add( ci );

            SelectFont( "Segoe UI" );
            SelectFontSize( "8" );
        }

        /// <summary>
        /// Matches by ComboItem.FontName and stops at the first hit. With no match, cbiFonts keeps
        /// its current selection.
        /// </summary>
        private void SelectFont( string fontName )
        {
            foreach ( ComboItem comboItem in cbiFonts.Items )
            {
                if ( comboItem.FontName == fontName )
                {
                    cbiFonts.SelectedItem = comboItem;
                    break;
                }
            }
        }

        /// <summary>
        /// Matches the exact text of an item. For example, a size of 10.5 gives "10.5", which
        /// matches nothing, so the combo is left as it was. Changing the item here fires
        /// cbiSizes_SelectedIndexChanged, which is how the grow and shrink buttons reach the text.
        /// </summary>
        private void SelectFontSize( string fontSize )
        {
            foreach ( ComboItem comboItem in cbiSizes.Items )
            {
                if ( comboItem.Text == fontSize )
                {
                    cbiSizes.SelectedItem = comboItem;
                    break;
                }
            }
        }

        /// <summary>
        /// Step for the grow and shrink buttons: 1 below 12, 2 from 12 through 28. For example, 11
        /// grows to 12 and 12 grows to 14. Shrinking from 12 gives 10.
        /// </summary>
        private float GetSizeFactor( float size )
        {
            float factor = 1F;

            if ( size >= 12 && size <= 28 )
            {
                factor = 2;
            }

            return factor;
        }

        private void btnBold_Click( object sender, EventArgs e )
        {
            // SelectionFont is null when the selection mixes fonts, so the style buttons do
            // nothing then.
            if ( rtbText.SelectionFont == null ) return;

            ComboItem item = cbiFonts.SelectedItem as ComboItem;

            if ( item == null ) return;

            FontFamily ff = new FontFamily( item.FontName );

            FontStyle fontStyle = rtbText.SelectionFont.Style;

            // Bold is cleared only if it is already set and the family has a Regular face. In
            // every other case bold is set, so a family with no Regular face stays bold.
            if ( rtbText.SelectionFont.Bold && ff.IsStyleAvailable ( FontStyle.Regular ) )
            {
                fontStyle &= ~FontStyle.Bold;
            }
            else
            {
                fontStyle |= FontStyle.Bold;
            }

            // Builds a font from the current one with the new style, keeping family and size.
            rtbText.SelectionFont = new Font ( rtbText.SelectionFont, fontStyle );
        }

        private void btnItalic_Click( object sender, EventArgs e )
        {
            if ( rtbText.SelectionFont == null ) return;

            ComboItem item = cbiFonts.SelectedItem as ComboItem;

            if ( item == null ) return;

            FontFamily ff = new FontFamily( item.FontName );

            FontStyle fontStyle = rtbText.SelectionFont.Style;

            // Clears italic if it is already on or the family has no italic face. Otherwise it
            // adds italic.
            if ( rtbText.SelectionFont.Italic || !ff.IsStyleAvailable( FontStyle.Italic ) )
            {
                fontStyle &= ~FontStyle.Italic;
            }
            else
            {
                fontStyle |= FontStyle.Italic;
            }

            rtbText.SelectionFont = new Font ( rtbText.SelectionFont, fontStyle );
        }

        private void btnUnderline_Click( object sender, EventArgs e )
        {
            if ( rtbText.SelectionFont == null ) return;

            ComboItem item = cbiFonts.SelectedItem as ComboItem;

            if ( item == null ) return;

            FontFamily ff = new FontFamily( item.FontName );

            FontStyle fontStyle = rtbText.SelectionFont.Style;

            // Clears underline if it is already on or the family does not report underline as
            // available. Otherwise it adds underline.
            if ( rtbText.SelectionFont.Underline || !ff.IsStyleAvailable( FontStyle.Underline ) )
            {
                fontStyle &= ~FontStyle.Underline;
            }
            else
            {
                fontStyle |= FontStyle.Underline;
            }

            rtbText.SelectionFont = new Font ( rtbText.SelectionFont, fontStyle );
        }

        private void btnStrikethrough_Click( object sender, EventArgs e )
        {
            if ( rtbText.SelectionFont == null ) return;

            ComboItem item = cbiFonts.SelectedItem as ComboItem;

            if ( item == null ) return;

            FontFamily ff = new FontFamily( item.FontName );

            FontStyle fontStyle = rtbText.SelectionFont.Style;

            // Clears strikeout if it is already set or the condition on the family fails.
            // Otherwise it sets strikeout.
            if ( rtbText.SelectionFont.Strikeout || !ff.IsStyleAvailable( FontStyle.Underline ) )
            {
                fontStyle &= ~FontStyle.Strikeout;
            }
            else
            {
                fontStyle |= FontStyle.Strikeout;
            }

            rtbText.SelectionFont = new Font ( rtbText.SelectionFont, fontStyle );
        }

        private void btnLeft_Click( object sender, EventArgs e )
        {
            // The three alignment buttons auto-check on click, so each handler sets all three to
            // keep exactly one checked. Focus returns the caret to the text after the click.
            btnLeft.Checked = true;
            btnCenter.Checked = false;
            btnRight.Checked = false;
            rtbText.SelectionAlignment = HorizontalAlignment.Left;
            rtbText.Focus();
        }

        private void btnCenter_Click( object sender, EventArgs e )
        {
            btnLeft.Checked = false;
            btnCenter.Checked = true;
            btnRight.Checked = false;
            rtbText.SelectionAlignment = HorizontalAlignment.Center;
            rtbText.Focus();
        }

        private void btnRight_Click( object sender, EventArgs e )
        {
            btnLeft.Checked = false;
            btnCenter.Checked = false;
            btnRight.Checked = true;
            rtbText.SelectionAlignment = HorizontalAlignment.Right;
            rtbText.Focus();
        }

        /// <summary>
        /// Also runs when SelectFont changes the item from rtbText_SelectionChanged, so it
        /// reapplies the selection's own family.
        /// </summary>
        private void cbiFonts_SelectedIndexChanged( object sender, EventArgs e )
        {
            if ( rtbText.SelectionFont == null ) return;
            
            ComboItem item = cbiFonts.SelectedItem as ComboItem;

            if ( item == null ) return;

            FontFamily ff = new FontFamily( item.FontName );

            try
            {
                // A family with no Regular face gets Bold in place of the current style. Any
                // exception from building the font is swallowed, and the selection keeps its old
                // font.
                rtbText.SelectionFont = new Font( item.FontName,
                                                  rtbText.SelectionFont.Size,
                                                  ff.IsStyleAvailable( FontStyle.Regular ) ? rtbText.SelectionFont.Style : FontStyle.Bold,
                                                  rtbText.SelectionFont.Unit,
                                                  rtbText.SelectionFont.GdiCharSet,
                                                  rtbText.SelectionFont.GdiVerticalFont );
            }
            catch ( Exception ) { }
        }

        private void cbiSizes_SelectedIndexChanged( object sender, EventArgs e )
        {
            if ( rtbText.SelectionFont == null ) return;
            
            ComboItem item = cbiSizes.SelectedItem as ComboItem;

            if ( item == null ) return;

            // Items hold whole numbers, so Convert.ToInt32 parses them. Family, style, unit and
            // charset come from the selection's current font.
            rtbText.SelectionFont = new Font( rtbText.SelectionFont.FontFamily,
                                              ( float ) Convert.ToInt32 ( item.Text ),
                                              rtbText.SelectionFont.Style,
                                              rtbText.SelectionFont.Unit,
                                              rtbText.SelectionFont.GdiCharSet,
                                              rtbText.SelectionFont.GdiVerticalFont );
        }

        private void cpddFontColor_SelectedColorChanged(object sender, EventArgs e)
        {
            rtbText.SelectionColor = cpddFontColor.SelectedColor;
        }

        private void btnIncreaseFontSize_Click( object sender, EventArgs e )
        {
            if ( rtbText.SelectionFont == null ) return;

            // Truncating first turns 10.5 into 10, so the step lands on a listed size. Sizes
            // outside 8 to 28 are ignored.
            float fontSize = rtbText.SelectionFont.Size;

            fontSize = ( float ) Math.Truncate ( fontSize );

            float factor = GetSizeFactor ( fontSize );

            if ( fontSize >= 8 && fontSize <= 28 )
            {
                // If the result is not in the list, for example 28 + 2 = 30, SelectFontSize finds
                // no item and the size does not change.
                fontSize += factor;
                SelectFontSize( fontSize.ToString() );
            }
        }

        private void btnDecreaseFontSize_Click( object sender, EventArgs e )
        {
            if ( rtbText.SelectionFont == null ) return;

            float fontSize = rtbText.SelectionFont.Size;

            fontSize = ( float ) Math.Truncate ( fontSize );

            float factor = GetSizeFactor ( fontSize );

            if ( fontSize >= 8 && fontSize <= 28 )
            {
                // Shrinking 8 gives 7, which is not listed, so 8 is the smallest size these
                // buttons reach.
                fontSize -= factor;
                SelectFontSize( fontSize.ToString() );
            }
        }

        private void btnDecreaseIndent_Click( object sender, EventArgs e )
        {
            // Steps down by Indent only while the indent is above zero.
            if ( rtbText.SelectionIndent > 0 )
            {
                rtbText.SelectionIndent -= Indent;            
            }
        }

        private void btnIncreaseIndent_Click(object sender, EventArgs e)
        {
            // The check happens before adding, so an indent of 300 can still grow to 320.
            if ( rtbText.SelectionIndent <= 300 )
            {
                rtbText.SelectionIndent += Indent;
            }
        }

        private void btnBullets_Click( object sender, EventArgs e )
        {
            // Copies the button's checked state onto the selection. rtbText_SelectionChanged sets
            // the button back from the selection when the caret moves.
            rtbText.SelectionBullet = btnBullets.Checked;
        }

        private void rtbText_SelectionChanged(object sender, EventArgs e)
        {
            // A selection that mixes fonts leaves all toolbar states as they were.
            if ( rtbText.SelectionFont == null ) return;

            btnBold.Checked = rtbText.SelectionFont.Bold;
            btnItalic.Checked = rtbText.SelectionFont.Italic;
            btnUnderline.Checked = rtbText.SelectionFont.Underline;
            btnStrikethrough.Checked = rtbText.SelectionFont.Strikeout;
            btnBullets.Checked = rtbText.SelectionBullet;
            cpddFontColor.SelectedColor = rtbText.SelectionColor;

            // HorizontalAlignment has only these three values, so every case sets one button.
            switch ( rtbText.SelectionAlignment )
            {
                case HorizontalAlignment.Left :
                    btnLeft.Checked = true;
                    btnCenter.Checked = false;
                    btnRight.Checked = false;
                    break;

                case HorizontalAlignment.Right :
                    btnLeft.Checked = false;
                    btnCenter.Checked = false;
                    btnRight.Checked = true;
                    break;
                
                case HorizontalAlignment.Center :
                    btnLeft.Checked = false;
                    btnCenter.Checked = true;
                    btnRight.Checked = false;
                    break;
            }

            // These calls can fire the combo handlers, which write the same family and size back
            // to the selection. A size with no matching item, such as 10.5, leaves cbiSizes
            // unchanged.
            SelectFont( rtbText.SelectionFont.FontFamily.Name );
            SelectFontSize( rtbText.SelectionFont.Size.ToString() );
        }
    }
}
