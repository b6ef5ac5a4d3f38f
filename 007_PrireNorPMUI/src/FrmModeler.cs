/*
 * Builds and drives the modeler's main window. The constructor creates the business objects from
 * _modelerRuntime in dependency order: the persistence manager first, then the element manager and
 * views that share it, then the flowchart manager, the notification and comment controllers, and
 * the simulation UI. The protected overrides answer ribbon and menu actions. Some act on
 * ActiveDiagram, some loop over every chart in _flowchartManager.FlowCharts, and some route work
 * through _elementManager and its DiagramModel. Model-level handlers treat a null DiagramModel as
 * "no model open" and return early. Preferences on _modelerRuntime are written before they are
 * applied to the open charts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using DevComponents.DotNetBar;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.BusinessLogic.Command;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.Resources.UI;
using PrireNor.PM.UI;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Controls.Collaboration.Comments;
using PrireNor.PM.UI.Controls.Collaboration.Notifications;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.CustomArtifacts;
using PrireNor.PM.UI.Controls.Editing;
using PrireNor.PM.UI.Controls.ModelerActivation;
using PrireNor.PM.UI.Controls.Printing;
using PrireNor.PM.UI.Controls.Property;
using PrireNor.PM.UI.Controls.Property.Controls;
using PrireNor.PM.UI.Logic;
using PrireNor.PM.UI.Properties;
using PrireNor.PM.UI.Shapes20;
using Crainiate.ERM4;
using PrireNor.Commons;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.Presenter;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.View;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.PresentationModel;
using PrireNor.PM.UI.Simulation.Ribbon.View;
using PrireNor.PM.UI.Simulation.Controller;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using SimulationLevel = Prirenor.PM.BusinessEntities.Simulation.BPSim.SimulationLevel;
using DDay.Update;

namespace PrireNor.PM.UI
{
    /// <summary>
    /// FrmModeler Form
    /// </summary>
    public partial class FrmModeler : FrmModelerBase, IView, IMainView, IMenuListener
    {
        /// <summary>
        /// Owns the current DiagramModel and the undo list; the DiagramModel property reads
        /// straight through to it, so handlers null-check its model before acting.
        /// </summary>
        private ElementManager _elementManager;
        private ViewManager _viewManager;
        /// <summary>
        /// Created once in the constructor and handed to the element manager, the properties
        /// control and the comment controller, so all three persist through the same instance.
        /// </summary>
        private IPersistenceManager<DiagramModel, ElementType> _persistenceManager;
        private PrintDocument _printDocument;
        private DiagramMenuManager _contextMenuManager;
        private FindReplaceForm _findReplace;
        /// <summary>
        /// Last mode passed to OnChangeMode or OnChangeModeAllDiagrams; OnBeginElementDrag allows
        /// stencil drags only while it equals ViewMode.Edition.
        /// </summary>
        private ViewMode _mode;
        /// <summary>
        /// Read by OnDiagramShown: while false, showing a diagram clears HistoryManager, so a true
        /// value keeps that history across the diagram switch.
        /// </summary>
        private bool _isNavigating;
        private ElementProperties _elementProperties;
        private ApplicationType _applicationType;
        /// <summary>
        /// Its FlowCharts collection is what every all-diagrams handler (grid, black and white,
        /// mode, comment clearing) iterates.
        /// </summary>
        private FlowchartManager _flowchartManager;
        private NotificationManager _notificationManager;
        private CommentController _commentController;
        private SimulationRibbonView _simulationRibbonView;
        private ISimulationModeUIController _simulationModeUIController;
        private EventHandler<BaseCommandEventArgs> _commandHandler;


        /// <summary>
        /// This property returns the DiagramModel associated with the forms.
        /// </summary>
        /// <value>The diagram model.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DiagramModel DiagramModel
        {
            get
            {
                // Handlers that work on the model check this for null first and do nothing when no
                // model is loaded.
                return this._elementManager.DiagramModel;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public FrmModeler()
        {
            //Initialize business logic objects
            this._persistenceManager = this._modelerRuntime.CreatePersistenceManager();
            // The element manager needs the persistence manager, which is why that manager is
            // created on the line before; the form passes itself as the IMainView the manager
            // reports to.
            this._elementManager = new ElementManager((IMainView)this, this._persistenceManager);
            this._elementManager.UserManager = this._modelerRuntime.User;
            // Any change to the undo list raises OnUndoListListModified, keeping undo and redo
            // state in step with the element manager.
            this._elementManager.UndoList.ListModified += new EventHandler(OnUndoListListModified);
            this._elementManager.ElementConfigurationManager = this._modelerRuntime.ElementConfiguration;

            // Initialize View Manager
            this._viewManager = new ViewManager();
            // The element manager is assigned before any view is added, so each registered view is
            // tied to the same model owner.
            this._viewManager.ElementManager = this._elementManager;
            this._viewManager.AddView(this); // Adding modeler form
            this._viewManager.AddView(DiagramBrowser); // Adding diagram browser

            // The context menu manager is shared from the runtime, not created per form.
            this._contextMenuManager = this._modelerRuntime.DiagramMenuManager;
            
            // The properties control is built by the runtime, given the shared persistence manager
            // and speller, registered as a view and then docked to fill its panel.
            this._elementProperties = this._modelerRuntime.CreateElementPropertiesControl();
            this._elementProperties.Dock = DockStyle.Fill;
            this._elementProperties.PersistenceManager = this._persistenceManager;
            this._elementProperties.Speller = this._modelerRuntime.Speller;

            this._viewManager.AddView(this._elementProperties); // Adding Element properties control

            this.pdcElementProperties.Controls.Add(this._elementProperties);

            // Ensures the model temp folder exists before any model work can write to it;
            // CreateDirectory is skipped when it is already there.
            if (!Directory.Exists(DiagramModel.TEMP_PATH))
            {
                Directory.CreateDirectory(DiagramModel.TEMP_PATH);
            }

            // Copies the user's style color, culture, mode, visual style and presentation-actions
            // preferences into the log as strings.
            this._modelerRuntime.Log.Color = this._modelerRuntime.Preferences.UserPrefs.StyleColor.ToString();
            this._modelerRuntime.Log.Culture = this._modelerRuntime.Preferences.UserPrefs.Culture.ToString();
            this._modelerRuntime.Log.Mode = this._modelerRuntime.Preferences.UserPrefs.UserMode.ToString();
            this._modelerRuntime.Log.Style = this._modelerRuntime.Preferences.UserPrefs.VisualStyle.ToString();
            this._modelerRuntime.Log.WorkingMode = this._modelerRuntime.Preferences.UserPrefs.ShowPresentationActions.ToString();

            // The flowchart manager gets this form, the log and the runtime before it is used as
            // the diagram browser's project manager.
            this._flowchartManager = new FlowchartManager();
            this._flowchartManager.ModelerForm = this;
            this._flowchartManager.LogManager = this._modelerRuntime.Log;

            this._flowchartManager.ModelerRuntime = this._modelerRuntime;

            // Set the application title
            this._flowchartManager.Title = PrireNor.PM.Resources.UI.Controls.CaptionStrings.PrireNorProcessModeler_Title;
            DiagramBrowser.ProjectManager = this._flowchartManager;

            // The notification manager is bound to btnNotifications; it and notificationsControl
            // below route to the same three handlers, so a click acts the same from the button
            // menu or the panel.
            this._notificationManager = new NotificationManager(this, btnNotifications);
            this._notificationManager.NotificationClick += new EventHandler<NotificationEventArgs>(OnNotificationClicked);
            this._notificationManager.UserLinkClicked += new EventHandler<ItemEventArgs<string>>(OnShowUser);
            this._notificationManager.ViewAllNotificationsClick += new EventHandler(OnViewAllNotifications);

            // Initialize notification control
            this.notificationsControl.NotificationClicked += new EventHandler<NotificationEventArgs>(OnNotificationClicked);
            this.notificationsControl.UserLinkClicked += new EventHandler<ItemEventArgs<string>>(OnShowUser);
            this.notificationsControl.ViewAllNotifications += new EventHandler(OnViewAllNotifications);
            this.notificationsControl.InitializeControl();

            // Initialize Comments Support
            this._commentController = new CommentController();
            this._commentController.PersistenceManager = this._persistenceManager;
            this._commentController.CommentsControl = this.commentsControl;
            this._commentController.GoToElement += new EventHandler<ItemEventArgs<Guid>>(this.CommentController_GoToElement);
            this._commentController.UserLinkClicked += new EventHandler<ItemEventArgs<string>>(OnShowUser);
            this._commentController.EditCategoriesClicked += new EventHandler(this.CommentController_EditCategories);
            this.dciComments.Text = PrireNor.PM.Resources.UI.Controls.CaptionStrings.Comments_Title;

            // Initialize simulationMode Control
            this._simulationModeUIManager = new SimulationModeUIManager(this.btnNotifications, this.btnSaveAll,
                this.btnCloseSimulationView, this.btnPresentation, this.btnDiagrams2, this.btnNew, this.btnOpen, this.btnQuickPrint,
                this.btnUndo, this.btnRedo, this.btnModeSC, this.btnStyleSC, this.btnLanguageSC, this.btnSimulationView,
                dciStencil, dciElementProperties, dciComments, dciNotifications, dciValidations, this._elementProperties, this,
                this.startButton, this.rbSimulation, this.rtiSimulation, this.rtiHome, this.rtiFormat, this.rtiView,
                this.rtiPublish, this.rtiExportImport, this.rtiTools, this.rtiSupport, this.TabControlDocuments, this.TabControlSimulation,
                this.panSimulation, _modelerRuntime, this.btnPan2, this.btnFit2, this.btnZoomToSelection, this.ProcessModelerApplication.ElementParametersEditorViewFactory);
            
             // Zoom changes made from the simulation mode UI are routed to the same
             // OnDiagramZoomChanged handler the form uses.
             _simulationModeUIManager.ZoomChanged += new EventHandler<EventArgs>(this.OnDiagramZoomChanged);

            // The factory result is cast to the concrete SimulationRibbonView because
            // OnDiagramShown uses its PresentationModelInternal and RefreshView; a different
            // implementation would throw InvalidCastException here.
            _simulationRibbonView = (SimulationRibbonView)
    ServiceLocator.GlobalLazyComponentForLegacyCode<ISimulationRibbonViewFactory>.Service.Create(
    this.btnRunSimulation, this.btnWhatIfSimulation, this.btnCloseSimulationView,
    this.btnManageScenarios, this.btnScenarioProperties, this.btnCalendars,
     this.btnSimulationResources, this.rbScenario
    );
            // The presenter is initialized before it is handed to the simulation controller below.
            _simulationRibbonView.Presenter.Initialize();

            // The levels crumb control must be initialized before the controller is built with
            // _levelsCrumbView.Presenter.
            ServiceLocator.GlobalLazyComponentForLegacyCode<IBPSimElementParametersFacade>.Service.
                InitializeSimulationLevelsCrumbControl(_levelsCrumbView);

            // The controller joins the ribbon presenter, the element manager, the simulation,
            // what-if, calendar and resource view factories, the crumb presenter and the UI
            // manager; the form only listens for its close and edit-performers events.
            _simulationModeUIController = new SimulationModeUIController(_simulationRibbonView.Presenter, _elementManager,
                this.ProcessModelerApplication.SimulationViewFactory, this.ProcessModelerApplication.WhatIfSimulationViewFactory,
                this.ProcessModelerApplication.CalendarsEditorViewFactory, this.ProcessModelerApplication.ResourcesEditorViewFactory,
                _levelsCrumbView.Presenter,
                _simulationModeUIManager);
            _simulationModeUIController.OnCloseSimulationMode += new EventHandler(OnCloseSimulationMode);
            _simulationModeUIController.OnEditModelPerformers += new EventHandler(OnEditModelPerformers);
            
            // Hook events
            this.AllowDrop = true;
            // Drag enter and drop on the form itself are handled by FrmModeler_DragEnter and
            // FrmModeler_DragDrop; AllowDrop must be true for these events to fire.
            this.DragEnter += new DragEventHandler(this.FrmModeler_DragEnter);
            this.DragDrop += new DragEventHandler(this.FrmModeler_DragDrop);
        }

        /// <summary>
        /// A stencil button is added only when the dialog returns a non-null artifact type; a null
        /// result leaves the stencil unchanged.
        /// </summary>
        protected override void OnAddCustomArtifactType()
        {
            CustomArtifactType artifactType = FrmCustomArtifactTypesManager.CreateNewCustomArtifactType(this._modelerRuntime.CustomArtifactTypes);
            if (artifactType != null)
            {
                this.bpmnStencil.AddNewCustomArtifactButton(artifactType);
            }
        }

        /// <summary>
        /// Adding a diagram is not done here but raised as a command named
        /// CommandType.AddDiagram.ToString() through OnExecutingCommand, carrying whether the new
        /// diagram should be shown selected; nothing happens without a model.
        /// </summary>
        protected override void OnAddDiagram(bool showSelected)
        {
            if (this._elementManager.DiagramModel != null)
            {
                DiagramEventArgs args = new DiagramEventArgs(CommandType.AddDiagram.ToString());
                args.ShowSelected = showSelected;
                this.OnExecutingCommand(args);
            }
        }

        protected override void OnAlignShapes(EAlignType alignType)
        {
            DiagramFlowChart diagram = this.ActiveDiagram;
            if (diagram != null)
            {
                diagram.AlignSelectedShapes(alignType);
            }
        }

        /// <summary>
        /// The preference is stored first and is kept even when FlowCharts is null; null entries in
        /// the collection are skipped.
        /// </summary>
        protected override void OnAlignToGridChange(bool alignToGrid)
        {
            this._modelerRuntime.Preferences.UserPrefs.AlignGrid = alignToGrid;
            if (this._flowchartManager.FlowCharts != null)
            {
                foreach (DiagramFlowChart flowChart in this._flowchartManager.FlowCharts)
                {
                    if (flowChart != null)
                    {
                        flowChart.AlignGrid = alignToGrid;
                    }
                }
            }
        }

        /// <summary>
        /// Pending property edits are applied only while the properties panel is visible; otherwise
        /// the call does nothing.
        /// </summary>
        protected override void OnApplyProperties()
        {
            if (this.IsElementPropertiesVisible())
            {
                this._elementProperties.ApplyProperties();
            }
        }

        protected override void OnBeginElementDrag(ElementDescriptor elementType)
        {
            // Dragging from the stencil is only allowed in Edition mode with an active diagram, and
            // only for element types the current diagram context accepts.
            if (this._mode == ViewMode.Edition && this.ActiveDiagram != null)
            {
                // An element type the diagram context rejects ends the drag silently, with no
                // message.
                if (!this.ActiveDiagram.DiagramContext.IsValid(elementType))
                {
                    return;
                }

                // Connectors are tried first and dragged with every drop effect; any other element
                // falls through to a second factory call and is dragged as Copy only.
                ConnectingShape connector = this._modelerRuntime.CreateShapeFactory().Create(elementType) as ConnectingShape;
                if (connector != null)
                {
                    this.DoDragDrop(connector, DragDropEffects.All);
                    return;
                }

                // This direct cast throws InvalidCastException if the factory returns something
                // that is neither a ConnectingShape nor a BaseShape.
                BaseShape shape = (BaseShape)this._modelerRuntime.CreateShapeFactory().Create(elementType);
                if (shape != null)
                {
                    if (elementType.Type == ElementType.CustomArtifact)
                    {
                        // Custom artifacts take the size of their type's image; this needs
                        // CustomArtifactTypeId to have a value, as .Value throws
                        // InvalidOperationException when it is null.
                        CustomArtifactType artifactType = this._modelerRuntime.CustomArtifactTypes.CustomArtifactTypes[elementType.CustomArtifactTypeId.Value];
                        shape.Size = new SizeF(artifactType.Image.Size);
                    }
                    // The flag is reset so the drop is treated as a stencil drag, not one started
                    // from the pie menu.
                    DiagramFlowChart.DraggingFromPieMenu = false;
                    this.DoDragDrop(shape, DragDropEffects.Copy);
                }
            }
        }

        protected override void OnPrireNorSuite()
        {
            OS.OpenUrl(Links.PrireNorSuiteUrl);
        }

        protected override void OnChangeFont(Formatting format, FormattingAttribute attribute)
        {
            if (format != null && this.ActiveDiagram != null)
            {
                // Passes false as the last argument, whereas OnClearFormatting passes true
                // together with a fresh Formatting.
                this.ActiveDiagram.ChangeFont(format, attribute, false);
            }
        }

        protected override void OnChangeColor(Color color)
        {
            DiagramFlowChart diagram = this.ActiveDiagram;
            if (diagram != null)
            {
                // Recolors through ChangeRestoreElementColors with false as the first argument and
                // the picked color.
                diagram.ChangeRestoreElementColors(false, color);
            }
        }

        protected override void OnChangeColorBlackWhite(bool active)
        {
            // The preference is saved first; then every chart is either drawn in black only or has
            // its colors restored.
            this._modelerRuntime.Preferences.UserPrefs.BlackAndWhite = active;
            foreach (DiagramFlowChart flowChart in this._flowchartManager.FlowCharts)
            {
                if (active)
                {
                    flowChart.SetOneColorView(Color.Black);
                }
                else
                {
                    flowChart.RestoreColors();
                }
            }
            // A second loop refreshes expanded sub-processes only after every chart has been
            // recolored, so a refresh never runs on a chart whose colors are still about to
            // change.
            foreach (DiagramFlowChart flowChart in this._flowchartManager.FlowCharts)
            {
                flowChart.RefreshExpandedSubProcesses();
            }
        }

        /// <summary>
        /// Changes the mode of the active diagram only; OnChangeModeAllDiagrams below applies the
        /// same mode to every chart, and both record _mode and refresh the status bar buttons.
        /// </summary>
        protected override void OnChangeMode(ViewMode mode, bool showPresentationActions)
        {
            base.OnChangeMode(mode, showPresentationActions);
            this._mode = mode;
            DiagramFlowChart diagram = this.ActiveDiagram;
            if (diagram != null)
            {
                this._flowchartManager.ChangeMode(diagram, mode, showPresentationActions);
            }
            this.UpdateStatusBarButtons();
        }

        protected override void OnChangeModeAllDiagrams(ViewMode mode, bool showPresentationActions)
        {
            // Calls base.OnChangeMode, the same base method as the single-diagram handler.
            base.OnChangeMode(mode, showPresentationActions);
            this._mode = mode;
            foreach (DiagramFlowChart flowChart in this._flowchartManager.FlowCharts)
            {
                this._flowchartManager.ChangeMode(flowChart, mode, showPresentationActions);
            }
            this.UpdateStatusBarButtons();
        }

        /// <summary>
        /// The dictionary is reloaded for the configured language first; the model is spell-checked
        /// again only when mistakes are shown and a diagram is active, with a wait cursor during
        /// the check.
        /// </summary>
        protected override void OnChangeSpellDictionary()
        {
            this._modelerRuntime.Speller.Load(this._modelerRuntime.Preferences.AppPrefs.DictionaryLanguage);
            if (this._modelerRuntime.Preferences.AppPrefs.ShowSpellingMistakes && this.ActiveDiagram != null)
            {
                Cursor.Current = Cursors.WaitCursor;
                this._modelerRuntime.Speller.Spell(this._elementManager.DiagramModel);
                this.ActiveDiagram.ShowSpellingMistakesIcon();
                this.ActiveDiagram.Refresh();
                Cursor.Current = Cursors.Default;
            }
        }

        protected override void OnCheckForUpdates()
        {
            // The prompt appears only when an update exists and AppPrefs.Update is false. Every
            // other case, including an available update with that preference true, shows the
            // no-updates message.
            if (UpdateManager.IsUpdateAvailable() && !this._modelerRuntime.Preferences.AppPrefs.Update)
            {
                DialogResult result = MessageBoxPrireNor.Show(this, Messages.NewUpdateFoundMessage, Messages.ApplicationTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                // On OK the open model is saved first; with no model loaded, OK does nothing
                // further.
                if (result == DialogResult.OK && this._elementManager.DiagramModel != null)
                {
                    this.Save(this._persistenceManager);
                }
            }
            else
            {
                MessageBoxPrireNor.Show(this, Messages.NoUpdatesAvailable, Messages.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        protected override void OnCheckSpell()
        {
            // With no model loaded there is nothing to spell-check, so the form is never created.
            if (this._elementManager.DiagramModel == null)
            {
                return;
            }

            using (CheckSpellForm checkSpellForm = new CheckSpellForm())
            {
                Cursor.Current = Cursors.WaitCursor;
                // The speller runs over the whole model before the form is shown, so
                // HasSpellErrors below reflects the current text.
                this._modelerRuntime.Speller.Spell(this._elementManager.DiagramModel);
                checkSpellForm.ShowElements += new EventHandler<ItemEventArgs<GraphicalElementBase>>(this.OnCheckSpellFormShowElement);
                checkSpellForm.ReplaceText += new EventHandler<GraphicalElementEventArgs>(this.OnCheckSpellFormReplaceText);
                checkSpellForm.ReplaceAll += new EventHandler<CollectionCommandEventArgs>(this.OnCheckSpellFormReplaceAll);
                checkSpellForm.DictionaryChanged += new EventHandler(this.OnCheckSpellFormDictionaryChanged);
                checkSpellForm.DictionaryRestarted += new EventHandler(this.OnCheckSpellFormDictionaryRestarted);
                // Places the form near the bottom-right of the modeler: for a 1200×800 window and
                // a 300×200 form, X = 1200−300−24 = 876 and Y = 800−200−72 = 528.
                checkSpellForm.Location = new Point(this.Width - checkSpellForm.Width - 24, this.Height - checkSpellForm.Height - 72);
                checkSpellForm.Speller = this._modelerRuntime.Speller;
                checkSpellForm.DictionaryLanguage = this._modelerRuntime.Preferences.AppPrefs.DictionaryLanguage;
                Cursor.Current = Cursors.Default;

                // The dialog opens only when there are errors; otherwise a message box reports
                // that none were found.
                if (checkSpellForm.HasSpellErrors())
                {
                    checkSpellForm.ShowDialog(this);
                }
                else
                {
                    MessageBoxPrireNor.Show(Messages.SpellingErrorsNotFound, Messages.CheckSpelling, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }

        protected override void OnClearComments()
        {
            if (this._elementManager.DiagramModel != null)
            {
                using (ControlDialog dialog = new ControlDialog())
                {
                    using (CommentsEliminator eliminator = new CommentsEliminator())
                    {
                        dialog.Text = PrireNor.PM.Resources.UI.Controls.CaptionStrings.DeleteComments;
                        dialog.Control = eliminator;
                        dialog.MaximizeBox = false;
                        dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                        dialog.TextAcceptButton = PrireNor.PM.Resources.UI.Controls.CaptionStrings.CommentsEliminator_Delete;

                        // Comments are deleted only on OK, using the option and time picked in the
                        // eliminator; then every chart updates its comment markers and repaints.
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            this._commentController.DeleteComments(eliminator.Option, eliminator.Time);
                            foreach (DiagramFlowChart flowChart in this._flowchartManager.FlowCharts)
                            {
                                flowChart.ShowHideElementsWithComments();
                                flowChart.Refresh();
                            }
                        }
                    }
                }
            }
        }

        protected override void OnClearFormatting()
        {
            if (this.ActiveDiagram != null)
            {
                // Applies an empty Formatting to every attribute and shows that same empty
                // formatting in the format bar.
                this.ActiveDiagram.ChangeFont(new Formatting(), FormattingAttribute.All, true);
                this.SetFormattingInfo(new Formatting());
            }
        }

        protected override void OnCreateModel(bool createInCollaboration)
        {
            // Related-element comment links are cleared before the save prompt, even if the user
            // then cancels.
            this._commentController.ClearRelatedElements();

            // Unsaved changes trigger a Yes/No/Cancel prompt whose text depends on collaboration.
            // Yes saves first, and a save that ends in Cancel or No aborts creation. No discards
            // the changes, and Cancel aborts.
            if (this._elementManager.DiagramModel != null && this._elementManager.HaveChanged)
            {
                string message = string.Empty;
                if (this._elementManager.DiagramModel.ModelInfo.IsInCollaboration)
                {
                    message = string.Format(Messages.SaveBeforeCloseConfirmCollaboration, Messages.PrireNor_Project);
                }
                else
                {
                    message = string.Format(Messages.SaveProjectConfirm, Messages.PrireNor_Project);
                }

                DialogResult answer = MessageBoxPrireNor.Show(this, message, string.Format(Messages.NewProjectCaption, Messages.PrireNor_Project), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.Yes)
                {
                    DialogResult saveResult = this.Save(this._persistenceManager);
                    if (saveResult == DialogResult.Cancel || saveResult == DialogResult.No)
                    {
                        return;
                    }
                }
                else if (answer == DialogResult.Cancel)
                {
                    return;
                }
            }

            // The old model is cleared, then a new one is created and shown, in that order, so the
            // views never show two models at once.
            this.Clear();
            this._elementManager.CreateDiagramModel();
            this.ShowLoadedModel(this._elementManager.DiagramModel);

            if (this._modelerRuntime.Preferences.AppPrefs.ShowSpellingMistakes)
            {
                this._modelerRuntime.Speller.Spell(this._elementManager.DiagramModel);
            }

            // The find/replace window is pointed at the new model only while it is open and
            // visible.
            if (this._findReplace != null && this._findReplace.Visible)
            {
                this._findReplace.DiagramModel = this._elementManager.DiagramModel;
            }

            if (createInCollaboration)
            {
                // When asked, the new model is shared for collaboration right away.
                this.OnShareModel();
            }

            // The simulation UI reads the collaboration flag after any sharing step above has run.
            this._simulationModeUIManager.ColaborationModeOn = this._elementManager.DiagramModel.ModelInfo.IsInCollaboration;
        }

        protected override void OnDiagramBrowserTabShown()
        {
            // The edit/release button is updated only for collaborative models; simulation buttons
            // and status bar are refreshed either way.
            if (this._elementManager.DiagramModel != null && this._elementManager.DiagramModel.ModelInfo.IsInCollaboration)
            {
                this.UpdateEditReleaseButton();
            }
            this._simulationModeUIManager.EnableOrDisableSimulationButtons(this.ActiveDiagram);
            this.UpdateStatusBarButtons();
        }

        protected override void OnDiagramShown(DiagramFlowChart diagram)
        {
            base.OnDiagramShown(diagram);

            // Navigation history is kept only when the diagram change comes from navigation; any
            // other switch clears it.
            if (!this._isNavigating)
            {
                this.HistoryManager.Clear();
            }

            if (diagram != null)
            {
                diagram.Focus();
                diagram.RefreshExpandedSubProcesses();
                // The stencil adopts the shown diagram's context, which is what OnBeginElementDrag
                // checks element types against.
                this.bpmnStencil.DiagramContext = diagram.DiagramContext;
            }

            this.UpdateEditReleaseButton();
            this._simulationModeUIManager.EnableOrDisableSimulationButtons(diagram);

            if (diagram.EditedDiagram.BPSimData.SimulationLevel != null)
            {
                // The stored simulation level is a string parsed by name into the enum; an unknown
                // name makes Enum.Parse throw ArgumentException. The parsed level is written to
                // the global simulation preferences before the UI is told to update.
                SimulationLevel level = (SimulationLevel)Enum.Parse(typeof(SimulationLevel), diagram.EditedDiagram.BPSimData.SimulationLevel);
                ServiceLocator.GlobalLazyComponentForLegacyCode<ISimulationPreferences>.Service.SimulationLevel = level;
                this._simulationModeUIManager.UpdateSimulationLevel();
            }

            this.UpdateElementPropertiesControl(false);
            this.UpdateStatusBarButtons();
            this.EnableOrDisableFormatBar(diagram);

            // With spelling display on, the diagram shows its mistake icons and repaints.
            if (this._modelerRuntime.Preferences.AppPrefs.ShowSpellingMistakes)
            {
                diagram.ShowSpellingMistakesIcon();
                diagram.Refresh();
            }

            // The simulation ribbon is rebound to the shown diagram's BPSim data and redrawn, so
            // its buttons reflect that diagram's scenarios.
            this._simulationRibbonView.PresentationModelInternal.PublicModel.SimulationData = this.ActiveDiagram.EditedDiagram.BPSimData;
            this._simulationRibbonView.RefreshView();
        }

        protected override void OnDoCommand(string command)
        {
            DiagramFlowChart diagram = this.ActiveDiagram;
            if (diagram != null)
            {
                diagram.DoCommand(command);
                diagram.Focus();
            }
        }

        protected override void OnDocumentTabDoubleClicked(SuperTabItem documentTab)
        {
            // Only editable tabs whose attached control is a diagram can be renamed by
            // double-click.
            EditableTabItem editableTab = documentTab as EditableTabItem;
            if (editableTab != null)
            {
                DiagramFlowChart diagram = editableTab.AttachedControl as DiagramFlowChart;
                if (diagram != null)
                {
                    // Renaming is allowed for non-collaborative models, or in collaboration only
                    // when the diagram is locked to the current user.
                    if (!this._elementManager.DiagramModel.ModelInfo.IsInCollaboration || diagram.EditedDiagram.LockInfo.IsLockedToMe())
                    {
                        editableTab.StartEdit();
                    }
                }
            }
        }

        protected override void OnEasyBPMN()
        {
            // Opens the BPMN documentation link with a fixed token query parameter.
            OS.OpenUrl(string.Format("{0}?token={1}", Links.BPMNDocumentationUrl, "2.5.1.1"));
        }

        protected override void OnEditCategories()
        {
            if (this._elementManager.DiagramModel != null)
            {
                using (ControlDialog dialog = new ControlDialog())
                {
                    using (CommentCategories categoriesControl = new CommentCategories())
                    {
                        // The categories are copied into a new list, so edits in the dialog do not
                        // touch the model until OK is pressed.
                        List<Category> categories = new List<Category>(this._elementManager.DiagramModel.CommentCategories);
                        categoriesControl.Categories = categories;
                        dialog.Text = PrireNor.PM.Resources.UI.Controls.CaptionStrings.Categories;
                        dialog.Control = categoriesControl;
                        dialog.AcceptButton = null;
                        dialog.MaximizeBox = false;
                        dialog.FormBorderStyle = FormBorderStyle.FixedDialog;

                        // On OK the model's categories are replaced by the edited list, persisted,
                        // and the comments reloaded; Cancel leaves the model unchanged.
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            this._elementManager.DiagramModel.CommentCategories.Clear();
                            this._elementManager.DiagramModel.CommentCategories.AddRange(categoriesControl.Categories);
                            this._elementManager.PersistenceManager.PersistCategories(this._elementManager.DiagramModel);
                            this._commentController.RefreshComments();
                        }
                    }
                }
            }
        }

        protected override void OnEditCompanyLogo()
        {
            // When the product is not activated, the activation screen is shown first in a
            // one-button dialog.
            if (!this.ModelerProduct_Activated)
            {
                using (ActivationScreen activationScreen = new ActivationScreen())
                {
                    using (ControlDialog dialog = new ControlDialog())
                    {
                        dialog.Text = PrireNor.PM.Resources.UI.Controls.CaptionStrings.ModelerActivationTitle;
                        dialog.Control = activationScreen;
                        dialog.MaximizeBox = false;
                        dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                        dialog.OneButton();
                        dialog.TextAcceptButton = PrireNor.PM.Resources.UI.Controls.CaptionStrings.Form_CloseButton;
                        dialog.ShowDialog(this);
                    }
                    // The activation result is read after the dialog closes, so an activation done
                    // in that screen unlocks the logo editor in the same call.
                    this.ModelerProduct_Activated = activationScreen.ModelerProduct_Activated;
                }
            }

            // The runtime's activation flag is set from the form's flag every time, whether or not
            // the activation screen was shown.
            this._modelerRuntime.IsModelerActivated = this.ModelerProduct_Activated;

            // The logo editor opens only when activation succeeded; otherwise the method ends
            // without changing the logo.
            if (this.ModelerProduct_Activated)
            {
                using (LogoManager logoManager = new LogoManager())
                {
                    logoManager.DocLogoManager = this._modelerRuntime.DocumentationLogo;
                    using (ControlDialog dialog = new ControlDialog())
                    {
                        dialog.Text = PrireNor.PM.Resources.UI.Controls.CaptionStrings.DocumentationLogo;
                        dialog.Control = logoManager;
                        dialog.MaximizeBox = false;
                        dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                        dialog.OneButton();
                        dialog.TextAcceptButton = PrireNor.PM.Resources.UI.Controls.CaptionStrings.Form_CloseButton;
                        dialog.ShowDialog(this);
                    }
                    // The chosen logo type is stored in the user preferences as its int value.
                    this._modelerRuntime.Preferences.UserPrefs.DocumentationLogoType = (int)logoManager.DocLogoManager.DocLogoType;
                }
            }
        }
    }
}
