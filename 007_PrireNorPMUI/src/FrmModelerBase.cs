/*
 * Declares the fields of the modeler's main window, a DotNetBar Office 2007 ribbon form: two size
 * constants, state for the active diagram, a full-screen flag with saved window settings, zoom
 * values, history, overview, runtime and simulation helpers, and a long list of ribbon, dock,
 * backstage and status controls. The declaration holds fields only. Its two field initializers
 * create an empty Guid-to-float zoom dictionary and an FrmOverview instance each time the form is
 * constructed, before the constructor bodies run. The saved-state fields use the types of the Form
 * properties WindowState, FormBorderStyle, TopMost and Bounds. Access levels vary: protected,
 * protected internal and internal members are reachable outside this class, while private ones are
 * not.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml.XPath;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using DevComponents.DotNetBar;
using System.Linq;
using Infragistics.Win;
using PrireNor.PM.Resources;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Controls.Overview;
using PrireNor.PM.UI.Logic;

namespace PrireNor.PM.UI
{
    /// <summary>
    /// Modeler program main form
    /// </summary>
    public partial class FrmModelerBase : DevComponents.DotNetBar.Office2007RibbonForm
    {

        #region  -> Constants
        /// <summary>
        /// Private, so forms deriving from this class cannot read it. As a const int, the value 370
        /// is fixed at compile time and copied into each place that uses it.
        /// </summary>
        private const int MinPropertiesWidth = 370;
        /// <summary>
        /// Paired with MinPropertiesWidth. The value 200 is likewise a compile-time int, and the
        /// declaration gives no unit for it.
        /// </summary>
        private const int MinPropertiesHeight = 200;
        #endregion

        #region  -> Private members
     
        /// <summary>
        /// Active diagram.
        /// </summary>
        private DiagramFlowChart _activeDiagram;

        /// <summary>
        /// Member to store the maximized state of sub windows
        /// </summary>
        private bool _bFullScreenMode;

        /// <summary>
        /// Member to store the state of the form
        /// </summary>
        private System.Windows.Forms.FormWindowState _winState;

        /// <summary>
        /// Member to store the border style of the form
        /// </summary>
        private System.Windows.Forms.FormBorderStyle _brdStyle;

        /// <summary>
        /// Member to store whether the form is set to the top most window
        /// </summary>
        private bool _topMost;

        /// <summary>
        /// Member to store the bounds of the form
        /// </summary>
        private System.Drawing.Rectangle _bounds;

        /// <summary>
        /// Member to store the last zoom selected
        /// </summary>
        private string _zoom;

        /// <summary>
        /// Dictionary to store the zoom level of each diagram displayed in the modeler.
        /// Each time a diagram is being edited, its zoom level is retrieved from this dictionary.
        /// </summary>
        private Dictionary<Guid, float> zoomDictionary = new Dictionary<Guid, float>();

        /// <summary>
        /// Manager of history actions in the modeler
        /// </summary>
        private HistoryManager _historyManager;

        /// <summary>
        /// Member to store the overview form
        /// </summary>
        private FrmOverview _overview = new FrmOverview();

        /// <summary>
        /// Member to store whether the modeler is the active form
        /// </summary>
        private bool _modelerProduct_Activated;

        /// <summary>
        /// Modeler runtime
        /// </summary>
        protected PrireNor.PM.UI.Logic.IModelerRuntime _modelerRuntime;

        /// <summary>
        /// Simulation mode UI manager
        /// </summary>
        protected PrireNor.PM.UI.Logic.SimulationModeUIManager _simulationModeUIManager;

        #endregion

        #region  -> Controls

        /// <summary>
        /// The form's DotNetBar RibbonControl. Like every field declared protected in this list, it
        /// can be reached from forms that derive from this class, while private control fields are
        /// usable only inside this class. Narrowing a protected field to private can therefore
        /// break a derived form that uses it.
        /// </summary>
        protected DevComponents.DotNetBar.RibbonControl mainRibbon;
        /// <summary>
        /// Fields of type RibbonTabItem are ribbon tabs. In DotNetBar a tab's content is shown in a
        /// RibbonPanel, and RibbonPanel fields such as panHome, panTools, panView, panPublish and
        /// panSimulation are declared further down.
        /// </summary>
        protected DevComponents.DotNetBar.RibbonTabItem rtiHome;
        /// <summary>
        /// Office2007StartButton is the application button of an Office 2007 style ribbon.
        /// ItemContainer and ButtonItem fields for a start menu follow below.
        /// </summary>
        protected DevComponents.DotNetBar.Office2007StartButton startButton;
        /// <summary>
        /// The numbered DockSite fields are private. A DockSite is the DotNetBar control that marks
        /// an area of the form where bars can dock, and the DotNetBarManager declared after them
        /// coordinates bars across those sites.
        /// </summary>
        private DevComponents.DotNetBar.DockSite dockSiteTop1;
        private DevComponents.DotNetBar.DockSite dockSiteLeft2;
        private DevComponents.DotNetBar.DockSite dockSiteRight2;
        private DevComponents.DotNetBar.DockSite dockSiteTop2;
        private DevComponents.DotNetBar.DockSite dockSiteBottom2;
        /// <summary>
        /// DotNetBarManager is the DotNetBar component that tracks a form's bars and dock sites. It
        /// is protected, so derived forms can reach it, although the dock sites themselves are
        /// private.
        /// </summary>
        protected DevComponents.DotNetBar.DotNetBarManager barManager;
        /// <summary>
        /// A Bar can hold docked items. The documents, stencil, validations, element properties and
        /// comments bars follow the same Bar, DockContainerItem, PanelDockContainer arrangement.
        /// </summary>
        protected DevComponents.DotNetBar.Bar barDocuments;
        protected DevComponents.DotNetBar.Bar barStencil;
        /// <summary>
        /// In DotNetBar a Bar holds DockContainerItem entries, each DockContainerItem shows a
        /// PanelDockContainer, and that panel can host an ordinary control such as bpmnStencil.
        /// Here the panel is private while the item and the hosted stencil are protected, so
        /// derived code can reach the item and the stencil but not the panel field.
        /// </summary>
        private DevComponents.DotNetBar.PanelDockContainer panStencil;
        protected DevComponents.DotNetBar.DockContainerItem dciStencil;
        /// <summary>
        /// This type comes from the project's own PrireNor.PM.UI.Controls namespace, not from
        /// DotNetBar.
        /// </summary>
        protected PrireNor.PM.UI.Controls.BpmnStencil bpmnStencil;
        /// <summary>
        /// These named dock sites are separate fields from the numbered ones above. They are all
        /// private, so only this class can reach them.
        /// </summary>
        private DevComponents.DotNetBar.DockSite dockSiteDocuments;
        private DevComponents.DotNetBar.DockSite dockSiteLeft;
        private DevComponents.DotNetBar.DockSite dockSiteBottom;
        private DevComponents.DotNetBar.DockSite dockSiteRight;
        /// <summary>
        /// Ribbon tab items are declared protected throughout this list, so derived forms can reach
        /// any of them.
        /// </summary>
        protected DevComponents.DotNetBar.RibbonTabItem rtiExportImport;
        private DevComponents.DotNetBar.ButtonItem btnExportImage;
        /// <summary>
        /// This is the standard Windows Forms designer container. Components registered with it are
        /// disposed when it is disposed, so a component created outside it needs its own disposal.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// ItemContainer groups DotNetBar items so they are laid out together. The start-menu
        /// containers here are private, except icRecentDocuments, which is protected.
        /// </summary>
        private DevComponents.DotNetBar.ItemContainer icStartContainer;
        private DevComponents.DotNetBar.ItemContainer icStartMenuTop;
        private DevComponents.DotNetBar.ItemContainer icStartButtons;
        /// <summary>
        /// Access is mixed among the start-menu buttons: btnNewStart and btnOpenStart are
        /// protected, while the save, print, print preview, save-as and exit entries are private.
        /// </summary>
        protected DevComponents.DotNetBar.ButtonItem btnNewStart;
        protected DevComponents.DotNetBar.ButtonItem btnOpenStart;
        private DevComponents.DotNetBar.ButtonItem btnSaveStart;
        private DevComponents.DotNetBar.ButtonItem btnPrintStart;
        /// <summary>
        /// Protected, unlike the other start-menu containers, so derived forms can reach this
        /// container directly.
        /// </summary>
        protected DevComponents.DotNetBar.ItemContainer icRecentDocuments;
        private DevComponents.DotNetBar.ItemContainer icStartMenuBottom;
        private DevComponents.DotNetBar.ButtonItem btnExitStart;
        private DevComponents.DotNetBar.ButtonItem btnPrintPreviewStart;
        private DevComponents.DotNetBar.ButtonItem btnSaveAsStart;
        /// <summary>
        /// These are ten separate private ButtonItem fields numbered 1 to 10 rather than a
        /// collection. Code that handles them one by one has to name each field.
        /// </summary>
        private DevComponents.DotNetBar.ButtonItem btnRecentProject1;
        private DevComponents.DotNetBar.ButtonItem btnRecentProject2;
        private DevComponents.DotNetBar.ButtonItem btnRecentProject3;
        private DevComponents.DotNetBar.ButtonItem btnRecentProject4;
        private DevComponents.DotNetBar.ButtonItem btnRecentProject5;
        private DevComponents.DotNetBar.ButtonItem btnRecentProject6;
        private DevComponents.DotNetBar.ButtonItem btnRecentProject7;
        private DevComponents.DotNetBar.ButtonItem btnRecentProject8;
        private DevComponents.DotNetBar.ButtonItem btnRecentProject9;
        private DevComponents.DotNetBar.ButtonItem btnRecentProject10;
        /// <summary>
        /// Another docked bar, protected like its DockContainerItem, while its PanelDockContainer
        /// and the hosted validator are private.
        /// </summary>
        protected DevComponents.DotNetBar.Bar barValidations;
        private DevComponents.DotNetBar.PanelDockContainer pdcValidations;
        protected DevComponents.DotNetBar.DockContainerItem dciValidations;
        /// <summary>
        /// The validator type comes from the project's PrireNor.PM.UI.Controls.Validation
        /// namespace.
        /// </summary>
        private PrireNor.PM.UI.Controls.Validation.DiagramValidator diagramValidator;
        /// <summary>
        /// Protected top-level item. The style items after it are private, apart from the protected
        /// language items further on.
        /// </summary>
        protected DevComponents.DotNetBar.ButtonItem btnStyleSC;
        private DevComponents.DotNetBar.ButtonItem btnBlueStyleSC;
        private DevComponents.DotNetBar.ButtonItem btnDarkStyleSC;
        private DevComponents.DotNetBar.ButtonItem btnSilverStyleSC;
        /// <summary>
        /// ColorPickerDropDown is a DotNetBar item that opens a colour picker. Several more appear
        /// below for element and font colours.
        /// </summary>
        private DevComponents.DotNetBar.ColorPickerDropDown cpdCustomStyleSC;
        /// <summary>
        /// Six ComboItem fields with numeric names. ComboItem comes from DevComponents.Editors and
        /// is the entry type for DotNetBar combo boxes.
        /// </summary>
        private DevComponents.Editors.ComboItem comboItem1;
        private DevComponents.Editors.ComboItem comboItem2;
        private DevComponents.Editors.ComboItem comboItem3;
        private DevComponents.Editors.ComboItem comboItem4;
        private DevComponents.Editors.ComboItem comboItem5;
        private DevComponents.Editors.ComboItem comboItem6;
        /// <summary>
        /// SuperTooltip is a DotNetBar component that attaches rich tooltips to controls and items.
        /// It is private to this class.
        /// </summary>
        private DevComponents.DotNetBar.SuperTooltip tooltipHelp;
        protected DevComponents.DotNetBar.RibbonTabItem rtiSupport;
        /// <summary>
        /// Language items are protected here, while btnEnglishLanguageSC and btnSpanishLanguageSC
        /// just below are private. btnDeutschLanguageSC, btnFrancaisLanguageSC,
        /// btnPortugueseLanguageSC and those from btnRussianLanguageSC to btnJapaneseLanguageSC are
        /// protected.
        /// </summary>
        protected DevComponents.DotNetBar.ButtonItem btnLanguageSC;
        private DevComponents.DotNetBar.ButtonItem btnEnglishLanguageSC;
        private DevComponents.DotNetBar.ButtonItem btnSpanishLanguageSC;
        private DevComponents.Editors.ComboItem comboItem7;
        /// <summary>
        /// The clipboard items btnPaste, btnCopy and btnCut are private, while their group
        /// rbClipboard is protected.
        /// </summary>
        private DevComponents.DotNetBar.ButtonItem btnPaste;
        private DevComponents.DotNetBar.ButtonItem btnCopy;
        private DevComponents.DotNetBar.ItemContainer itemContainer1;
        private DevComponents.DotNetBar.ButtonItem btnCut;
        private DevComponents.DotNetBar.ButtonItem btnSendbyMailStart;
        private DevComponents.DotNetBar.ButtonItem btnSendXPDLStart;
        private DevComponents.DotNetBar.ButtonItem btnSendImagesStart;
        /// <summary>
        /// ControlContainerItem is the DotNetBar item that lets an ordinary Windows Forms control
        /// sit among bar items. Three such fields are declared in this list.
        /// </summary>
        private DevComponents.DotNetBar.ControlContainerItem controlContainerItem1;
        private DevComponents.DotNetBar.ControlContainerItem controlContainerItem2;
        protected DevComponents.DotNetBar.ButtonItem btnModeSC;
        private DevComponents.DotNetBar.ButtonItem btnCoreModeSC;
        private DevComponents.DotNetBar.ButtonItem btnExtendedModeSC;
        /// <summary>
        /// RibbonBar fields are the groups shown inside a ribbon panel. Most are protected, but
        /// some, such as rbReview, rbSupport, rbAbout, rbAlignment and rbClose, are private.
        /// </summary>
        protected DevComponents.DotNetBar.RibbonBar rbImport;
        private DevComponents.DotNetBar.ButtonItem btnImportXPDL;
        private DevComponents.DotNetBar.ButtonItem btnImportAttributes;
        private DevComponents.DotNetBar.ButtonItem btnExportWord;
        private DevComponents.DotNetBar.ButtonItem btnExportPDF;
        private DevComponents.DotNetBar.ButtonItem btnExportXPDL;
        private DevComponents.DotNetBar.ButtonItem btnExportAttributes;
        private DevComponents.DotNetBar.ButtonItem btnExportVisio;
        private DevComponents.DotNetBar.ButtonItem btnImportVisio;
        /// <summary>
        /// Protected, so a derived form can reach it, unlike most other start-menu entries.
        /// </summary>
        protected DevComponents.DotNetBar.ButtonItem btnRegisterStart;
        protected DevComponents.DotNetBar.ButtonItem btnDeutschLanguageSC;
        protected DevComponents.DotNetBar.ButtonItem btnFrancaisLanguageSC;
        private DevComponents.DotNetBar.ButtonItem btnValidateDiagram;
        protected DevComponents.DotNetBar.ButtonItem btnParticipants;
        protected DevComponents.DotNetBar.ButtonItem btnPortugueseLanguageSC;
        private DevComponents.Editors.ComboItem comboItem8;
        /// <summary>
        /// Undo and redo are protected items, so derived forms can reach them. The history state
        /// itself lives in the private _historyManager field.
        /// </summary>
        protected DevComponents.DotNetBar.ButtonItem btnUndo;
        protected DevComponents.DotNetBar.ButtonItem btnRedo;
        protected DevComponents.DotNetBar.ButtonItem btnNew;
        protected DevComponents.DotNetBar.ButtonItem btnSave;
        protected DevComponents.DotNetBar.ButtonItem btnOpen;
        protected DevComponents.DotNetBar.ButtonItem btnQuickPrint;
        protected DevComponents.DotNetBar.RibbonTabItem rtiTools;
        protected DevComponents.DotNetBar.RibbonTabItem rtiView;
        /// <summary>
        /// Zoom-related items are split across two containers: icZoomTo is declared here and
        /// icZoomTo2 on the next line.
        /// </summary>
        private DevComponents.DotNetBar.ItemContainer icZoomTo;
        private DevComponents.DotNetBar.ItemContainer icZoomTo2;
        private DevComponents.DotNetBar.ButtonItem btnAttachments;
        private DevComponents.DotNetBar.ButtonItem btnElementCount;
        private DevComponents.DotNetBar.ItemContainer icGrid;
        /// <summary>
        /// CheckBoxItem is the DotNetBar item with a checked state. This list declares several, for
        /// the grid, black-and-white display, browsing, comments, shadows, gradients, grid
        /// alignment, smart alignment and misspelled words.
        /// </summary>
        private DevComponents.DotNetBar.CheckBoxItem chkShowGrid;
        private DevComponents.DotNetBar.CheckBoxItem chkBlackWhite;
        private DevComponents.DotNetBar.ButtonItem btnPrintStart2;
        private DevComponents.DotNetBar.ButtonItem btnQuickPrintStart;
        private DevComponents.DotNetBar.ButtonItem btnImportStart;
        private DevComponents.DotNetBar.ButtonItem btnExportStart;
        private DevComponents.DotNetBar.ButtonItem btnImportVisioStart;
        private DevComponents.DotNetBar.ButtonItem btnImportXPDLStart;
        private DevComponents.DotNetBar.ButtonItem btnImportAttributesStart;
        private DevComponents.DotNetBar.ButtonItem btnExportImageStart;
        private DevComponents.DotNetBar.ButtonItem btnExportWordStart;
        private DevComponents.DotNetBar.ButtonItem btnExportPDFStart;
        private DevComponents.DotNetBar.ButtonItem btnExportVisioStart;
        private DevComponents.DotNetBar.ButtonItem btnExportXPDLStart;
        private DevComponents.DotNetBar.ButtonItem btnExportAttributesStart;
        private DevComponents.DotNetBar.ItemContainer itemContainer2;
        /// <summary>
        /// The alignment buttons are all private, so only this class can reach them.
        /// </summary>
        private DevComponents.DotNetBar.ButtonItem btnAlignHorizontal;
        private DevComponents.DotNetBar.ButtonItem btnAlignVertical;
        private DevComponents.DotNetBar.ButtonItem btnAlign;
        private DevComponents.DotNetBar.ButtonItem btnAlignTop;
        private DevComponents.DotNetBar.ButtonItem btnAlignBottom;
        private DevComponents.DotNetBar.ButtonItem btnAlignLeft;
        private DevComponents.DotNetBar.ButtonItem btnAlignRight;
        private DevComponents.DotNetBar.ButtonItem btnColor;
        private DevComponents.DotNetBar.ButtonItem btnRestoreColor;
        /// <summary>
        /// The element colour picker is private. A second set, cpddColor2 with btnColor2 and
        /// btnRestoreColor2, is declared further down.
        /// </summary>
        private DevComponents.DotNetBar.ColorPickerDropDown cpddColor;
        protected DevComponents.DotNetBar.RibbonTabItem rtiFormat;
        private DevComponents.DotNetBar.ButtonItem btnSendbyMailStart2;
        private DevComponents.DotNetBar.ItemContainer itemContainer4;
        /// <summary>
        /// ComboBoxItem is a DotNetBar combo box item. cbFont2 and cbFontSize2 further down are
        /// distinct fields of the same type.
        /// </summary>
        private DevComponents.DotNetBar.ComboBoxItem cbFont;
        private DevComponents.DotNetBar.ComboBoxItem cbFontSize;
        private DevComponents.DotNetBar.ButtonItem btnIncreaseFontSize;
        private DevComponents.DotNetBar.ButtonItem btnDecreaseFontSize;
        private DevComponents.DotNetBar.ItemContainer itemContainer5;
        private DevComponents.DotNetBar.ButtonItem btnBold;
        private DevComponents.DotNetBar.ButtonItem btnItalic;
        private DevComponents.DotNetBar.ButtonItem btnUnderline;
        private DevComponents.DotNetBar.ButtonItem btnStrikethrough;
        private DevComponents.DotNetBar.ItemContainer itemContainer8;
        private DevComponents.DotNetBar.ItemContainer itemContainer9;
        private DevComponents.DotNetBar.ItemContainer itemContainer10;
        private DevComponents.DotNetBar.ItemContainer itemContainer11;
        private DevComponents.DotNetBar.ButtonItem btnTextAlignment;
        private DevComponents.DotNetBar.ButtonItem btnClearFormatting;
        private DevComponents.DotNetBar.ButtonItem btnTextAlignmentLeft;
        private DevComponents.DotNetBar.ButtonItem btnTextAlignmentCenter;
        private DevComponents.DotNetBar.ButtonItem btnTextAlignmentRight;
        private DevComponents.DotNetBar.ItemContainer itemContainer6;
        private DevComponents.DotNetBar.ItemContainer itemContainer13;
        private DevComponents.DotNetBar.ItemContainer itemContainer14;
        /// <summary>
        /// Fields ending in 2 are distinct fields from their unsuffixed namesakes, such as btnBold
        /// and btnBold2. Both sets are private.
        /// </summary>
        private DevComponents.DotNetBar.ButtonItem btnBold2;
        private DevComponents.DotNetBar.ButtonItem btnItalic2;
        private DevComponents.DotNetBar.ButtonItem btnUnderline2;
        private DevComponents.DotNetBar.ButtonItem btnStrikethrough2;
        private DevComponents.DotNetBar.ItemContainer itemContainer15;
        private DevComponents.DotNetBar.ItemContainer itemContainer16;
        private DevComponents.DotNetBar.ButtonItem btnColor2;
        private DevComponents.DotNetBar.ButtonItem btnRestoreColor2;
        private DevComponents.DotNetBar.ColorPickerDropDown cpddColor2;
        private DevComponents.DotNetBar.ItemContainer itemContainer17;
        private DevComponents.DotNetBar.ButtonItem btnTextAlignment2;
        private DevComponents.DotNetBar.ButtonItem btnTextAlignmentLeft2;
        private DevComponents.DotNetBar.ButtonItem btnTextAlignmentCenter2;
        private DevComponents.DotNetBar.ButtonItem btnTextAlignmentRight2;
        private DevComponents.DotNetBar.ButtonItem btnClearFormatting2;
        /// <summary>
        /// Private item, while btnStyleSC, btnLanguageSC and btnModeSC, declared earlier, are
        /// protected.
        /// </summary>
        private DevComponents.DotNetBar.ButtonItem btnHelpSC;
        private DevComponents.DotNetBar.ItemContainer itemContainer20;
        private DevComponents.DotNetBar.ButtonItem btnFind;
        /// <summary>
        /// Only btnSelect is protected among the selection items, so a derived form can reach it
        /// but not btnSelectAll, btnInvertSelection or the variants that exclude swimlanes.
        /// </summary>
        protected DevComponents.DotNetBar.ButtonItem btnSelect;
        private DevComponents.DotNetBar.ButtonItem btnSelectAll;
        private DevComponents.DotNetBar.ButtonItem btnFind2;
        private DevComponents.DotNetBar.ButtonItem btnInvertSelection;
        private DevComponents.DotNetBar.ButtonItem btnSelectAllButSwimlanes;
        private DevComponents.DotNetBar.ButtonItem btnReplace;
        /// <summary>
        /// Two font-colour pickers, one with a 2 suffix, each held in its own private field.
        /// </summary>
        private DevComponents.DotNetBar.ColorPickerDropDown cpddFontColor2;
        private DevComponents.DotNetBar.ColorPickerDropDown cpddFontColor;
        private DevComponents.DotNetBar.ItemContainer itemContainer21;
        private DevComponents.DotNetBar.LabelItem lblImportTitleStart;
        /// <summary>
        /// Sixteen more numerically named ComboItem fields, comboItem9 to comboItem24. Their names
        /// carry no meaning of their own.
        /// </summary>
        private DevComponents.Editors.ComboItem comboItem9;
        private DevComponents.Editors.ComboItem comboItem10;
        private DevComponents.Editors.ComboItem comboItem11;
        private DevComponents.Editors.ComboItem comboItem12;
        private DevComponents.Editors.ComboItem comboItem13;
        private DevComponents.Editors.ComboItem comboItem14;
        private DevComponents.Editors.ComboItem comboItem15;
        private DevComponents.Editors.ComboItem comboItem16;
        private DevComponents.Editors.ComboItem comboItem17;
        private DevComponents.Editors.ComboItem comboItem18;
        private DevComponents.Editors.ComboItem comboItem19;
        private DevComponents.Editors.ComboItem comboItem20;
        private DevComponents.Editors.ComboItem comboItem21;
        private DevComponents.Editors.ComboItem comboItem22;
        private DevComponents.Editors.ComboItem comboItem23;
        private DevComponents.Editors.ComboItem comboItem24;
        private DevComponents.DotNetBar.ItemContainer itemContainer7;
        /// <summary>
        /// Second font and font-size combo boxes, separate private fields from cbFont and
        /// cbFontSize.
        /// </summary>
        private DevComponents.DotNetBar.ComboBoxItem cbFont2;
        private DevComponents.DotNetBar.ComboBoxItem cbFontSize2;
        private DevComponents.DotNetBar.ItemContainer itemContainer12;
        private DevComponents.DotNetBar.ButtonItem btnIncreaseFontSize2;
        private DevComponents.DotNetBar.ButtonItem btnDecreaseFontSize2;
        private DevComponents.DotNetBar.ItemContainer itemContainer22;
        /// <summary>
        /// LabelItem is a DotNetBar text item. These three, like lblImportTitleStart and
        /// lblPublishTitleStart, are private.
        /// </summary>
        private DevComponents.DotNetBar.LabelItem lblPrintTitleStart;
        private DevComponents.DotNetBar.LabelItem lblSendTitleStart;
        private DevComponents.DotNetBar.LabelItem lblExportTitleStart;
        private DevComponents.DotNetBar.ItemContainer itemContainer23;
        private DevComponents.DotNetBar.ItemContainer itemContainer24;
        private DevComponents.DotNetBar.ButtonItem btnVistaGlassStyleSC;
        private DevComponents.DotNetBar.ButtonItem btnValidateAll;
        /// <summary>
        /// QatCustomizeItem is the DotNetBar item that adds customisation of the ribbon's quick
        /// access toolbar.
        /// </summary>
        private DevComponents.DotNetBar.QatCustomizeItem qatCustomizeItem1;
        private DevComponents.DotNetBar.ControlContainerItem controlContainerItem3;
        /// <summary>
        /// The two all-document items, btnAllDocWord and btnAllDocPdf, are protected, while
        /// btnQuickDocWord and btnQuickDocPdf are private.
        /// </summary>
        protected DevComponents.DotNetBar.ButtonItem btnAllDocWord;
        private DevComponents.DotNetBar.ButtonItem btnQuickDocWord;
        protected DevComponents.DotNetBar.ButtonItem btnAllDocPdf;
        private DevComponents.DotNetBar.ButtonItem btnQuickDocPdf;
        private DevComponents.DotNetBar.ButtonItem btnInvertSelectionButSwimlanes;
        protected DevComponents.DotNetBar.ButtonItem btnRussianLanguageSC;
        protected DevComponents.DotNetBar.ButtonItem btnChineseLanguageSC;
        protected DevComponents.DotNetBar.ButtonItem btnDutchLanguageSC;
        protected DevComponents.DotNetBar.ButtonItem btnItalianoLanguageSC;
        protected DevComponents.DotNetBar.ButtonItem btnJapaneseLanguageSC;
        /// <summary>
        /// Protected item, so derived forms can reach it.
        /// </summary>
        protected DevComponents.DotNetBar.ButtonItem btnExecute;
        private DevComponents.DotNetBar.ButtonItem btnExportHTML;
        private DevComponents.DotNetBar.ButtonItem btnExportSharepoint;
        private DevComponents.DotNetBar.ButtonItem btnExportWiki;
        private DevComponents.DotNetBar.CheckBoxItem ckBrowse1;
        /// <summary>
        /// Protected ribbon group, while the button inside it, btnPrireNorSuite, is private.
        /// </summary>
        protected DevComponents.DotNetBar.RibbonBar rbPrireNorSuite;
        private DevComponents.DotNetBar.ButtonItem btnPrireNorSuite;
        private DevComponents.DotNetBar.ItemContainer itemContainer26;
        private DevComponents.DotNetBar.ButtonItem btnBack;
        private DevComponents.DotNetBar.ButtonItem btnPublishStart;
        private DevComponents.DotNetBar.ItemContainer itemContainer27;
        private DevComponents.DotNetBar.LabelItem lblPublishTitleStart;
        private DevComponents.DotNetBar.ButtonItem btnExportHTMLStart;
        private DevComponents.DotNetBar.ButtonItem btnExportSharepointStart;
        private DevComponents.DotNetBar.ButtonItem btnExportWikiStart;
        /// <summary>
        /// The element properties dock item and its panel are protected, but the bar that holds
        /// them is private.
        /// </summary>
        protected DevComponents.DotNetBar.DockContainerItem dciElementProperties;
        private DevComponents.DotNetBar.Bar barElementProperties;
        /// <summary>
        /// Protected LabelItem, so derived forms can reach it.
        /// </summary>
        protected DevComponents.DotNetBar.LabelItem liRecentProjects;
        protected DevComponents.DotNetBar.PanelDockContainer pdcElementProperties;
        /// <summary>
        /// SuperTabControlPanel is the content panel that DotNetBar shows for a SuperTabItem.
        /// </summary>
        private DevComponents.DotNetBar.SuperTabControlPanel tcpNewDocument;
        /// <summary>
        /// This protected field has the same simple name as its type,
        /// DevComponents.DotNetBar.StyleManager. C# resolves a bare StyleManager inside this class
        /// to the field or to the type depending on whether the member used is an instance or a
        /// static member.
        /// </summary>
        protected DevComponents.DotNetBar.StyleManager StyleManager;
        private DevComponents.DotNetBar.PanelEx panDiagramBrowser;
        /// <summary>
        /// As with StyleManager, the field shares its simple name with its type, here
        /// PrireNor.PM.UI.Controls.DiagramBrowser, which is imported by a using directive. A bare
        /// DiagramBrowser therefore resolves to the field or the type depending on whether the
        /// member used is an instance or a static member.
        /// </summary>
        protected PrireNor.PM.UI.Controls.DiagramBrowser DiagramBrowser;
        protected DevComponents.DotNetBar.ButtonItem btnDiagrams2;
        protected DevComponents.DotNetBar.SuperTabItem TabItemDiagramBrowser;
        /// <summary>
        /// SuperTabControl is the DotNetBar tab control. Documents and simulation each have their
        /// own protected control.
        /// </summary>
        protected DevComponents.DotNetBar.SuperTabControl TabControlDocuments;
        protected DevComponents.DotNetBar.SuperTabControl TabControlSimulation;
        /// <summary>
        /// Private SuperTabControlPanel fields for the backstage content. The matching SuperTabItem
        /// fields, such as stabPrint, stabNewProject, stabRecent, stiOpen and stabSaveAndSend, are
        /// protected.
        /// </summary>
        private DevComponents.DotNetBar.SuperTabControlPanel stpanPrint;
        private DevComponents.DotNetBar.SuperTabControlPanel stpanCreateProject;
        private DevComponents.DotNetBar.SuperTabControlPanel stpanRecent;
        private DevComponents.DotNetBar.SuperTabControlPanel stpanOpen;
        private DevComponents.DotNetBar.PanelEx panCreateProjectMain;
        private DevComponents.DotNetBar.SuperTabControlPanel stpanSaveAndSend;
        private DevComponents.DotNetBar.PanelEx panExportOtherFormats;
        /// <summary>
        /// The backstage tab control is protected, so derived forms can add to it or change its
        /// tabs.
        /// </summary>
        protected DevComponents.DotNetBar.SuperTabControl stcBackStageMenu;
        protected DevComponents.DotNetBar.SuperTabItem stabPrint;
        protected DevComponents.DotNetBar.SuperTabItem stabNewProject;
        protected DevComponents.DotNetBar.SuperTabItem stabRecent;
        protected DevComponents.DotNetBar.SuperTabItem stiOpen;
        /// <summary>
        /// From this point most backstage controls are protected, including the buttons, panels and
        /// labels inside the tab panels.
        /// </summary>
        protected DevComponents.DotNetBar.ButtonItem btnSaveBS;
        protected DevComponents.DotNetBar.ButtonItem btnExitBS;
        protected DevComponents.DotNetBar.ButtonItem btnSaveAsBS;
        protected DevComponents.DotNetBar.PanelEx panOpenProject;
        /// <summary>
        /// ItemPanel is a DotNetBar panel control that hosts items such as LabelItem and
        /// ButtonItem.
        /// </summary>
        protected DevComponents.DotNetBar.ItemPanel ipanOpenProject;
        protected DevComponents.DotNetBar.LabelItem labOpenProject;
        protected DevComponents.DotNetBar.ButtonItem btnOpenModelFile;
        protected DevComponents.DotNetBar.LabelItem labImport;
        protected DevComponents.DotNetBar.ButtonItem btnImportVisioBS;
        protected DevComponents.DotNetBar.ButtonItem btnImportXPDLBS;
        protected DevComponents.DotNetBar.PanelEx panOpenProjectRight;
        protected DevComponents.DotNetBar.SuperTabItem stabSaveAndSend;
        protected DevComponents.DotNetBar.PanelEx panRecentProjects;
        protected DevComponents.DotNetBar.ItemPanel ipanRecentProjects;
        protected DevComponents.DotNetBar.LabelItem labRecentModels;
        /// <summary>
        /// A second set of ten numbered recent-project buttons, from btnRecentProjectBS1 to
        /// btnRecentProjectBS10. These are protected, unlike btnRecentProject1 to
        /// btnRecentProject10, which are private.
        /// </summary>
        protected DevComponents.DotNetBar.ButtonItem btnRecentProjectBS1;
        protected DevComponents.DotNetBar.ButtonItem btnRecentProjectBS2;
        protected DevComponents.DotNetBar.ButtonItem btnRecentProjectBS3;
        protected DevComponents.DotNetBar.ButtonItem btnRecentProjectBS4;
        protected DevComponents.DotNetBar.ButtonItem btnRecentProjectBS5;
        protected DevComponents.DotNetBar.ButtonItem btnRecentProjectBS6;
        protected DevComponents.DotNetBar.ButtonItem btnRecentProjectBS7;
        protected DevComponents.DotNetBar.ButtonItem btnRecentProjectBS8;
        protected DevComponents.DotNetBar.ButtonItem btnRecentProjectBS9;
        protected DevComponents.DotNetBar.ButtonItem btnRecentProjectBS10;
        protected DevComponents.DotNetBar.PanelEx panRecentLocations;
        protected DevComponents.DotNetBar.PanelEx panCreateProject;
        protected DevComponents.DotNetBar.ItemPanel ipanCreateProject;
        protected DevComponents.DotNetBar.LabelItem labCreateProject;
        protected DevComponents.DotNetBar.ItemContainer icModelerProjectsLabel;
        protected DevComponents.DotNetBar.LabelItem labModelerTemplates;
        protected DevComponents.DotNetBar.PanelEx panCreateProjectRight;
        protected DevComponents.DotNetBar.ItemContainer icModelerProjectButtons;
        protected DevComponents.DotNetBar.ButtonItem btnNewBlankModel;
        protected DevComponents.DotNetBar.ButtonItem btnNewCollaborationModel;
        protected DevComponents.DotNetBar.ItemContainer icPrireNorTemplatesLabel;
        protected DevComponents.DotNetBar.LabelItem labPrireNorTemplates;
        protected DevComponents.DotNetBar.ItemContainer icPrireNorTemplatesButtons;
        protected DevComponents.DotNetBar.PanelEx panCreateProjectButton;
        /// <summary>
        /// ButtonX is a standalone DotNetBar button control, unlike ButtonItem, which lives inside
        /// a bar or container.
        /// </summary>
        protected DevComponents.DotNetBar.ButtonX btnCreateProject;
        protected DevComponents.DotNetBar.PanelEx panCreateProjectImage;
        /// <summary>
        /// A standard Windows Forms PictureBox, not a DotNetBar control.
        /// </summary>
        protected System.Windows.Forms.PictureBox pbCreateProject;
        /// <summary>
        /// LabelX is the DotNetBar standalone label control.
        /// </summary>
        protected DevComponents.DotNetBar.LabelX labCreateProjectInfo;
        protected DevComponents.DotNetBar.PanelEx panPrint;
        protected DevComponents.DotNetBar.ItemPanel itemPanel1;
        protected DevComponents.DotNetBar.LabelItem labPrint;
        protected DevComponents.DotNetBar.ButtonItem btnPrintBS;
        protected DevComponents.DotNetBar.ButtonItem btnQuickPrintBS;
        protected DevComponents.DotNetBar.ButtonItem btnPrintPreviewBS;
        protected DevComponents.DotNetBar.PanelEx panPrintRight;
        protected DevComponents.DotNetBar.PanelEx panSaveAndSend;
        protected DevComponents.DotNetBar.PanelEx panSaveAndSendRight;
        protected DevComponents.DotNetBar.PanelEx panSaveAndSendLeft;
        protected DevComponents.DotNetBar.ItemPanel ipanSaveAndSend;
        protected DevComponents.DotNetBar.LabelItem labSaveAndSend;
        protected DevComponents.DotNetBar.ButtonItem btnSendUsingEmail;
        protected DevComponents.DotNetBar.ButtonItem btnPublishTo;
        protected DevComponents.DotNetBar.ButtonItem btnExportOtherFormats;
        protected DevComponents.DotNetBar.ButtonItem btnSaveAsMenu;
        /// <summary>
        /// Each send option is declared as a PanelEx, a LabelX and a ButtonX. The publish options
        /// further down follow the same pattern.
        /// </summary>
        protected DevComponents.DotNetBar.PanelEx panSendUsingEmail;
        protected DevComponents.DotNetBar.PanelEx panSendAsImages;
        protected DevComponents.DotNetBar.LabelX labSendAsImages;
        protected DevComponents.DotNetBar.PanelEx panSendAsAttachment;
        protected DevComponents.DotNetBar.LabelX labSendAsAttachment;
        protected DevComponents.DotNetBar.ButtonX btnSendAsAttachment;
        protected DevComponents.DotNetBar.LabelX labSendUsingEmail;
        protected DevComponents.DotNetBar.PanelEx panSendAsXPDL;
        protected DevComponents.DotNetBar.LabelX labSendAsXPDL;
        protected DevComponents.DotNetBar.ButtonX btnSendAsXPDL;
        protected DevComponents.DotNetBar.ButtonX btnSendAsImages;
        protected DevComponents.DotNetBar.PanelEx panPublishTo;
        protected DevComponents.DotNetBar.PanelEx panSaveToWiki;
        protected DevComponents.DotNetBar.LabelX labSaveToWiki;
        protected DevComponents.DotNetBar.ButtonX btnPublishToWiki;
        protected DevComponents.DotNetBar.PanelEx panSaveToSharepoint;
        protected DevComponents.DotNetBar.LabelX labSaveToSharepoint;
        protected DevComponents.DotNetBar.ButtonX btnPublishToSharepoint;
        protected DevComponents.DotNetBar.PanelEx panSaveAsWeb;
        protected DevComponents.DotNetBar.LabelX labSaveAsWeb;
        protected DevComponents.DotNetBar.ButtonX btnPublishToWeb;
        protected DevComponents.DotNetBar.LabelX labPublishTo;
        /// <summary>
        /// The export options follow the same panel, label and button pattern for six formats:
        /// attributes, XPDL, Visio, PDF, Word and image.
        /// </summary>
        protected DevComponents.DotNetBar.PanelEx panExportAttributes;
        protected DevComponents.DotNetBar.LabelX labExportAttributes;
        protected DevComponents.DotNetBar.ButtonX btnExportAttributesBS;
        protected DevComponents.DotNetBar.PanelEx panExportXPDL;
        protected DevComponents.DotNetBar.LabelX labExportXPDL;
        protected DevComponents.DotNetBar.ButtonX btnExportXPDLBS;
        protected DevComponents.DotNetBar.PanelEx panExportVisio;
        protected DevComponents.DotNetBar.LabelX labExportVisio;
        protected DevComponents.DotNetBar.ButtonX btnExportVisioBS;
        protected DevComponents.DotNetBar.PanelEx panExportPDF;
        protected DevComponents.DotNetBar.LabelX labExportPDF;
        protected DevComponents.DotNetBar.ButtonX btnExportPDFBS;
        protected DevComponents.DotNetBar.PanelEx panExportWord;
        protected DevComponents.DotNetBar.LabelX labExportWord;
        protected DevComponents.DotNetBar.ButtonX btnExportWordBS;
        protected DevComponents.DotNetBar.PanelEx panExportImage;
        protected DevComponents.DotNetBar.LabelX labExportImage;
        protected DevComponents.DotNetBar.ButtonX btnExportImageBS;
        protected DevComponents.DotNetBar.LabelX labExportOtherFormats;
        /// <summary>
        /// The save-as options also use a panel, label and button for each entry.
        /// </summary>
        protected DevComponents.DotNetBar.PanelEx panSaveAs;
        protected DevComponents.DotNetBar.PanelEx panSaveAsCollaborationProject;
        protected DevComponents.DotNetBar.LabelX labSaveAsCollaborationProject;
        protected DevComponents.DotNetBar.ButtonX btnSaveAsCollaborationProject;
        protected DevComponents.DotNetBar.PanelEx panSaveAsProjectFile;
        protected DevComponents.DotNetBar.LabelX labSaveAsProjectFile;
        protected DevComponents.DotNetBar.ButtonX btnSaveAsProjectFile;
        protected DevComponents.DotNetBar.LabelX labSaveAs;
        /// <summary>
        /// Private item, so only this class can reach it.
        /// </summary>
        private DevComponents.DotNetBar.ButtonItem btnCustomArtifactTypesManager;
        protected DevComponents.DotNetBar.ButtonItem btnDiagrams;
        /// <summary>
        /// These ribbon groups are protected, so derived forms can reach them.
        /// </summary>
        protected DevComponents.DotNetBar.RibbonBar rbModel;
        protected DevComponents.DotNetBar.RibbonBar rbExport;
        protected DevComponents.DotNetBar.RibbonBar rbClipboard;
        protected DevComponents.DotNetBar.RibbonBar rbTools;
        protected DevComponents.DotNetBar.RibbonBar rbZoom;
        protected DevComponents.DotNetBar.RibbonBar rbShowHide;
        protected DevComponents.DotNetBar.RibbonBar rbLayout;
        protected DevComponents.DotNetBar.RibbonBar rbFormatting;
        protected DevComponents.DotNetBar.RibbonBar rbFormatting2;
        protected DevComponents.DotNetBar.RibbonBar rbEditing;
        protected DevComponents.DotNetBar.RibbonBar rbPublish;
        protected DevComponents.DotNetBar.RibbonBar rbLock;
        /// <summary>
        /// Save-all appears twice, as btnSaveAllBS in the backstage and btnSaveAll on the ribbon,
        /// each in its own field.
        /// </summary>
        protected DevComponents.DotNetBar.ButtonItem btnSaveAllBS;
        protected DevComponents.DotNetBar.ButtonItem btnSaveAll;
        private DevComponents.DotNetBar.ButtonItem btnUserProfile;
        protected DevComponents.DotNetBar.RibbonBar rbCollaboration;
        protected DevComponents.DotNetBar.ButtonItem btnEditRelease;
        protected DevComponents.DotNetBar.ButtonItem btnComments;
        protected DevComponents.DotNetBar.ItemContainer icStateBarButtons;
        /// <summary>
        /// Declared protected internal, so it is reachable from derived classes and from any code
        /// in the same assembly.
        /// </summary>
        protected internal DevComponents.DotNetBar.Bar barStatus;
        /// <summary>
        /// Also protected internal. The control type comes from the project's
        /// Collaboration.Notifications namespace.
        /// </summary>
        protected internal PrireNor.PM.UI.Controls.Collaboration.Notifications.NotificationsControl notificationsControl;
        /// <summary>
        /// The comments dock panel and item are protected, while the Bar that holds them,
        /// barComments, is private.
        /// </summary>
        protected DevComponents.DotNetBar.PanelDockContainer pdcComments;
        protected DevComponents.DotNetBar.DockContainerItem dciComments;
        protected PrireNor.PM.UI.Controls.Collaboration.Comments.CommentsControl commentsControl;
        private DevComponents.DotNetBar.Bar barComments;
        protected DevComponents.DotNetBar.RibbonPanel panHome;
        /// <summary>
        /// Protected CheckBoxItem, unlike the view check boxes, which are private.
        /// </summary>
        protected DevComponents.DotNetBar.CheckBoxItem chkComments;
        protected DevComponents.DotNetBar.DockContainerItem dciNotifications;
        protected DevComponents.DotNetBar.ButtonItem btnNotifications;
        protected DevComponents.DotNetBar.PanelDockContainer pdcNotifications;
        protected DevComponents.DotNetBar.ButtonItem btnDiagramInfo;
        /// <summary>
        /// WarningBox is a control from DevComponents.DotNetBar.Controls.
        /// </summary>
        protected DevComponents.DotNetBar.Controls.WarningBox WarningControl;
        /// <summary>
        /// Protected container, while the label inside it, labModelMode, is private.
        /// </summary>
        protected DevComponents.DotNetBar.ItemContainer icModelMode;
        private DevComponents.DotNetBar.LabelItem labModelMode;
        protected DevComponents.DotNetBar.ButtonItem btnShareModel;
        protected DevComponents.DotNetBar.PanelEx panSaveAsModel16;
        protected DevComponents.DotNetBar.LabelX labSaveAsModel16;
        protected DevComponents.DotNetBar.ButtonX btnSaveAsModel16;
        protected DevComponents.DotNetBar.LabelX labOtherVersions;
        /// <summary>
        /// Private ribbon group, together with its two private buttons.
        /// </summary>
        private DevComponents.DotNetBar.RibbonBar rbReview;
        private DevComponents.DotNetBar.ButtonItem btnClearComments;
        private DevComponents.DotNetBar.ButtonItem btnCategories;
        protected DevComponents.DotNetBar.RibbonBar rbToolsCollaboration;
        protected DevComponents.DotNetBar.RibbonPanel panTools;
        private DevComponents.DotNetBar.ButtonItem btnOptions;
        private DevComponents.DotNetBar.ButtonItem btnCompanyLogo;
        /// <summary>
        /// Private support and about groups, while rbHelp is protected. All buttons in these groups
        /// are private.
        /// </summary>
        private DevComponents.DotNetBar.RibbonBar rbSupport;
        protected DevComponents.DotNetBar.ButtonItem btnRegister;
        private DevComponents.DotNetBar.RibbonBar rbAbout;
        private DevComponents.DotNetBar.ButtonItem btnReleaseNotes;
        private DevComponents.DotNetBar.ButtonItem btnAbout;
        protected DevComponents.DotNetBar.RibbonBar rbHelp;
        private DevComponents.DotNetBar.ButtonItem btnProcessCentral;
        private DevComponents.DotNetBar.ButtonItem btnDownloadHelp;
        private DevComponents.DotNetBar.ButtonItem btnHelp;
        private DevComponents.DotNetBar.ButtonItem btnTellFriend;
        private DevComponents.DotNetBar.ButtonItem btnSupport;
        private DevComponents.DotNetBar.ButtonItem btnDemo;
        private DevComponents.DotNetBar.RibbonPanel panPublish;
        protected DevComponents.DotNetBar.RibbonTabItem rtiPublish;
        /// <summary>
        /// The slider type comes from the project's PrireNor.PM.UI.Controls.Property.Controls
        /// namespace, not from DotNetBar.
        /// </summary>
        protected PrireNor.PM.UI.Controls.Property.Controls.SliderControl zoomSlider;
        protected DevComponents.DotNetBar.ButtonItem btnFit2;
        protected DevComponents.DotNetBar.ButtonItem btnPan2;
        protected DevComponents.DotNetBar.ButtonItem btnPresentation;
        protected DevComponents.DotNetBar.ButtonItem btnZoomToSelection;
        /// <summary>
        /// Declared internal, so any code in the same assembly can reach it, but a derived form in
        /// another assembly cannot.
        /// </summary>
        internal DevComponents.DotNetBar.LabelItem lblInfo;
        /// <summary>
        /// The zoom items are protected, apart from the zoom containers declared earlier, which are
        /// private.
        /// </summary>
        protected DevComponents.DotNetBar.ButtonItem btnZoom100;
        protected DevComponents.DotNetBar.ButtonItem btnFit;
        protected DevComponents.DotNetBar.ButtonItem btnZoom11;
        protected DevComponents.DotNetBar.ButtonItem btnZoomToSelection2;
        protected DevComponents.DotNetBar.ButtonItem btnPan;
        protected DevComponents.DotNetBar.ButtonItem btnLock;
        protected DevComponents.DotNetBar.ButtonItem btnZoomOut;
        /// <summary>
        /// Protected combo box item. The form separately keeps the last selected zoom as a string
        /// in _zoom and per-diagram zoom levels as floats in zoomDictionary.
        /// </summary>
        protected DevComponents.DotNetBar.ComboBoxItem cbZoomTo;
        protected DevComponents.DotNetBar.ButtonItem btnZoomIn;
        private DevComponents.DotNetBar.ItemContainer icComments;
        protected DevComponents.DotNetBar.RibbonPanel panView;
        /// <summary>
        /// Shadow and gradient check boxes are private view items.
        /// </summary>
        private DevComponents.DotNetBar.CheckBoxItem chkShadowForElements;
        private DevComponents.DotNetBar.CheckBoxItem chkGradientForElements;
        private DevComponents.DotNetBar.RibbonBar rbAlignment;
        private DevComponents.DotNetBar.ItemContainer icAlignment;
        private DevComponents.DotNetBar.CheckBoxItem chkAlignToGrid;
        private DevComponents.DotNetBar.CheckBoxItem chkSmartAlign;
        /// <summary>
        /// Private item, while btnStyleSC, btnLanguageSC and btnModeSC are protected.
        /// </summary>
        private DevComponents.DotNetBar.ButtonItem btnCollapseRibbonSC;
        /// <summary>
        /// Protected button, while its icSpelling container and the chkMisspelledWords check box
        /// are private.
        /// </summary>
        protected DevComponents.DotNetBar.ButtonItem btnCheckSpelling;
        private DevComponents.DotNetBar.ItemContainer icSpelling;
        private DevComponents.DotNetBar.CheckBoxItem chkMisspelledWords;
        private DevComponents.DotNetBar.ButtonItem btnHorizontalDistribution;
        private DevComponents.DotNetBar.ButtonItem btnVerticalDistribution;
        private DevComponents.DotNetBar.ItemContainer itemContainer3;
        /// <summary>
        /// The simulation panel, its ribbon group and the run button are protected, so derived
        /// forms can reach them.
        /// </summary>
        protected DevComponents.DotNetBar.RibbonPanel panSimulation;
        protected DevComponents.DotNetBar.RibbonBar rbSimulation;
        protected DevComponents.DotNetBar.ButtonItem btnRunSimulation;
        protected DevComponents.DotNetBar.RibbonTabItem rtiSimulation;
        /// <summary>
        /// Four private ComboItem fields numbered 1 to 4.
        /// </summary>
        private DevComponents.Editors.ComboItem cbItemLevel1;
        private DevComponents.Editors.ComboItem cbItemLevel2;
        private DevComponents.Editors.ComboItem cbItemLevel3;
        private DevComponents.Editors.ComboItem cbItemLevel4;
        /// <summary>
        /// The simulation buttons here are protected.
        /// </summary>
        protected DevComponents.DotNetBar.ButtonItem btnWhatIfSimulation;
        protected DevComponents.DotNetBar.ButtonItem btnCalendars;
        protected DevComponents.DotNetBar.ButtonItem btnSimulationResources;
        private DevComponents.DotNetBar.ItemContainer icScenarios;
        protected DevComponents.DotNetBar.ButtonItem btnDelete;
        /// <summary>
        /// Private ribbon group holding a protected button, btnCloseSimulationView.
        /// </summary>
        private DevComponents.DotNetBar.RibbonBar rbClose;
        protected DevComponents.DotNetBar.ButtonItem btnCloseSimulationView;
        private DevComponents.DotNetBar.ButtonItem btnOnlineLearning;
        protected DevComponents.DotNetBar.ButtonItem btnSimulationView;
        /// <summary>
        /// Protected view control from the project's Simulation.LevelsCrumb.View namespace. It is
        /// the only control field here whose name starts with an underscore.
        /// </summary>
        protected PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.View.LevelsCrumbView _levelsCrumbView;
        /// <summary>
        /// Protected scenario ribbon group with its protected buttons. The simulation state itself
        /// is handled through the protected _simulationModeUIManager field.
        /// </summary>
        protected DevComponents.DotNetBar.RibbonBar rbScenario;
        protected DevComponents.DotNetBar.ButtonItem btnManageScenarios;
        protected DevComponents.DotNetBar.ButtonItem btnScenarioProperties;

        #endregion

    }
}
