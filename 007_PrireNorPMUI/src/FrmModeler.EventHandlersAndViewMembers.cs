/*
 * Handles the modeler window's UI events and its callbacks as an IView, IMainView and
 * IMenuListener, routing each one to form methods or to the shared managers. File, lock and
 * comment events coming from collaboration refresh the open flowcharts, buttons and properties
 * panel, and queue notifications in _notificationManager; file and lock events are dropped while
 * _simulationModeUIManager reports simulation mode on. Executed commands come back through
 * OnCommandExecuted, which maps the command name to a CommandType and casts the arguments to the
 * matching DoXxx handler. Diagram and extended attribute conflicts are settled in modal dialogs
 * that can only be closed with OK. All of them read the model through
 * _elementManager.DiagramModel.
 */
namespace PrireNor.PM.UI
{
    using PrireNor.PM.BusinessEntities.BPMN20;
    using PrireNor.PM.BusinessEntities.Common;
    using PrireNor.PM.BusinessEntities.Interfaces;
    using PrireNor.PM.BusinessEntities.UI.Common;
    using PrireNor.PM.BusinessEntities.Util;
    using PrireNor.PM.BusinessLogic;
    using PrireNor.PM.BusinessLogic.Command;
    using PrireNor.PM.Resources.UI;
    using PrireNor.PM.UI.Controls;
    using PrireNor.PM.UI.Controls.Collaboration.Notifications;
    using PrireNor.PM.UI.Controls.Common;
    using PrireNor.PM.UI.Controls.CustomProperties;
    using PrireNor.PM.UI.Controls.Property.Controls;
    using PrireNor.PM.UI.Logic;
    using Crainiate.ERM4;
    using Infragistics.Win.UltraWinToolbars;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using UIControl = PrireNor.PM.UI.Controls;
    using BusinessEntities.EventArgs;
    using BusinessEntities;
    using PrireNor.PM.BusinessEntities.User;
    using PrireNor.PM.BusinessEntities.Documentation;
    using DevComponents.DotNetBar;
    using PrireNor.PM.UI.Controls.Collaboration.Comments;
    using PrireNor.PM.UI.Controls.Editing;
using Image = System.Drawing.Image;

    /// <summary>
    /// Modeling main frame
    /// </summary>    
    public partial class FrmModeler : FrmModelerBase, IView, IMainView, IMenuListener
    {
        #region Event handlers

        /// <summary>
        /// Shows the element picked in the find/replace form by building a ValidationMessage for it
        /// and passing that to OnShowValidationMessage. Events from any sender that is not a
        /// FindReplaceForm, and a form with no selected element, are ignored.
        /// </summary>
        private void OnFindReplaceShowElement(object sender, EventArgs args)
        {
            FindReplaceForm replaceForm = sender as FindReplaceForm;
            if (replaceForm == null)
            {
                return;
            }

            GraphicalElementBase element = replaceForm.SelectedElement;
            if (element != null)
            {
                ValidationMessage message = new ValidationMessage();

                message.Elements = new List<GraphicalElementBase>();
                message.Elements.Add(element);

                // Find the flowchart, diagram and subprocess that hold the element
                Collaboration diagram = null;
                // Top-level diagrams are searched first; subprocess contents are searched only
                // when no open diagram holds the element id directly.
                foreach (DiagramFlowChart flowChart in _flowchartManager.FlowCharts)
                {
                    GraphicalElementBase graphicalElement = BPMN20ModelUtil.GetElement(flowChart.EditedDiagram, element.Id);
                    if (graphicalElement != null)
                    {
                        diagram = flowChart.EditedDiagram;
                        break;
                    }
                }

                SubProcess subProcess = null;
                if (diagram == null)
                {
                    // Example: an element inside a subprocess of the second open flowchart is
                    // missed by the first loop, so this loop sets both subProcess and that
                    // flowchart's diagram.
                    foreach (DiagramFlowChart flowChart in _flowchartManager.FlowCharts)
                    {
                        foreach (SubProcess loopSubProcess in BPMN20ModelUtil.GetSubProcesses(flowChart.EditedDiagram, true))
                        {
                            GraphicalElementBase graphicalElement = loopSubProcess.GetGraphicalElement(element.Id);
                            if (graphicalElement != null)
                            {
                                subProcess = loopSubProcess;
                                diagram = flowChart.EditedDiagram;
                                break;
                            }
                        }
                        // The inner break only leaves the subprocess loop, so this check is needed
                        // to stop scanning the remaining flowcharts once a match is found.
                        if (subProcess != null && diagram != null)
                        {
                            break;
                        }
                    }
                }

                // Show the message with the appropiate data
                message.Diagram = diagram;
                // If the element was found in no open flowchart, Diagram and SubProcess both stay
                // null and the message is still shown.
                message.SubProcess = subProcess;
                this.OnShowValidationMessage(message);
            }
        }

        private void OnGoToParentToolClick(object sender, GraphicalElementEventArgs e)
        {
            this.OnGoToProcess(e);
        }

        /// <summary>
        /// Cancels only a print preview of a diagram with no shapes and no lines; a real print of
        /// an empty diagram still goes ahead.
        /// </summary>
        private void OnPrintDocumentBeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            UIControl.Printing.PrintDocument document = sender as UIControl.Printing.PrintDocument;

            if (document.PrintController.IsPreview
                && document.Diagram.Shapes.Count == 0
                && document.Diagram.Lines.Count == 0)
            {
                //Cancel Print Preview
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Mirrors the undo list's state into the form's CanUndo and CanRedo each time the list
        /// changes, so the toolbar state stays in step with the undo history.
        /// </summary>
        private void OnUndoListListModified(object sender, EventArgs e)
        {
            this.CanUndo = _elementManager.UndoList.CanUndo;
            this.CanRedo = _elementManager.UndoList.CanRedo;
        }

        /// <summary>
        /// Only custom artifacts are handled; other elements dropped on the palette are ignored.
        /// </summary>
        private void OnAddingToPalette(object sender, BpmnElementEventArgs<BaseElement> e)
        {
            #region Change to custom artifact
            CustomArtifact ca = e.Element as CustomArtifact;
            if (ca != null)
            {
                // Looks up the artifact's type in the model by its type id; when the lookup gives
                // null, nothing is added, saved or shown.
                CustomArtifactType customArtifactType = _elementManager.DiagramModel.CustomArtifactTypes[ca.CustomArtifactTypeId];

                //Update Modeler DiagramModel
                if (customArtifactType != null)
                {
                    // The type is added to the runtime list and saved before the stencil button is
                    // created, so the new button matches a stored type.
                    this._modelerRuntime.CustomArtifactTypes.CustomArtifactTypes.Add(customArtifactType);
                    this._modelerRuntime.CustomArtifactTypes.SaveCustomArtifactTypes();

                    //Update Stencil
                    bpmnStencil.AddNewCustomArtifactButton(customArtifactType);
                }
            }
            #endregion
        }

        /// <summary>
        /// Opens the diagram a clicked notification refers to, or tells the user the file no longer
        /// exists.
        /// </summary>
        private void OnNotificationClicked(object sender, NotificationEventArgs e)
        {   
            // The model lookup by id only decides whether the diagram still exists; the diagram
            // object passed to ShowDiagram comes from the event.
            Collaboration diagram = _elementManager.DiagramModel.Diagrams[e.Diagram.Id];

            // The notifications popup is closed in every case before the diagram or the message
            // box is shown.
            if (btnNotifications.PopupControl != null)
            {
                btnNotifications.ClosePopup();
                btnNotifications.Refresh();
            }

            if (diagram != null)
            {
                this.ShowDiagram(e.Diagram);
                return;
            }

            MessageBoxPrireNor.Show(
                this,
                Messages.CollabComments_FileNoExist,
                Messages.ApplicationTitle,
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }

        /// <summary>
        /// Shows the profile of the user named in the event; an empty or null name does nothing and
        /// leaves the popup open.
        /// </summary>
        private void OnShowUser(object sender, ItemEventArgs<string> e)
        {
            if(string.IsNullOrEmpty(e.Item))
            {
                return;
            }

            if (btnNotifications.PopupControl != null)
            {
                btnNotifications.ClosePopup();
                btnNotifications.Refresh();
            }
            
            this.ShowUserProfile(e.Item);
        }

        /// <summary>
        /// Before the notifications are handed to the control, each one's User is replaced with the
        /// model's UserInfo of the same name, so the list shows the model's user data rather than
        /// the copy stored in the notification.
        /// </summary>
        private void OnViewAllNotifications(object sender, EventArgs e)
        {
            foreach (Notification notification in _notificationManager.Notifications)
            {
                if (notification.User != null)
                {
                    UserInfo userInfo = _elementManager.DiagramModel.Users[notification.User.Name];
                    notification.User = userInfo;
                }
            }
                        
            notificationsControl.Notifications = _notificationManager.Notifications;
                        
            // The dock panel is shown before the popup is closed.
            this.ShowDockContainerItem(dciNotifications, true);

            if (btnNotifications.PopupControl != null)
            {
                btnNotifications.ClosePopup();
                btnNotifications.Refresh();
            }
        }

        /// <summary>
        /// Loads the info of every model user through the persistence manager, then shows the
        /// comments panel and the selected element's comments for the active diagram.
        /// </summary>
        private void OnShowElementComments(object sender, GraphicalElementEventArgs e)
        {
            // The loop runs over a copied array, so any change LoadUserInfo makes to the Users
            // collection cannot disturb the enumeration.
            UserInfo[] users = _elementManager.DiagramModel.Users.ToArray();

            foreach(UserInfo user in users)
            {
                _persistenceManager.LoadUserInfo(_elementManager.DiagramModel, user.Name);
            }

            this.ShowDockContainerItem(dciComments, true);

            // ActiveDiagram is dereferenced here, so this handler expects a diagram to be open.
            _commentController.ShowElementComments(ActiveDiagram.EditedDiagram.Id.ToString(), e.GraphicalElement);

        }

        #region Options Screen events
        private void OptionsScreenControl_CustomArtifactsManagement(object sender, EventArgs e)
        {
            this.OnEditCustomArtifactTypes();
        }

        private void OptionsScreenControl_ImportCustomProperties(object sender, EventArgs e)
        {
            this.OnImportCustomProperties();
        }

        private void OptionsScreenControl_ExportCustomProperties(object sender, EventArgs e)
        {
            this.OnExportCustomProperties();
        }

        private void OptionsScreenControl_DocumentationLogoChanged(object sender, EventArgs e)
        {
            this.OnEditCompanyLogo();
        }

        /// <summary>
        /// Edits the default BPMN element sizes in a resizable dialog; the settings are saved only
        /// when the dialog returns OK, and both the control and the dialog are disposed by the
        /// using blocks.
        /// </summary>
        private void optionsScreenControl_BpmnElementSizeCustomization(object sender, EventArgs e)
        {
            using (BpmnElementDefaultSizeControl control = new BpmnElementDefaultSizeControl())
            using (ControlDialog dialog = new ControlDialog())
            {
                control.ModelerRuntime = this._modelerRuntime;
                dialog.Text = PrireNor.PM.Resources.UI.Controls.CaptionStrings.DefaultElementSizeTitle;
                dialog.Control = control;
                dialog.FormBorderStyle = FormBorderStyle.Sizable;
                dialog.MinimumSize = new Size(800, 500);

                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    control.SaveBpmnElementsConfiguration();
                }
            }
        }
        #endregion

        private void OnCloseSimulationMode(object sender, EventArgs e)
        {
            // Leaves simulation mode by switching the simulation view off.
            this.OnToogleSimulationView(false);
        }

        private void OnEditModelPerformers(object sender, EventArgs e)
        {
            this.OnEditParticipants();
        }
        #endregion

        #region IView Members
        /// <summary>
        /// Occurs when [executing command].
        /// </summary>
        public event EventHandler<BaseCommandEventArgs> ExecutingCommand;

        /// <summary>
        /// Raises the <see cref="E:ExecutingCommand"/> event.
        /// </summary>
        /// <param name="args">The <see cref="PrireNor.PM.BusinessEntities.EventArgs.BaseCommandEventArgs"/> instance containing the event data.</param>
        protected virtual void OnExecutingCommand(BaseCommandEventArgs args)
        {
            // Raises ExecutingCommand when it has subscribers; with none, the command is simply
            // not sent.
            if (this.ExecutingCommand != null)
            {
                this.ExecutingCommand(this, args);
            }
        }

        /// <summary>
        /// Called when a [command executed].
        /// </summary>
        /// <param name="args">The <see cref="PrireNor.PM.BusinessEntities.EventArgs.BaseCommandEventArgs"/> instance containing the event data.</param>
        public virtual void OnCommandExecuted(BaseCommandEventArgs args)
        {
            // Dispatches the result of an executed command to the matching DoXxx update method,
            // chosen by the command's name.
            if (args == null)
            {
                return;
            }

            // Enum.IsDefined with a string matches the exact member name, so only names equal to a
            // CommandType member go on to Enum.Parse.
            if (!Enum.IsDefined(typeof(CommandType), args.CommandName))
            {
                // Just ignore non application defined commands
                return;
            }

            CommandType commandTypeEvent = (CommandType)Enum.Parse(typeof(CommandType), args.CommandName);

            // Each case casts args to the argument type its handler needs, so a command of a given
            // name must arrive with that argument type; defined command types with no case here
            // are ignored.
            switch (commandTypeEvent)
            {
                case CommandType.AddDiagram:
                    this.DoDiagramAdded((DiagramEventArgs)args);
                    break;
                case CommandType.AddElement:
                    this.DoElementAdded((GraphicalElementEventArgs)args);
                    break;
                case CommandType.ChangeDiagramProperties:
                    this.DoDiagramPropertiesChanged((DiagramEventArgs)args);
                    break;
                case CommandType.ChangeElementFont:
                    this.DoElementFontChanged((GraphicalElementEventArgs)args);
                    break;
                case CommandType.ChangeElementProperties:
                    this.DoElementPropertiesChanged((GraphicalElementEventArgs)args);
                    break;
                case CommandType.ChangeElementType:
                    this.DoElementTypeChanged((GraphicalElementEventArgs)args);
                    break;
                case CommandType.RemoveDiagram:
                    this.DoDiagramRemoved((DiagramEventArgs)args);
                    break;
                case CommandType.RemoveElement:
                    this.DoElementRemoved((GraphicalElementEventArgs)args);
                    break;
            }
        }
        #endregion

        #region IMainView implementation

        /// <summary>
        /// Called when a [load process version].
        /// </summary>
        /// <param name="diagramId">The diagram id.</param>
        /// <returns>Confirmation to load the diagram</returns>
        public virtual bool CanLoadNewDiagramVersion(Guid diagramId)
        {
            // Only a reload of the diagram in the active tab asks the user; any other diagram, or
            // no active diagram, returns true without asking.
            if (this.ActiveDiagram != null && this.ActiveDiagram.EditedDiagram.Id == diagramId)
            {
                if (MessageBoxPrireNor.Show(
                    this,
                    Messages.LoadNewDiagramVersionConfirmation,
                    Messages.ApplicationTitle,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Called when a [categories event].
        /// </summary>
        /// <param name="categories">The categories.</param>
        /// <param name="fileEventType">Type of the file event.</param>
        public virtual void OnCategoriesEvent(List<Category> categories, FileEventType fileEventType)
        {
            // Any category change reinitialises the comment categories; the category list and
            // event type are not used.
            this._commentController.InitializeCategories();
        }

        /// <summary>
        /// Called when a [custom artifact type event].
        /// </summary>
        /// <param name="customArtifactType">Type of the custom artifact.</param>
        /// <param name="fileEventType">Type of the file event.</param>
        public virtual void OnCustomArtifactTypeEvent(CustomArtifactType customArtifactType, FileEventType fileEventType)
        {
            // Custom artifacts are refreshed only on create and update; delete and any other event
            // type are ignored.
            if (fileEventType == FileEventType.Create ||
                fileEventType == FileEventType.Update)
            {
                this.RefreshCustomArtifacts();
            }
        }

        /// <summary>
        /// Called when [diagram conflict copy created].
        /// </summary>
        /// <param name="originalDiagram">The original diagram.</param>
        /// <param name="conflictedCopy">The conflicted copy.</param>
        public void OnDiagramConflictedCopyCreated(Collaboration originalDiagram, Collaboration conflictedCopy)
        {
            // A missing original or copy ends the call without opening anything or telling the
            // user.
            if (originalDiagram == null)
            {
                return;
            }

            if (conflictedCopy == null)
            {
                return;
            }

            // The conflicted copy is opened before the message naming both diagrams, so the user
            // sees the copy while reading it.
            this.ShowDiagram(conflictedCopy, true);

            MessageBoxPrireNor.Show(
                this,
                string.Format(Messages.DiagramConflictedCopyCreated, originalDiagram.DisplayName, conflictedCopy.DisplayName),
                Messages.ApplicationTitle,
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }

        /// <summary>
        /// Called when a [diagram file deleted].
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="saveCopy">if set to <c>true</c> [save copy].</param>
        public void OnDiagramFileDeleted(Collaboration diagram, ref bool saveCopy)
        {
            // Decides whether a deleted diagram file is only reported or whether the user is asked
            // to keep a copy; saveCopy is set only to true, so on No, or on a plain notification,
            // the caller's value stays as it was.
            if (diagram == null || this._simulationModeUIManager.SimulationModeOn)
            {
                return;
            }

            Notification notification = null;
            EditableTabItem tab = this.GetDocumentTabItem(diagram.Id.ToString());
            bool locked = diagram.LockInfo.IsLockedToMe();

            // A diagram that is not locked to the current user and not in the selected tab gets a
            // DiagramRemoved notification; a diagram locked to the user, or shown in the selected
            // tab, leads to the save-copy question.
            if (!locked && tab != this.TabControlDocuments.SelectedTab)
            {
                notification = NotificationFactory.DefaultFactory.CreateNotification(
                    NotificationType.DiagramRemoved,
                    diagram,
                    null);
                this._notificationManager.AddNotification(notification);
            }
            else
            {
                var message = string.Format(Messages.DiagramRemovedSaveCopy,
                    diagram.DisplayName);

                DialogResult response = MessageBoxPrireNor.Show(
                            this,
                            message,
                            Messages.ApplicationTitle,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question);

                if (response == DialogResult.Yes)
                {
                    saveCopy = true;
                }
            }
        }

        /// <summary>
        /// Called when a [diagram file event].
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="fileEventType">Type of the file event.</param>
        public virtual void OnDiagramFileEvent(Collaboration diagram, FileEventType fileEventType)
        {
            // Handles update and create events of diagram files; other event types produce no
            // notification.
            if (diagram == null || this._simulationModeUIManager.SimulationModeOn)
            {
                return;
            }

            // The user is looked up by ModifiedBy before the switch. The lookup may not find a
            // user, so userInfo can be null.
            UserInfo userInfo =  this._elementManager.DiagramModel.Users[diagram.ModifiedBy];
            Notification notification = null;
            EditableTabItem tab = null;

            switch (fileEventType)
            {
                case FileEventType.Update:

                    // For an update the open flowcharts, the edit/release button, the read-only
                    // state and the diagram browser are refreshed before deciding whether to
                    // notify.
                    this.RefreshDiagramFlowCharts(diagram);

                    this.UpdateEditReleaseButton();
                    this.UpdateIsReadOnlyProperty(diagram);

                    this.DiagramBrowser.AddChangeDiagram(diagram);

                    tab = this.GetDocumentTabItem(diagram.Id.ToString());

                    // Changes to the diagram in the selected tab are already visible, so only
                    // diagrams that are not open, or are open in a tab that is not selected, get a
                    // DiagramUpdated notification.
                    if (tab == null || tab != this.TabControlDocuments.SelectedTab)
                    {
                        notification = NotificationFactory.DefaultFactory.CreateNotification(
                            NotificationType.DiagramUpdated,
                            diagram,
                            userInfo);
                    }
                    break;

                case FileEventType.Create:
                    
                    // The creator's name is taken from the found user, or from ModifiedBy when the
                    // lookup gave null; diagrams created by the current user are not reported, and
                    // the method returns before any notification is added.
                    if((userInfo != null ? userInfo.Name : diagram.ModifiedBy) == UserInfo.CurrentUserName)
                    {
                        return;
                    }

                    notification = NotificationFactory.DefaultFactory.CreateNotification(
                            NotificationType.DiagramCreated,
                            diagram,
                            userInfo);
                
                    break;
            }

            if (notification != null)
            {
                this._notificationManager.AddNotification(notification);
            }
        }

        /// <summary>
        /// Called when a [diagram lock event].
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        public virtual void OnDiagramLockChanged(Collaboration diagram)
        {
            // Refreshes the UI for a lock change and notifies about locks and unlocks made by
            // other users.
            if (diagram == null || this._simulationModeUIManager.SimulationModeOn)
            {
                return;
            }

            // The buttons, read-only state and format bar are updated before the current-user
            // check, so they change even for the user's own lock changes.
            this.UpdateEditReleaseButton();
            this.UpdateIsReadOnlyProperty(diagram);
            this.EnableOrDisableFormatBar(this.ActiveDiagram);

            //the event to unlock a diagram is not showed
            if (String.Compare(UserInfo.CurrentUserName, diagram.LockInfo.UserName, true) == 0)
            {
                return;
            }

            UserInfo userInfo = this._elementManager.DiagramModel.Users[diagram.LockInfo.UserName];
            Notification notification = null;

            // The notification type follows the lock's current state: locked gives DiagramLocked,
            // unlocked gives DiagramUnlocked.
            if (diagram.LockInfo.IsLocked)
            {
                notification = NotificationFactory.DefaultFactory.CreateNotification(
                    NotificationType.DiagramLocked,
                    diagram,
                    userInfo);
            }
            else
            {
                notification = NotificationFactory.DefaultFactory.CreateNotification(
                    NotificationType.DiagramUnlocked,
                    diagram,
                    userInfo);
            }

            if (notification != null)
            {
                this._notificationManager.AddNotification(notification);
            }
        }

        /// <summary>
        /// Called when a [extended attribute event].
        /// </summary>
        /// <param name="extendedAttribute">The extended attribute.</param>
        /// <param name="fileEventType">Type of the file event.</param>
        public virtual void OnExtendedAttributeEvent(
            ExtendedAttribute<ElementType> extendedAttribute,
            FileEventType fileEventType)
        {
            // Extended attribute changes reach the properties panel only while it is visible and
            // shows an element; otherwise the event is dropped, as are event types other than
            // create, delete and update.
            if (this.IsElementPropertiesVisible() && this._elementProperties.HasElement)
            {
                switch (fileEventType)
                {
                    case FileEventType.Create:
                        {
                            // Creates a new extended attribute in properties as Master-Detail
                            this._elementProperties.CreateExtendedAttribute(extendedAttribute);
                            break;
                        }

                    case FileEventType.Delete:
                        {
                            // Removes an extended attribute in properties as Master-Detail
                            this._elementProperties.DeleteExtendedAttribute(extendedAttribute);
                            break;
                        }

                    case FileEventType.Update:
                        {
                            // Updates an extended attribute in properties as Master-Detail
                            this._elementProperties.UpdateExtendedAttribute(extendedAttribute);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Called when an [extended attribute order event].
        /// </summary>
        /// <param name="extendedAttributeOrder">The extendedAttribute order.</param>
        /// <param name="fileEventType">Type of the file event.</param>
        public virtual void OnExtendedAttributeOrderEvent(
            ExtendedAttributeOrder<ElementType> extendedAttributeOrder, 
            FileEventType fileEventType)
        {
            // Reorders the panel's extended attributes under the same visibility condition as
            // OnExtendedAttributeEvent.
            if (this.IsElementPropertiesVisible() && this._elementProperties.HasElement)
            {
                this._elementProperties.ChangenExtendedAttributesOrder(extendedAttributeOrder);
            }
        }

        /// <summary>
        /// Called when a [model info event].
        /// </summary>
        /// <param name="modelInfo">The model info.</param>
        /// <param name="fileEventType">Type of the file event.</param>
        public virtual void OnModelInfoEvent(ModelInfo modelInfo, FileEventType fileEventType)
        {
        }

        /// <summary>
        /// Called when a [participants event].
        /// </summary>
        /// <param name="performers">The performers.</param>
        /// <param name="fileEventType">Type of the file event.</param>
        public virtual void OnParticipantsEvent(ElementCollection<Resource> performers, FileEventType fileEventType)
        {
        }

        /// <summary>
        /// Called when a [user comments event].
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        public virtual void OnUserCommentsEvent(string userName)
        {
            // The comment controller is told about the user's changed comments first, so the
            // highlight below uses the updated comments.
            this._commentController.CommentsChanged(userName);
            // Elements with comments are highlighted again only when the comments checkbox is
            // checked and the model is in collaboration.
            if (this.chkComments.Checked && this._elementManager.DiagramModel.ModelInfo.IsInCollaboration)
            {
                this.OnShowHideElementsWithComments(true);
            }
        }

        /// <summary>
        /// Called when [resolve diagram conflict].
        /// </summary>
        /// <param name="diagrams">The diagrams (associated to a process) in conflict.</param>
        /// <returns>The diagram selected by the user to resolve the conflict.</returns>
        public virtual Collaboration ResolveDiagramConflict(Collaboration[] diagrams, out bool[] saveCopyValues)
        {
            // Lets the user choose between two conflicting diagrams and whether to keep copies;
            // diagrams[0] and diagrams[1] are read, so at least two diagrams are expected.
            saveCopyValues = new bool[2];
            Collaboration selectedDiagram;

            using (ControlDialog dialog = new ControlDialog())
            {
                // The two versions are drawn in one colour each, blue for the first and red for
                // the second, so the user can tell them apart in the solver.
                DiagramConflictSolver control = new DiagramConflictSolver();

                //Get diagrams images to show to user
                Image[] diagramImages = new Image[]
                {
                    this._flowchartManager.GetDiagramOneColorImage (diagrams[0], Color.Blue, false),
                    this._flowchartManager.GetDiagramOneColorImage (diagrams[1], Color.Red, false)
                };

                //Prevent close if the result isn't OK;
                dialog.FormClosing += (sender, e) =>
                {
                    // Closing without OK runs the control's validation and cancels the close, so
                    // the dialog can only be left through OK.
                    if (dialog.DialogResult != DialogResult.OK)
                    {
                        ((IValidable)control).Validate();
                        e.Cancel = true;
                    }
                };

                //Show dialog to user
                control.SetDiagrams(this._elementManager.DiagramModel, diagrams, saveCopyValues, diagramImages);
                dialog.FormBorderStyle = FormBorderStyle.Sizable;
                dialog.MinimizeBox = false;
                dialog.Text = PrireNor.PM.Resources.UI.Messages.ApplicationTitle;
                dialog.OneButton();
                dialog.Control = control;
                dialog.WindowState = FormWindowState.Maximized;
                // The result of ShowDialog is not checked, because the closing handler lets the
                // dialog close only with OK.
                dialog.ShowDialog(this);

                //Get the user results
                saveCopyValues = control.SaveCopyValues;
                // The results are read from the control after the dialog closes but before it is
                // disposed; saveCopyValues is replaced by the control's values rather than the
                // array passed in.
                selectedDiagram = control.SelectedDiagram;
            }

            //Return the result
            return selectedDiagram;
        }

        /// <summary>
        /// Called when [resolve extended attribute conflict].
        /// </summary>
        /// <param name="extendedAttributes">The extended attributes in conflict.</param>
        /// <returns>The extended attribute selected by the user to resolve the conflict.</returns>
        public virtual PrireNor.PM.BusinessEntities.Documentation.ExtendedAttribute<PrireNor.PM.BusinessEntities.BPMN20.ElementType> ResolveExtendedAttributeConflict(
            PrireNor.PM.BusinessEntities.Documentation.ExtendedAttribute<PrireNor.PM.BusinessEntities.BPMN20.ElementType>[] extendedAttributes, out bool[] saveCopyValues)
        {
            // Lets the user pick one of the conflicting extended attributes in a dialog that has
            // no control box and cannot be closed without OK.
            saveCopyValues = null;

            using (ControlDialog dialog = new ControlDialog())
            {
                ResolveConflictsControl control = new ResolveConflictsControl();
                // The control is created outside the using block, so it is disposed in finally
                // after its selected attribute has been read.
                try
                {
                    control.DiagramModel = this._elementManager.DiagramModel;
                    control.SetExtendedAttributes(extendedAttributes);

                    //Prevent close if the result isn't OK;
                    dialog.FormClosing += (sender, e) =>
                    {
                        if (dialog.DialogResult != DialogResult.OK)
                        {
                            e.Cancel = true;
                        }
                    };

                    //Show dialog to user
                    dialog.ControlBox = false;
                    dialog.Text = PrireNor.PM.Resources.UI.Messages.ApplicationTitle;
                    dialog.OneButton();
                    dialog.Control = control;
                    dialog.ShowDialog(this);

                    //Return the result
                    return control.SelectedExtendedAttribute;
                }
                finally
                {
                    if (control != null)
                    {
                        control.Dispose();
                    }
                }
            }
        }
        #endregion

        #region IMenuListener Members

        /// <summary>
        /// Called when [menu item click].
        /// </summary>
        /// <param name="args"><see cref="System.EventArgs"/> instance containing the event data.</param>
        /// <remarks>
        /// The "args" parameter must be an instance of <see cref="ToolClickEventArgs"/>
        /// </remarks>
        public void OnMenuItemClick(ContextMenuItemType contextMenuItemType, EventArgs args)
        {
            // Handles the context menu of document tabs; the call is ignored unless the args are
            // ToolClickEventArgs and the selected tab is an EditableTabItem that holds a
            // DiagramFlowChart.
            ToolClickEventArgs toolClickEventArgs = args as ToolClickEventArgs;
            if (toolClickEventArgs == null)
            {
                return;
            }

            // Get selected tab
            EditableTabItem tabDocument = this.TabControlDocuments.SelectedTab as EditableTabItem;
            if (tabDocument == null)
            {
                return;
            }

            // Get item view control
            DiagramFlowChart view = tabDocument.AttachedControl as DiagramFlowChart;
            if (view == null)
            {
                return;
            }

            switch (toolClickEventArgs.Tool.Key)
            {
                // Edit text
                case "EditText": 
                    {
                        tabDocument.StartEdit();
                        break;
                    }

                // Delete diagram
                case "Remove":
                    {
                        // A diagram that is its process's only one is deleted only after
                        // confirmation, through the ExecutingCommand event with a RemoveDiagram
                        // command; other diagrams go straight to RemoveDiagram.
                        if (view.EditedDiagram.IsOnlyOneProcess)
                        {
                            // Ask confirm
                            DialogResult resp = MessageBoxPrireNor.Show(
                                        this,
                                        Messages.DeleteProcessConfirm,
                                        PrireNor.PM.Resources.UI.Messages.ApplicationTitle,
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Question);

                            // Answering No returns at once, so no command is raised.
                            if (resp != DialogResult.Yes)
                                return;

                            DiagramEventArgs e = new DiagramEventArgs(CommandType.RemoveDiagram.ToString(), view.EditedDiagram);
                            this.OnExecutingCommand(e);
                        }
                        else
                        {
                            // Remove diagram
                            RemoveDiagram(view.EditedDiagram);
                        }

                        break;
                    }

                case "Close": 
                    {
                        // A tab that edits a subprocess is keyed by the subprocess id, so that id
                        // rather than the diagram id is used to close it.
                        if (view.EditedSubProcess != null)
                        {
                            CloseDocument(view.EditedSubProcess.Id.ToString());
                        }
                        else
                        {
                            CloseDocument(view.EditedDiagram.Id.ToString());
                        }

                        break;
                    }

                case "CloseAll": CloseAllDocuments(); break;

                case "CloseAllButThis":
                    {
                        // The kept document is chosen the same way as in "Close": the subprocess
                        // id when one is edited, else the diagram id.
                        if (view.EditedSubProcess != null)
                        {
                            CloseAllDocumentsBut(view.EditedSubProcess.Id.ToString());
                        }
                        else
                        {
                            CloseAllDocumentsBut(view.EditedDiagram.Id.ToString());
                        }

                        break;
                    }
            }
        }
        #endregion
    }
}
