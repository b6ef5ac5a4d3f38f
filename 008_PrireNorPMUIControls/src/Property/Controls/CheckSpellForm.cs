/*
 * Runs a spell-check dialog over the texts of graphical elements. A SpellingManager supplies the
 * misspelled entries, which are bound to a list; selecting one raises ShowElements and fills a
 * suggestion list from the speller. The dialog changes no element itself: Replace and Replace All
 * raise ReplaceText or ReplaceAll with the old text, the new text and the target elements, then
 * drop the handled entries from the speller's list and rebind it. Ignore, add to dictionary,
 * dictionary switch and reset call the speller directly and then rebuild the word list. Speller
 * must be assigned before DictionaryLanguage, because setting the language fills the dictionary
 * combo from the speller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PrireNor.PM.BusinessLogic.Spelling;
using PrireNor.PM.BusinessLogic.Command;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Spelling;


using DevComponents.DotNetBar;
namespace PrireNor.PM.UI.Controls.Property.Controls {
    public class CheckSpellForm:Office2007Form {
        #region Designer

        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.LabelX lblEvaluatedTextTitle;
        private DevComponents.DotNetBar.LabelX lblSuggestionsTitle;
        private DevComponents.DotNetBar.LabelX lblDictionaryTitle;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cboDictionary;
        private DevComponents.DotNetBar.ButtonX btnIgnore;
        private DevComponents.DotNetBar.ButtonX btnAddToDictionary;
        private DevComponents.DotNetBar.ButtonX btnReplace;
        private DevComponents.DotNetBar.ButtonX btnReplaceAll;
        private System.Windows.Forms.ListBox lstSuggestions;
        private DevComponents.DotNetBar.PanelEx panSpelling;
        private System.Windows.Forms.ListBox lstMispelledWords;
        private global::Infragistics.Win.AppStyling.Runtime.InboxControlStyler inboxControlStyler1;
        private DevComponents.DotNetBar.SuperTooltip superTooltip1;
        private DevComponents.DotNetBar.ButtonX btnResetDictionary;
        private DevComponents.DotNetBar.ButtonX btnCancel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sizes, positions and captions come from the form's resources through ApplyResources; the
        /// handlers wired here connect the combo, the word list, every button and FormClosing to
        /// the methods further down.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckSpellForm));
            this.lblEvaluatedTextTitle = new DevComponents.DotNetBar.LabelX();
            this.lblSuggestionsTitle = new DevComponents.DotNetBar.LabelX();
            this.lblDictionaryTitle = new DevComponents.DotNetBar.LabelX();
            this.cboDictionary = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.btnIgnore = new DevComponents.DotNetBar.ButtonX();
            this.btnAddToDictionary = new DevComponents.DotNetBar.ButtonX();
            this.btnReplace = new DevComponents.DotNetBar.ButtonX();
            this.btnReplaceAll = new DevComponents.DotNetBar.ButtonX();
            this.lstSuggestions = new System.Windows.Forms.ListBox();
            this.panSpelling = new DevComponents.DotNetBar.PanelEx();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnResetDictionary = new DevComponents.DotNetBar.ButtonX();
            this.lstMispelledWords = new System.Windows.Forms.ListBox();
            this.inboxControlStyler1 = new global::Infragistics.Win.AppStyling.Runtime.InboxControlStyler(this.components);
            this.superTooltip1 = new DevComponents.DotNetBar.SuperTooltip();
            this.panSpelling.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.inboxControlStyler1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblEvaluatedTextTitle
            // 
            resources.ApplyResources(this.lblEvaluatedTextTitle, "lblEvaluatedTextTitle");
            this.lblEvaluatedTextTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblEvaluatedTextTitle.Name = "lblEvaluatedTextTitle";
            this.inboxControlStyler1.SetStyleSettings(this.lblEvaluatedTextTitle, new global::Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings("", global::Infragistics.Win.DefaultableBoolean.Default));
            // 
            // lblSuggestionsTitle
            // 
            resources.ApplyResources(this.lblSuggestionsTitle, "lblSuggestionsTitle");
            this.lblSuggestionsTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSuggestionsTitle.Name = "lblSuggestionsTitle";
            this.inboxControlStyler1.SetStyleSettings(this.lblSuggestionsTitle, new global::Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings("", global::Infragistics.Win.DefaultableBoolean.Default));
            // 
            // lblDictionaryTitle
            // 
            resources.ApplyResources(this.lblDictionaryTitle, "lblDictionaryTitle");
            this.lblDictionaryTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDictionaryTitle.Name = "lblDictionaryTitle";
            this.inboxControlStyler1.SetStyleSettings(this.lblDictionaryTitle, new global::Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings("", global::Infragistics.Win.DefaultableBoolean.Default));
            // 
            // cboDictionary
            // 
            this.cboDictionary.DisplayMember = "Text";
            this.cboDictionary.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cboDictionary.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDictionary.FormattingEnabled = true;
            resources.ApplyResources(this.cboDictionary, "cboDictionary");
            this.cboDictionary.Name = "cboDictionary";
            this.cboDictionary.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.inboxControlStyler1.SetStyleSettings(this.cboDictionary, new global::Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings("", global::Infragistics.Win.DefaultableBoolean.Default));
            this.cboDictionary.SelectedIndexChanged += new System.EventHandler(this.OnCboDictionarySelectedIndexChanged);
            // 
            // btnIgnore
            // 
            this.btnIgnore.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnIgnore.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            resources.ApplyResources(this.btnIgnore, "btnIgnore");
            this.btnIgnore.Name = "btnIgnore";
            this.btnIgnore.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.inboxControlStyler1.SetStyleSettings(this.btnIgnore, new global::Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings("", global::Infragistics.Win.DefaultableBoolean.Default));
            this.btnIgnore.Click += new System.EventHandler(this.OnBtnIgnoreClick);
            // 
            // btnAddToDictionary
            // 
            this.btnAddToDictionary.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAddToDictionary.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            resources.ApplyResources(this.btnAddToDictionary, "btnAddToDictionary");
            this.btnAddToDictionary.Name = "btnAddToDictionary";
            this.btnAddToDictionary.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.inboxControlStyler1.SetStyleSettings(this.btnAddToDictionary, new global::Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings("", global::Infragistics.Win.DefaultableBoolean.Default));
            this.btnAddToDictionary.Click += new System.EventHandler(this.OnBtnAddToDictionaryClick);
            // 
            // btnReplace
            // 
            this.btnReplace.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnReplace.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            resources.ApplyResources(this.btnReplace, "btnReplace");
            this.btnReplace.Name = "btnReplace";
            this.btnReplace.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.inboxControlStyler1.SetStyleSettings(this.btnReplace, new global::Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings("", global::Infragistics.Win.DefaultableBoolean.Default));
            this.btnReplace.Click += new System.EventHandler(this.OnBtnReplaceClick);
            // 
            // btnReplaceAll
            // 
            this.btnReplaceAll.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnReplaceAll.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            resources.ApplyResources(this.btnReplaceAll, "btnReplaceAll");
            this.btnReplaceAll.Name = "btnReplaceAll";
            this.btnReplaceAll.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.inboxControlStyler1.SetStyleSettings(this.btnReplaceAll, new global::Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings("", global::Infragistics.Win.DefaultableBoolean.Default));
            this.btnReplaceAll.Click += new System.EventHandler(this.OnBtnReplaceAllClick);
            // 
            // lstSuggestions
            // 
            this.lstSuggestions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstSuggestions.FormattingEnabled = true;
            resources.ApplyResources(this.lstSuggestions, "lstSuggestions");
            this.lstSuggestions.Name = "lstSuggestions";
            this.inboxControlStyler1.SetStyleSettings(this.lstSuggestions, new global::Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings("", global::Infragistics.Win.DefaultableBoolean.Default));
            // 
            // panSpelling
            // 
            this.panSpelling.CanvasColor = System.Drawing.SystemColors.Control;
            this.panSpelling.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panSpelling.Controls.Add(this.btnCancel);
            this.panSpelling.Controls.Add(this.btnResetDictionary);
            this.panSpelling.Controls.Add(this.lstMispelledWords);
            this.panSpelling.Controls.Add(this.lstSuggestions);
            this.panSpelling.Controls.Add(this.btnReplaceAll);
            this.panSpelling.Controls.Add(this.btnReplace);
            this.panSpelling.Controls.Add(this.btnAddToDictionary);
            this.panSpelling.Controls.Add(this.cboDictionary);
            this.panSpelling.Controls.Add(this.btnIgnore);
            this.panSpelling.Controls.Add(this.lblDictionaryTitle);
            this.panSpelling.Controls.Add(this.lblEvaluatedTextTitle);
            this.panSpelling.Controls.Add(this.lblSuggestionsTitle);
            resources.ApplyResources(this.panSpelling, "panSpelling");
            this.panSpelling.Name = "panSpelling";
            this.panSpelling.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panSpelling.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panSpelling.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panSpelling.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panSpelling.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panSpelling.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panSpelling.Style.GradientAngle = 90;
            this.inboxControlStyler1.SetStyleSettings(this.panSpelling, new global::Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings("", global::Infragistics.Win.DefaultableBoolean.Default));
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.inboxControlStyler1.SetStyleSettings(this.btnCancel, new global::Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings("", global::Infragistics.Win.DefaultableBoolean.Default));
            this.btnCancel.Click += new System.EventHandler(this.OnBtnCancelClick);
            // 
            // btnResetDictionary
            // 
            this.btnResetDictionary.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnResetDictionary.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            resources.ApplyResources(this.btnResetDictionary, "btnResetDictionary");
            this.btnResetDictionary.Name = "btnResetDictionary";
            this.btnResetDictionary.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.inboxControlStyler1.SetStyleSettings(this.btnResetDictionary, new global::Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings("", global::Infragistics.Win.DefaultableBoolean.Default));
            this.btnResetDictionary.Click += new System.EventHandler(this.OnResetDictionaryButtonClick);
            // 
            // lstMispelledWords
            // 
            this.lstMispelledWords.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstMispelledWords.FormattingEnabled = true;
            resources.ApplyResources(this.lstMispelledWords, "lstMispelledWords");
            this.lstMispelledWords.Name = "lstMispelledWords";
            this.inboxControlStyler1.SetStyleSettings(this.lstMispelledWords, new global::Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings("", global::Infragistics.Win.DefaultableBoolean.Default));
            this.lstMispelledWords.SelectedIndexChanged += new System.EventHandler(this.OnLstMispelledWordsSelectedIndexChanged);
            // 
            // superTooltip1
            // 
            this.superTooltip1.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            // 
            // CheckSpellForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panSpelling);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CheckSpellForm";
            this.inboxControlStyler1.SetStyleSettings(this, new global::Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings("", global::Infragistics.Win.DefaultableBoolean.Default));
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnCheckSpellFormFormClosing);
            this.panSpelling.ResumeLayout(false);
            this.panSpelling.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.inboxControlStyler1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Designer

        #region Constructors/Destructors

        /// <summary>
        /// Only builds the controls; the dialog has no words and no languages until Speller and
        /// then DictionaryLanguage are set.
        /// </summary>
        public CheckSpellForm() {
            InitializeComponent();
        }

        #endregion Constructors/Destructors

        #region Events
        
        /// <summary>
        /// Shows the listed elements
        /// </summary>
        public event EventHandler<ItemEventArgs<GraphicalElementBase>> ShowElements;

        /// <summary>
        /// Replaces the text for a single element.
        /// </summary>
        public event EventHandler<GraphicalElementEventArgs> ReplaceText;

        /// <summary>
        /// Replaces all elements.
        /// </summary>
        public event EventHandler<CollectionCommandEventArgs> ReplaceAll;

        /// <summary>
        /// Fires when the dictionary has changed.
        /// </summary>
        public event EventHandler DictionaryChanged;

        /// <summary>
        /// Fires when the user restarts the dictionary.
        /// </summary>
        public event EventHandler DictionaryRestarted;

        /// <summary>
        /// Each raiser checks for subscribers before invoking, so raising with no handler attached
        /// does nothing.
        /// </summary>
        protected virtual void OnShowElements(object sender, ItemEventArgs<GraphicalElementBase> e) {
            if (ShowElements != null)
                ShowElements(this, e);
        }

        protected virtual void OnReplaceText(object sender, GraphicalElementEventArgs e) {
            if (ReplaceText != null)
                ReplaceText(this, e);
        }
        
        protected virtual void OnReplaceAll(object sender, CollectionCommandEventArgs e) {
            if (ReplaceAll != null)
                ReplaceAll(this, e);
        }
        
        protected virtual void OnDictionaryChanged(object sender, EventArgs e) {
            if (DictionaryChanged != null)
                DictionaryChanged(this, e);
        }

        /// <summary>
        /// Unlike the other raisers, this one forwards the sender it was given; its only caller
        /// passes this, so handlers still see the form.
        /// </summary>
        protected virtual void OnDictionaryRestarted(object sender, EventArgs e) {
            if (DictionaryRestarted != null)
                DictionaryRestarted(sender, e);
        }

        #endregion Events

        #region Attributes

        /// <summary>
        /// False while the dictionary combo is being rebound, so the SelectedIndexChanged events
        /// caused by setting DataSource and SelectedValue neither reload the speller nor raise
        /// DictionaryChanged; the default false also ignores combo changes until a language is
        /// first set.
        /// </summary>
        private bool _canLoadSpeller;
        private SpellingManager _speller;
        /// <summary>
        /// Starts empty rather than null, so the comparisons in ShowOrHideResetButton have a string
        /// to call Equals on before any language is set.
        /// </summary>
        private string _dictionaryLanguage = string.Empty;
        
        #endregion Attributes

        #region Properties

        /// <summary>
        /// Sets the dictionary language.
        /// </summary>
        public string DictionaryLanguage {
            get {
                return _dictionaryLanguage;
            }
            set {
                // Stored first, because UpdateLanguagesCombo selects the combo entry from this
                // field and ShowOrHideResetButton tests it.
                _dictionaryLanguage = value;
                UpdateLanguagesCombo();
                ShowOrHideResetButton();
            }
        }
        
        /// <summary>
        /// Sets the spell manager.
        /// </summary>
        public SpellingManager Speller {
            get {
                return _speller;
            }
            set {
                // Rebinding straight away means a new speller's entries show at once and
                // suggestions from the previous speller are cleared.
                _speller = value;
                UpdateMispelledWordList();
            }
        }

        #endregion Properties
        
        #region Private methods

        /// <summary>
        /// Shows or hides the reset button.
        /// </summary>
        private void ShowOrHideResetButton() {
            // The comparison is exact and case-sensitive: "en-US" shows the reset button, "en-us"
            // or "en" hides it, as does any code outside these nine.
            if (_dictionaryLanguage.Equals("de-DE") || _dictionaryLanguage.Equals("en-US")
                || _dictionaryLanguage.Equals("en-GB") || _dictionaryLanguage.Equals("es-ES")
                || _dictionaryLanguage.Equals("fr-FR") || _dictionaryLanguage.Equals("it-IT")
                || _dictionaryLanguage.Equals("nl-NL") || _dictionaryLanguage.Equals("pt-BR")
                || _dictionaryLanguage.Equals("ru-RU")) {
                    btnResetDictionary.Visible = true;
            }
            else {
                btnResetDictionary.Visible = false;
            }
        }

        /// <summary>
        /// Updates the mispelled word list.
        /// </summary>
        private void UpdateMispelledWordList() {
            DataBindMispelledWords();
            ClearSuggestions();
        }

        /// <summary>
        /// Updates the languages combo.
        /// </summary>
        private void UpdateLanguagesCombo() {
            // Combo items show NativeName while SelectedValue yields Name, so the assignment of
            // _dictionaryLanguage below only finds an entry whose Name equals the stored code.
            cboDictionary.ValueMember = "Name";
            cboDictionary.DisplayMember = "NativeName";
            _canLoadSpeller = false;
            cboDictionary.DataSource = Speller.LoadDictionariesInformation();
            cboDictionary.SelectedValue = _dictionaryLanguage;
            _canLoadSpeller = true;
        }
        
        /// <summary>
        /// Binds the mispelled word list.
        /// </summary>
        private void DataBindMispelledWords() {
            // Entries are removed from the bound list itself, which tells its currency manager
            // nothing; refreshed, it no longer points past the end of the list.
            ((CurrencyManager)lstMispelledWords.BindingContext[Speller.SpellingElements]).Refresh();
            lstMispelledWords.SelectedItem = null;
            lstMispelledWords.DataSource = null;
            lstMispelledWords.Items.Clear();

            // Detaching and clearing above makes this a real change of source even though the same
            // list object is bound again, so the list re-reads the current entries.
            lstMispelledWords.DataSource = Speller.SpellingElements;
            lstMispelledWords.DisplayMember = "SourceText";
            lstMispelledWords.ValueMember = "Element";
            
            // Leaves nothing selected after a rebuild, so the buttons that act on a selection do
            // nothing until the user picks an entry again.
            lstMispelledWords.ClearSelected();
        }

        /// <summary>
        /// Shows an empty suggestion list.
        /// </summary>
        private void ClearSuggestions() {
            // Shared by every rebuild so that suggestions never stay on screen for an entry that
            // is no longer selected.
            lstSuggestions.SelectedItem = null;
            lstSuggestions.DataSource = null;
            lstSuggestions.Items.Clear();
        }

        #endregion Private methods

        #region Public methods

        /// <summary>
        /// True while at least one misspelled entry remains in the speller's list; after every
        /// entry is replaced, ignored or removed this returns false.
        /// </summary>
        public bool HasSpellErrors() {
            return Speller.SpellingElements.Count > 0;
        }

        #endregion Public methods
        #region Winform events

        #region Form

        /// <summary>
        /// Handles the FormClosing event of the CheckSpellForm control.
        /// </summary>
        private void OnCheckSpellFormFormClosing(object sender, FormClosingEventArgs e) {
            // Shown modally (the modeler's ShowDialog), the form closes: Mono leaves the owner
            // disabled when a modal form is only hidden. Otherwise closing is cancelled and the
            // form only hidden, so the same instance, with its speller and language, can be
            // shown again.
            if (this.Modal)
                return;
            e.Cancel = true;
            this.Hide();
        }

        /// <summary>
        /// Handles the Click event of the btnCancel control.
        /// </summary>
        private void OnBtnCancelClick(object sender, EventArgs e) {
            // Goes through FormClosing, so a dialog shown modeless is only hidden and a modal one
            // really closes.
            this.Close();
        }
        #endregion "Form"

        #region Buttons
        /// <summary>
        /// Handles the Click event of the Ignore control.
        /// </summary>
        private void OnBtnIgnoreClick(object sender, EventArgs e) {
            if (lstMispelledWords.SelectedItems.Count == 0)
                return;

            SpellElement selectedCheckSpellElement = lstMispelledWords.SelectedItem as SpellElement;
            if (selectedCheckSpellElement == null)
                return;

            // The word text is passed, not the entry; the list is then rebound from
            // SpellingElements and the suggestions cleared, so whatever IgnoreWord changed there
            // becomes visible.
            Speller.IgnoreWord(selectedCheckSpellElement.SourceText);
            UpdateMispelledWordList();
        }

        /// <summary>
        /// Handles the Click event of the AddToDictionary control.
        /// </summary>
        private void OnBtnAddToDictionaryClick(object sender, EventArgs e) {
            if (lstMispelledWords.SelectedItem == null)
                return;

            SpellElement selectedCheckSpellElement = lstMispelledWords.SelectedItem as SpellElement;
            if (selectedCheckSpellElement == null)
                return;

            // The word goes into the dictionary of the language currently selected; only the word
            // list is rebound here, so the suggestion list keeps its contents.
            Speller.AddToDictionary(selectedCheckSpellElement.SourceText, _dictionaryLanguage);
            DataBindMispelledWords();
        }

        /// <summary>
        /// Fires when the replace button is clicked.
        /// </summary>
        private void OnBtnReplaceClick(object sender, EventArgs e) {
            // Needs both a misspelled entry and a suggestion; the suggestion's ToString becomes
            // the new text.
            if (lstMispelledWords.SelectedItems.Count == 0 || lstSuggestions.SelectedItems.Count == 0)
                return;

            SpellElement selectedCheckSpellElement = lstMispelledWords.SelectedItem as SpellElement;
            if (selectedCheckSpellElement == null || selectedCheckSpellElement.Element == null)
                return;

            // The target field is chosen by the checks below, and a later match overrides an
            // earlier one: an entry with CheckOnDescription set and a non-empty
            // ExtendedAttributeId ends up as ExtendedAttribute. If none match, ReplaceType keeps
            // the value the constructor gave it.
            GraphicalElementEventArgs e1 = new GraphicalElementEventArgs(CommandType.ReplaceElementTextSpell.ToString());
            if (selectedCheckSpellElement.CheckOnDescription) {
                e1.ReplaceType = ReplaceType.Description;
            }
            
            if (selectedCheckSpellElement.CheckOnPresentationAction)
            {
                e1.ReplaceType = ReplaceType.PresentationActions;
            }
            
            if (selectedCheckSpellElement.ExtendedAttributeId != Guid.Empty) {
                e1.ExtendedAttributeId = selectedCheckSpellElement.ExtendedAttributeId;
                e1.ReplaceType = ReplaceType.ExtendedAttribute;
            }
            
            e1.OldText = selectedCheckSpellElement.SourceText;
            e1.NewText = lstSuggestions.SelectedItem.ToString();
            e1.ElementsToReplace.Add(selectedCheckSpellElement.Element);
            
            // Handlers do the actual replacement; the entry is removed only after the event
            // returns, so only this one entry leaves the list and other entries of the same word
            // stay.
            OnReplaceText(this, e1);
            Speller.SpellingElements.Remove(selectedCheckSpellElement);
            UpdateMispelledWordList();
        }

        /// <summary>
        /// Fires when the replace all button is clicked.
        /// </summary>
        private void OnBtnReplaceAllClick(object sender, EventArgs e) {
            if (lstMispelledWords.SelectedItems.Count == 0 || lstSuggestions.SelectedItems.Count == 0)
                return;

            SpellElement selectedCheckSpellElement = lstMispelledWords.SelectedItem as SpellElement;
            if (selectedCheckSpellElement == null)
                return;

            // One collection command carries a sub-command per matching entry. For example, three
            // "teh" entries, one without an element, give two sub-commands here. The command is
            // raised even if nothing matched, with an empty sub-command list.
            CollectionCommandEventArgs e1 = new CollectionCommandEventArgs(CommandType.CollectionCommand.ToString());

            foreach (SpellElement spellElement in Speller.SpellingElements) {
                // Only entries of the same word match; an entry "tehx" is left when "teh" is selected.
                if (spellElement.SourceText == selectedCheckSpellElement.SourceText && spellElement.Element != null) {
                    GraphicalElementEventArgs e2 = new GraphicalElementEventArgs(CommandType.ReplaceElementTextSpell.ToString());
                    e2.OldText = spellElement.SourceText;
                    // Each sub-command gets the same suggestion, with its target field picked by
                    // the same override order as a single replace.
                    e2.NewText = lstSuggestions.SelectedItem.ToString();
                    if (spellElement.CheckOnDescription) {
                        e2.ReplaceType = ReplaceType.Description;
                    }
                    
                    if (spellElement.CheckOnPresentationAction)
                    {
                        e2.ReplaceType = ReplaceType.PresentationActions;
                    }
                    
                    if (spellElement.ExtendedAttributeId != Guid.Empty) {
                        e2.ExtendedAttributeId = spellElement.ExtendedAttributeId;
                        e2.ReplaceType = ReplaceType.ExtendedAttribute;
                    }
                    e2.ElementsToReplace.Add(spellElement.Element);
                    e1.SubCommandEventArgs.Add(e2);
                }
            }
            
            OnReplaceAll(this, e1);
            // Entries are removed with the same word test but without the null-element check,
            // so matching entries that have no element are dropped without any replacement.
            Speller.SpellingElements.RemoveAll(spellElement => spellElement.SourceText == selectedCheckSpellElement.SourceText);
            UpdateMispelledWordList();
        }

        /// <summary>
        /// Fires when the selected dictionary has changed.
        /// </summary>
        private void OnCboDictionarySelectedIndexChanged(object sender, EventArgs e) {
            // Skips the selection changes caused by UpdateLanguagesCombo rebinding the combo.
            if (!_canLoadSpeller)
                return;

            // SelectedValue is the Name of the chosen dictionary entry; loading it changes what
            // the speller reports, so DictionaryChanged fires and the list is rebuilt only after
            // the load.
            _dictionaryLanguage = cboDictionary.SelectedValue.ToString();
            Speller.Load(_dictionaryLanguage);
            
            OnDictionaryChanged(this, new EventArgs());
            ShowOrHideResetButton();
            UpdateMispelledWordList();
        }

        /// <summary>
        /// Fires when the mispelled words selection changes.
        /// </summary>
        private void OnLstMispelledWordsSelectedIndexChanged(object sender, EventArgs e) {
            if (lstMispelledWords.SelectedItems.Count == 0)
                return;

            SpellElement selectedCheckSpellElement = lstMispelledWords.SelectedItem as SpellElement;
            if (selectedCheckSpellElement == null)
                return;

            // Entries without a graphical element stop here, before any element is shown or any
            // suggestion is fetched.
            GraphicalElementBase graphicalElement = selectedCheckSpellElement.Element;
            if (graphicalElement == null)
                return;

            ItemEventArgs<GraphicalElementBase> eventArgs = new 
                ItemEventArgs<GraphicalElementBase>(graphicalElement);

            // The element is shown before suggestions are fetched, so the host can bring it into
            // view while the suggestion list is still being filled.
            OnShowElements(this, eventArgs);

            ClearSuggestions();

            List<string> items = Speller.Suggest(selectedCheckSpellElement.SourceText);

            // A null or empty result leaves the suggestion list empty after the clear above, so
            // Replace and Replace All have nothing to use.
            if (((items == null) || (items.Count == 0)))
                return;

            lstSuggestions.DataSource = items;
        }

        /// <summary>
        /// Fires when the reset dictionary button is clicked.
        /// </summary>
        private void OnResetDictionaryButtonClick(object sender, EventArgs e) {
            // The wait cursor covers only the reset call; it is set back to the default once the
            // word list has been rebuilt.
            Cursor.Current = Cursors.WaitCursor;
            Speller.ResetDictionary(_dictionaryLanguage);
            // Raised after the reset, so handlers see the dictionary in its reset state; the word
            // list is then rebuilt from the speller.
            OnDictionaryRestarted(this, new EventArgs());
            UpdateMispelledWordList();
            Cursor.Current = Cursors.Default;
        }
        #endregion "Buttons"

        #endregion Winform events

    }
}
