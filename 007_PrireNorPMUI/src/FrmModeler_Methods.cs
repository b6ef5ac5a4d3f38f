/*
 * Keeps the modeler form's UI in step with the open model. It records open diagram tabs into the
 * model's user preferences, exports and mails the model or diagram images, and opens diagram and
 * subprocess tabs. It also toggles collaboration-only ribbon and dock controls, and refreshes
 * formatting, properties, read-only and zoom state. Most methods read and write the shared
 * _elementManager.DiagramModel, load users through _persistenceManager and consult _modelerRuntime
 * preferences. ShowHideCollaborationControls ends by calling UpdateEditReleaseButton, which
 * enables or disables the editing ribbons from the active diagram's lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.Persistence;
using PrireNor.PM.Persistence.Interop;
using PrireNor.PM.Resources;
using PrireNor.PM.Resources.UI;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Controls.Collaboration.Comments;
using PrireNor.PM.UI.Controls.Collaboration.Notifications;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Editing;
using PrireNor.PM.UI.Controls.Property;
using PrireNor.PM.UI.Controls.Registration;
using PrireNor.PM.UI.Logic;
using PrireNor.PM.UI.Shapes20;
using Crainiate.ERM4;
using DevComponents.DotNetBar;
using CaptionStrings = PrireNor.PM.Resources.UI.Controls.CaptionStrings;

namespace PrireNor.PM.UI
{
    public partial class FrmModeler
    {
        #region Private Methods
        /// <summary>
        /// Update the DiagramModel's user preferences
        /// </summary>
        private void UpdateModelUserPreferences() {
            // The opened-items list is rebuilt from scratch on each call, so tabs closed since the
            // last call drop out, and the items follow the tab order. Only tabs hosting a
            // DiagramFlowChart with a non-null EditedDiagram are recorded.
            _elementManager.DiagramModel.UserPreferences.OpenedItems.Clear();
            foreach (SuperTabItem superTabItem in TabControlDocuments.Tabs) {
                DiagramFlowChart flowChart = (superTabItem.AttachedControl as DiagramFlowChart);
                if (flowChart != null) {
                    ModelItem item = new ModelItem();
                    // The item type starts as Diagram and becomes SubProcess when the flowchart
                    // edits a subprocess, in which case both the diagram id and the subprocess id
                    // are stored.
                    if (flowChart.EditedDiagram != null) {
                        item.DiagramId = flowChart.EditedDiagram.Id;
                        item.ItemType = ModelItemType.Diagram;
                        if (flowChart.EditedSubProcess != null) {
                            item.SubProcessId = flowChart.EditedSubProcess.Id;
                            item.ItemType = ModelItemType.SubProcess;
                        }

                        // SelectedTab is a single tab, so at most one recorded item is marked
                        // selected, and none if the selected tab holds no diagram flowchart.
                        if (superTabItem == TabControlDocuments.SelectedTab) {
                            item.IsSelected = true;
                        }
                        else {
                            item.IsSelected = false;
                        }
                        _elementManager.DiagramModel.UserPreferences.OpenedItems.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Sends a diagram by email.
        /// </summary>
        /// <param name="sendOptions">Send options (Send project, Send shapes, send both)</param>
        private void SendByEmail(SendOptions sendOptions) {
            // paths collects the attachment files. tempFolder is a fixed subfolder of TEMP_PATH
            // that is reused on every send.
            List<string> paths = new List<string>();
            string tempFolder = DiagramModel.TEMP_PATH + "TempAttachPath";
            string previousModelPath = _elementManager.DiagramModel.Path;
            bool isInCollaboration = _elementManager.DiagramModel.ModelInfo.IsInCollaboration;

            // The folder is deleted and recreated because the Bav branch attaches every file found
            // under it and the zip branch zips the whole folder, so leftovers from an earlier send
            // would be included.
            if (Directory.Exists(tempFolder))
            { Directory.Delete(tempFolder, true); }//Ensures that the temporal folder has no information
            Directory.CreateDirectory(tempFolder);

            //temporarly save the current model
            if (sendOptions == SendOptions.Bav || sendOptions == SendOptions.Both)
            {
                // The model's Path and collaboration flag are changed only for the export. Both
                // are put back from previousModelPath and isInCollaboration after the switch that
                // builds the attachments.
                if (isInCollaboration)
                {//Save the model only whitout collaboration
                    this.Save(_persistenceManager, true, SaveModelFilterOptions.CollaborationModel);
                    _elementManager.DiagramModel.Path = null;
                }
                _elementManager.DiagramModel.ModelInfo.IsInCollaboration = false;

                // FastSave runs with IsInCollaboration cleared, for both Bav and Both.
                this.FastSave();
            }
            
            //Creates the atachments
            switch (sendOptions) {
                // Bav exports the model with InteropManager into tempFolder and attaches every
                // file found there, subdirectories included.
                case SendOptions.Bav:
                    InteropManager interopManager = new InteropManager(InteropMode.EngineXML2BAVStructure);
                    interopManager.export(_elementManager.DiagramModel, tempFolder);
                    string[] fileEntries = Directory.GetFiles(tempFolder, "*", SearchOption.AllDirectories);
                    for (int i = 0; i < fileEntries.Length; i++) {
                        paths.Add(fileEntries[i]);
                    }
                    break;
                // Diagram renders each top-level diagram to a JPG in tempFolder, named from its
                // display name with special characters removed.
                case SendOptions.Diagram:
                    foreach (Collaboration collaboration in _elementManager.DiagramModel.Diagrams) {
                        DiagramFlowChart flow = GetFlowChart(collaboration);
                        // The flowchart is suspended and its render swapped for a new Render while
                        // saving. The finally block restores the old render and resumes the
                        // flowchart whether the save succeeded or threw.
                        flow.Suspend();
                        IRender oldRender = flow.Render;
                        try {
                            string fileName = tempFolder + "\\" +
                                              PersistenceUtil.RemoveSpecialCharacters(collaboration.DisplayName) +
                                              ".jpg";
                            flow.SetRender(new Render());
                            flow.Save(fileName, SaveFormat.JPG);
                            paths.Add(fileName);
                        }
                        catch (Exception ex) {
                            // The first image that fails to save shows its error, and the method
                            // returns without sending any mail.
                            MessageBoxPrireNor.Show(this, ex.Message, Messages.SaveDiagramImageCaption,
                                                  MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        finally
                        {
                            flow.SetRender(oldRender);
                            flow.Resume();
                        }
                    }
                    break;
                // Any other option, including Both, attaches the file at the model's Path as it
                // stands after the save step above.
                default:
                    paths.Add(_elementManager.DiagramModel.Path);
                    break;
            }

            _elementManager.DiagramModel.Path = previousModelPath;
            _elementManager.DiagramModel.ModelInfo.IsInCollaboration = isInCollaboration;

            //Attach and send the email
            try {
                MAPI mapi = new MAPI();
                // Over 20 paths, the whole tempFolder is zipped to TEMP_PATH plus the model name
                // plus ".zip", and only that zip is attached. For example, 21 exported files
                // become one attachment, while 20 stay as 20 separate attachments.
                if (paths.Count > 20) {
                    //If the paths has more thant 20 attachments, then all files are zip in a unique file.
                    string zipPath = string.Format("{0}{1}.zip", DiagramModel.TEMP_PATH, _elementManager.DiagramModel.Name);
                    Zip zip = new Zip();
                    zip.CreateZip(tempFolder, zipPath);
                    mapi.AddAttachment(zipPath);
                }
                else {
                    foreach (string path in paths) {
                        mapi.AddAttachment(path);
                    }
                }
                // The model name and the SendProjectBody resource string are passed to the mail
                // popup. Any exception from zipping, attaching or sending is shown in a message
                // box instead of propagating.
                mapi.SendMailPopup(_elementManager.DiagramModel.Name, Messages.SendProjectBody);
            }
            catch (Exception ex) {
                MessageBoxPrireNor.Show(this, Messages.SendByEmailError + ": " + ex.Message, Messages.ApplicationTitle,
                              MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Show or hide the Comments dock container. If must initialize the comnent container,
        /// First: Load all users info.
        /// Second: Show UI comments.
        /// </summary>
        private void ShowCommentsControl(bool forceVisible) {

            // Load user information to show comments page!
            foreach (UserInfo userInfo in _elementManager.DiagramModel.Users.ToArray()) {
                // Every user listed in the model has its info loaded before comments are
                // initialized. ToArray iterates over a snapshot, so the loop is not disturbed if
                // loading changes the Users collection.
                _persistenceManager.LoadUserInfo(_elementManager.DiagramModel, userInfo.Name);
            }

            // The controller is pointed at the current model on each call, so a model loaded later
            // replaces the previous one.
            this._commentController.DiagramModel = _elementManager.DiagramModel;

            // With an active diagram, comments are scoped to that diagram's Id string and the
            // caption names the diagram. With none, the controller receives null and the caption
            // shows the generic title.
            if (this.ActiveDiagram != null) {
                this._commentController.InitializeComments(this.ActiveDiagram.EditedDiagram.Id.ToString());
                this.dciComments.Text = String.Format(CaptionStrings.Comments_For, this.ActiveDiagram.EditedDiagram.DisplayName);
            }
            else {
                this._commentController.InitializeComments(null);
                this.dciComments.Text = CaptionStrings.Comments_Title;
            }

            // forceVisible is passed through unchanged to ShowDockContainerItem.
            ShowDockContainerItem(dciComments, forceVisible);
        }

        /// <summary>
        /// Show diagrams and subprocess with solid selection.
        /// </summary>
        /// <param name="diagram">Diagram to show</param>
        /// <param name="subProcess">subProcess to show</param>
        private void ShowDiagram(Collaboration diagram, SubProcess subProcess) {

            // Passes showSelected as true, so the diagram's tab is selected and its flowchart
            // focused.
            ShowDiagram(diagram, subProcess, true);
        }

        /// <summary>
        /// Show diagrams or subprocess for the internal model.
        /// </summary>
        /// <param name="diagram">Diagram to show</param>
        /// <param name="subProcess">subProcess to show</param>
        /// <param name="showSelected">If show with solid selection or not</param>
        private void ShowDiagram(Collaboration diagram, SubProcess subProcess, bool showSelected) {
            // if is from other model, get the diagram from internal model.
            diagram = _elementManager.DiagramModel.Diagrams[diagram.Id];

            // if diagram not exist, there are nothing to show
            if (diagram == null)
                return;

            // Search in the model the flowchart of the given editor
            DiagramFlowChart flowChart = this.GetFlowChart(diagram, subProcess);

            // change the view mode 
            _flowchartManager.ChangeMode(flowChart, this._mode, _modelerRuntime.Preferences.UserPrefs.ShowPresentationActions);

            // search in tabcontrol the given diagram if already is open
            EditableTabItem tabItem = this.GetDocumentTabItem(subProcess.Id.ToString());

            // if not found, create tab item => swap flow chart into new tab page!
            if (tabItem == null) {
                // if tab not exist, create new tab item
                tabItem = GetDiagramTab(flowChart, subProcess.Id.ToString(),
                    this.GetDocumentTabText(subProcess.DisplayName, Messages.SubProcess));
            }

            // Before this point, the diagram is looked up by Id in the internal model (returning
            // if it is absent), the flowchart's view mode is synced, and a tab keyed by the
            // subprocess Id is reused or created. subProcess is dereferenced for that key, so it
            // must not be null. With showSelected false, the tab exists afterwards but the current
            // tab stays selected.
            if (showSelected) {
                // Activate tab created!
                TabControlDocuments.SelectedTab = tabItem;

                // focus to flow chart
                flowChart.Focus();
            }
        }

        /// <summary>
        /// Updates the state of the collaboration controls.
        /// </summary>
        private void ShowHideCollaborationControls(bool forceVisible) {
            // This one flag drives every collaboration-only control. Share Model is its inverse
            // and shows only while the model is not in collaboration.
            bool isInCollaboration = _elementManager.DiagramModel.ModelInfo.IsInCollaboration;

            //Comment controls
            btnSaveAll.Visible = isInCollaboration;
            btnSaveAllBS.Visible = isInCollaboration;
            btnShareModel.Visible = !isInCollaboration;

            btnEditRelease.Visible = isInCollaboration;

            btnComments.Visible = isInCollaboration;
            chkComments.Visible = isInCollaboration;

            rbToolsCollaboration.Visible = isInCollaboration;

            // In collaboration the two save buttons are labelled for saving the diagram; otherwise
            // they are labelled for saving the whole model.
            if (isInCollaboration) {
                btnSave.Text = MenuStrings.SaveDiagramText;
                btnSave.Tooltip = MenuStrings.SaveDiagamTooltip;
                btnSaveBS.Text = MenuStrings.SaveDiagramText;
                btnSaveBS.Tooltip = MenuStrings.SaveDiagamTooltip;

                SetToolTipInfo(btnSave);
            }
            else {
                btnSave.Text = MenuStrings.SaveModelText;
                btnSave.Tooltip = MenuStrings.SaveModelTooltip;
                btnSaveBS.Text = MenuStrings.SaveModelText;
                btnSaveBS.Tooltip = MenuStrings.SaveModelTooltip;

                SetToolTipInfo(btnSave);
            }

            // The ribbon bars and panels are laid out again and the ribbon refreshed after the
            // visibility changes above.
            rbCollaboration.RecalcLayout();
            rbShowHide.RecalcLayout();
            panHome.PerformLayout();
            panView.PerformLayout();
            RibbonControl.Refresh();

            // The comments panel opens only when in collaboration and forceVisible is true.
            // Leaving collaboration closes both the notifications and the comments docks.
            if (isInCollaboration) {
                if (forceVisible) {
                    ShowCommentsControl(true);
                }
            }
            else {
                // close notifications
                CloseDockContainerItem(dciNotifications);
                CloseDockContainerItem(dciComments);
            }

            icModelMode.Visible = isInCollaboration;
            btnNotifications.Visible = isInCollaboration;
            // With no notifications, the notifications button stops expanding on click.
            if (_notificationManager.Notifications.Count == 0) btnNotifications.AutoExpandOnClick = false;
            icStateBarButtons.Refresh();

            // Show/Hide Elements with comments
            this.OnShowHideElementsWithComments((isInCollaboration && this.chkComments.Checked));
            
            // Show Edit release button
            this.UpdateEditReleaseButton();

            // Elements with comments are highlighted only when in collaboration and the comments
            // checkbox is checked. After that the edit/release button and then the simulation
            // buttons are refreshed for the active diagram.
            this._simulationModeUIManager.EnableOrDisableSimulationButtons(this.ActiveDiagram);
        }

        /// <summary>
        /// Shows a messagebox for the modeler
        /// </summary>
        private void ShowMessageBox(string message, MessageBoxIcon icon) {
            // Always uses the application title and a single OK button; only the message and icon
            // vary.
            MessageBoxPrireNor.Show(this, message, Messages.ApplicationTitle,
                          MessageBoxButtons.OK, icon);

        }

        /// <summary>
        /// Show the Prirenor Suite banner
        /// </summary>
        private void ShowSuiteBanner() {
            // The banner appears only when the preferences ask for it. A Yes result is reported
            // back as true and any other result as false.
            if (_modelerRuntime.Preferences.UserPrefs.MustShowSuiteBanner()) {
                using (DlgPrirenorBanner bannerDialog = new DlgPrirenorBanner()) {
                    bool value = bannerDialog.ShowDialog(this) == DialogResult.Yes;
                    this._modelerRuntime.Preferences.UserPrefs.AfterSuiteBannerShown(value);
                }
            }
        }

        /// <summary>
        /// Shows the welcome screen
        /// </summary>
        private void ShowWelcomeScreen() {
            // The welcome screen is hosted in a fixed-border, non-maximizable BasicForm shown
            // modally over the modeler.
            BasicForm form = new BasicForm();
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;

            WelcomeScreen screen = new WelcomeScreen();
            // cancel starts true and is cleared by the handlers that create or open a project. If
            // it is still true when the dialog ends with a result other than OK, a new model is
            // created.
            bool cancel = true;
            // Each project handler stores the show-again choice, closes the form and then acts.
            // Create clears cancel before creating, so the fallback below does not create a second
            // model.
            screen.CreateProject += delegate(object o, EventArgs e) {
                this._modelerRuntime.Preferences.UserPrefs.ShowWelcomeScreen = screen.ShowAgain;
                form.Close();
                cancel = false;
                this.OnCreateModel();
            };

            // After the open dialog, cancel is true only if no model is loaded, so a cancelled
            // open with nothing loaded falls through to creating a new model.
            screen.OpenProject += delegate(object o, EventArgs e) {
                this._modelerRuntime.Preferences.UserPrefs.ShowWelcomeScreen = screen.ShowAgain;
                form.Close();
                this.OnOpenProject();
                // An open that is cancelled, with no model open yet, counts as closing the screen.
                cancel = this._elementManager.DiagramModel == null;
            };

            // The sender carries the recent file's path. Its display name is derived from the file
            // name without its extension.
            screen.OpenRecentProject += delegate(object o, EventArgs e) {
                this._modelerRuntime.Preferences.UserPrefs.ShowWelcomeScreen = screen.ShowAgain;
                form.Close();
                cancel = false;
                string key = (string)o;
                this.OnOpenRecentProject(new RecentProject(key, GetFormattedFileName(Path.GetFileNameWithoutExtension(key))));
            };

            // Support, demo and BPMN handlers leave the form open and do not touch cancel.
            screen.Support += delegate(object o, EventArgs e) {
                this.OnSupport();
            };

            screen.SeeDemo += delegate(object o, EventArgs e) {
                this.OnSeeADemo();
            };

            screen.LearnBpmn += delegate(object o, EventArgs e) {
                this.OnEasyBPMN();
            };

            screen.CreateRecentProjects(this._modelerRuntime.Preferences.AppPrefs.RecentProjects);
            screen.CreateExamples(Messages.PrireNorPath_Examples, ".bpm");

            screen.EnabledLinks();
            form.HideButtons();
            
            form.Control = screen;
            DialogResult result = form.ShowDialog(this);
            // The show-again choice is stored again after the dialog closes, which covers closing
            // the window without using any handler.
            this._modelerRuntime.Preferences.UserPrefs.ShowWelcomeScreen = screen.ShowAgain;

            // Closing the window with its close box gives Cancel under WinForms; if no project
            // handler ran, cancel is still true and a new model is created.
            if (result != DialogResult.OK) {
                if (cancel) {
                    this.OnCreateModel();
                }
            }
        }

        /// <summary>
        /// Default formatting configuration.
        /// </summary>
        /// <param name="flowChart">selected text</param>
        private void ShowFormatInfo(DiagramFlowChart flowChart) {
            // Formatting comes from the first selected element that resolves to a shape or
            // connector. A text decorator is resolved to its related element first.
            if (flowChart != null) {
                Formatting formatting = new Formatting();
                List<Element> lstSelected = flowChart.GetSelectedElements();
                if (lstSelected.Count > 0) {
                    // The loop stops at the first BaseShape or ConnectingShape target. If no
                    // element matches, formatting stays the default new Formatting.
                    foreach (Element element in lstSelected) {
                        Element selectedElement = element;
                        TextShape textShape = selectedElement as TextShape;

                        // Finds the decorator target
                        if (textShape != null) {
                            selectedElement = textShape.RelatedElement;
                        }

                        BaseShape shape = selectedElement as BaseShape;
                        if (shape != null) {
                            formatting = shape.BpmnElement.GraphicalProperties.Formatting;
                            break;
                        }

                        // Support connectors formatting
                        ConnectingShape connectingShape = selectedElement as ConnectingShape;

                        if (connectingShape != null) {
                            formatting = connectingShape.BpmnConnectingObject.GraphicalProperties.Formatting;
                            break;
                        }
                    }

                    // A single selection shows its formatting. Several selections show it only if
                    // IsEqualFormattingInfo reports them equal; otherwise a fresh Formatting with
                    // the flowchart's ElementsFont name and size is shown.
                    if (lstSelected.Count == 1) {
                        SetFormattingInfo(formatting);
                    }
                    else if (lstSelected.Count > 1) {
                        if (IsEqualFormattingInfo(lstSelected)) {
                            SetFormattingInfo(formatting);
                        }
                        else {
                            formatting = new Formatting();
                            formatting.FontName = flowChart.ElementsFont.Name;
                            formatting.SizeFont = flowChart.ElementsFont.Size;
                            SetFormattingInfo(formatting);
                        }
                    }
                }
                else {
                    // when the value of ActiveElement properties are null
                    LaneShape laneShape = flowChart.ActiveElement as LaneShape;
                    // With nothing selected, the active element is tried as a lane, then as a
                    // milestone. Failing both, the default element font from ElementConfiguration
                    // is used.
                    if (laneShape != null) {
                        formatting = laneShape.BpmnElement.GraphicalProperties.Formatting;
                    }
                    else {
                        MilestoneShape milestoneShape = flowChart.ActiveElement as MilestoneShape;
                        if (milestoneShape != null) {
                            formatting = milestoneShape.BpmnElement.GraphicalProperties.Formatting;
                        }
                        else {
                            formatting.FontName = _modelerRuntime.ElementConfiguration.ElementFont.Name;
                            formatting.SizeFont = _modelerRuntime.ElementConfiguration.ElementFont.Size;
                        }
                    }

                    SetFormattingInfo(formatting);
                }

                // The format bar's enabled state is refreshed on every call with a non-null
                // flowchart, whatever the selection was.
                this.EnableOrDisableFormatBar(flowChart);
            }
        }

        /// <summary>
        /// Shows the user profile form
        /// </summary>
        private DialogResult ShowUserProfile(string userName) {
            // The name is compared to the current user case-insensitively. Only the current user's
            // own profile opens as editable.
            UserInfo info = null;
            bool readOnly = true;
            // if info is current user, set editable and load from current user manager
            if (String.Compare(userName, _modelerRuntime.User.CurrentUser.Name, true) == 0) {
                info = _modelerRuntime.User.CurrentUser;
                readOnly = false;
            }
            else {
                // Other users are looked up in the model and loaded through persistence if
                // missing. If the user is still not found, no dialog is shown and Cancel is
                // returned.
                info = _elementManager.DiagramModel.Users[userName];

                // if info is not loaded, load it
                if (info == null) {
                    info = _persistenceManager.LoadUserInfo(_elementManager.DiagramModel, userName);
                }
            }

            DialogResult result = DialogResult.Cancel;
            if (info != null) {
                result = ShowUserProfile(info, readOnly);
                // When the current user confirms with OK, the info is saved through the user
                // manager and persisted into the model. The comments panel is then reloaded if
                // visible, so comments reflect the new profile.
                if (!readOnly) {
                    if (result == DialogResult.OK) {
                        _modelerRuntime.User.SaveUserInfo();

                        //Save the new information to the model
                        _persistenceManager.PersistUserInfo(_elementManager.DiagramModel);

                        // if comments control is initialized, reload comments
                        if (this.IsDockContainerItemVisible(dciComments)) {
                            // show comments control
                            this.ShowCommentsControl(this.pdcComments.Visible);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Shows the user profile form
        /// </summary>
        private DialogResult ShowUserProfile(UserInfo user, bool readOnly)
        {
            // Both the dialog and the hosted control are disposed when this returns, through the
            // nested using blocks.
            using (ControlDialog dialog = new ControlDialog())
            using (EditUserControl control = new EditUserControl())
            {
                control.IsReadOnly = readOnly;
                control.User = user;

                // Read-only profiles get a single-button dialog, since there is nothing to
                // confirm.
                if (readOnly)
                    dialog.OneButton();

                dialog.Text = CaptionStrings.UserProfile;
                dialog.Control = control;
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.MaximizeBox = false;
                // The dialog is kept at least 410 by 170 pixels.
                dialog.MinimumSize = new System.Drawing.Size(410, 170);

                DialogResult dlgResult = dialog.ShowDialog();

                if (!readOnly && dlgResult == DialogResult.OK)
                    user = control.User;

                return dlgResult;
            }
        }

        /// <summary>
        /// Updates the state and appearance of SaveAll and SaveRelease buttons
        /// </summary>
        private void UpdateEditReleaseButton()
        {
            // forceReadOnly becomes true when the active diagram is locked by someone else or not
            // locked at all. Outside collaboration, with no active diagram, or when the lock is
            // held by the current user, the editing ribbons stay enabled.
            bool forceReadOnly = false;
            if (this._elementManager.DiagramModel.ModelInfo.IsInCollaboration && this.ActiveDiagram != null)
            {
                Collaboration collaboration = this.ActiveDiagram.EditedDiagram;
                if (collaboration.LockInfo.IsLocked)
                {
                    // When the diagram is locked to the current user, the button offers Release,
                    // is enabled, and the read-only warning is hidden.
                    if (collaboration.LockInfo.IsLockedToMe())
                    {
                        this.btnEditRelease.Text = MenuStrings.ReleaseDiagram;
                        this.btnEditRelease.Tooltip = TooltipInformation.ReleaseDiagram;
                        this.btnEditRelease.Image = PrireNor.PM.UI.Properties.Resources.LockRelease32;
                        this.btnEditRelease.ImageSmall = PrireNor.PM.UI.Properties.Resources.LockRelease16;
                        this.btnEditRelease.Enabled = true;
                        this.WarningControl.Visible = false;
                    }
                    else
                    {
                        // When another user holds the lock, the button shows Edit but disabled,
                        // and the warning explains that the diagram is read-only.
                        this.btnEditRelease.Text = MenuStrings.EditDiagram;
                        this.btnEditRelease.Tooltip = TooltipInformation.EditDiagram;
                        this.btnEditRelease.Image = PrireNor.PM.UI.Properties.Resources.LockEdit32;
                        this.btnEditRelease.ImageSmall = PrireNor.PM.UI.Properties.Resources.LockEdit16;
                        this.btnEditRelease.Enabled = false;

                        // search user in the model users list
                        UserInfo info = _elementManager.DiagramModel.Users[collaboration.LockInfo.UserName];
                        if (info == null) {
                            info = _persistenceManager.LoadUserInfo(_elementManager.DiagramModel, collaboration.LockInfo.UserName);
                        }

                        if (info != null) {
                            // The warning text uses markup: the message in bold, followed by an
                            // anchor with the MoreInfo text only when the lock owner's info could
                            // be found.
                            string moreInfo = String.Format("<a>{0}</a>", PrireNor.PM.Resources.UI.Controls.Messages.MoreInfo);

                            this.WarningControl.Text = string.Format("<b>{0}</b>  {1}", PrireNor.PM.Resources.UI.Messages.TheDiagramIsReadOnly, moreInfo);
                        }
                        else
                        {
                            this.WarningControl.Text = string.Format("<b>{0}</b>", PrireNor.PM.Resources.UI.Messages.TheDiagramIsReadOnly);
                        }

                        this.WarningControl.OptionsButtonVisible = false;
                        // The warning is hidden in full-screen mode, and its options button is not
                        // offered in this case.
                        this.WarningControl.Visible = !FullScreenMode;

                        forceReadOnly = true;
                    }
                }
                else
                {
                    // On an unlocked diagram, Edit is enabled and the read-only warning shows,
                    // with its options button, unless in full-screen mode.
                    this.btnEditRelease.Text = MenuStrings.EditDiagram;
                    this.btnEditRelease.Tooltip = TooltipInformation.EditDiagram;
                    this.btnEditRelease.Image = PrireNor.PM.UI.Properties.Resources.LockEdit32;
                    this.btnEditRelease.ImageSmall = PrireNor.PM.UI.Properties.Resources.LockEdit16;
                    this.btnEditRelease.Enabled = true;

                    this.WarningControl.Text = string.Format("<b>{0}</b>", PrireNor.PM.Resources.UI.Messages.TheDiagramIsReadOnly);
                    this.WarningControl.OptionsButtonVisible = !FullScreenMode;
                    this.WarningControl.Visible = !FullScreenMode;

                    forceReadOnly = true;
                }

                this.SetToolTipInfo(rbCollaboration);
            }
            else
            {
                // Outside collaboration or with no active diagram, the warning is hidden and
                // forceReadOnly stays false, so the ribbons below are enabled.
                this.WarningControl.Visible = false;
            }

            //Disable the buttons of the formatting bar when the collaboration is enable
            rbFormatting2.Enabled = !forceReadOnly;
            rbFormatting.Enabled = !forceReadOnly;
            //Disable the buttons of the layout bar when the collaboration is enable
            rbLayout.Enabled = !forceReadOnly;
            //Disable the buttons of the clipboard bar when the collaboration is enable
            rbClipboard.Enabled = !forceReadOnly;

            // The Delete and Select buttons follow the same read-only rule as the formatting,
            // layout and clipboard ribbons.
            btnDelete.Enabled = !forceReadOnly;
            btnSelect.Enabled = !forceReadOnly;
        }

        /// <summary>
        /// Updates the properties view with the selected element properties
        /// </summary>
        private void UpdateElementPropertiesControl(bool forceVisiblePropertiesControl = false)
        {
            // This runs only when the properties panel is visible or the caller forces it.
            if (IsElementPropertiesVisible() || forceVisiblePropertiesControl)
            {
                DiagramFlowChart flowChart = this.ActiveDiagram;
                if (flowChart == null)
                {
                    this._elementProperties.DisableBasicPropertiesControl();
                    return;
                }

                List<Element> lstElement = flowChart.GetSelectedElements();

                // Not enable properties when there is not selection or there is multiple selection 
                if (lstElement.Count > 1 || lstElement.Count == 0 && flowChart.ActiveElement == null)
                {
                    // Because && binds before ||, this disables the panel for a multiple
                    // selection, or for an empty selection with no active element. For example,
                    // nothing selected with an active lane continues using the lane.
                    this._elementProperties.DisableBasicPropertiesControl();
                    return;
                }

                // The loop only picks the first selected element.
                Element element = null;
                foreach (Element elem in lstElement)
                {
                    element = elem;
                    break;
                }

                // With an empty selection, the active element stands in for it.
                if (element == null)
                    element = flowChart.ActiveElement;

                if (element != null)
                {
                    BaseElement baseElement = null;

                    // A BaseShape maps to its BpmnElement. ConnectingEventShape is tested before
                    // the general connector case and maps to its BpmnEvent. Other connectors map
                    // to their connecting object cast to BaseElement. Any other element type
                    // leaves null, which the overload ignores.
                    if (element is BaseShape)
                    {
                        baseElement = ((BaseShape)element).BpmnElement;
                    }
                    else if (element is ConnectingShape)
                    {
                        if (element is ConnectingEventShape)
                        {
                            baseElement = ((ConnectingEventShape)element).BpmnEvent;
                        }
                        else
                        {
                            IConnectingObject obj = (IConnectingObject)((ConnectingShape)element).BpmnConnectingObject;
                            baseElement = (BaseElement)obj;
                        }
                    }

                    this.UpdateElementPropertiesControl(baseElement, forceVisiblePropertiesControl);
                }
            }
        }

        /// <summary>
        /// Updates the properties view with the selected element properties
        /// </summary>
        private void UpdateElementPropertiesControl(BaseElement element, bool forceVisible)
        {
            // A null element updates nothing, so the panel keeps its previous content.
            if (element != null)
            {
                this.UpdateElementPropertiesControl2(element, forceVisible);
            }
        }

        /// <summary>
        /// Updates the is read only property of the opened editors of the given diagram
        /// </summary>
        private void UpdateIsReadOnlyProperty(Collaboration diagram) {
            // readOnlyValue is true when the diagram is locked to the current user or the model is
            // not in collaboration. In that case the matching flowcharts get IsReadOnly false.
            bool readOnlyValue = (diagram.LockInfo.IsLockedToMe() || !_elementManager.DiagramModel.ModelInfo.IsInCollaboration);

            // update the property for all the opened flowcharts
            foreach (SuperTabItem tabItem in TabControlDocuments.Tabs) {
                DiagramFlowChart flowChart = tabItem.AttachedControl as DiagramFlowChart;

                // if found and is the same diagram update is read only property
                if (flowChart != null) {
                    Guid flowChartId = flowChart.EditedDiagram.Id;
                    // Tabs are matched by diagram Guid, so every open tab of the diagram is
                    // updated, including subprocess tabs whose EditedDiagram is this diagram.
                    if (flowChartId.CompareTo(diagram.Id) == 0) {
                        flowChart.IsReadOnly = !readOnlyValue;
                    }
                }
            }

            // The properties panel is enabled or disabled only when the active tab shows this
            // diagram, and it receives readOnlyValue as given.
            if (this.ActiveDiagram != null) {
                if (ActiveDiagram.EditedDiagram.Id.CompareTo(diagram.Id) == 0) {
                    this._elementProperties.EnableDisableElementProperties(readOnlyValue);
                }
            }
        }

        /// <summary>
        /// Update the enabled state of the zoom buttons in the status bar
        /// </summary>
        private void UpdateStatusBarButtons() {
            // Every zoom, fit, pan, presentation and lock control is enabled only while a diagram
            // is active.
            btnZoomIn.Enabled = ActiveDiagram != null;
            btnZoomOut.Enabled = ActiveDiagram != null;
            cbZoomTo.Enabled = ActiveDiagram != null;
            zoomSlider.Enabled = ActiveDiagram != null;

            btnZoom11.Enabled = ActiveDiagram != null;
            btnZoom100.Enabled = ActiveDiagram != null;

            btnFit.Enabled = ActiveDiagram != null;
            btnFit2.Enabled = ActiveDiagram != null;
            btnZoomToSelection.Enabled = ActiveDiagram != null;
            btnZoomToSelection2.Enabled = ActiveDiagram != null;

            btnPan.Enabled = ActiveDiagram != null;
            btnPan2.Enabled = ActiveDiagram != null;

            btnPresentation.Enabled = ActiveDiagram != null;
            btnLock.Enabled = ActiveDiagram != null;

            // The diagrams button is hidden in Bamp view mode, whether or not a diagram is active.
            btnDiagrams.Visible = _mode != ViewMode.Bamp;
        }
        #endregion
    }
}
