/*
 * Menu-command handlers on the main modeler form. They open editing dialogs, export the open model
 * to other formats, launch an external studio, and move between diagrams. The handlers share state
 * through three objects. _elementManager holds the current DiagramModel and its HaveChanged dirty
 * flag. _persistenceManager writes locks, performers and settings back. _modelerRuntime supplies
 * preferences, configuration and the log. Modal dialogs are created in using blocks and disposed
 * when they close, while the find/replace window is kept in _findReplace and reused. The import
 * and export handlers catch exceptions, log them and show the message to the user instead of
 * rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Permissions;
using System.Windows.Forms;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.BusinessLogic.Visio;
using PrireNor.PM.Persistence.Interop;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Property;
using PrireNor.PM.UI.Controls.Property.Controls;
using PrireNor.PM.UI.Controls.CustomArtifacts;
using PrireNor.PM.UI.Controls.ModelerOptions;
using PrireNor.PM.UI.Logic;
using Crainiate.ERM4;

namespace PrireNor.PM.UI
{
    public partial class FrmModeler : FrmModelerBase, IView, IMainView, IMenuListener
    {
        #region Menu commands
        /// <summary>
        /// Opens the custom artifact type manager as a modal dialog, passing in the runtime's type
        /// list, the current model and the persistence manager. The DialogResult is not checked, so
        /// after the dialog closes the stencil buttons are always rebuilt from the runtime list and
        /// the artifacts are refreshed, whether the user confirmed or cancelled.
        /// </summary>
        protected override void OnEditCustomArtifactTypes()
        {
            using (FrmCustomArtifactTypesManager frm = new FrmCustomArtifactTypesManager())
            {
                frm.CustomArtifactTypeManager = this._modelerRuntime.CustomArtifactTypes;
                frm.Model = this._elementManager.DiagramModel;
                frm.PersistenceManager = this._persistenceManager;

                frm.ShowDialog();
                this.bpmnStencil.ResetCustomArtifactButtons(_modelerRuntime.CustomArtifactTypes.CustomArtifactTypes);

                this.RefreshCustomArtifacts();
            }
        }

        /// <summary>
        /// Seeds the options control from the current preferences and shows it in a fixed-border
        /// dialog owned by this form. On OK it applies only the settings whose change flag is set.
        /// ResetOptionsChangeState runs after every value has been seeded, so whatever change state
        /// it resets includes these initial assignments.
        /// </summary>
        protected override void OnEditModelerOptions()
        {
            using (OptionsScreen optionsScreenControl = new OptionsScreen())
            {
                optionsScreenControl.DocLogoManager = _modelerRuntime.DocumentationLogo;
                // These handlers let the options screen trigger logo changes, property import and
                // export, artifact management and element size customization while the dialog is
                // still open. Their effects happen immediately, not only when OK is pressed.
                optionsScreenControl.DocumentationLogoChanged += new EventHandler(OptionsScreenControl_DocumentationLogoChanged);
                optionsScreenControl.ExportCustomProperties += new EventHandler(this.OptionsScreenControl_ExportCustomProperties);
                optionsScreenControl.ImportCustomProperties += new EventHandler(this.OptionsScreenControl_ImportCustomProperties);
                optionsScreenControl.CustomArtifactsManagement += new EventHandler(this.OptionsScreenControl_CustomArtifactsManagement);
                optionsScreenControl.BpmnElementSizeCustomization += new EventHandler(this.optionsScreenControl_BpmnElementSizeCustomization);
                optionsScreenControl.SelectedLanguageOption = this._modelerRuntime.Preferences.UserPrefs.Culture;
                optionsScreenControl.SelectedUserMode = this._modelerRuntime.Preferences.UserPrefs.UserMode;
                optionsScreenControl.SelectedVisualStyle = (PrireNor.PM.UI.Controls.EVisualStyle)_modelerRuntime.Preferences.UserPrefs.VisualStyle;
                optionsScreenControl.SelectedStyleColor = _modelerRuntime.Preferences.UserPrefs.StyleColor;
                optionsScreenControl.SelectedWordTemplate = _modelerRuntime.Preferences.UserPrefs.SelectedWordTemplate;
                optionsScreenControl.DefaultElementFont = _modelerRuntime.ElementConfiguration.ElementFont;
                optionsScreenControl.WarnChangeElementType = _modelerRuntime.Preferences.AppPrefs.WarnBeforeChangeElementType;
                optionsScreenControl.ResetOptionsChangeState();

                using (ControlDialog form = new ControlDialog())
                {
                    form.Text = Resources.UI.Controls.CaptionStrings.PrireNorModelerOptions;
                    form.Control = optionsScreenControl;
                    form.MaximizeBox = false;
                    form.FormBorderStyle = FormBorderStyle.FixedDialog;

                    // Passing this form as owner keeps the options dialog modal over it. If the
                    // result is anything other than OK, every choice made in the dialog is
                    // discarded. Actions already fired through the events wired above are not
                    // undone.
                    if (form.ShowDialog(this) == DialogResult.OK)
                    {
                        // check to determine if the language needs to be set
                        if (optionsScreenControl.SelectedLanguageOptionHasChanges)
                        {
                            this.OnSetLanguage(optionsScreenControl.SelectedLanguageOption, true);
                        }

                        // check to determine if the mode needs to be set
                        if (optionsScreenControl.SelectedUserModeHasChanges)
                        {
                            this.OnSetMode(optionsScreenControl.SelectedUserMode);
                        }

                        //check to determine if the visual style/color needs to be set
                        if (optionsScreenControl.SelectedVisualStyleHasChanges)
                        {
                            this.OnSetStyle((PrireNor.PM.BusinessEntities.UI.Common.EVisualStyle)optionsScreenControl.SelectedVisualStyle, optionsScreenControl.SelectedStyleColor);
                        }

                        if (optionsScreenControl.SelectedWordTemplateHasChanges)
                        {
                            // The SelectedWordTemplate and WarnChangeElementType settings are
                            // written straight into the preferences objects. Language, mode and
                            // style instead go through their On… methods.
                            this._modelerRuntime.Preferences.UserPrefs.SelectedWordTemplate = optionsScreenControl.SelectedWordTemplate;
                        }

                        if (optionsScreenControl.WarnChangeElementTypeChanged)
                        {
                            this._modelerRuntime.Preferences.AppPrefs.WarnBeforeChangeElementType = optionsScreenControl.WarnChangeElementType;
                        }

                        // The new font goes into the shared element configuration and then onto
                        // the active diagram (when one is open), so that diagram redraws with it straight away.
                        if (optionsScreenControl.DefaultElementFontChanged)
                        {
                            this._modelerRuntime.ElementConfiguration.ElementFont = optionsScreenControl.DefaultElementFont;

                            if (this.ActiveDiagram != null)
                                this.ActiveDiagram.ElementsFont = this._modelerRuntime.ElementConfiguration.ElementFont;
                            // Keeps the toolbar font combos consistent with the new default font.
                            this.RefreshFontCombos();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Edits the model's participant list in a modal dialog and does nothing when no model is
        /// open. The Resources collection is cast to List&lt;Resource&gt;, so its runtime type must
        /// be exactly that list type, or the cast throws InvalidCastException.
        /// </summary>
        protected override void OnEditParticipants()
        {
            if (_elementManager.DiagramModel != null)
            {
                using (ParticipantsList participantsControl = new ParticipantsList())
                {
                    // Set participants list
                    participantsControl.Value = (List<Resource>)_elementManager.DiagramModel.Resources;

                    using (ControlDialog form = new ControlDialog())
                    {
                        form.Text = Resources.UI.Messages.ParticipantsCaption;
                        form.Control = participantsControl;
                        form.MaximizeBox = false;
                        form.FormBorderStyle = FormBorderStyle.FixedDialog;

                        // Only OK applies the edits. The model's list is cleared and refilled in
                        // place rather than replaced, so any other holder of the same list object
                        // sees the new contents.
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            // Update Participants
                            ((List<Resource>)_elementManager.DiagramModel.Resources).Clear();
                            ((List<Resource>)_elementManager.DiagramModel.Resources).AddRange(participantsControl.Value);
                            // The facade is resolved from the service locator on each call. It
                            // pushes the changed resources and removed roles through the model.
                            // Performers are then persisted, the model is marked dirty, and the
                            // property panel is refreshed.
                            Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IBpmn20UtilFacade>.Service.UpdateModelResourcesChanged(_elementManager.DiagramModel, participantsControl.ResourcesChanged);
                            Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IBpmn20UtilFacade>.Service.UpdateModelResourcesRemoved(_elementManager.DiagramModel, participantsControl.ResourceRolesRemoved);
                            _elementManager.PersistenceManager.PersistPerformers(_elementManager.DiagramModel);

                            _elementManager.HaveChanged = true;
                            UpdateElementPropertiesControl(false);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Toggles the edit lock on the active diagram of a collaboration model. DiagramModel is
        /// dereferenced without a null check, so a model must be open. If the diagram is locked by
        /// another user, neither branch changes anything and create stays false, but the spelling
        /// pass below still runs.
        /// </summary>
        protected override void OnEditReleaseDiagram()
        {
            if (_elementManager.DiagramModel.ModelInfo.IsInCollaboration && this.ActiveDiagram != null)
            {
                Collaboration collabClone = this.ActiveDiagram.EditedDiagram;
                bool create = false;

                // Check if diagram is available
                if (collabClone.LockInfo.IsLocked)
                {
                    // Only lock from the same user
                    if (collabClone.LockInfo.IsLockedToMe())
                    {
                        // Check changes
                        if (collabClone.HasChanged)
                        {
                            // Releasing a diagram that has unsaved changes first saves the
                            // collaboration model. Any result other than OK, such as cancel or
                            // failure, returns immediately, keeping the lock and skipping the
                            // spelling pass.
                            DialogResult dResult = Save(_persistenceManager, false, SaveModelFilterOptions.CollaborationModel);
                            if (dResult != DialogResult.OK)
                            {
                                return;
                            }
                        }

                        // Unlock
                        collabClone.LockInfo.IsLocked = false;
                        // UserName is overwritten with the current user even on release, so the
                        // lock record names the last user who held it.
                        collabClone.LockInfo.UserName = UserInfo.CurrentUserName;

                        // Persists the lock change first, then updates the edit/release button and
                        // the simulation buttons, so the UI reflects the stored lock state.
                        _persistenceManager.PersistDiagramLockInfo(_elementManager.DiagramModel, collabClone);
                        this.UpdateEditReleaseButton();
                        _simulationModeUIManager.EnableOrDisableSimulationButtons(ActiveDiagram);
                        create = true;
                    }
                }
                else
                {
                    // Check new version
                    if (collabClone.HasNewVersion)
                    {
                        // A newer stored version must be loaded before locking. Answering No
                        // leaves the diagram unlocked and untouched.
                        if (MessageBoxPrireNor.Show(this, Resources.UI.Messages.LoadDiagramForEditConfirmation, Resources.UI.Messages.ApplicationTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        {
                            return;
                        }

                        // Load new model
                        collabClone = _persistenceManager.LoadDiagram(_elementManager.DiagramModel, collabClone.Id);
                        // A null result from LoadDiagram aborts the whole operation without taking
                        // a lock.
                        if (collabClone == null)
                        {
                            return;
                        }

                        // The reloaded diagram replaces collabClone, so the lock set below and
                        // UpdateIsReadOnlyProperty apply to the fresh instance, not the stale
                        // clone.
                        RefreshDiagramFlowCharts(collabClone);
                    }

                    // Lock diagram and refreh clone
                    collabClone.LockInfo.IsLocked = true;
                    // LockDate uses local time from DateTime.Now, not UTC.
                    collabClone.LockInfo.LockDate = DateTime.Now;
                    collabClone.LockInfo.UserName = UserInfo.CurrentUserName;

                    _persistenceManager.PersistDiagramLockInfo(_elementManager.DiagramModel, collabClone);
                    this.UpdateEditReleaseButton();
                    _simulationModeUIManager.EnableOrDisableSimulationButtons(ActiveDiagram);
                    create = true;
                }

                // Check if the user has activated the spell corrector
                if (_modelerRuntime.Preferences.AppPrefs.ShowSpellingMistakes)
                {
                    _modelerRuntime.Speller.Spell(_elementManager.DiagramModel);
                    this.ActiveDiagram.ShowSpellingMistakesIcon();
                    this.ActiveDiagram.Refresh();
                }

                // Refresh properties
                if (create)
                {
                    // Update the IsReadOnly Property 
                    UpdateIsReadOnlyProperty(collabClone);
                }
            }
        }

        protected override void OnEditUserProfile()
        {
            // Shows the profile of the user the runtime reports as current.
            this.ShowUserProfile(this._modelerRuntime.User.CurrentUser.Name);
        }

        /// <summary>
        /// The LinkDemand for FullTrust requires every direct caller to be fully trusted under code
        /// access security. The method checks for an installed studio. If one is found, it writes a
        /// temporary copy of the model and starts the studio executable to import it; otherwise it
        /// opens a download link.
        /// </summary>
        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        protected override void OnExecuteProcess()
        {
            if (this._elementManager.DiagramModel != null)
            {
                bool installed = false;
                string originalPath = null;

                try
                {
                    string studioExecutable = null;
                    string installationFolder = null;
                    string version = null;
                    // The ref arguments receive the executable path and installation folder used
                    // when starting the process below.
                    installed = PrireNor.PM.BusinessLogic.Util.OS.IsPrireNorXpressOrStandardInstalled(this._elementManager.DiagramModel.Path, ref studioExecutable, ref installationFolder, ref version);

                    if (installed)
                    {
                        // Persist a temporary copy of the model to be imported
                        originalPath = this._elementManager.DiagramModel.Path;
                        // Example: for a model named Orders, the copy is written to
                        // DiagramModel.TEMP_PATH + "Orders.bpm".
                        string tempPath = DiagramModel.TEMP_PATH + this._elementManager.DiagramModel.Name + ".bpm";
                        this._elementManager.DiagramModel.Path = tempPath;
                        ((IModelPersistenceManager<DiagramModel, ElementType>)this._persistenceManager).Persist(this._elementManager.DiagramModel, 2);

                        using (System.Diagnostics.Process pr = new System.Diagnostics.Process())
                        {
                            pr.StartInfo.FileName = studioExecutable;
                            // The path is wrapped in quotes so a path containing spaces reaches
                            // the executable as a single argument.
                            pr.StartInfo.Arguments = string.Format("/import \"{0}\"", this._elementManager.DiagramModel.Path);
                            // The working directory is the Studio subfolder of the installation
                            // folder returned by the check.
                            pr.StartInfo.WorkingDirectory = Path.Combine(installationFolder, "Studio");
                            this._elementManager.DiagramModel.Path = originalPath;
                            // Disposing the Process object at the end of the using block releases
                            // only the handle; the started studio keeps running.
                            pr.Start();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A model not saved yet has no path, so installed (not originalPath) tells
                    // whether Path was switched to the temporary copy.
                    if (installed)
                    {
                        this._elementManager.DiagramModel.Path = originalPath;
                    }

                    _modelerRuntime.Log.LogException(ex);
                }

                // installed is still false when the check returned false or threw before assigning
                // it. In both cases the download page opens.
                if (!installed)
                {
                    PrireNor.PM.BusinessLogic.Util.OS.OpenUrl(Resources.UI.Links.DownloadPrireNorXpress);
                }
            }
        }

        /// <summary>
        /// Writes the model's extended attributes to an XML file chosen by the user. The default
        /// file name is the model name. Failures are logged and shown under the export-template
        /// caption.
        /// </summary>
        protected override void OnExportCustomProperties()
        {
            if (this._elementManager.DiagramModel != null)
            {
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    dialog.Title = PrireNor.PM.Resources.UI.Messages.ExportPropertiesCaption;
                    dialog.Filter = PrireNor.PM.Resources.UI.Messages.XmlFileDialogFilter;
                    dialog.FileName = this._elementManager.DiagramModel == null ? string.Empty : this._elementManager.DiagramModel.Name;

                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            this._modelerRuntime.ExtendedAttributes.ExportExtendedAttributes(this._elementManager.DiagramModel.ExtendedAttributes, dialog.FileName);
                        }
                        catch (Exception ex)
                        {
                            this._modelerRuntime.Log.LogException(ex);

                            MessageBoxPrireNor.Show(
                                this,
                                ex.Message,
                                Resources.UI.Messages.ExportTemplateCaption,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exports the model to a .vsd file chosen by the user, behind a progress dialog. The wait
        /// cursor is set only after a file is picked. The finally block restores the default cursor
        /// on every exit, including the early return after a reported failure.
        /// </summary>
        protected override void OnExportToVisio()
        {
            if (this._elementManager.DiagramModel != null)
            {
                try
                {
                    using (SaveFileDialog dialog = new SaveFileDialog())
                    {
                        dialog.Title = PrireNor.PM.Resources.UI.Messages.ExportVisioFileCaption;
                        dialog.Filter = PrireNor.PM.Resources.UI.Messages.VisioFileDialogFilter;
                        // Example: a model named Orders suggests Orders.vsd.
                        dialog.FileName = string.Format("{0}.vsd", this._elementManager.DiagramModel.Name);
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            // Change the cursor
                            this.Cursor = Cursors.WaitCursor;
                            
                            // export to visio
                            using (ProgressForm form = new ProgressForm())
                            {
                                form.ProgressText = Resources.UI.Messages.VisioExporting;
                                // ProgressForm runs this delegate and hands it a progress tracker.
                                // Each run creates its own VisioManager that reports progress
                                // through that tracker. The lambda captures dialog, which is still
                                // alive because the progress form completes inside the using
                                // block.
                                form.ProcessMethod = (tracker) =>
                                {
                                    VisioManager visioManager = new VisioManager();
                                    visioManager.ProgressTracker = tracker;
                                    visioManager.ExportModel(this._elementManager.DiagramModel, dialog.FileName);
                                };

                                form.ShowDialog();

                                // Failures during the export are reported through Failed and
                                // Exception rather than thrown here. This path logs the error,
                                // shows it, and returns before the success message.
                                if (form.Failed && form.Exception != null)
                                {
                                    this._modelerRuntime.Log.LogException(form.Exception);

                                    MessageBoxPrireNor.Show(
                                        this,
                                        string.Format(Resources.UI.Messages.VisioExportError, form.Exception.Message),
                                        Resources.UI.Messages.ExportVisioFileCaption,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Hand);

                                    return;
                                }
                            }
                            
                            // show success message
                            MessageBoxPrireNor.Show(
                                this,
                                Resources.UI.Messages.VisioExportSuccess,
                                Resources.UI.Messages.ExportVisioFileCaption,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Catches exceptions raised outside the progress form, for example by the save
                    // dialog or by the progress form itself.
                    this._modelerRuntime.Log.LogException(ex);

                    // show error message
                    MessageBoxPrireNor.Show(
                        this,
                        string.Format(Resources.UI.Messages.VisioExportError, ex.Message),
                        Resources.UI.Messages.ExportVisioFileCaption,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);

                }
                finally
                {
                    // restore the cursor
                    this.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Saves the active diagram as an image, then opens the saved file with the shell's default
        /// application. A fully trusted direct caller is demanded because of Process.Start. Without
        /// an open model or an active diagram, it returns without showing a dialog.
        /// </summary>
        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        protected override void OnExportToImage()
        {
            if (this._elementManager.DiagramModel != null)
            {
                DiagramFlowChart flowChart = this.ActiveDiagram;
                if (flowChart == null)
                {
                    return;
                }

                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    dialog.Title = PrireNor.PM.Resources.UI.Messages.SaveDiagramImageCaption;
                    dialog.FileName = this._elementManager.DiagramModel.Name;
                    // The filter order is PNG, JPEG, BMP, SVG. The format is later chosen from the
                    // file extension, not from the selected filter index.
                    dialog.Filter = string.Format("{0}|{1}|{2}|{3}", Resources.UI.Messages.SavePngDialogFilter, Resources.UI.Messages.SaveJpegDialogFilter, Resources.UI.Messages.SaveBmpDialogFilter, Resources.UI.Messages.SaveSvgDialogFilter);

                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        // The current renderer is kept so it can be put back after the save, both
                        // on success and in the catch block.
                        IRender render = flowChart.Render;

                        try
                        {
                            // Clears the selection so selection marks do not appear in the image.
                            // The logo is enabled only when the application type is BPM, and a new
                            // Render is used just for the save.
                            flowChart.SelectElements(false);

                            flowChart.UsePrireNorLogo = this._modelerRuntime.ApplicationType == ApplicationType.BPM;
                            flowChart.SetRender(new Render());

                            SaveFormat format;
                            // The extension is compared after ToLower, so "A.PNG" is saved as PNG.
                            // Any other ending, such as ".bmp" or ".jpeg", falls through to BMP.
                            if (dialog.FileName.ToLower().EndsWith(".png"))
                            {
                                format = SaveFormat.PNG;
                            }
                            else if (dialog.FileName.ToLower().EndsWith(".jpg"))
                            {
                                format = SaveFormat.JPG;
                            }
                            else if (dialog.FileName.ToLower().EndsWith(".svg"))
                            {
                                format = SaveFormat.SVG;
                            }
                            else
                            {
                                format = SaveFormat.BMP;
                            }

                            flowChart.Save(dialog.FileName, format);
                            flowChart.SetRender(render);

                            System.Diagnostics.Process.Start(dialog.FileName);
                        }
                        catch (Exception ex)
                        {
                            this._modelerRuntime.Log.LogException(ex);
                            // If Process.Start throws after the renderer was already restored,
                            // this sets the same renderer again, which leaves the state unchanged.
                            flowChart.SetRender(render);

                            MessageBoxPrireNor.Show(
                                this,
                                ex.Message,
                                Resources.UI.Messages.SaveDiagramImageCaption,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exports the model into a folder chosen by the user, through an InteropManager in XPDL
        /// mode. The confirmation message includes the selected path.
        /// </summary>
        protected override void OnExportToXpdl()
        {
            if (this._elementManager.DiagramModel != null)
            {
                using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                {
                    dialog.Description = string.Format(Resources.UI.Messages.ExportProjectCaption, Resources.UI.Messages.PrireNor_Project);
                    dialog.ShowNewFolderButton = true;

                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            InteropManager interopManager = new InteropManager(InteropMode.XPDL);
                            interopManager.export(this._elementManager.DiagramModel, dialog.SelectedPath);

                            MessageBoxPrireNor.Show(this,
                                string.Format(Resources.UI.Messages.ExportProjectToXpdlOk, Resources.UI.Messages.PrireNor_Project, dialog.SelectedPath),
                                string.Format(Resources.UI.Messages.ExportProjectCaption, Resources.UI.Messages.PrireNor_Project),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);
                        }
                        catch (Exception ex)
                        {
                            this._modelerRuntime.Log.LogException(ex);

                            MessageBoxPrireNor.Show(
                                this,
                                ex.Message,
                                string.Format(Resources.UI.Messages.ExportProjectCaption, Resources.UI.Messages.PrireNor_Project),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                        }
                    }
                }
            }
        }

        protected override void OnFeedback()
        {
            // Opens the feedback link with the system handler.
            OS.OpenUrl(Resources.UI.Links.FeedbackUrl);
        }

        /// <summary>
        /// Shows the single, reusable find/replace window in either find or replace mode. The
        /// window is created hidden on first use, and its two events are wired only then, so
        /// repeated calls never attach duplicate handlers.
        /// </summary>
        protected override void OnFind(bool find)
        {
            if (_findReplace == null)
            {
                _findReplace = new FindReplaceForm();
                // The position depends only on this form's Width and Height: a 1200×800 form and a
                // 300×200 window give (876, 528).
                _findReplace.Location = new Point(
                    Width - _findReplace.Width - 24,
                    Height - _findReplace.Height - 72);
                _findReplace.Text = Resources.UI.Controls.CaptionStrings.FindAndReplace_Title;
                _findReplace.FormBorderStyle = FormBorderStyle.FixedDialog;

                this._findReplace.ShowElement += new EventHandler(this.OnFindReplaceShowElement);
                this._findReplace.ReplaceText += new EventHandler(this.OnFindReplaceReplaceText);

                _findReplace.Visible = false;
            }

            // Without an open model, the window may be created but is never shown.
            if (_elementManager.DiagramModel != null)
            {
                _findReplace.DiagramModel = _elementManager.DiagramModel;
                _findReplace.IsFind = find;
                // The position is recomputed on each call, so it follows any resizing of the main
                // form since the last call.
                _findReplace.Location = new Point(
                    Width - _findReplace.Width - 24,
                    Height - _findReplace.Height - 72);

                // Show(this) opens the window modeless and owned by this form. The Visible check
                // avoids calling Show again while it is already open.
                if (!_findReplace.Visible)
                {
                    _findReplace.Show(this);
                }
            }
        }

        protected override void OnGenerateAllDocumentation(DocumentationGenerationType format)
        {
            // A new documentation manager is created for each request, with the runtime's logo
            // manager and the IgnoreFormat preference.
            DocumentationManager docManager = _modelerRuntime.CreateDocumentationManager(this._flowchartManager, this);
            docManager.DocLogoManager = _modelerRuntime.DocumentationLogo;
            docManager.ExportAllDocumentation(this._elementManager.DiagramModel, format, _modelerRuntime.Preferences.AppPrefs.IgnoreFormat);
        }

        protected override void OnGenerateDocumentation(DocumentationGenerationType format)
        {
            DocumentationManager documentationManager = _modelerRuntime.CreateDocumentationManager(this._flowchartManager, this);
            documentationManager.DocLogoManager = _modelerRuntime.DocumentationLogo;
            documentationManager.ExportDocumentation(this._elementManager.DiagramModel, format, _modelerRuntime.Preferences.AppPrefs.IgnoreFormat);
            // If the export changed the documentation settings, the model is marked dirty and
            // those settings are persisted at once. The full and quick exports skip this step.
            if (documentationManager.HaveChanged)
            {
                this._elementManager.HaveChanged = true;
                this._persistenceManager.PersistDocumentationSettings(this._elementManager.DiagramModel);
            }
        }

        protected override void OnGenerateQuickDocumentation(DocumentationGenerationType format)
        {
            DocumentationManager documentationManager = _modelerRuntime.CreateDocumentationManager(this._flowchartManager, this);
            documentationManager.DocLogoManager = _modelerRuntime.DocumentationLogo;
            documentationManager.QuickExportDocumentation(this._elementManager.DiagramModel, format, _modelerRuntime.Preferences.AppPrefs.IgnoreFormat);
        }

        /// <summary>
        /// Opens the diagram named by the event arguments and, when SubProcessId is set, that
        /// sub-process inside it. A null argument is ignored before the base handler runs.
        /// </summary>
        protected override void OnGoToProcess(BaseElementEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            base.OnGoToProcess(e);
            Collaboration diagram = _elementManager.DiagramModel.Diagrams[e.DiagramId];

            if (diagram != null)
            {
                SubProcess subProcess;

                // When a SubProcessId is given but no matching sub-process is found, nothing is
                // shown.
                if (e.SubProcessId != null)
                {
                    subProcess = BPMN20ModelUtil.GetSubProcess(diagram, e.SubProcessId.Value);

                    if (subProcess != null)
                    {
                        // _isNavigating is true only while ShowDiagram runs, so code it triggers
                        // can tell navigation apart from other diagram changes.
                        _isNavigating = true;
                        ShowDiagram(diagram, subProcess);
                        _isNavigating = false;
                    }
                }
                else
                {
                    _isNavigating = true;
                    ShowDiagram(diagram);
                    _isNavigating = false;
                }
            }
        }

        /// <summary>
        /// Imports extended attributes from an XML file chosen by the user. A Yes/No question
        /// decides the override argument: Yes passes true and No passes false. Because the question
        /// sits inside the try block, its failures are logged and shown like import errors.
        /// </summary>
        protected override void OnImportCustomProperties()
        {
            if (this._elementManager.DiagramModel != null)
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    dialog.Title = PrireNor.PM.Resources.UI.Messages.ImportPropertiesCaption;
                    dialog.Filter = PrireNor.PM.Resources.UI.Messages.XmlFileDialogFilter;

                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            DialogResult result = MessageBoxPrireNor.Show(
                                this,   
                                Resources.UI.Messages.ImportAttributes,
                                Resources.UI.Messages.ImportTemplateCaption,
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question);

                            bool overrideAttributes = (result == DialogResult.Yes);

                            // Desactivate events
                            this._elementProperties.DisableBasicPropertiesControl();
                            if (this.ActiveDiagram != null)
                            {
                                this.ActiveDiagram.SelectElements(false);
                            }

                            // Change attributes
                            this._modelerRuntime.ExtendedAttributes.ImportExtendedAttributes(this._elementManager.DiagramModel, this._persistenceManager, dialog.FileName, overrideAttributes);
                        }
                        catch (Exception ex)
                        {
                            this._modelerRuntime.Log.LogException(ex);

                            MessageBoxPrireNor.Show(
                                this,
                                ex.Message,
                                Resources.UI.Messages.ImportTemplateCaption,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                        }
                    }
                }
            }
        }
        #endregion

    }
}
