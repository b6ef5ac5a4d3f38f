/*
 * Menu and ribbon commands of the main modeler window: saving, sharing, reports, display toggles,
 * validation, undo and zoom, plus helpers that attach, close and dispose diagram tabs. Every
 * command acts on the model held by the element manager and on the open flow charts held by the
 * flow chart manager, which these methods read and update. Display toggles first store the choice
 * in the user or application preferences and then push it to each open flow chart, and
 * AddFlowChart reads those same preferences so that charts opened later match. Closing a document
 * removes its tab, its control and its manager entry before the chart is disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.BusinessLogic.Command;
using PrireNor.PM.Resources.UI;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Controls.Editing;
using PrireNor.PM.UI.Controls.Property;
using PrireNor.PM.UI.Controls.Property.BPMNProperties;
using PrireNor.PM.UI.Controls.Simulation;
using PrireNor.PM.UI.Logic;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Ribbon;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.UI.Controls.Collaboration.Comments;
using PrireNor.PM.UI.Simulation.Controller;

using PrireNor.PM.UI.Controls.Collaboration;
using Crainiate.ERM4;


namespace PrireNor.PM.UI
{
    /// <summary>
    /// PrireNor BPMN Modeler UI Class
    /// </summary>
    public partial class FrmModeler : FrmModelerBase, IView, IMainView, IMenuListener
    {
        #region Methods

        /// <summary>
        /// Saves the current model, choosing the save path by whether the model is shared for
        /// collaboration; nothing happens when no model is loaded.
        /// </summary>
        protected override void OnSave()
        {
            if (_elementManager.DiagramModel != null)
            {
                // A collaboration model is saved with the collaboration filter and false as the
                // second argument, and only while a diagram is active; other models use the
                // default Save overload.
                if (_elementManager.DiagramModel.ModelInfo.IsInCollaboration)
                {
                    if (ActiveDiagram != null)
                    {
                        Save(_persistenceManager, false, SaveModelFilterOptions.CollaborationModel);
                    }
                }
                else
                {
                    this.Save(this._persistenceManager);
                }
            }
        }

        /// <summary>
        /// Saves the whole model, passing true where OnSave passes false, always with the
        /// collaboration filter.
        /// </summary>
        protected override void OnSaveAll()
        {
            // Save all the diagram in the model
            if (this._elementManager.DiagramModel != null)
            {
                this.Save(this._persistenceManager, true, SaveModelFilterOptions.CollaborationModel);
            }
        }

        /// <summary>
        /// A quick clone keeps the model's name and path so they can be restored if the user
        /// cancels.
        /// </summary>
        protected override void OnSaveAs(SaveModelFilterOptions saveModelFilterOption)
        {
            if (_elementManager.DiagramModel != null)
            {
                DiagramModel originalModel = _elementManager.DiagramModel.QuickClone();
                // The path is cleared before saving; the model keeps no path unless the save
                // succeeds or the clone restores it.
                _elementManager.DiagramModel.Path = null;

                DialogResult dialogResult = Save(_persistenceManager, true, saveModelFilterOption);
                // On OK the temporary files that belonged to the model under its old identity are
                // removed and the collaboration controls are shown; any other result puts the old
                // name and path back.
                if (dialogResult == DialogResult.OK)
                {
                    _persistenceManager.DeleteTempFiles(originalModel);
                    ShowHideCollaborationControls(true);
                }
                else
                {
                    _elementManager.DiagramModel.Name = originalModel.Name;
                    _elementManager.DiagramModel.Path = originalModel.Path;
                }
            }
        }

        /// <summary>
        /// Opens the demo link with a fixed token appended as a query parameter.
        /// </summary>
        protected override void OnSeeADemo()
        {
            OS.OpenUrl(string.Format("{0}&token={1}", Links.DemoUrl, "2.5.1.1"));
        }

        /// <summary>
        /// Sending by mail needs a loaded model; with none the command is ignored.
        /// </summary>
        protected override void OnSendByMail(SendOptions sendOptions)
        {
            if (this._elementManager.DiagramModel != null)
            {
                this.SendByEmail(sendOptions);
            }
        }

        /// <summary>
        /// Runs the share wizard, which proposes a .bpmc file named after the model in the user's
        /// Personal folder. For example, a model named Orders is proposed as Orders.bpmc there.
        /// </summary>
        protected override void OnShareModel()
        {
            Controls.Collaboration.Wizards.ShareModelWizard.ShareModelWizardController controller = new Controls.Collaboration.Wizards.ShareModelWizard.ShareModelWizardController();

            controller.Model.Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                            this._elementManager.DiagramModel.Name + ".bpmc");

            using (Controls.Collaboration.Wizards.ShareModelWizard.FrmShareModelWizard dialog = new Controls.Collaboration.Wizards.ShareModelWizard.FrmShareModelWizard(controller))
            {
                DialogResult result = dialog.ShowDialog(this);

                // On OK the model takes its name from the chosen file name without extension and
                // its path from the full path, and is flagged as in collaboration. The flag is set
                // first so the simulation manager, the save and the comments checkbox all see the
                // new state.
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    this._elementManager.DiagramModel.Name = Path.GetFileNameWithoutExtension(controller.Model.Path);
                    this._elementManager.DiagramModel.Path = controller.Model.Path;
                    this._elementManager.DiagramModel.ModelInfo.IsInCollaboration = true;

                    this._simulationModeUIManager.ColaborationModeOn = this._elementManager.DiagramModel.ModelInfo.IsInCollaboration;

                    Save(this._persistenceManager, true, true, true);
                    // The comments checkbox mirrors the collaboration flag, and each chart is told
                    // to show elements with comments and redrawn.
                    chkComments.Checked = this._elementManager.DiagramModel.ModelInfo.IsInCollaboration;
                    OnShowHideElementsWithComments(chkComments.Checked);
                }
            }
        }

        /// <summary>
        /// Shows the attachments list in a fixed, single-button dialog. When the user confirms with
        /// an element selected, the element is located in its diagram and passed on as a validation
        /// message so the usual select-and-show path brings it into view.
        /// </summary>
        protected override void OnShowAttachmentsReport()
        {
            using (ControlDialog dialog = new ControlDialog())
            {
                using (AttachmentsList attachmentsList = new AttachmentsList { DiagramModel = this._elementManager.DiagramModel })
                {
                    dialog.Text = Messages.AttachmentsList;
                    dialog.MaximizeBox = false;
                    dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                    dialog.ShowInTaskbar = false;
                    dialog.OneButton();

                    dialog.Control = attachmentsList;

                    DialogResult result = dialog.ShowDialog();

                    if (result == DialogResult.OK)
                    {
                        GraphicalElementBase element = attachmentsList.SelectedElement;

                        if (element != null)
                        {
                            ValidationMessage message = new ValidationMessage();
                            message.Elements = new List<GraphicalElementBase>();

                            message.Elements.Add(element);

                            Collaboration diagram = null;
                            GraphicalElementBase tempElement;

                            // find in the collaboration
                            foreach (DiagramFlowChart flowChart in this._flowchartManager.FlowCharts)
                            {
                                tempElement = BPMN20ModelUtil.GetElement(flowChart.EditedDiagram, element.Id);
                                if (tempElement != null)
                                {
                                    diagram = flowChart.EditedDiagram;
                                    break;
                                }
                            }

                            // find in the subprocesses
                            if (diagram == null)
                            {
                                foreach (DiagramFlowChart flowChart in this._flowchartManager.FlowCharts)
                                {
                                    foreach (SubProcess subProcess in BPMN20ModelUtil.GetSubProcesses(flowChart.EditedDiagram, true))
                                    {
                                        tempElement = subProcess.GetGraphicalElement(element.Id);
                                        if (tempElement != null)
                                        {
                                            message.SubProcess = subProcess;
                                            diagram = flowChart.EditedDiagram;
                                            break;
                                        }
                                    }
                                }
                            }

                            // When neither search finds the element the diagram stays null, and
                            // OnShowValidationMessage then does nothing.
                            message.Diagram = diagram;

                            this.OnShowValidationMessage(message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches the comment controller to showing all comments before the comments control is
        /// shown.
        /// </summary>
        protected override void OnShowComments(bool forceVisible)
        {
            this._commentController.DisplayAllComments = true;
            this.ShowCommentsControl(forceVisible);
        }

        /// <summary>
        /// Shows element counts for the whole model in a fixed, single-button dialog; the result is
        /// not checked.
        /// </summary>
        protected override void OnShowCountingElementsReport()
        {
            using (ControlDialog dialog = new ControlDialog())
            {
                using (Controls.Property.Controls.CountingElementsControl countingElements = new Controls.Property.Controls.CountingElementsControl())
                {
                    countingElements.DiagramModel = this._elementManager.DiagramModel;

                    dialog.Control = countingElements;
                    dialog.Text = Messages.CountingElementsCaption;
                    dialog.MaximizeBox = false;
                    dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                    dialog.ShowInTaskbar = false;
                    dialog.OneButton();
                    dialog.ShowDialog();
                }
            }
        }

        protected override void OnShowDiagram(Collaboration diagram)
        {
            this.ShowDiagram(diagram);
        }

        /// <summary>
        /// Needs an active diagram; the dialog shows that diagram's modification history, captioned
        /// with its display name.
        /// </summary>
        protected override void OnShowDiagramInfo()
        {
            if (this.ActiveDiagram == null)
            {
                return;
            }

            using (ControlDialog dialog = new ControlDialog())
            {
                Collaboration diagram = this.ActiveDiagram.EditedDiagram;
                using (DiagramInformation diagramInfo = new DiagramInformation())
                {
                    diagramInfo.ElementManager = _elementManager;
                    diagramInfo.Modifications = diagram.Modifications;

                    dialog.OneButton();
                    dialog.Text = string.Format("{0} - {1}", diagram.DisplayName, PrireNor.PM.Resources.UI.Controls.CaptionStrings.DiagramInfo);
                    dialog.Control = diagramInfo;
                    dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                    dialog.MaximizeBox = false;
                    dialog.Size = new System.Drawing.Size(410, 240);
                    dialog.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Stores the grid choice in user preferences, then applies it to each open chart, skipping
        /// null entries and a null chart list.
        /// </summary>
        protected override void OnShowGridChange(bool showGrid)
        {
            this._modelerRuntime.Preferences.UserPrefs.ShowGrid = showGrid;

            if (this._flowchartManager.FlowCharts != null)
            {
                foreach (DiagramFlowChart flowChart in this._flowchartManager.FlowCharts)
                {
                    if (flowChart != null)
                    {
                        flowChart.DrawGrid = showGrid;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the comment highlighting on every open chart and redraws each one at once.
        /// </summary>
        protected override void OnShowHideElementsWithComments(bool showComments)
        {
            foreach (DiagramFlowChart flowChart in this._flowchartManager.FlowCharts)
            {
                flowChart.ShowElementsWithComments = showComments;
                flowChart.Refresh();
            }
        }

        /// <summary>
        /// Spelling runs over the whole model only when the marks are switched on; switching them
        /// off just hides the marks. The wait cursor covers both the spell check and the redraws.
        /// </summary>
        protected override void OnShowSpellingMistakes(bool showSpellingMistakes)
        {
            Cursor.Current = Cursors.WaitCursor;
            this._modelerRuntime.Preferences.AppPrefs.ShowSpellingMistakes = showSpellingMistakes;

            if (showSpellingMistakes)
            {
                this._modelerRuntime.Speller.Spell(this._elementManager.DiagramModel);
            }
            foreach (DiagramFlowChart flowChart in this._flowchartManager.FlowCharts)
            {
                flowChart.ShowSpellingMistakes = showSpellingMistakes;
                flowChart.Refresh();
            }

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// The base call runs first, then each open chart reapplies its shadow setting under a wait
        /// cursor.
        /// </summary>
        protected override void OnShowShadowForElements(bool showShadow)
        {
            this.Cursor = Cursors.WaitCursor;
            base.OnShowShadowForElements(showShadow);

            foreach (DiagramFlowChart flowChart in this._flowchartManager.FlowCharts)
            {
                flowChart.ShowShadowsForElements();
            }

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// The base call runs even in black-and-white mode, but there the charts are left
        /// untouched, since they draw in one colour.
        /// </summary>
        protected override void OnShowGradientForElements(bool showGradient)
        {
            base.OnShowGradientForElements(showGradient);

            if (this._modelerRuntime.Preferences.UserPrefs.BlackAndWhite)
            {
                return;
            }

            this.Cursor = Cursors.WaitCursor;
            foreach (DiagramFlowChart flowChart in this._flowchartManager.FlowCharts)
            {
                flowChart.ShowGradientForElements();
            }

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Selects the message's elements in the matching flow chart and then brings that chart
        /// forward. A message with a subprocess targets the subprocess chart, and a message without
        /// a diagram is ignored.
        /// </summary>
        protected override void OnShowValidationMessage(ValidationMessage message)
        {
            if (message.Diagram != null)
            {
                if (message.SubProcess == null)
                {
                    DiagramFlowChart flowChart = this.GetFlowChart(message.Diagram);
                    flowChart.SelectElements(message.Elements);
                    this.ShowDiagram(message.Diagram);
                }
                else
                {
                    DiagramFlowChart flowChart = this.GetFlowChart(message.Diagram, message.SubProcess);
                    flowChart.SelectElements(message.Elements);
                    this.ShowDiagram(message.Diagram, message.SubProcess);
                }
            }
        }

        /// <summary>
        /// Turns the welcome-screen preference back on before showing the screen, so it also
        /// appears on later starts.
        /// </summary>
        protected override void OnShowWelcomeScreen()
        {
            this._modelerRuntime.Preferences.UserPrefs.ShowWelcomeScreen = true;
            this.ShowWelcomeScreen();
        }

        /// <summary>
        /// Stores the smart-align choice and applies it to each open chart, skipping null entries
        /// and a null chart list.
        /// </summary>
        protected override void OnSmartAlignChange(bool smartAlign)
        {
            this._modelerRuntime.Preferences.UserPrefs.SmartAlign = smartAlign;

            if (this._flowchartManager.FlowCharts != null)
            {
                foreach (DiagramFlowChart flowChart in this._flowchartManager.FlowCharts)
                {
                    if (flowChart != null)
                    {
                        flowChart.UseSmartAlign = smartAlign;
                    }
                }
            }
        }
        
        /// <summary>
        /// Opens support only for registered users. An unregistered user is asked first; on OK the
        /// reminder date is stamped with today's short date and the registration form is shown.
        /// </summary>
        protected override void OnSupport()
        {
            bool isRegistered = this._modelerRuntime.Preferences.AppPrefs.IsRegistered;
            if (!isRegistered)
            {
                DialogResult result = MessageBoxPrireNor.Show(
                        this,
                        Messages.Support_RegistrationMessage,
                        Messages.ApplicationTitle,
                        MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Asterisk);

                if (result == DialogResult.OK)
                {
                    this._modelerRuntime.Preferences.AppPrefs.RegisterReminderDate = DateTime.Now.ToShortDateString();
                    this.ShowRegisterForm(false, true);
                    // Registration is read again after the form closes, so a user who registers
                    // there reaches the support page at once.
                    isRegistered = this._modelerRuntime.Preferences.AppPrefs.IsRegistered;
                }
            }

            // The user's stored email is passed to the support page as the username query
            // parameter.
            if (isRegistered)
            {
                OS.OpenUrl(string.Format("{0}?username={1}",
                        Links.SupportUrl,
                        this._modelerRuntime.Preferences.AppPrefs.UserEmail));
            }

        }

        protected override void OnTellAFriend()
        {
            OS.OpenUrl(Links.TellFriendUrl);
        }

        /// <summary>
        /// Same registration gate as OnSupport, leading to the templates page.
        /// </summary>
        protected override void OnTemplates()
        {
            bool isRegistered = this._modelerRuntime.Preferences.AppPrefs.IsRegistered;
            if (!isRegistered)
            {
                DialogResult result = MessageBoxPrireNor.Show(
                        this,
                        Messages.Support_RegistrationMessage,
                        Messages.ApplicationTitle,
                        MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Asterisk);

                if (result == DialogResult.OK)
                {
                    this._modelerRuntime.Preferences.AppPrefs.RegisterReminderDate = DateTime.Now.ToShortDateString();
                    this.ShowRegisterForm(false, true);
                    isRegistered = this._modelerRuntime.Preferences.AppPrefs.IsRegistered;
                }
            }

            if (isRegistered)
            {
                OS.OpenUrl(string.Format("{0}?username={1}",
                        Links.TemplatesUrl,
                        this._modelerRuntime.Preferences.AppPrefs.UserEmail));
            }
        }

        /// <summary>
        /// Needs an active diagram with a model and model info; otherwise the toggle is ignored and
        /// no simulation state changes.
        /// </summary>
        protected override void OnToogleSimulationView(bool simulationModeOn)
        {
            if (this.ActiveDiagram == null ||
                this.ActiveDiagram.DiagramModel == null ||
                this.ActiveDiagram.DiagramModel.ModelInfo == null)
            {
                return;
            }

            // Both the simulation controller and the UI manager are pointed at the active diagram
            // before the mode flag changes.
            this._simulationModeUIController.ActiveDiagram = this.ActiveDiagram;

            this._simulationModeUIManager.ActiveDiagram = this.ActiveDiagram;
            this._simulationModeUIManager.SimulationModeOn = simulationModeOn;

            if (simulationModeOn)
            {
                this._simulationModeUIController.EnableSimulationMode();
            }

            // In simulation mode the zoom controls show 100; when leaving it they show the active
            // diagram's own zoom again.
            if (simulationModeOn)
            {
                RefreshZoomControls(100);
            }
            else
            {
                RefreshZoomControls(this.ActiveDiagram.Zoom);
            }
        }

        /// <summary>
        /// Undo is ignored while a label is being edited in the active diagram.
        /// </summary>
        protected override void OnUndo()
        {
            if (this.ActiveDiagram != null && this.ActiveDiagram.IsLabelEditing)
            {
                return;
            }

            if (this._elementManager.UndoList.UndoCommand != null)
            {
                ICommand command = this._elementManager.UndoList.UndoCommand;
                // The flow chart is looked up from the pending undo command, so the chart being
                // redrawn may not be the active one.
                DiagramFlowChart flowChart = this._flowchartManager.GetFlowChart(command);

                // The chart is suspended with a wait cursor during the undo, and the finally block
                // restores the cursor, resumes and refreshes it whether or not DoUndo throws.
                try
                {
                    if (flowChart != null)
                    {
                        flowChart.Suspend();
                        flowChart.Cursor = Cursors.WaitCursor;
                    }

                    this._elementManager.UndoList.DoUndo();
                }
                catch
                {
                }
                finally
                {
                    if (flowChart != null)
                    {
                        flowChart.Cursor = Cursors.Default;
                        flowChart.Resume();
                        flowChart.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Validates only the active diagram. The dialog reflects the worst level found: errors
        /// beat warnings, and warnings beat purely informational messages.
        /// </summary>
        protected override void OnValidateDiagram()
        {
            DiagramFlowChart flowChart = this.ActiveDiagram;

            if (flowChart != null)
            {
                // The validator keeps its results itself; counts are read from it after this call.
                DiagramValidator.Validate(flowChart.EditedDiagram);

                // Validate it
                if (DiagramValidator.TotalMessages > 0)
                {
                    // Whenever there is any message the validator control is opened before the
                    // summary box appears.
                    this.ShowDiagramValidatorControl();

                    if (DiagramValidator.ErrorsCount > 0)
                    {
                        MessageBoxPrireNor.Show(
                                this,
                                Messages.DiagramValidationErrors,
                                Messages.DiagramValidationCaption,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                    }
                    else if (DiagramValidator.WarningsCount > 0)
                    {
                        MessageBoxPrireNor.Show(
                                this,
                                Messages.DiagramValidationWarnings,
                                Messages.DiagramValidationCaption,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                    }
                    else
                    {
                        MessageBoxPrireNor.Show(
                                this,
                                Messages.DiagramValidationInfos,
                                Messages.DiagramValidationCaption,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                    }
                }
                else
                {
                    //Show that everything is ok
                    MessageBoxPrireNor.Show(
                            this,
                            Messages.DiagramValidationOk,
                            Messages.DiagramValidationCaption,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Validates the whole model rather than one diagram, with the same severity order and
        /// model-level wording.
        /// </summary>
        protected override void OnValidateAll()
        {
            DiagramValidator.Validate(this._elementManager.DiagramModel);
            if (DiagramValidator.TotalMessages > 0)
            {
                this.ShowDiagramValidatorControl();

                if (DiagramValidator.ErrorsCount > 0)
                {
                    MessageBoxPrireNor.Show(
                            this,
                            Messages.ModelValidationErrors,
                            Messages.ModelValidationCaption,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                }
                else if (DiagramValidator.WarningsCount > 0)
                {
                    MessageBoxPrireNor.Show(
                            this,
                            Messages.ModelValidationWarnings,
                            Messages.ModelValidationCaption,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBoxPrireNor.Show(
                            this,
                            Messages.ModelValidationInfos,
                            Messages.ModelValidationCaption,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                }

            }
            else
            {
                //Show that everything is ok
                MessageBoxPrireNor.Show(
                        this,
                        Messages.ModelValidationOk,
                        Messages.ModelValidationCaption,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Shows lock details for the active diagram in a single-button dialog, then re-reads
        /// read-only state, the edit/release button and the simulation buttons after the dialog
        /// closes.
        /// </summary>
        protected override void OnWarningControlLinkClick(MarkupLinkClickEventArgs e)
        {
            using (ControlDialog dialog = new ControlDialog())
            {
                using (DiagramLockInfo diagramLockInfo = new DiagramLockInfo())
                {
                    diagramLockInfo.ElementManager = this._elementManager;
                    diagramLockInfo.Diagram = this.ActiveDiagram.EditedDiagram;
                    dialog.Text = PrireNor.PM.Resources.UI.Controls.CaptionStrings.PrireNorProcessModeler_Title;
                    dialog.Control = diagramLockInfo;
                    dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                    dialog.MaximizeBox = false;
                    dialog.Size = new Size(440, 240);
                    dialog.OneButton();
                    dialog.ShowDialog();

                    this.UpdateIsReadOnlyProperty(this.ActiveDiagram.EditedDiagram);
                    this.UpdateEditReleaseButton();
                    this._simulationModeUIManager.EnableOrDisableSimulationButtons(this.ActiveDiagram);
                }
            }
        }


        /// <summary>
        /// Steps the active diagram's zoom in or out; without an active diagram nothing happens.
        /// </summary>
        protected override void OnZoom(bool zoomIn)
        {
            var diagram = this.ActiveDiagram;
            if (diagram != null)
            {
                diagram.DoZoom(zoomIn);
            }
        }

        /// <summary>
        /// In simulation mode the zoom text goes to the simulation manager instead of the active
        /// diagram.
        /// </summary>
        protected override void OnZoom(string sZoom)
        {
            if (this._simulationModeUIManager.SimulationModeOn)
            {
                this._simulationModeUIManager.DoZoom(sZoom);
            }
            else
            {
                var diagram = this.ActiveDiagram;
                if (diagram != null)
                {
                    diagram.DoZoom(sZoom);
                }

            }

        }

        /// <summary>
        /// Applies zoom to every chart in the dictionary, matching a key first to a diagram chart
        /// and then to a subprocess chart; unmatched keys are skipped.
        /// </summary>
        protected override void OnZoomAllCharts(Dictionary<Guid, float> zoomDictionary, string sZoom)
        {
            this.SuspendLayout();
            foreach (KeyValuePair<Guid, float> kvp in zoomDictionary)
            {
                DiagramFlowChart fc = this._flowchartManager.GetFlowChart(kvp.Key);
                if (fc == null)
                    fc = this._flowchartManager.GetSubProcessFlowChart(kvp.Key);
                if (fc != null)
                {
                    // Each chart is first given the active diagram's size.
                    fc.Size = this.ActiveDiagram.Size;
                    // A non-null zoom text overrides the per-chart values; otherwise each chart
                    // gets its own stored value as text. For example, an entry holding 150 with a
                    // null zoom text zooms that chart to "150".
                    if (sZoom != null)
                        fc.DoZoom(sZoom);
                    else
                        fc.DoZoom(kvp.Value.ToString());
                }
            }
            this.ResumeLayout();
        }

        #region Aux Methods
        /// <summary>
        /// Prepares a new flow chart and adds it to the view manager. It receives the shared
        /// managers and the speller, and takes its grid, alignment, spelling and colour settings
        /// from the preferences, so it matches charts already open. A null chart is ignored.
        /// </summary>
        protected virtual void AddFlowChart(DiagramFlowChart flowChart)
        {
            if (flowChart == null)
            {
                return;
            }
            // Initialize flow chart properties
            flowChart.ProjectManager = this._flowchartManager;
            flowChart.PersistenceManager = this._persistenceManager;
            flowChart.CommentsController = this._commentController;

            flowChart.Speller = this._modelerRuntime.Speller;

            flowChart.Dock = DockStyle.Fill;
            flowChart.AllowDrop = true;
            flowChart.AutoScroll = true;
            flowChart.DrawGrid = this._modelerRuntime.Preferences.UserPrefs.ShowGrid;

            flowChart.UseSmartAlign = this._modelerRuntime.Preferences.UserPrefs.SmartAlign;
            flowChart.AlignGrid = this._modelerRuntime.Preferences.UserPrefs.AlignGrid;

            // Comments are highlighted only when the model is in collaboration and the comments
            // checkbox is ticked.
            flowChart.ShowElementsWithComments = this._elementManager.DiagramModel.ModelInfo.IsInCollaboration && this.chkComments.Checked;
            flowChart.ShowSpellingMistakes = this._modelerRuntime.Preferences.AppPrefs.ShowSpellingMistakes;

            // In black-and-white mode the chart is switched to a one-colour black view.
            if (this._modelerRuntime.Preferences.UserPrefs.BlackAndWhite)
            {
                flowChart.SetOneColorView(Color.Black);
            }

            // Add the control in the right position
            this._viewManager.AddView(flowChart);

            // Attach Controller events
            flowChart.AddingToPalette += new EventHandler<BpmnElementEventArgs<BaseElement>>(this.OnAddingToPalette);
            flowChart.CallingRedo += new EventHandler(this.OnDiagramCallingRedo);
            flowChart.CallingUndo += new EventHandler(this.OnDiagramCallingUndo);
            flowChart.ClosingFlowChart += new EventHandler(this.OnDiagramClosingFlowChart);
            flowChart.DragEnter += new DragEventHandler(this.FrmModeler_DragEnter);
            flowChart.DragDrop += new DragEventHandler(this.FrmModeler_DragDrop);
            flowChart.GotFocus += new EventHandler(this.OnDiagramGotFocus);
            flowChart.MouseUp += new MouseEventHandler(this.OnDiagramMouseUp);
            flowChart.ShowElementComments += new EventHandler<GraphicalElementEventArgs>(this.OnShowElementComments);

            flowChart.ShowingElementProperties += new EventHandler<BpmnElementEventArgs<BaseElement>>(this.OnDiagramShowingElementProperties);
            flowChart.SubProcessEdit += new ElementEventHandler(this.OnDiagramSubProcessEdit);
            flowChart.ZoomChanged += new EventHandler(this.OnDiagramZoomChanged);
        }

        /// <summary>
        /// Records the model's path as a recent project and refreshes the recent list; a model
        /// without a path is not recorded.
        /// </summary>
        protected virtual void AddRecentProject()
        {
            if (!String.IsNullOrEmpty(this._elementManager.DiagramModel.Path))
            {
                this._modelerRuntime.Preferences.AppPrefs.AddRecentProject(this._elementManager.DiagramModel.Path);
                List<RecentProject> items = this.CreateRecentProjectsListFromSettings();
                this.ShowRecentProjects(items);
            }
        }


        /// <summary>
        ///     Close all documets and clear the diagram browser
        /// </summary>
        protected void Clear()
        {
            // The diagram browser tab is selected before the other tabs are removed.
            this.TabControlDocuments.SelectedTab = this.TabItemDiagramBrowser;
            this.Refresh();

            // Clean the temporal models
            if (this._elementManager.DiagramModel != null)
            {
                this._persistenceManager.DeleteTempFiles(this._elementManager.DiagramModel);
            }

            this._elementManager.DiagramModel = null;

            // Clear the visual control
            int tabCount = this.TabControlDocuments.Tabs.Count - 2;
            while (tabCount >= 0)
            {
                this.TabControlDocuments.Tabs.RemoveAt(tabCount);
                tabCount = this.TabControlDocuments.Tabs.Count - 2;
            }

            // Free resources
            foreach (DiagramFlowChart flowChart in this._flowchartManager.FlowCharts)
            {
                this.DisposeFlowChart(flowChart);
            }

            this._flowchartManager.Clear();
            this.DiagramBrowser.Clear();
            DiagramValidator.Clear();
        }

        /// <summary>
        ///     Close all flow chart documents
        /// </summary>
        protected void CloseAllDocuments()
        {
            this.CloseAllDocumentsBut(null);
        }

        /// <summary>
        ///     Close all flow chart documents but not the one with the passed identification number
        /// </summary>
        /// <param name="butDocumentId">Identification number</param>
        protected void CloseAllDocumentsBut(string butDocumentId)
        {
            DiagramFlowChart[] flowCharts = this._flowchartManager.FlowCharts;

            // Tab layout is suspended around the whole loop and resumed once at the end.
            this.TabControlDocuments.SuspendLayout();
            foreach (DiagramFlowChart flowChart in flowCharts)
            {
                string id = flowChart.EditedSubProcess == null ?
                    flowChart.EditedDiagram.Id.ToString() :
                    flowChart.EditedSubProcess.Id.ToString();

                if (string.IsNullOrEmpty(butDocumentId) || string.Compare(butDocumentId, id) != 0)
                {
                    CloseDocument(id);
                }
            }

            this.TabControlDocuments.ResumeLayout();
        }

        /// <summary>
        ///     Close flow chart document identified by the passed document identification
        /// </summary>
        /// <param name="documentId">Document identification</param>
        protected void CloseDocument(string documentId)
        {
            // Nothing happens when no tab matches the id. Otherwise the tab and its control are
            // removed from the tab control, the chart is dropped from the manager, and it is
            // disposed last.
            EditableTabItem tabItem = GetDocumentTabItem(documentId);

            if (tabItem != null)
            {
                DiagramFlowChart flowChart = tabItem.AttachedControl as DiagramFlowChart;

                this.TabControlDocuments.Tabs.Remove(tabItem);
                this.TabControlDocuments.Controls.Remove(flowChart);

                this.TabControlDocuments.Refresh();

                // Free controls
                this._flowchartManager.Remove(flowChart);
                DisposeFlowChart(flowChart);
            }
        }

        /// <summary>
        ///     Create a list of recent projects based on the settings
        /// </summary>
        /// <returns><see cref="RecentProject"/></returns>
        protected virtual List<RecentProject> CreateRecentProjectsListFromSettings()
        {
            // Builds recent-project entries from stored paths, each with a formatted file name
            // without extension as text and a formatted directory as location, keeping at most 10.
            // For example, 12 stored paths yield the first 10 in stored order.
            List<RecentProject> items = new List<RecentProject>();
            List<string> paths = this._modelerRuntime.Preferences.AppPrefs.RecentProjects;

            RecentProject rp;

            //Replace with links
            foreach (string path in paths)
            {
                rp = new RecentProject();
                rp.Id = path;
                rp.Text = GetFormattedFileName(Path.GetFileNameWithoutExtension(path));
                rp.Location = GetFormattedFileName(Path.GetDirectoryName(path));

                items.Add(rp);
                if (items.Count == 10)
                {
                    break;
                }
            }

            return items;
        }
        #endregion

        #endregion
    }
}
