/*
 * Lets a caller preset and read back modeler settings: visual style and custom color, user mode,
 * language, Word template, default element font and a warning checkbox. The constructor fills
 * every list. The caller then sets the Selected* properties and calls ResetOptionsChangeState, so
 * the flags that each control's change handler sets afterwards record only user edits. The caller
 * reads the values and the flags to decide what to apply. Two side buttons switch the tab control,
 * whose own tabs are hidden, between the General and Documentation pages, and the links only
 * forward their clicks as events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.UI.Common;
using PrireNor.PM.Resources.UI.Controls;
using DevComponents.DotNetBar;
using DevComponents.Editors;

namespace PrireNor.PM.UI.Controls.ModelerOptions
{
    public partial class OptionsScreen : UserControl
    {
        /// <summary>
        /// Fallback used when no font entry is selected or the chosen family has no regular style,
        /// and the value the restore-font link selects.
        /// </summary>
        private const string DefaultFontName = "Segoe UI";
        private const float DefaultFontSize = 8f;

        /// <summary>
        /// Each flag is set by one control's change handler and cleared only by
        /// ResetOptionsChangeState. Programmatic selection changes also fire those handlers, so
        /// flags raised while presetting must be cleared by the reset.
        /// </summary>
        private bool _selectedVisualStyleHasChanges;
        private bool _selectedUserModeHasChanges;
        private bool _selectedLanguageOptionHasChanges;
        private bool _selectedWordTemplateHasChanges;
        private bool _warnChangeElementTypeChanged;
        private bool _defaultElementFontHasChanges;

        private DocumentationLogoManager _docLogoManager = new DocumentationLogoManager();
        /// <summary>
        /// Folder beside the executing assembly, scanned once from the constructor for templates.
        /// </summary>
        private string templateDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Templates";

        /// <summary>
        /// Each of these events is raised by the click handler of its matching link; this control
        /// does none of that work itself.
        /// </summary>
        public event EventHandler ExportCustomProperties;
        public event EventHandler ImportCustomProperties;
        public event EventHandler CustomArtifactsManagement;
        public event EventHandler BpmnElementSizeCustomization;

        public DocumentationLogoManager DocLogoManager
        {
            get { return _docLogoManager; }
            set { _docLogoManager = value; }
        }

        public bool SelectedVisualStyleHasChanges
        {
            get { return _selectedVisualStyleHasChanges; }
        }

        public bool SelectedUserModeHasChanges
        {
            get { return _selectedUserModeHasChanges; }
        }

        public bool SelectedLanguageOptionHasChanges
        {
            get { return _selectedLanguageOptionHasChanges; }
        }

        public bool SelectedWordTemplateHasChanges
        {
            get { return _selectedWordTemplateHasChanges; }
        }

        /// <summary>
        /// Reads and writes go straight to the checkbox, so setting a different value fires
        /// CheckedChanged and raises WarnChangeElementTypeChanged.
        /// </summary>
        public bool WarnChangeElementType
        {
            get { return chkWarnChangeElementType.Checked; }
            set { chkWarnChangeElementType.Checked = value; }
        }

        public bool WarnChangeElementTypeChanged
        {
            get { return _warnChangeElementTypeChanged; }
        }

        public EVisualStyle SelectedVisualStyle
        {
            // SelectedValue holds the VisualStyleID of the selected entry because
            // InitializeVisualStyleList sets ValueMember.
            get { return (EVisualStyle)cboStyle.SelectedValue; }
            set { cboStyle.SelectedValue = value; }
        }

        public UserMode SelectedUserMode
        {
            get { return (UserMode)cboMode.SelectedValue; }
            set { cboMode.SelectedValue = value; }
        }

        /// <summary>
        /// The setter hides the info icon and label after assigning, because a selection change
        /// fires cboLanguage_SelectedIndexChanged, which shows them. A later user choice shows them
        /// again.
        /// </summary>
        public string SelectedLanguageOption
        {
            get { return cboLanguage.SelectedValue.ToString(); }
            set
            {
                cboLanguage.SelectedValue = value;
                picInfoLanguage.Visible = false;
                lblInfoLanguage.Visible = false;
            }
        }

        public Color SelectedStyleColor
        {
            get { return cpbCustomStyleColor.SelectedColor; }
            set { cpbCustomStyleColor.SelectedColor = value; }
        }

        /// <summary>
        /// The getter returns the shown text, which is empty when nothing is selected. The setter
        /// uses FindStringExact, a whole-string, case-insensitive match. It leaves the selection as
        /// it was when the list is empty or no file name matches.
        /// </summary>
        public string SelectedWordTemplate
        {
            get { return cboDocumentTemplate.Text; }
            set
            {
                if (cboDocumentTemplate.Items != null && cboDocumentTemplate.Items.Count > 0)
                {
                    int index = cboDocumentTemplate.FindStringExact(value);
                    if (index > -1)
                    {
                        cboDocumentTemplate.SelectedIndex = index;
                    }
                }
            }
        }

        /// <summary>
        /// Each read builds a new Font from the two combos, and each write selects the matching
        /// entries in them.
        /// </summary>
        public Font DefaultElementFont
        {
            get { return GetDefaultElementFont(); }
            set { SetDefaultElementFont(value); }
        }

        public bool DefaultElementFontChanged
        {
            get { return _defaultElementFontHasChanges; }
        }

        public OptionsScreen()
        {
            InitializeComponent();
            // The lists are filled here, before the caller presets the Selected* values and
            // calls ResetOptionsChangeState (filled on Load, they lost the preset values and
            // selected their first entries, which Accept then saved).
            InitializeControls();
        }

        /// <summary>
        /// Call after presetting values, so later flag reads reflect only changes made by the user.
        /// </summary>
        public void ResetOptionsChangeState()
        {
            _selectedLanguageOptionHasChanges = false;
            _selectedUserModeHasChanges = false;
            _selectedVisualStyleHasChanges = false;
            _selectedWordTemplateHasChanges = false;
            _defaultElementFontHasChanges = false;
            _warnChangeElementTypeChanged = false;
        }

        /// <summary>
        /// Checks only the button whose Name equals the given button's and unchecks every other
        /// button, so the side list marks the open page.
        /// </summary>
        private void selectTabButton(ButtonItem tabButton)
        {
            foreach (BaseItem item in panOptions.Items)
            {
                ButtonItem button = item as ButtonItem;
                if (button != null)
                {
                    button.Checked = button.Name == tabButton.Name;
                }
            }
        }

        /// <summary>
        /// Adds bare file names of non-hidden template files, not paths. A missing folder leaves
        /// the list empty, so SelectedWordTemplate can then never select anything. On Windows a
        /// three-letter extension pattern also matches longer extensions that start with it.
        /// </summary>
        private void InitializeWordTemplateList()
        {
            DirectoryInfo directory = new DirectoryInfo(templateDirectory);
            if (directory.Exists)
            {
                foreach (FileInfo file in directory.GetFiles("*.dot"))
                {
                    if ((file.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
                    {
                        cboDocumentTemplate.Items.Add(file.Name);
                    }
                }
            }
        }

        private void InitializeModeList()
        {
            // With ValueMember set, SelectedValue yields the UserMode that SelectedUserMode casts.
            // Assigning DataSource selects the first entry, which fires SelectedIndexChanged
            // before the caller's reset.
            cboMode.ValueMember = "UserModeID";
            cboMode.DisplayMember = "UserModeName";
            List<UserModeValue> modes = new List<UserModeValue>();
            modes.Add(new UserModeValue(UserMode.Basic, CaptionStrings.Mode_Core));
            modes.Add(new UserModeValue(UserMode.Advanced, CaptionStrings.Mode_Extended));
            cboMode.DataSource = modes;
        }

        private void InitializeVisualStyleList()
        {
            cboStyle.ValueMember = "VisualStyleID";
            cboStyle.DisplayMember = "VisualStyleName";
            List<VisualStyleValue> styles = new List<VisualStyleValue>();
            styles.Add(new VisualStyleValue(EVisualStyle.Blue, CaptionStrings.Style_Blue));
            styles.Add(new VisualStyleValue(EVisualStyle.Dark, CaptionStrings.Style_Black));
            styles.Add(new VisualStyleValue(EVisualStyle.Silver, CaptionStrings.Style_Silver));
            // Custom must stay the last entry, because cboStyle_SelectedIndexChanged shows the
            // color picker only for the last index.
            styles.Add(new VisualStyleValue(EVisualStyle.Custom, CaptionStrings.Style_Custom));
            cboStyle.DataSource = styles;
        }

        private void InitializeLanguageList()
        {
            // Values are culture-name strings, which SelectedLanguageOption returns through
            // ToString.
            cboLanguage.ValueMember = "LanguageID";
            cboLanguage.DisplayMember = "LanguageName";
            List<LanguageValue> languages = new List<LanguageValue>();
            languages.Add(new LanguageValue("en", CaptionStrings.EnglishLanguage));
            languages.Add(new LanguageValue("es", CaptionStrings.SpanishLanguage));
            languages.Add(new LanguageValue("de", CaptionStrings.DeutschLanguage));
            languages.Add(new LanguageValue("fr", CaptionStrings.FrancaisLanguage));
            languages.Add(new LanguageValue("pt", CaptionStrings.PortugueseLanguage));
            languages.Add(new LanguageValue("ru", CaptionStrings.RussianLanguage));
            languages.Add(new LanguageValue("zh-CN", CaptionStrings.ChineseLanguage));
            languages.Add(new LanguageValue("nl", CaptionStrings.DutchLanguage));
            languages.Add(new LanguageValue("it", CaptionStrings.ItalianoLanguage));
            languages.Add(new LanguageValue("ja", CaptionStrings.JapaneseLanguage));
            cboLanguage.DataSource = languages;
        }

        private void InitializeFontCombos()
        {
            // Cleared first so the size entries are never added twice.
            cbDefaultFontSize.Items.Clear();
            // Whole sizes only. SetDefaultElementFont truncates a font's size to match these
            // texts: 10.5 selects "10", while 13 matches nothing and leaves the earlier size
            // selection.
            string[] sizes = { "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24", "26", "28" };
            foreach (string size in sizes)
            {
                ComboItem item = new ComboItem();
                item.Text = size;
                cbDefaultFontSize.Items.Add(item);
            }
            cbDefaultFontSize.DropDownHeight = 106;
            // GetDefaultElementFont and SetDefaultElementFont treat the loaded entries as
            // ComboItem objects whose Text is the family name.
            cbDefaultFont.LoadFonts();
            cbDefaultFont.DropDownHeight = 106;
        }

        private void InitializeControls()
        {
            // Called only from the constructor, so each list is filled once.
            InitializeWordTemplateList();
            InitializeModeList();
            InitializeVisualStyleList();
            InitializeLanguageList();
            InitializeFontCombos();
        }

        /// <summary>
        /// Starts from the defaults and overrides name and size separately. For example, "Arial"
        /// with a regular style and size "12" gives Arial 12, while a family without a regular
        /// style keeps Segoe UI but still takes the chosen size.
        /// </summary>
        private Font GetDefaultElementFont()
        {
            string fontName = DefaultFontName;
            float fontSize = DefaultFontSize;
            ComboItem fontItem = cbDefaultFont.SelectedItem as ComboItem;
            if (fontItem != null)
            {
                FontFamily family = new FontFamily(fontItem.Text);
                // The returned Font uses the regular style, so a family lacking it is not used.
                if (family.IsStyleAvailable(FontStyle.Regular))
                {
                    fontName = fontItem.Text;
                }
            }
            // With no size selected (a preset size with no entry) the
            // default size stays. The entries hold only whole numbers, so parsing does
            // not depend on the culture's decimal separator.
            if (cbDefaultFontSize.SelectedItem != null)
                fontSize = float.Parse(cbDefaultFontSize.SelectedItem.ToString());
            return new Font(fontName, fontSize);
        }

        /// <summary>
        /// Name matching is exact and case-sensitive. A name or size with no entry leaves that
        /// combo's current selection, and a changed selection fires the handlers that raise
        /// _defaultElementFontHasChanges.
        /// </summary>
        private void SetDefaultElementFont(Font font)
        {
            foreach (ComboItem item in cbDefaultFont.Items)
            {
                if (item.Text == font.Name)
                {
                    cbDefaultFont.SelectedItem = item;
                    break;
                }
            }
            foreach (ComboItem item in cbDefaultFontSize.Items)
            {
                // Truncation makes 8.25 compare as "8". Whole numbers have no decimal separator,
                // so ToString gives the same text in every culture.
                double size = Math.Truncate((double)font.Size);
                if (item.Text == size.ToString())
                {
                    cbDefaultFontSize.SelectedItem = item;
                    break;
                }
            }
            // Repaints the owner-drawn combos so the new selection shows at once.
            cbDefaultFont.Refresh();
            cbDefaultFontSize.Refresh();
        }

        private void btnGeneral_Click(object sender, EventArgs e)
        {
            // The tab strip is hidden, so these buttons are the only way to change pages.
            tacOptions.SelectedTab = tabGeneral;
            selectTabButton(btnGeneral);
        }

        private void cboLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Shows the info icon and label on every selection change, including ones caused by
            // the setter, which hides them again.
            picInfoLanguage.Visible = true;
            lblInfoLanguage.Visible = true;
            _selectedLanguageOptionHasChanges = true;
        }

        private void btnDocumentation_Click(object sender, EventArgs e)
        {
            tacOptions.SelectedTab = tabDocumentation;
            selectTabButton(btnDocumentation);
        }

        private void OptionsScreen_Load(object sender, EventArgs e)
        {
            // Every load opens the General page, whatever page was open before.
            tacOptions.SelectedTab = tabGeneral;
            selectTabButton(btnGeneral);
        }

        private void lnkConfigureLogo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The logo configuration itself is left to the handler of this event.
            DocumentationLogoChanged(this, new EventArgs());
        }

        private void cboStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With the four styles, only index 3 (Custom) shows the color picker. Switching back
            // hides it but keeps the chosen color.
            cpbCustomStyleColor.Visible = cboStyle.SelectedIndex == cboStyle.Items.Count - 1;
            _selectedVisualStyleHasChanges = true;
        }

        private void lnkExportExtAttributes_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ExportCustomProperties(this, new EventArgs());
        }

        private void lnkImportExtAttributes_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ImportCustomProperties(this, new EventArgs());
        }

        private void lnkCustomArtifacts_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CustomArtifactsManagement(this, new EventArgs());
        }

        private void cboMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            _selectedUserModeHasChanges = true;
        }

        private void cpbCustomStyleColor_SelectedColorChanged(object sender, EventArgs e)
        {
            // A color change counts as a style change, since the custom color belongs to the
            // visual style.
            _selectedVisualStyleHasChanges = true;
        }

        private void cboDocumentTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            _selectedWordTemplateHasChanges = true;
        }

        private void chkWarnChangeElementType_CheckedChanged(object sender, EventArgs e)
        {
            _warnChangeElementTypeChanged = true;
        }

        private void lnkConfigureSizes_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            BpmnElementSizeCustomization(this, new EventArgs());
        }

        private void cbDefaultFont_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Fires for user picks and for selections made by SetDefaultElementFont alike.
            _defaultElementFontHasChanges = true;
        }

        private void cbDefaultFontSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            _defaultElementFontHasChanges = true;
        }

        private void lnkRestoreFont_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Goes through the same path as the DefaultElementFont setter, so the font counts as
            // changed only if a selection actually moves. If Segoe UI is not in the list, the font
            // entry stays as it was.
            SetDefaultElementFont(new Font(DefaultFontName, DefaultFontSize));
        }
    }
}
