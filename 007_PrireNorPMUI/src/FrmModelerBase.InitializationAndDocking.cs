/*
 * Builds and wires up the modeler's main ribbon form. The constructor creates the designer
 * controls, builds the application through a factory and keeps its runtime. The runtime's
 * preferences then restore the window placement, check boxes, font size lists and spelling
 * dictionary menu. The same preference object is written back from the window state when the form
 * closes, so loading and saving share one store. Helpers walk the bar manager and document trees
 * to find, show or hide docked panels, and keep ribbon controls such as undo/redo, zoom, tooltips,
 * fonts and recent projects in step with runtime state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using PrireNor.Commons.DependencyInjection.Applications;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.UI.Common;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.Resources.UI;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Controls.Editing;
using PrireNor.PM.UI.Controls.Overview;
using PrireNor.PM.UI.Controls.Validation;
using PrireNor.PM.UI.Logic;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.Editors;

namespace PrireNor.PM.UI {
	public partial class FrmModelerBase : Office2007RibbonForm {
		#region Properties
		/// <summary>
		/// Set once in InitializeApplication; its ModelerRuntime is copied into _modelerRuntime,
		/// which the rest of the form reads instead of going through this property.
		/// </summary>
		internal ProcessModelerApplication ProcessModelerApplication { get; private set; }
		#endregion

		#region Constructors
		public FrmModelerBase() {
			// Must run before InitializeApplication, because every initializer after it reads or
			// writes designer-created controls such as cbFontSize, btnExecute and the ribbon bars.
			this.InitializeComponent();
			this.InitializeApplication();
		}
		#endregion

		#region Methods
		/// <summary>
		/// Order matters here: _modelerRuntime must be assigned before InitializeForm, which reads
		/// preferences, element configuration and the speller from it. The splash call is skipped
		/// in design mode.
		/// </summary>
		private void InitializeApplication() {
			//Splash
			if (!this.DesignMode) this.ShowSplash();

			//Building framework application
			this.ProcessModelerApplication = 
				ApplicationFactory.Instance.BuildApplication<ProcessModelerApplication>(new ProcessModelerApplicationBuilder());
			// Cached so that the other methods reach preferences, fonts and the speller through
			// one field.
			this._modelerRuntime = this.ProcessModelerApplication.ModelerRuntime;
			this.InitializeForm();
			this.InitializeTooltips();
			this.InitializeLocalizations();
			this.InitializeExamples();

			//Registering events
			this.TabControlDocuments.TabStrip.DoubleClick += new System.EventHandler(this.OnTabStripDocumentsDoubleClick);
			// Both font colour pickers start at black so they show a defined colour before any
			// element is selected.
			this.cpddFontColor2.SelectedColor = Color.Black; ;
			this.cpddFontColor.SelectedColor = Color.Black; ;

			//Setting font size combo items height
			this.cbFontSize2.ItemHeight = 16;
			this.cbFontSize.ItemHeight = 16; //Because the new ribbon definition in the project does not allow to modify this property in the designer
			// With KeyPreview on, the form receives key events before the focused control does.
			this.KeyPreview = true;
		}

		/// <summary>
		/// Window state, size and location are all restored, even when maximized, because
		/// SavePreferences stores the restore bounds in that case; un-maximizing then returns to
		/// the saved normal size.
		/// </summary>
		private void InitializeForm() {
			//Position and Size
			this.WindowState = this._modelerRuntime.Preferences.AppPrefs.Maximized ? FormWindowState.Maximized : FormWindowState.Normal;
			this.Size = this._modelerRuntime.Preferences.AppPrefs.WindowSize;
			this.Location = this._modelerRuntime.Preferences.AppPrefs.WindowLocation;

			//User settings
			this.ckBrowse1.Checked = this._modelerRuntime.Preferences.UserPrefs.ShowPresentationActions;
			this.chkBlackWhite.Checked = this._modelerRuntime.Preferences.UserPrefs.BlackAndWhite;

			//Other preferences
			this.chkShadowForElements.Checked = this._modelerRuntime.Preferences.AppPrefs.ShowShadowForElements;
			this.chkGradientForElements.Checked = this._modelerRuntime.Preferences.AppPrefs.ShowGradientForElements;
			this.chkMisspelledWords.Checked = this._modelerRuntime.Preferences.AppPrefs.ShowSpellingMistakes;

			// A missing dictionary language is derived from the user culture. This has to happen
			// before InitializeDictionaryLanguageList below, because CreateDictionaryButtonItem
			// calls Equals on the stored value.
			if (string.IsNullOrEmpty(this._modelerRuntime.Preferences.AppPrefs.DictionaryLanguage))
				this._modelerRuntime.Preferences.AppPrefs.DictionaryLanguage = this.GetDictionaryLanguage(this._modelerRuntime.Preferences.UserPrefs.Culture);

			//Initializing navigation history
			this._historyManager = new HistoryManager(this.btnBack);
			// Without this handler the back button's history would have no effect on the form.
			this._historyManager.Back += this.OnHistoryManagerBack;

			//Filling font size items
			this.cbFontSize.Items.Clear();

			//Setting of the customize new GROUP
			this.btnSendUsingEmail.Shape = new TabStyleButtonShape();

			//Filling font size combo box
			foreach (float fontSize in this._modelerRuntime.ElementConfiguration.FontSizes) {
				// One ComboItem instance goes into both size combos. The text comes from
				// float.ToString with the current culture, the same formatting that
				// RefreshFontCombos uses when it matches sizes, so 8.5 appears as "8.5" or "8,5"
				// on both sides.
				ComboItem item = new ComboItem(fontSize.ToString());
				this.cbFontSize.Items.Add(item);
				this.cbFontSize2.Items.Add(item);
			}

			//Inizializing dictionaries
			this._modelerRuntime.Speller.InitializeDictionaries();
			// Runs after InitializeDictionaries so that LoadDictionariesInformation sees the
			// prepared dictionaries.
			this.InitializeDictionaryLanguageList();

			//Creating dictionaries
			this.zoomDictionary = new Dictionary<Guid, float>();

			//Setting Execute Button Tooltip
			try {
				// If the installation check throws, the catch falls back to the installed variant
				// of the tooltip.
				if (OS.IsPrireNorXpressOrStandardInstalled())
					this.btnExecute.Tooltip = Messages.btnExecuteTooltipInstalled;
				else
					this.btnExecute.Tooltip = Messages.btnExecuteTooltip;
			} catch {
				this.btnExecute.Tooltip = Messages.btnExecuteTooltipInstalled;
			}
		}

		/// <summary>
		/// The menu text is the native name with its first letter uppercased in that culture, so
		/// "français" becomes "Français". Tag keeps the culture name, and the item starts checked
		/// only when that name equals the saved dictionary language exactly, which is a
		/// case-sensitive comparison.
		/// </summary>
		private void CreateDictionaryButtonItem(System.Globalization.CultureInfo culture) {
			ButtonItem item = new ButtonItem();
			{
				item.Text = string.Format("{0}{1}", culture.NativeName.Substring(0, 1).ToUpper(culture), culture.NativeName.Substring(1));
				item.Tag = culture.Name;
				item.CanCustomize = false;

				//Setting the culture checked
				item.Checked = (this._modelerRuntime.Preferences.AppPrefs.DictionaryLanguage.Equals(culture.Name));

				//Registering events
				item.Click += new System.EventHandler(dicButtonItem_Click);

				//Adding new dictionary language
				this.btnCheckSpelling.SubItems.Add(item);
			}
		}

		/// <summary>
		/// Each call turns an item's plain Tooltip into a super tooltip and then empties Tooltip,
		/// so a second call on the same item finds nothing to do. btnNotifications is passed twice,
		/// and only the first call builds its tooltip.
		/// </summary>
		private void InitializeTooltips() {
			this.SetToolTipInfo(this.btnNew);
			this.SetToolTipInfo(this.btnOpen);
			this.SetToolTipInfo(this.btnSave);
			this.SetToolTipInfo(this.btnSaveAll);
			this.SetToolTipInfo(this.btnQuickPrint);
			this.SetToolTipInfo(this.btnUndo);
			this.SetToolTipInfo(this.btnRedo);
			this.SetToolTipInfo(this.rbClipboard);
			this.SetToolTipInfo(this.rbModel);
			this.SetToolTipInfo(this.rbCollaboration);
			this.SetToolTipInfo(this.rbFormatting2);
			this.SetToolTipInfo(this.rbEditing);
			this.SetToolTipInfo(this.rbPrireNorSuite);
			this.SetToolTipInfo(this.rbZoom);
			this.SetToolTipInfo(this.rbShowHide);
			this.SetToolTipInfo(this.rbAlignment);
			this.SetToolTipInfo(this.rbLayout);
			this.SetToolTipInfo(this.rbFormatting);
			this.SetToolTipInfo(this.rbExport);
			this.SetToolTipInfo(this.rbImport);
			this.SetToolTipInfo(this.rbPublish);
			this.SetToolTipInfo(this.rbTools);
			this.SetToolTipInfo(this.rbSimulation);
			this.SetToolTipInfo(this.rbScenario);
			this.SetToolTipInfo(this.rbClose);
			this.SetToolTipInfo(this.rbHelp);
			this.SetToolTipInfo(this.btnHelpSC);
			this.SetToolTipInfo(this.btnCollapseRibbonSC);
			this.SetToolTipInfo(this.btnStyleSC);
			this.SetToolTipInfo(this.btnModeSC);
			this.SetToolTipInfo(this.btnLanguageSC);
			// The text is cleared after the tooltip is built, so the caption still carries the
			// original button text.
			this.SetToolTipInfo(this.btnNotifications); this.btnNotifications.Text = string.Empty; 
			this.SetToolTipInfo(this.labModelMode);
			this.SetToolTipInfo(this.btnFit2);
			this.SetToolTipInfo(this.btnPan2);
			this.SetToolTipInfo(this.btnPresentation);
			this.SetToolTipInfo(this.btnBack);
			this.SetToolTipInfo(this.btnLock);
			this.SetToolTipInfo(this.btnDiagrams2);
			this.SetToolTipInfo(this.btnNotifications);
			this.SetToolTipInfo(this.btnZoomToSelection);
			this.SetToolTipInfo(this.btnZoom100);
		}

		/// <summary>
		/// Relabels only when the zoom combo holds exactly eight entries; the eighth entry, at
		/// index 7, gets the localized fit text.
		/// </summary>
		private void InitializeLocalizations() {
			if (this.cbZoomTo.Items.Count == 8) {
				ComboItem zoomItem = (ComboItem) this.cbZoomTo.Items[7];
				zoomItem.Text = MenuStrings.ToFit;
			}
		}
		#endregion

		
		#region Initialize Examples
		private void InitializeExamples() { }
		#endregion

		#region Implementation
		#region Accesors
		/// <summary>
		/// Returns null when no tab is selected or when the selected tab's attached control is not
		/// a DiagramFlowChart.
		/// </summary>
		protected DiagramFlowChart ActiveDiagram {
			get { return this.TabControlDocuments.SelectedTab == null?null:this.TabControlDocuments.SelectedTab.AttachedControl as DiagramFlowChart;}
		}

		/// <summary>
		/// Write-only. Keeps the ribbon button and its quick access toolbar copy, looked up by the
		/// name "btnRedo", enabled or disabled together; the copy is skipped when it is absent.
		/// </summary>
		protected bool CanRedo {
			set {
				this.btnRedo.Enabled = value;
				if (this.mainRibbon.QuickToolbarItems.Contains("btnRedo")) {
					BaseItem quickItem = this.mainRibbon.QuickToolbarItems["btnRedo"];
					quickItem.Enabled = value;
				}
			}
		}

		/// <summary>
		/// Same pairing as CanRedo, for the undo button and its quick access toolbar copy.
		/// </summary>
		protected bool CanUndo {
			set {
				this.btnUndo.Enabled = value;
				if (this.mainRibbon.QuickToolbarItems.Contains("btnUndo")) {
					BaseItem quickItem = this.mainRibbon.QuickToolbarItems["btnUndo"];
					quickItem.Enabled = value;
				}
			}
		}

		protected DiagramValidator DiagramValidator {
			get { return this.diagramValidator; }
		}

		protected bool FullScreenMode {
			get { return this._bFullScreenMode; }
		}

		[Browsable(false)]
		protected HistoryManager HistoryManager {
			get { return this._historyManager; }
		}

		/// <summary>
		/// Created on first access and reused on every later call.
		/// </summary>
		protected FrmOverview Overview {
			get {
				if (this._overview == null) this._overview = new FrmOverview();
				return this._overview;
			}
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ModelerProduct_Activated {
		    get { return this._modelerProduct_Activated; }
			set {
				this._modelerProduct_Activated = value;
				this.btnCompanyLogo.Visible = this._modelerProduct_Activated;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// base.OnLoad raises Load first; the user culture is applied after that.
		/// </summary>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			//Configure Stencil&DictionaryLanguage selected mode
			this.ShowLanguage(this._modelerRuntime.Preferences.UserPrefs.Culture);
		}

		/// <summary>
		/// SavePreferences runs after base.OnClosed, reading WindowState and RestoreBounds as they
		/// are when the form closes.
		/// </summary>
		protected override void OnClosed(EventArgs e) {
			base.OnClosed(e);

			//Save User and Application Preferences
			this.SavePreferences();
		}

		/// <summary>
		/// Always hides the item. When the item counted as visible, or was still flagged visible
		/// inside a hidden bar, the bar is also hidden once it has no visible items left, and its
		/// dock site is shrunk.
		/// </summary>
		public virtual void CloseDockContainerItem(DockContainerItem dockContainerItem) {
			Bar container = GetContainerBar(dockContainerItem.Control);

			// Either side being true implies a non-null container: IsDockContainerItemVisible
			// returns true only after finding the bar, and the right side checks for null
			// explicitly.
			if (IsDockContainerItemVisible(dockContainerItem) || (container != null && dockContainerItem.Visible && !container.Visible)) {
				dockContainerItem.Visible = false;
				if(container.VisibleItemCount == 0) {
					container.Visible = false;
					DockSite baseControl = container.DockedSite as DockSite;
					if(baseControl != null)
						ResetDockSiteMinimumSize(baseControl);
				}

				if (!container.Visible)
					container.Hide();
			} else {
				dockContainerItem.Visible = false;
			}
		}

		/// <summary>
		/// Walks nested dock containers depth first. Each bar keeps only its first control, and
		/// removing from the end keeps the remaining indices valid as the count drops.
		/// </summary>
		protected virtual void CloseDocuments(DocumentDockContainer dockContainer) {
			foreach (DocumentBaseContainer document in dockContainer.Documents) {
				if (document is DocumentBarContainer) {
					DocumentBarContainer barContainer = document as DocumentBarContainer;
					while (barContainer.Bar.Controls.Count > 1)
						barContainer.Bar.Controls.RemoveAt(barContainer.Bar.Controls.Count - 1);
					barContainer.Bar.Items.Clear();
					barContainer.Bar.Visible = false;
				} else if (document is DocumentDockContainer)
					this.CloseDocuments(document as DocumentDockContainer);
			}
		}

		/// <summary>
		/// Returns the first bar whose Controls contain the control. Returns null when no bar does
		/// or when the bar manager or its bars are missing.
		/// </summary>
		protected Bar GetContainerBar(Control control) {
			if (this.barManager != null && this.barManager.Bars != null) {
				foreach (Bar bar in this.barManager.Bars) {
					if (bar.Controls != null && bar.Controls.Contains(control))
						return bar;
				}
			}
			return null;
		}

		/// <summary>
		/// Depth-first search that returns the first bar container holding a tab whose Control is
		/// the given control, or null after every branch is exhausted.
		/// </summary>
		protected virtual DocumentBarContainer GetDocumentContainer(DocumentDockContainer dockContainer, Control documentControl) {
			foreach (DocumentBaseContainer document in dockContainer.Documents) {
				if (document is DocumentBarContainer) {
					DocumentBarContainer barContainer = document as DocumentBarContainer;
					foreach (DockContainerItem documentTab in barContainer.Bar.Items) {
						if (documentTab.Control == documentControl)
							return barContainer;
					}
				} else if (document is DocumentDockContainer) {
					DocumentBarContainer resultContainer = this.GetDocumentContainer(document as DocumentDockContainer, documentControl);
					if (resultContainer != null) return resultContainer;
				}
			}
			return null;
		}

		/// <summary>
		/// Same search keyed by item name through Bar.GetItem; a nested match is returned as soon
		/// as it is found.
		/// </summary>
		protected virtual DocumentBarContainer GetDocumentContainer(DocumentDockContainer dockContainer, string documentName) {
			foreach (DocumentBaseContainer document in dockContainer.Documents) {
				if (document is DocumentBarContainer) {
					DocumentBarContainer barContainer = document as DocumentBarContainer;
					BaseItem container = barContainer.Bar.GetItem(documentName);
					if (container != null) return barContainer;
				} else if (document is DocumentDockContainer) {
					DocumentBarContainer resultContainer = this.GetDocumentContainer(document as DocumentDockContainer, documentName);
					if (resultContainer != null) return resultContainer;
				}
			}
			return null;
		}

		/// <summary>
		/// Tabs that are not EditableTabItem are skipped; the first tab with a matching Name wins,
		/// and null means none matched.
		/// </summary>
		protected virtual EditableTabItem GetDocumentTabItem(string tabName) {
			foreach (SuperTabItem item in this.TabControlDocuments.Tabs) {
				EditableTabItem tabItem = item as EditableTabItem;
				if (tabItem != null && tabItem.Name == tabName)
					return tabItem;
			}
			return null;
		}

		/// <summary>
		/// Doubles every ampersand so WinForms shows it literally instead of as a mnemonic, so
		/// "R&amp;D.bpm" becomes "R&amp;&amp;D.bpm". An empty name returns an empty string.
		/// </summary>
		protected string GetFormattedFileName(string fileName) {
			string temp = "";
			foreach (char ch in fileName.ToCharArray()) {
				temp += ch;
				if (ch == '&')
					temp += ch;
			}
			return temp;
		}

		/// <summary>
		/// Clears the submenu first, so calling this again rebuilds the list instead of appending
		/// duplicates.
		/// </summary>
		protected void InitializeDictionaryLanguageList() {
			//Clear all menu items
			this.btnCheckSpelling.SubItems.Clear();

			//Loading dictionaries
			List<System.Globalization.CultureInfo> cultures = this._modelerRuntime.Speller.LoadDictionariesInformation();

			//Creating menuItems
			cultures.ForEach(culture => {
				this.CreateDictionaryButtonItem(culture);
			});
		}

		/// <summary>
		/// &amp;&amp; binds tighter than ||, so the item counts as visible when both the item and
		/// its bar are visible, or when the bar is auto-hide whatever the item's own flag is. A
		/// null item or a missing bar gives false.
		/// </summary>
		public bool IsDockContainerItemVisible(DockContainerItem dockContainerItem) {
			if(dockContainerItem != null) {
				Bar containerBar = GetContainerBar(dockContainerItem.Control);
				if(containerBar != null) 
					if(dockContainerItem.Visible && containerBar.Visible || containerBar.AutoHide)
						return true;
			}
			return false;
		}

		protected bool IsElementPropertiesVisible() {
			return this.IsDockContainerItemVisible(this.dciElementProperties);
		}

		protected virtual void OnClosingDockTab(DockTabClosingEventArgs e) { }

		/// <summary>
		/// In each of the four combos, every item whose text equals the element font name or size
		/// string is selected in turn, so the last match wins. When nothing matches, the combo
		/// keeps its previous selection.
		/// </summary>
		protected void RefreshFontCombos() {
			//Synchronize style's information
			foreach (ComboItem fontInfo in this.cbFont.Items) {
				if (fontInfo.Text == this._modelerRuntime.ElementConfiguration.ElementFont.Name)
					this.cbFont.SelectedItem = fontInfo;
			}
			foreach (ComboItem fontInfo in this.cbFont2.Items) {
				if (fontInfo.Text == this._modelerRuntime.ElementConfiguration.ElementFont.Name)
					this.cbFont2.SelectedItem = fontInfo;
			}
			foreach (ComboItem fontSizeInfo in this.cbFontSize.Items) {
				if (fontSizeInfo.Text == this._modelerRuntime.ElementConfiguration.ElementFont.Size.ToString())
					this.cbFontSize.SelectedItem = fontSizeInfo;
			}
			foreach (ComboItem fontSizeInfo in this.cbFontSize2.Items) {
				if (fontSizeInfo.Text == this._modelerRuntime.ElementConfiguration.ElementFont.Size.ToString())
					this.cbFontSize2.SelectedItem = fontSizeInfo;
			}
		}

		/// <summary>
		/// Collapses the dock site to zero size only while the form is visible and no visible Bar
		/// remains in it; otherwise the site is left as it is.
		/// </summary>
		protected void ResetDockSiteMinimumSize(DockSite dockSite) {
			bool hasVisibleBars = false;
			foreach(Control control in dockSite.Controls) {
				Bar bar = control as Bar;
				if(bar != null && bar.Visible) {
					hasVisibleBars = true;
					break;
				}
			}

			if(!hasVisibleBars && this.Visible) {
				dockSite.MinimumSize = new Size(0, 0);
				dockSite.Size = new Size(0, 0);
				dockSite.Invalidate();
			}
		}

		/// <summary>
		/// When maximized, RestoreBounds supplies the normal-window bounds for the next start. When
		/// minimized, the Maximized flag keeps the value loaded at startup and only the restore
		/// bounds are stored. Other states write nothing.
		/// </summary>
		protected virtual void SavePreferences() {
			FormWindowState formState = this.WindowState;
			switch (formState) {
				case FormWindowState.Maximized: {	//Save Maximize state
					this._modelerRuntime.Preferences.AppPrefs.Maximized = true;
					this._modelerRuntime.Preferences.AppPrefs.WindowSize = this.RestoreBounds.Size;
					this._modelerRuntime.Preferences.AppPrefs.WindowLocation = this.RestoreBounds.Location;
					break;
				}
				case FormWindowState.Minimized: {	// save only normal state and location
					this._modelerRuntime.Preferences.AppPrefs.WindowSize = this.RestoreBounds.Size;
					this._modelerRuntime.Preferences.AppPrefs.WindowLocation = this.RestoreBounds.Location;
					break;
				}
				case FormWindowState.Normal: {      // save the size and location
					this._modelerRuntime.Preferences.AppPrefs.Maximized = false;
					this._modelerRuntime.Preferences.AppPrefs.WindowSize = this.Size;
					this._modelerRuntime.Preferences.AppPrefs.WindowLocation = this.Location;
					break;
				}
			}
		}

		/// <summary>
		/// A null format is ignored. Layout is suspended while ShowFormattingInfo updates the
		/// controls, and a single Refresh follows.
		/// </summary>
		protected virtual void SetFormattingInfo(Formatting format) {
			if (format != null) {
				this.SuspendLayout();

				//Setting the formatting information
				this.ShowFormattingInfo(format);

				this.ResumeLayout();
				this.Refresh();
			}
		}

		/// <summary>
		/// Removes the seven fixed buttons and reinserts each at the same index in reverse. The
		/// final order from that index is New, Open, Save, SaveAll, QuickPrint, Undo, Redo. The
		/// index is 1 when the toolbar sits above the ribbon and 0 when it sits below.
		/// </summary>
		protected void SetQATFixedIcons() {
			this.mainRibbon.SuspendLayout();

			//Remove previous ones
			if (this.mainRibbon.QuickToolbarItems.Contains("btnNew"))
				this.mainRibbon.QuickToolbarItems.Remove("btnNew");
			if (this.mainRibbon.QuickToolbarItems.Contains("btnOpen"))
				this.mainRibbon.QuickToolbarItems.Remove("btnOpen");
			if (this.mainRibbon.QuickToolbarItems.Contains("btnSave"))
				this.mainRibbon.QuickToolbarItems.Remove("btnSave");
			if (this.mainRibbon.QuickToolbarItems.Contains("btnSaveAll"))
				this.mainRibbon.QuickToolbarItems.Remove("btnSaveAll");
			if (this.mainRibbon.QuickToolbarItems.Contains("btnQuickPrint"))
				this.mainRibbon.QuickToolbarItems.Remove("btnQuickPrint");
			if (this.mainRibbon.QuickToolbarItems.Contains("btnUndo"))
				this.mainRibbon.QuickToolbarItems.Remove("btnUndo");
			if (this.mainRibbon.QuickToolbarItems.Contains("btnRedo"))
				this.mainRibbon.QuickToolbarItems.Remove("btnRedo");


			int position = (this.mainRibbon.QatPositionedBelowRibbon) ? 0 : 1;
			this.mainRibbon.QuickToolbarItems.Insert(position, this.btnRedo);
			this.mainRibbon.QuickToolbarItems.Insert(position, this.btnUndo);
			this.mainRibbon.QuickToolbarItems.Insert(position, this.btnQuickPrint);
			this.mainRibbon.QuickToolbarItems.Insert(position, this.btnSaveAll);
			this.mainRibbon.QuickToolbarItems.Insert(position, this.btnSave);
			this.mainRibbon.QuickToolbarItems.Insert(position, this.btnOpen);
			this.mainRibbon.QuickToolbarItems.Insert(position, this.btnNew);

			this.mainRibbon.ResumeLayout();
		}

		/// <summary>
		/// Gives each item of a ribbon bar its super tooltip.
		/// </summary>
		protected void SetToolTipInfo(RibbonBar bar) {
			foreach (BaseItem item in bar.Items) {
				this.SetToolTipInfo(item);
			}
		}

		/// <summary>
		/// The caption is the button text with CRLF replaced by a space, followed by the first
		/// shortcut. An enum name such as CtrlS gets a plus before its last character, giving
		/// "Ctrl+S"; names starting with F, such as F5, stay unchanged. Emptying Tooltip at the end
		/// leaves only the super tooltip.
		/// </summary>
		protected void SetToolTipInfo(BaseItem button) {
			if (!string.IsNullOrEmpty(button.Tooltip)) {
				string buttonCaption = string.Empty;
				string shortCut = string.Empty;
				string toolTipText = button.Text;
				toolTipText = toolTipText.Replace("\r\n", " ");
				if (button.Shortcuts.Count > 0) {
				    eShortcut value = button.Shortcuts[0];
				    shortCut = value.ToString();
				    if (!shortCut.StartsWith("F"))
				        shortCut = shortCut.Insert(shortCut.Length - 1, "+");
				    buttonCaption = string.Format("{0} ({1})", toolTipText, shortCut);
				} else
					buttonCaption = toolTipText;

				SuperTooltipInfo info = new SuperTooltipInfo(buttonCaption, string.Empty, button.Tooltip, null, null, DevComponents.DotNetBar.eTooltipColor.Default, true, false, new Size(0, 0));
				this.tooltipHelp.SetSuperTooltip(button, info);
				button.Tooltip = "";
			}
		}

		protected virtual void RefreshZoomControls(float zoom) {
			this.SetZoomBar(zoom);
			this.SetZoomText(zoom);
		}
		/// <summary>
		/// The handler is detached while the value is set in code so that OnToolbarElementClick
		/// does not treat the change as user input. The zoom is rounded first, so 87.6 becomes 88.
		/// </summary>
		protected virtual void SetZoomBar(float zoom) {
			this.zoomSlider.ValueChanged -= new EventHandler(this.OnToolbarElementClick);
			this.zoomSlider.Value = this.zoomSlider.ConvertValue((int) Math.Round(zoom));
			this.zoomSlider.ValueChanged += new EventHandler(this.OnToolbarElementClick);
		}
		/// <summary>
		/// The text is the zoom followed by "%", so 75 gives "75%" and 87.5 gives "87.5%" in the
		/// current culture. All three handlers are detached around the assignment for the same
		/// reason as in SetZoomBar.
		/// </summary>
		protected virtual void SetZoomText(float zoom) {
			this.cbZoomTo.Click -= new EventHandler(this.OnToolbarElementClick);
			this.cbZoomTo.LostFocus -= new EventHandler(this.OnToolbarElementClick);
			this.cbZoomTo.TextChanged -= new EventHandler(this.OnToolbarElementClick);
			this.cbZoomTo.Text = zoom + "%";
			this.cbZoomTo.Click += new EventHandler(this.OnToolbarElementClick);
			this.cbZoomTo.LostFocus += new EventHandler(this.OnToolbarElementClick);
			this.cbZoomTo.TextChanged += new EventHandler(this.OnToolbarElementClick);
		}

		protected void ShowDiagramValidatorControl() {
			this.ShowDockContainerItem(this.dciValidations, true);
		}

		/// <summary>
		/// Does nothing when the control lies in no bar. An auto-hide bar is shown only when
		/// forceVisible is set, which also selects the item's tab.
		/// </summary>
		public void ShowDockContainerItem(DockContainerItem dockContainerItem, bool forceVisible) {
			Bar containerBar = GetContainerBar(dockContainerItem.Control);
			if(containerBar != null) {
				if(!containerBar.AutoHide || forceVisible) {
					dockContainerItem.Visible = true;
					if(forceVisible)
						dockContainerItem.Selected = true;
					containerBar.Visible = true;
					containerBar.RecalcLayout();
					containerBar.CloseSingleTab = true;
					containerBar.DockedSite.Visible = true;
					this.SetBarDockSiteMinimumSize(containerBar);
				}
			}
		}

		/// <summary>
		/// The ribbon, the three dock sites and the diagram browser tab are toggled together.
		/// </summary>
		protected virtual void ShowHideToolBar(bool show) {
			this.mainRibbon.Visible = show;
			this.dockSiteLeft.Visible = show;
			this.dockSiteRight.Visible = show;
			this.dockSiteBottom.Visible = show;

			this.TabItemDiagramBrowser.Visible = show;
		}

		/// <summary>
		/// Fills at most ten slots named btnRecentProject1 to 10 and btnRecentProjectBS1 to 10,
		/// skipping any slot that doesn't exist. With 3 projects, slots 1 to 3 are filled, count
		/// ends at 4 and slots 4 to 10 are hidden. With 12 projects the loop stops after slot 10,
		/// count is 11 and nothing is hidden.
		/// </summary>
		protected virtual void ShowRecentProjects(List<RecentProject> recentProjects) {
			int count = 1;
			foreach (RecentProject project in recentProjects) {
				ButtonItem button = (ButtonItem) this.icRecentDocuments.SubItems["btnRecentProject" + count.ToString()];
				if(button != null) {
					button.Text = project.Text;
					button.Tag = project;
					button.Visible = true;
				}

				ButtonItem buttonBigStartPage = (ButtonItem) this.ipanRecentProjects.Items["btnRecentProjectBS" + count.ToString()];
				if(buttonBigStartPage != null) {
					// An empty location becomes "&nbsp;" so the grey second line keeps its height.
					string item = string.Format("<div align=\"left\" width=\"260\">{0}<br/><font color=\"Gray\">{1}</font></div>", project.Text, string.IsNullOrEmpty(project.Location)?"&nbsp;":project.Location);
					buttonBigStartPage.Text = item;
					buttonBigStartPage.Tag = project;
					buttonBigStartPage.Visible = true;
					// Ids ending in ".bpmc" get the collaboration icon; any other or empty id gets
					// the model icon.
					if (!string.IsNullOrEmpty(project.Id) && project.Id.EndsWith(".bpmc"))
                        buttonBigStartPage.Image = Resources.UI.Images.CollaborationModelFile32;
					else
                        buttonBigStartPage.Image = Resources.UI.Images.BPMModelFile32;
				}

				count++;
				if (count > 10) break;
			}

			//Hides others recent projects
			for (int i = count; i <= 10; i++) {
				ButtonItem button = (ButtonItem) this.icRecentDocuments.SubItems["btnRecentProject" + i.ToString()];
				if(button != null)
					button.Visible = false;

				ButtonItem buttonBigStartPage = (ButtonItem) this.ipanRecentProjects.Items["btnRecentProjectBS" + i.ToString()];
				if(buttonBigStartPage != null)
					buttonBigStartPage.Visible = false;
			}
		}

		/// <summary>
		/// Empty here and virtual; InitializeApplication calls it only outside design mode.
		/// </summary>
		protected virtual void ShowSplash() { }

		/// <summary>
		/// Any UserMode other than Basic or Advanced leaves both check states unchanged.
		/// </summary>
		protected void ShowStencilMode(UserMode stencilMode) {
			switch (stencilMode) {
				case UserMode.Basic: {
					this.btnCoreModeSC.Checked = true;
					this.btnExtendedModeSC.Checked = false;
					break;
				}

				case UserMode.Advanced: {
					this.btnCoreModeSC.Checked = false;
					this.btnExtendedModeSC.Checked = true;
					break;
				}
			}
		}
		#endregion
		#endregion
	}
}
