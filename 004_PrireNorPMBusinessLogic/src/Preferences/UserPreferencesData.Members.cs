using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.UI.Common;
using PrireNor.PM.Persistence.Preferences;
using DevComponents.DotNetBar;
using PrireNor.PM.Persistence;

namespace PrireNor.PM.BusinessLogic.Preferences
{
    /// <summary>
    /// Exposes the user's preferences as properties over Settings. Each setter shown, except
    /// StyleColor, saves at once. Reading UserMode or VisualStyle also applies it to the palette or
    /// the style manager.
    /// </summary>
    public class UserPreferencesData : PreferencesData
    {

        #region Fields

        private IBpmnStencil _palette;
        private StyleManager _styleManager;
        private Boolean _hideLanguageChangeMessage;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the palette.
        /// </summary>
        /// <value>The palette.</value>
        public IBpmnStencil Palette
        {
            get { return _palette; }
            set { _palette = value; }
        }

        public StyleManager StyleManager
        {
            get { return _styleManager; }
            set { _styleManager = value; }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [align grid].
        /// </summary>
        /// <value><c>true</c> if [align grid]; otherwise, <c>false</c>.</value>
        public Boolean AlignGrid
        {
            get
            {
                return this.Settings.AlignGrid;
            }
            set
            {
                this.Settings.AlignGrid = value;
                this.Save();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [black and white].
        /// </summary>
        /// <value><c>true</c> if [black and white]; otherwise, <c>false</c>.</value>
        public Boolean BlackAndWhite
        {
            get
            {
                return this.Settings.BlackAndWhite;
            }
            set
            {
                this.Settings.BlackAndWhite = value;
                this.Save();
            }
        }

        public String Culture
        {
            get
            {
                String culture = this.Settings.Language;
                return culture;
            }
            set
            {
                this.Settings.Language = value;
                this.Save();
            }
        }

        public Font DefaultElementFont
        {
            get
            {
                return this.Settings.DefaultElementFont;
            }
            set
            {
                this.Settings.DefaultElementFont = value;
                this.Save();
            }
        }

        public Int32 DocumentationLogoType
        {
            get
            {
                return this.Settings.DocumentationLogoType;
            }
            set
            {
                this.Settings.DocumentationLogoType = value;
                this.Save();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show presentation actions].
        /// </summary>
        /// <value><c>true</c> if [show presentation actions]; otherwise, <c>false</c>.</value>
        public Boolean ShowPresentationActions
        {
            get
            {
                return this.Settings.ShowModeAuto;
            }
            set
            {
                this.Settings.ShowModeAuto = value;
                this.Save();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show grid].
        /// </summary>
        /// <value><c>true</c> if [show grid]; otherwise, <c>false</c>.</value>
        public Boolean ShowGrid
        {
            get
            {
                return this.Settings.ShowGrid;
            }
            set
            {
                this.Settings.ShowGrid = value;
                this.Save();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show welcome screen].
        /// </summary>
        /// <value><c>true</c> if [show welcome screen]; otherwise, <c>false</c>.</value>
        public Boolean ShowWelcomeScreen
        {
            get
            {
                return this.Settings.ShowWelcomeScreen;
            }
            set
            {
                this.Settings.ShowWelcomeScreen = value;
                this.Save();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [smart align].
        /// </summary>
        /// <value><c>true</c> if [smart align]; otherwise, <c>false</c>.</value>
        public Boolean SmartAlign
        {
            get
            {
                return this.Settings.SmartAlign;
            }
            set
            {
                this.Settings.SmartAlign = value;
                this.Save();
            }
        }

        public String SelectedWordTemplate
        {
            get
            {
                return this.Settings.SelectedWordTemplate;
            }
            set
            {
                this.Settings.SelectedWordTemplate = value;
                this.Save();
            }
        }

        public Color StyleColor
        {
            get
            {
                Color color = Color.Blue;
                try
                {
                    // The colour is stored as the decimal text of its ARGB value. For example,
                    // opaque red is "-65536". The text "White", or any text that does not convert
                    // to an integer, falls back to Blue.
                    if (this.Settings.StyleColor != "White")
                        color = Color.FromArgb(Convert.ToInt32(this.Settings.StyleColor));
                }
                catch
                {
                }
                return color;
            }
            set
            {
                // Written in the same decimal ARGB form that the getter parses.
                this.Settings.StyleColor = value.ToArgb().ToString();
            }
        }

        public UserMode UserMode
        {
            get
            {
                // The stored mode must be an exact UserMode name or Enum.Parse throws. Reading
                // this property also pushes the mode to the palette, so a read changes the UI.
                UserMode value = (UserMode)Enum.Parse(typeof(UserMode), this.Settings.UserMode);
                this.applyMode(value);

                return value;
            }
            set
            {
                this.applyMode(value);
                this.Settings.UserMode = value.ToString();
                this.Save();
            }
        }

        public EVisualStyle VisualStyle
        {
            get
            {
                // The stored schema must be an EVisualStyle name. As with UserMode, reading this
                // property applies the style to the style manager.
                EVisualStyle value = (EVisualStyle)Enum.Parse(typeof(EVisualStyle), this.Settings.StyleSchema);
                Color colorValue = this.StyleColor;

                // Custom is turned into Blue before the style is applied, so Custom never reaches
                // applyStyle from this property and is never written back.
                if (value == EVisualStyle.Custom)
                    value = EVisualStyle.Blue;

                this.applyStyle(value, colorValue);
                return value;
            }
            set
            {
                Color colorValue = this.StyleColor;

                if (value == EVisualStyle.Custom)
                    value = EVisualStyle.Blue;

                this.applyStyle(value, colorValue);
                this.Settings.StyleSchema = value.ToString();
                this.Save();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Called after the suite banner has been shown. Clicking marks the banner
        /// as permanently dismissed. Any dismissal resets the open counter and
        /// records the timestamp, so the next trigger requires another 4+ modeler
        /// opens AND 14 days.
        /// </summary>
        public void AfterSuiteBannerShown(Boolean wasBannerClicked)
        {
            this.Settings.SuiteBannerClicked   = wasBannerClicked;
            // Local time. Assigning this property also saves, before the counter reset below is
            // saved.
            this.SuiteBannerLastShown          = DateTime.Now;
            // The counter restarts at zero after every display, clicked or not, so the next
            // display again needs four launches as well as the 14 days measured from the timestamp
            // above.
            this.Settings.SuiteBannerModelerOpenCount = 0;
            this.Save();
        }

        /// <summary>
        /// Returns true when the suite banner must be shown this modeler session.
        /// Fires only when ALL three conditions are met:
        ///   1. The user has never clicked the banner (permanent opt-out).
        ///   2. The local session counter has reached 4 (incremented BEFORE
        ///      this call so this execution itself is counted).
        ///   3. At least 2 weeks have passed since the last time the banner
        ///      was shown — prevents it from appearing on every launch after 4.
        /// </summary>
        public Boolean MustShowSuiteBanner()
        {
            if (this.Settings.SuiteBannerClicked)
                return false;

            // Increment FIRST so this launch contributes to the counter.
            this.Settings.SuiteBannerModelerOpenCount++;
            // The incremented counter is saved right away, so launches are counted even if the
            // banner is never shown or the application exits early.
            this.Save();

            // Launches one to three after a reset always return false. The fourth launch is the
            // first that can show the banner.
            if (this.Settings.SuiteBannerModelerOpenCount < 4)
                return false;

            DateTime? lastShown = this.SuiteBannerLastShown;
            if (lastShown == null)
                return true;              // Counter reached 4 and banner never shown

            // Whole days since the last display, with fractions. A banner last shown 13.9 days ago
            // yields false, but the counter stays at 4 or more, so the first launch after 14 full
            // days shows it without needing four more launches.
            return (DateTime.Now - lastShown.Value).TotalDays >= 14;
        }

        /// <summary>
        /// Timestamp of the last banner display, kept as a "yyyyMMddHHmmss" string.
        /// null  — banner has never been shown.
        /// </summary>
        private DateTime? SuiteBannerLastShown
        {
            get
            {
                if (String.IsNullOrEmpty(this.Settings.SuiteBannerLastShown))
                    return null;

                // The invariant culture keeps the stored text readable whatever the Culture
                // preference is set to. A stored value that does not match the exact 14-digit
                // pattern makes ParseExact throw.
                return DateTime.ParseExact(
                    this.Settings.SuiteBannerLastShown,
                    "yyyyMMddHHmmss",
                    CultureInfo.InvariantCulture);
            }
            set
            {
                // Assigning null clears the timestamp, which makes the banner count as never
                // shown.
                if (value == null)
                    this.Settings.SuiteBannerLastShown = null;
                else
                    this.Settings.SuiteBannerLastShown =
                        value.Value.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);

                this.Save();
            }
        }

        private void applyMode(UserMode eMode)
        {
            // With no palette assigned, the mode is still stored but is not applied to any
            // stencil.
            if (this.Palette != null)
                this.Palette.SetUserMode(eMode);
        }

        private void applyStyle(EVisualStyle eStyle, Color color)
        {
            // With no style manager assigned, nothing is applied. The VisualStyle setter still
            // stores and saves the schema.
            if (this._styleManager != null)
            {
            switch (eStyle)
            {
                    case EVisualStyle.Blue:
                        this._styleManager.ManagerStyle = DevComponents.DotNetBar.eStyle.Windows7Blue;
                        this._styleManager.ManagerColorTint = Color.Empty;
                        break;
                    case EVisualStyle.Dark:
                        this._styleManager.ManagerStyle = DevComponents.DotNetBar.eStyle.Office2010Blue;
                        this._styleManager.ManagerColorTint = Color.Empty;
                        break;
                    case EVisualStyle.Silver:
                        this._styleManager.ManagerStyle = DevComponents.DotNetBar.eStyle.Office2010Silver;
                        this._styleManager.ManagerColorTint = Color.Empty;
                        break;
                    // Only CustomColor uses the colour argument, as a tint over the base style.
                    // Every other case clears the tint with Color.Empty.
                    case EVisualStyle.Custom:
                        this._styleManager.ManagerStyle = DevComponents.DotNetBar.eStyle.Office2010Blue;
                        this._styleManager.ManagerColorTint = color;
                        break;
                }
            }
        }

        #endregion

    }
}
