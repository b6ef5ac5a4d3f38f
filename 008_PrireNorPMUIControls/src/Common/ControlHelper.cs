/*
 * Restyles an Infragistics UltraGrid so that it uses the colours of the active Office 2007 colour
 * scheme, reached through one shared instance. The colour scheme is read once at the start of the
 * call. Every colour is then copied from the Office 2007 colour table into new Appearance objects,
 * which are assigned to the grid's layout, its override, its add-new box, its group-by box and
 * each current band header. The grid is changed in place and nothing is returned, so calling the
 * method again simply overwrites the same properties.
 */
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;

namespace PrireNor.PM.UI.Controls.Common
{
	/// <summary> 
    /// Helper class containing methods to adjust controls behaviors.  
    /// </summary> 
    public sealed class ControlHelper 
    {
        /// <summary>
        /// Singleton instance of the class
        /// </summary> 
        private static ControlHelper Instance;

        /// <summary>
        /// Private constructor
        /// </summary> 
        private ControlHelper() 
        {
        }
        
		/// <summary>
        /// Gets singleton instance
        /// </summary> 
        public static ControlHelper Default 
        {
            // The instance is created on the first read of this property and then returned on
            // every later read. The class holds no fields of its own besides this one, so every
            // caller styles grids through the same object.
            get
            {
                // The null check is the only thing that keeps a second instance from being built
                // on later calls.
                if (Instance == null)
                {
                    Instance = new ControlHelper();
                }

                return Instance;
            }
        }

        /// <summary>
        /// Changes the specified grid to look as Office 2007 style
        /// </summary> 
		/// <param name="oUltraGrid">UltraGrid instance</param>
        public void SetUltraGridColors(UltraGrid oUltraGrid)
        {
            // Get current oficce2007 style
            Infragistics.Win.Office2007ColorScheme occStyle = Infragistics.Win.Office2007ColorTable.ColorScheme;
            // This is true only for the Silver scheme, and false for every other scheme. It
            // decides which colour-table entry becomes the shared header colour further down.
            bool blnSilver = (occStyle == Infragistics.Win.Office2007ColorScheme.Silver ? true : false);
            
            // Common settings (for all color schemes)
            oUltraGrid.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            // This pairs with UseOsThemes above, which lets the grid draw its buttons and headers
            // through themes rather than in the flat style.
            oUltraGrid.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;

            // Changes buttons to 3d effect
            oUltraGrid.DisplayLayout.Override.ButtonStyle = Infragistics.Win.UIElementButtonStyle.ButtonSoftFlat;
            // The add-new box has its own ButtonStyle, so setting the one on the override does not
            // reach these buttons.
            oUltraGrid.DisplayLayout.AddNewBox.ButtonStyle = Infragistics.Win.UIElementButtonStyle.ButtonSoftFlat;
            
            // Changes scrollbar to a more suitable style
            oUltraGrid.DisplayLayout.ScrollBarLook.ViewStyle = Infragistics.Win.UltraWinScrollBar.ScrollBarViewStyle.Office2007;
            
            // Changes all header styles
            oUltraGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.Standard;
            oUltraGrid.DisplayLayout.Override.RowSelectorStyle = Infragistics.Win.HeaderStyle.Standard;
            // Setting SeparateElement gives the header above the row selectors its own element, so
            // the RowSelectorHeaderAppearance assigned at the end of this method has something to
            // style.
            oUltraGrid.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.SeparateElement;

            // Sets an office 2007 like style to the add-new box
            Color borderColor = Infragistics.Win.Office2007ColorTable.Colors.RoundedFormBorderOuterInactive;
            // With Silver, the dark footer gradient is used; with any other scheme, the light
            // side-strip gradient is used. This single colour is then reused for band headers, the
            // caption, card captions, row selectors and the row-selector header, so they all
            // match.
            Color color = (blnSilver == false ? Infragistics.Win.Office2007ColorTable.Colors.ApplicationMenuSideStripGradientLight : Infragistics.Win.Office2007ColorTable.Colors.ApplicationMenuFooterToolGradientDark);
            // Colour is a value type, so these three locals hold copies taken at this moment. If
            // the Office scheme changes later, the grid keeps the old colours until this method
            // runs again.
            Color foreColor = Infragistics.Win.Office2007ColorTable.Colors.ButtonForeColor;

            // Sets add-new box style
            oUltraGrid.DisplayLayout.AddNewBox.Appearance.BackColor = Infragistics.Win.Office2007ColorTable.Colors.GroupBoxContentAreaGradientLight;
            oUltraGrid.DisplayLayout.AddNewBox.Appearance.BackColor2 = Infragistics.Win.Office2007ColorTable.Colors.GroupBoxContentAreaGradientDark;
            // BackColor and BackColor2 only blend when a gradient style is set; with
            // GradientStyle.None, only BackColor would show.
            oUltraGrid.DisplayLayout.AddNewBox.Appearance.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            oUltraGrid.DisplayLayout.AddNewBox.Appearance.BackHatchStyle = Infragistics.Win.BackHatchStyle.None;
            oUltraGrid.DisplayLayout.AddNewBox.Appearance.ForeColor = foreColor;
            
            // Sets add-new box button style
            oUltraGrid.DisplayLayout.AddNewBox.ButtonAppearance.BackColor2 = Infragistics.Win.Office2007ColorTable.Colors.PopupRibbonGroupButtonPressedGradientLight;
            // Only BackColor2 is given here, so the other end of the glass gradient comes from the
            // button's existing BackColor.
            oUltraGrid.DisplayLayout.AddNewBox.ButtonAppearance.BackGradientStyle = Infragistics.Win.GradientStyle.VerticalWithGlassBottom50;
            oUltraGrid.DisplayLayout.AddNewBox.ButtonAppearance.BackHatchStyle = Infragistics.Win.BackHatchStyle.None;
            oUltraGrid.DisplayLayout.AddNewBox.ButtonAppearance.BorderColor = Infragistics.Win.Office2007ColorTable.Colors.PopupRibbonGroupButtonPressedBorderColor;
            oUltraGrid.DisplayLayout.AddNewBox.ButtonAppearance.BorderColor2 = Infragistics.Win.Office2007ColorTable.Colors.PopupRibbonGroupButtonPressedBorderColor2;
            // BorderColor3DBase is the base from which the raised edges of the soft-flat buttons,
            // set above, are drawn.
            oUltraGrid.DisplayLayout.AddNewBox.ButtonAppearance.BorderColor3DBase = Infragistics.Win.Office2007ColorTable.Colors.ButtonGroupBorderInner;
  
            // Sets header style for all bands
            Infragistics.Win.Appearance appHeader;

            // Only the bands already in the layout when this runs are styled. A grid with no bands
            // yet skips the loop, and bands added later get no header appearance from here.
            foreach (UltraGridBand ugBand in oUltraGrid.DisplayLayout.Bands)
            {
                // Apply style
                appHeader = new Infragistics.Win.Appearance();
                appHeader.BackColor = color;
                appHeader.BackGradientStyle = GradientStyle.None;
                appHeader.BackHatchStyle = Infragistics.Win.BackHatchStyle.None;
                // Each band gets its own Appearance object, created on every pass of the loop. A
                // change to one band's header appearance therefore does not reach the other bands.
                ugBand.Header.Appearance = appHeader;
            }

            // Sets header appearance
            Infragistics.Win.Appearance headerStyle = new Infragistics.Win.Appearance();
            headerStyle.BackColor = color;
            headerStyle.ForeColor = foreColor;
            headerStyle.BackGradientStyle = GradientStyle.None;
            headerStyle.BackHatchStyle = BackHatchStyle.None;
            // CaptionAppearance styles the caption strip at the top of the grid, and it uses the
            // same scheme colour as the band headers.
            oUltraGrid.DisplayLayout.CaptionAppearance = headerStyle;
 
            // Sets the appearance for the non-selected cards captions
            Infragistics.Win.Appearance cardCaptionStyle = new Infragistics.Win.Appearance();
            cardCaptionStyle.BackColor = color;
            cardCaptionStyle.BackGradientStyle = GradientStyle.None;
            cardCaptionStyle.BackHatchStyle = BackHatchStyle.None;
            // This only shows when a band is viewed as cards. It gives unselected card captions
            // the same colour as the headers.
            oUltraGrid.DisplayLayout.Override.CardCaptionAppearance = cardCaptionStyle;

            // Sets the appearance for the selected cards captions
            Infragistics.Win.Appearance selectedCardCaptionStyle = new Infragistics.Win.Appearance();
            // This is a fixed RGB value, not a colour-table entry, so the selected card caption
            // stays the same colour whichever Office scheme is active.
            selectedCardCaptionStyle.BackColor = Color.FromArgb(176, 207, 247);
            selectedCardCaptionStyle.BackGradientStyle = GradientStyle.None;
            selectedCardCaptionStyle.BackHatchStyle = BackHatchStyle.None;
            oUltraGrid.DisplayLayout.Override.SelectedCardCaptionAppearance = selectedCardCaptionStyle;

            // Sets the appearance for the cells' border below captions
            Infragistics.Win.Appearance cellStyle = new Infragistics.Win.Appearance();
            cellStyle.BorderColor = borderColor;
            // Only the border colour is set, so the rest of the cell appearance comes from the row
            // appearances assigned below.
            oUltraGrid.DisplayLayout.Override.CellAppearance = cellStyle;

            // Sets the appearance for the edit cells in edit mode
            Infragistics.Win.Appearance editCellStyle = new Infragistics.Win.Appearance();
            {
              // The alias and the brace block only group the settings for one object; every
              // assignment through withBlock changes editCellStyle.
              var withBlock = editCellStyle;
              withBlock.BackColor = Color.White;
              withBlock.BackGradientStyle = GradientStyle.None;
              withBlock.BackHatchStyle = Infragistics.Win.BackHatchStyle.None;
              withBlock.BorderColor = Infragistics.Win.Office2007ColorTable.Colors.EditorBorder;
              withBlock.ForeColor = Infragistics.Win.Office2007ColorTable.Colors.EditorForeColor;
            }
            // A cell in edit mode gets a white background and the editor border and text colours,
            // so it stands out from the rows around it.
            oUltraGrid.DisplayLayout.Override.EditCellAppearance = editCellStyle;
            
            // Sets the appearance for the header
            Infragistics.Win.Appearance headerAppearance = new Infragistics.Win.Appearance();
            {
              var withBlock1 = headerAppearance;
              withBlock1.BackColor = Infragistics.Win.Office2007ColorTable.Colors.EditorActiveBackColor;
              withBlock1.BackColor2 = Infragistics.Win.Office2007ColorTable.Colors.ScrollBarThumbHorizontalBackColor;
              withBlock1.BackGradientStyle = GradientStyle.Vertical;
              withBlock1.BorderColor = borderColor;
              withBlock1.ForeColor = foreColor;
              // The stretch margins of 2 on each side keep a 2-pixel edge of any background image
              // unscaled while the middle is stretched, as ImageBackgroundStyle.Stretched asks.
              withBlock1.ImageBackgroundStretchMargins = new ImageBackgroundStretchMargins(2, 2, 2, 2);
              withBlock1.ImageBackgroundStyle = ImageBackgroundStyle.Stretched;
            }
            // This is the header appearance for the whole grid. The per-band header appearances
            // set in the loop above apply to those bands alongside it.
            oUltraGrid.DisplayLayout.Override.HeaderAppearance = headerAppearance;
                                    
            // Repeat pattern for header when hovering it with the mouse
            Infragistics.Win.Appearance HotTrackHeaderStyle = new Infragistics.Win.Appearance();
            {
              var withBlock2 = HotTrackHeaderStyle;
              withBlock2.BackColor = Infragistics.Win.Office2007ColorTable.Colors.PagerButtonHotTrackedGradientDark;
              withBlock2.BackColor2 = Infragistics.Win.Office2007ColorTable.Colors.PagerButtonHotTrackedGradientLight;
              withBlock2.BackGradientStyle = GradientStyle.HorizontalBottomLeftCenter;
              withBlock2.BackHatchStyle = BackHatchStyle.None;
              withBlock2.BorderColor = Infragistics.Win.Office2007ColorTable.Colors.ColorBoxHotTrackedBorder1;
              withBlock2.BorderColor2 = Infragistics.Win.Office2007ColorTable.Colors.ColorBoxHotTrackedBorder2;
            }
            // The hot-track appearance is used only while the mouse is over a header. It takes the
            // pager button's hot-tracked gradient, in reverse order, with a gradient running from
            // the bottom-left centre.
            oUltraGrid.DisplayLayout.Override.HotTrackHeaderAppearance = HotTrackHeaderStyle;
                        
            //Sets the appearance for the band by setting the common appearance table.
            Infragistics.Win.Appearance bandAppearance = new Infragistics.Win.Appearance();
            {                
              var withBlock3 = bandAppearance;
              withBlock3.BackColor = Infragistics.Win.Office2007ColorTable.Colors.EditorBackColor;
              withBlock3.BorderColor = borderColor;
              //set airo-like background and font-color
              withBlock3.BackGradientStyle = GradientStyle.None;
              withBlock3.BackHatchStyle = Infragistics.Win.BackHatchStyle.None;
              withBlock3.ForeColor = Infragistics.Win.Office2007ColorTable.Colors.EditorForeColor;
            }
            // This is the base appearance for the whole layout. The more specific row, cell and
            // header appearances set around it apply on top of it.
            oUltraGrid.DisplayLayout.Appearance = bandAppearance;
        
            // Sets the Appearance for the group-by box.
            Infragistics.Win.Appearance groupbyboxAppearance = new Infragistics.Win.Appearance();
            {
              var withBlock4 = groupbyboxAppearance;
              withBlock4.BackColor = Color.White;
              withBlock4.BackGradientStyle = GradientStyle.None;
              withBlock4.BackHatchStyle = Infragistics.Win.BackHatchStyle.None;
              withBlock4.ForeColor = foreColor;
            }
            // The group-by box keeps a plain white background whatever the scheme, but it takes
            // its text colour from the scheme.
            oUltraGrid.DisplayLayout.GroupByBox.Appearance = groupbyboxAppearance;            
            
            // Sets the appearance for the groups' description text within a group-by box
            Infragistics.Win.Appearance groupByBoxPromptStyle = new Infragistics.Win.Appearance();
            {
              var withBlock5 = groupByBoxPromptStyle;
              withBlock5.BackColor = Color.Transparent;
              withBlock5.BackGradientStyle = GradientStyle.None;
              withBlock5.BackHatchStyle = Infragistics.Win.BackHatchStyle.None;
            }
            // A transparent prompt background lets the white group-by box show through behind the
            // prompt text.
            oUltraGrid.DisplayLayout.GroupByBox.PromptAppearance = groupByBoxPromptStyle;
            
            
            // Sets the appearance for the rows.
            Infragistics.Win.Appearance desktopAppearance = new Infragistics.Win.Appearance();
            {
              var withBlock6 = desktopAppearance;
              withBlock6.BackColor = Color.White;
              withBlock6.BackGradientStyle = GradientStyle.None;
              withBlock6.BackHatchStyle = Infragistics.Win.BackHatchStyle.None;
            }
            // Plain rows are solid white, with no gradient.
            oUltraGrid.DisplayLayout.Override.RowAppearance = desktopAppearance;

            // Sets the appearance for alternate rows
            Infragistics.Win.Appearance alternateRowAppearance = new Infragistics.Win.Appearance();
            {
              var withBlock7 = alternateRowAppearance;
              withBlock7.BackColor = System.Drawing.Color.White;
              withBlock7.BackColor2 = Infragistics.Win.Office2007ColorTable.Colors.EditorBackColor;
              withBlock7.BackGradientStyle = GradientStyle.Vertical;
              withBlock7.BackHatchStyle = BackHatchStyle.None;
            }
            // Alternate rows fade from white at the top to the editor background colour at the
            // bottom, so neighbouring rows can be told apart.
            oUltraGrid.DisplayLayout.Override.RowAlternateAppearance = alternateRowAppearance;

            // Sets the appearance for selected rows
            Infragistics.Win.Appearance selectedRowAppearance = new Infragistics.Win.Appearance();
            {
              // ForeColor is assigned twice on this object, and the value assigned last is the one
              // selected rows keep. No background colour is given here.
              var withBlock12 = selectedRowAppearance;
              withBlock12.ForeColor = Color.FromArgb(0, 69, 209);
              withBlock12.ImageBackgroundStyle = ImageBackgroundStyle.Stretched;
              withBlock12.ForeColor = Infragistics.Win.Office2007ColorTable.Colors.EditorForeColor;
            }
            oUltraGrid.DisplayLayout.Override.SelectedRowAppearance = selectedRowAppearance;
            
            // Sets the appearance for the active row
            Infragistics.Win.Appearance activeRowAppearance = new Infragistics.Win.Appearance();
            {
              var withBlock8 = activeRowAppearance;
              withBlock8.BackColor = Infragistics.Win.Office2007ColorTable.Colors.DockManagerCaptionInactiveGradientDark;
              withBlock8.BackGradientStyle = GradientStyle.None;
              withBlock8.BackHatchStyle = Infragistics.Win.BackHatchStyle.None;
              // The colour table is cast to MicrosoftColorTable to reach MainMenuToolForecolor. If
              // the table object is not of that type, the cast throws InvalidCastException and the
              // rest of the styling below is not applied.
              withBlock8.ForeColor = ((MicrosoftColorTable)(Infragistics.Win.Office2007ColorTable.Colors)).MainMenuToolForecolor;
            }
            oUltraGrid.DisplayLayout.Override.ActiveRowAppearance = activeRowAppearance;
            
            // Sets the appearance for row selectors.
            Infragistics.Win.Appearance headerRowSelectorsStyle = new Infragistics.Win.Appearance();
            {
              var withBlock9 = headerRowSelectorsStyle;
              withBlock9.BackColor = color;
              withBlock9.BorderColor = borderColor;
              withBlock9.BackGradientStyle = GradientStyle.None;
              withBlock9.BackHatchStyle = Infragistics.Win.BackHatchStyle.None;
              withBlock9.ForeColor = foreColor;
            }
            // The row selectors share the header colour, border colour and text colour, so they
            // read as one strip with the column headers.
            oUltraGrid.DisplayLayout.Override.RowSelectorAppearance = headerRowSelectorsStyle;

            // Sets the appearance for row selectors on hot track mode
            Infragistics.Win.Appearance HotTrackRowSelectorStyle = new Infragistics.Win.Appearance();
            {
              var withBlock10 = HotTrackRowSelectorStyle;
              withBlock10.BackColor = Infragistics.Win.Office2007ColorTable.Colors.PagerButtonHotTrackedGradientDark;
              withBlock10.BackColor2 = Infragistics.Win.Office2007ColorTable.Colors.PagerButtonHotTrackedGradientLight;
              withBlock10.BackGradientStyle = GradientStyle.HorizontalBottomLeftCenter;
              withBlock10.BackHatchStyle = BackHatchStyle.None;
            }
            // This uses the same hot-tracked pager gradient as the header hover style above, so
            // hovering a row selector looks like hovering a header.
            oUltraGrid.DisplayLayout.Override.HotTrackRowSelectorAppearance = HotTrackRowSelectorStyle;
            
	        // Sets the appearance for the headers of row selectors
            Infragistics.Win.Appearance rowSelectorHeaderStyle = new Infragistics.Win.Appearance();
            {
                var withBlock11 = rowSelectorHeaderStyle;
                withBlock11.BackColor = color;
                withBlock11.BackGradientStyle = GradientStyle.None;
                withBlock11.BackHatchStyle = BackHatchStyle.None;
                // A transparent border lets the row-selector header blend into the headers beside
                // it.
                withBlock11.BorderColor = System.Drawing.Color.Transparent;
            }            
            // This is assigned last. It only takes effect because the row selector header style
            // was set to SeparateElement near the top of the method.
            oUltraGrid.DisplayLayout.Override.RowSelectorHeaderAppearance = rowSelectorHeaderStyle;

        }

    }
}
