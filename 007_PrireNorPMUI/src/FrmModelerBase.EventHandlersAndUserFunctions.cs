#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PrireNor.PM.UI.Logic;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.UI.Common;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.Resources.UI;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Editing;
using PrireNor.PM.UI.Controls.Overview;
using DevComponents.DotNetBar;
using EVisualStyle = PrireNor.PM.BusinessEntities.UI.Common.EVisualStyle;

#endregion

namespace PrireNor.PM.UI
{
    /// <summary>
    /// FrmModelerBase initial designer partial class.
    /// to extend the initial application
    /// </summary>
    public partial class FrmModelerBase : Office2007RibbonForm
    {
        #region Private Event Methods

        /// <summary>
        /// Manage the event to assign the brClic event handler and also
        /// the show action into the property panel. 
        /// </summary>
        /// <param name="sender">Browse check box item</param>
        /// <param name="e"></param>
        private void OnBrowseCheckBoxCheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            CheckBoxItem checkBoxItem = sender as CheckBoxItem;
            if (checkBoxItem != null)
            {
                _modelerRuntime.Preferences.UserPrefs.ShowPresentationActions = checkBoxItem.Checked;
                if (btnLock.Checked)
                {
                    // Only when the lock button is checked is the new presentation actions setting
                    // pushed to every diagram; otherwise it is stored for later use.
                    OnChangeModeAllDiagrams(ViewMode.Presentation, _modelerRuntime.Preferences.UserPrefs.ShowPresentationActions);
                }

                // Synchronize checked Items
                if (checkBoxItem == ckBrowse1)
                {
                    ckBrowse1.Checked = checkBoxItem.Checked;
                }
            }
        }

        /// <summary>
        /// Manage thr create model bottom clikc, in order to assign 
        /// the label and the check item understanding by the project
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCreateModelButtonClick(object sender, EventArgs e)
        {
            // The two model buttons act as a radio pair: one checked clears the other and sets the
            // description label.
            if (sender == btnNewBlankModel)
            {
                btnNewBlankModel.Checked = true;
                btnNewCollaborationModel.Checked = false;
                labCreateProjectInfo.Text = Messages.BlankModel;
            }
            else if (sender == btnNewCollaborationModel)
            {
                btnNewBlankModel.Checked = false;
                btnNewCollaborationModel.Checked = true;
                labCreateProjectInfo.Text = Messages.CollaborationModel;
            }
        }

        /// <summary>
        /// Manages the SelectedColorChanged event of an colorPicker, in order to change the color.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Arguments of the event.</param>
        private void OnCustomStyleSelectedColorChanged(object sender, EventArgs e)
        {
            ColorPickerDropDown colorPicker = sender as ColorPickerDropDown;
            if (colorPicker != null)
            {
                OnSetStyle(EVisualStyle.Custom, colorPicker.SelectedColor);
            }
        }

        /// <summary>
        /// Event thrown when a diagram thumbnail has been clicked, in order to open the diagram
        /// </summary>
        /// <param name="sender">The sender of the action</param>
        /// <param name="e">The diagram info</param>
        private void OnDiagramBrowserDiagramThumbnailClick(object sender, DiagramEventArgs e)
        {
            // Holding exactly Control, with no other modifier, opens the diagram without bringing
            // it to the front; Control plus Shift still shows it.
            bool showSelected = !(ModifierKeys == Keys.Control);
            OnOpenDiagram(e.Diagram, showSelected);
        }

        private void OnDiagramBrowserNewDiagramThumbnailClick(object sender, EventArgs e)
        {
            bool showSelected = !(ModifierKeys == Keys.Control);
            OnAddDiagram(showSelected);
        }

        /// <summary>
        /// Event thrown when the remove action of a diagram has been clicked
        /// </summary>
        /// <param name="sender">The sender of the action</param>
        /// <param name="e">The diagram info</param>
        private void OnDiagramBrowserRemoveDiagramActionClick(object sender, DiagramEventArgs e)
        {
            if (e.Diagram != null)
                OnRemoveDiagram(e.Diagram);
        }


        /// <summary>
        /// Manages the double click event of a diagram validation message
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Arguments of the event</param>
        private void OnDiagramValidatorMessageDoubleClick(object sender, ValidationMessageEventArgs e)
        {
            OnShowValidationMessage(e.Message);
        }

        /// <summary>
        /// Manages the removal of a control from a dock site, in order to reset its minimum size
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Arguments of the event</param>
        private void OnDockSiteControlRemoved(object sender, ControlEventArgs e)
        {
            DockSite dockSite = sender as DockSite;
            if (dockSite != null)
                ResetDockSiteMinimumSize(dockSite);
        }

        private void OnDockSiteLeftControlAdded(object sender, ControlEventArgs e)
        {
            DockSite dockSite = sender as DockSite;
            // The left dock site keeps at least 95 pixels of width while it hosts a control; the
            // width is reset when a control is removed.
            if (dockSite != null)
                dockSite.MinimumSize = new Size(95, 0);
        }

        /// <summary>
        /// Manage the fonComboBox selectedItem changed event 
        /// </summary>
        /// <param name="sender">A comboBox item</param>
        /// <param name="e"></param>
        private void OnFontComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBoxItem comboBox = sender as ComboBoxItem;

            if (comboBox != null)
            {
                // The font applies to the whole diagram only when nothing is selected; with a
                // selection this handler leaves the font unchanged.
                if (_activeDiagram != null && _activeDiagram.GetSelectedElements().Count == 0)
                    _activeDiagram.ElementsFont = new Font(comboBox.Text, _activeDiagram.ElementsFont.Size);
            }
        }

        /// <summary>
        /// Event of the scenario combo index changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnComboScenariosSelectedIndexChanged(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Handles press of F11 key for switching diagram to full-screen mode, and Esc key for exiting from that mode.
        /// </summary>
        /// <param name="sender">Sender of the KeyUp event.</param>
        /// <param name="e">Arguments of the KeyUp event.</param>
        private void OnFormKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.F11)
            {
                TogglePresentationMode();
                return;
            }

            // Escape only leaves full-screen mode and never enters it, unlike F11, which toggles
            // both ways.
            if (e.KeyData == Keys.Escape)
            {
                if (_bFullScreenMode)
                    TogglePresentationMode();
            }

        }

        /// <summary>
        /// Manages the Back event of the Historymanager, in order to navigate along the elements history
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Arguments of the event</param>
        private void OnHistoryManagerBack(object sender, BaseElementEventArgs e)
        {
            OnGoToProcess(e);
        }
        
        /// <summary>
        /// Manages the AfterQatDialogChangesApplied event of the main ribbon, in order to reset fixed
        /// icons on the qaTool bar after showing 'Customize Toolbar' dialog.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Arguments of the event.</param>
        private void OnMainRibbonAfterQatDialogChangesApplied(object sender, EventArgs e)
        {
            SetQATFixedIcons();
        }

        /// <summary>
        /// Handles ButtonItem's Click event which is listed in Example sub menu on Help tab.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Arguments of the event.</param>
        private void OnOpenExamples(object sender, EventArgs e)
        {
            // Every Example menu item wired here must be a ButtonItem with a non-null Tag holding
            // the example file, or the cast or ToString throws.
            var item = (ButtonItem)sender;
            OnOpenExample(item.Tag.ToString());
        }

        /// <summary>
        /// Manages the Diagram Explorer Double Click event for opening diagram
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Arguments of the event</param>
        private void OnProjectExplorerDiagramDoubleClick(object sender, DiagramEventArgs e)
        {
            if (e != null && e.Diagram != null)
            {
                OnShowDiagram(e.Diagram);
            }
        }

        /// <summary>
        /// Event manager for when the user press in Save as or Send using email,
        /// it shows a little window that allows you to choose the form that you need
        /// </summary>
        /// <param name="sender">SuperTabItemContainer that shows a picture and label</param>
        /// <param name="e">EventArgs</param>
        private void OnSaveAndSendButtonClick(object sender, EventArgs e)
        {
            ButtonItem saveAndSendButtonItem = sender as ButtonItem;
            // Clicking the button that is already checked does nothing, so the panels are not
            // rebuilt needlessly.
            if (saveAndSendButtonItem != null && !saveAndSendButtonItem.Checked)
            {
                // Layout and painting are suspended while four panels change visibility and
                // shapes, so the right pane redraws once instead of flickering per change.
                panSaveAndSendRight.SuspendLayout();
                panSaveAndSendRight.SuspendPaint = true;
                panSendAsAttachment.SuspendLayout();
                panPublishTo.SuspendLayout();
                panExportOtherFormats.SuspendLayout();

                // Each button and its panel take the same boolean, so exactly the clicked option
                // is checked and visible and all others are hidden.
                btnSendUsingEmail.Checked = panSendUsingEmail.Visible = (saveAndSendButtonItem == btnSendUsingEmail);
                btnPublishTo.Checked = panPublishTo.Visible = (saveAndSendButtonItem == btnPublishTo);
                btnExportOtherFormats.Checked =
                    panExportOtherFormats.Visible = (saveAndSendButtonItem == btnExportOtherFormats);
                btnSaveAsMenu.Checked = panSaveAs.Visible = (saveAndSendButtonItem == btnSaveAsMenu);

                // The checked button takes the tab shape that joins it to its visible panel; the
                // others fall back to a rounded rectangle with radius 2.
                if (btnSendUsingEmail.Checked)
                    btnSendUsingEmail.Shape = new TabStyleButtonShape();
                else
                    btnSendUsingEmail.Shape = new RoundRectangleShapeDescriptor(2);

                if (btnPublishTo.Checked)
                    btnPublishTo.Shape = new TabStyleButtonShape();
                else
                    btnPublishTo.Shape = new RoundRectangleShapeDescriptor(2);

                if (btnExportOtherFormats.Checked)
                    btnExportOtherFormats.Shape = new TabStyleButtonShape();
                else
                    btnExportOtherFormats.Shape = new RoundRectangleShapeDescriptor(2);

                if (btnSaveAsMenu.Checked)
                    btnSaveAsMenu.Shape = new TabStyleButtonShape();
                else
                    btnSaveAsMenu.Shape = new RoundRectangleShapeDescriptor(2);

                // Resumes in reverse order of suspension, outer panel last, and paint is
                // re-enabled only after every layout is resumed.
                panSendAsAttachment.ResumeLayout(false);
                panPublishTo.ResumeLayout(false);
                panExportOtherFormats.ResumeLayout(false);
                panSaveAndSendRight.ResumeLayout(false);
                panSaveAndSendRight.SuspendPaint = false;
            }
        }

        /// <summary>
        /// Begin to process the event if the start button is clicked
        /// </summary>
        /// <param name="sender">Start button item</param>
        /// <param name="e"></param>
        private void OnStartButtonItemExpandChange(object sender, EventArgs e)
        {
            ButtonItem startButtonItem = sender as ButtonItem;
            if (startButtonItem != null && startButtonItem.Expanded)
            {
                // Each start menu container is given the recent documents area's size as its
                // minimum, so switching pages in the menu does not resize it.
                itemContainer21.MinimumSize = icRecentDocuments.Size;
                itemContainer22.MinimumSize = icRecentDocuments.Size;
                itemContainer23.MinimumSize = icRecentDocuments.Size;
                itemContainer24.MinimumSize = icRecentDocuments.Size;
                itemContainer27.MinimumSize = icRecentDocuments.Size;
                startButtonItem.PopupLocation = icRecentDocuments.DisplayRectangle.Location;
            }
        }

        private void OnStencilItemMouseDown(object sender, StencilItemEventArgs e)
        {
            OnBeginElementDrag(e.ItemType);
        }

        private void OnStencilNewCustomArtifactTypeClick(object sender, EventArgs e)
        {
            OnAddCustomArtifactType();
        }


        /// <summary>
        /// Manage the selected TabControlDocuments changed
        /// </summary>
        /// <param name="sender">Tab control documents</param>
        /// <param name="e"></param>
        private void OnTabControlDocumentsSelectedTabChanged(object sender, SuperTabStripSelectedTabChangedEventArgs e)
        {
            // The diagram browser tab is handled apart from document tabs; any other tab that is
            // not an EditableTabItem hosting a DiagramFlowChart is ignored, and in that case the
            // comments pane is not synchronized either.
            if (e.NewValue != TabItemDiagramBrowser)
            {
                EditableTabItem item = e.NewValue as EditableTabItem;
                if (item == null)
                    return;

                // The attached control decides whether the tab is a diagram; an editable tab
                // hosting any other control returns here without changing the active diagram.
                DiagramFlowChart flowChart = item.AttachedControl as DiagramFlowChart;
                if (flowChart == null)
                    return;

                OnDiagramShown((DiagramFlowChart)item.AttachedControl);
                // The menu manager routes diagram menu commands to this listener, so it must
                // follow the newly shown flow chart or commands would reach the previously
                // selected diagram.
                _modelerRuntime.DiagramMenuManager.ActiveListener = flowChart;
            }
            else
            {
                OnDiagramBrowserTabShown();
            }

            //---- When a new tab is selected we need to check if the comment button
            //---- is pressed. If that is the case we need to synchronize the current
            //---- diagram with the comments pane
            if (IsDockContainerItemVisible(dciComments))
                OnShowComments(pdcComments.Visible);
        }

        /// <summary>
        /// Validates if the active collaboration diagram is locked to the user.
        /// </summary>
        /// <param name="flowChart"></param>
        /// <returns></returns>
        private bool IsDiagramBlocked(DiagramFlowChart flowChart)
        {
            // Starts as blocked, so a diagram outside collaboration, or any diagram while
            // ActiveDiagram is null, counts as blocked.
            bool blocked = true;
            if (flowChart.DiagramModel.ModelInfo.IsInCollaboration && ActiveDiagram != null)
            {
                Collaboration collaboration = ActiveDiagram.EditedDiagram;
                // The collaboration read here is the one in ActiveDiagram, not the one in the
                // flowChart argument; it is unblocked when unlocked or when the lock belongs to
                // someone else.
                if (!collaboration.LockInfo.IsLocked || !collaboration.LockInfo.IsLockedToMe())
                    blocked = false;
            }
            return blocked;
        }

        private void OnTabControlDocumentsSelectedTabChanging(object sender, SuperTabStripSelectedTabChangingEventArgs e)
        {
            //---- Update images in the diagram browser
            if (e.NewValue == TabItemDiagramBrowser)
            {
                DiagramBrowser.UpdateImages();
            }

            //--- If the document is in full screen, we need to force the new diagram to fit on the screen
            //--- But before we need to save the last zoom in the current diagram
            EditableTabItem newEditableTabItem = e.NewValue as EditableTabItem;
            if (_bFullScreenMode && newEditableTabItem != null)
            {
                DiagramFlowChart flowChart = newEditableTabItem.AttachedControl as DiagramFlowChart;
                if (flowChart != null)
                {
                    //---- In order to get right values for zoom we need to know 
                    //---- if the diagram is a collaboration or a diagram contained in a subprocess
                    Guid processId = flowChart.EditedDiagram.Id;
                    if (flowChart.EditedSubProcess != null)
                        processId = flowChart.EditedSubProcess.Id;

                    // Only the first zoom seen for a process is stored, so the zoom in effect
                    // before full-screen fitting is kept and later fits do not overwrite it.
                    if (!zoomDictionary.ContainsKey(processId))
                    {
                        zoomDictionary.Add(processId, flowChart.Zoom);
                    }

                    // A single-entry dictionary limits the "Fit" zoom to the diagram being shown
                    // rather than every open chart.
                    var tempDictionary = new Dictionary<Guid, float>();
                    tempDictionary.Add(processId, flowChart.Zoom);

                    // "Fit" forces the newly shown diagram to fit the screen while in full-screen
                    // mode.
                    OnZoomAllCharts(tempDictionary, "Fit");
                }
            }

            // Properties of the tab being left are applied while it is still the old tab, so edits
            // pending in the property panel land on the diagram they were made for.
            EditableTabItem tab = e.OldValue as EditableTabItem;
            if (tab != null && tab.AttachedControl is DiagramFlowChart)
            {
                //---- Apply properties takes values from the ui without fire and event
                OnApplyProperties();
            }

            // A tab whose name is still being edited is closed out of edit mode, passing false,
            // before the selection moves away.
            if (tab != null && tab.TextBox != null)
                tab.StopEdit(false);
        }
        private void OnTabStripDocumentsDoubleClick(object sender, EventArgs e)
        {
            // Tab renaming by double click is disabled in full-screen mode.
            if (!_bFullScreenMode)
            {
                Point tabStripPoint = TabControlDocuments.PointToClient(MousePosition);
                Point tabPosition = TabControlDocuments.TabStrip.Location;

                // The last 30 pixels of the strip are skipped, since double clicks there are not
                // treated as tab clicks.
                if (tabStripPoint.X - tabPosition.X < TabControlDocuments.TabStrip.Width - 30)
                {
                    SuperTabItem currentItem =
                        TabControlDocuments.TabStrip.HitTest(tabStripPoint.X - tabPosition.X,
                                                             tabStripPoint.Y - tabPosition.Y) as SuperTabItem;
                    if (currentItem != null)
                    {
                        // A tab only partly visible past the strip's right edge is ignored, so
                        // renaming starts only on fully shown tabs.
                        if ((currentItem.DisplayRectangle.X + currentItem.DisplayRectangle.Width)
                            < TabControlDocuments.TabStrip.Width)
                            OnDocumentTabDoubleClicked(currentItem);
                    }
                }
            }
        }

        private void OnTabDocumentsTabMoving(object sender, SuperTabStripTabMovingEventArgs e)
        {
            // The diagram browser tab can be neither moved nor have another tab dropped onto its
            // place, which keeps it pinned.
            if (e.MoveTab == TabItemDiagramBrowser
                || e.InsertTab == TabItemDiagramBrowser)
                e.CanMove = false;
        }

        private void OnWarningControlMarkupLinkClick(object sender, MarkupLinkClickEventArgs e)
        {
            OnWarningControlLinkClick(e);
        }

        private void OnWarningControlOptionsClick(object sender, EventArgs e)
        {
            OnEditReleaseDiagram();
        }

        /// <summary>
        /// Changes the Collapse ribbon shortcut image when the ribbon expanded state changes.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Arguments of the event.</param>
        private void OnMainRibbonExpandedChanged(object sender, EventArgs e)
        {
            btnCollapseRibbonSC.Image = mainRibbon.Expanded
                                            ? Images.RibbonUpGray11
                                            : Images.RibbonDownGray11;
        }
        #endregion

        #region User Functions

        /// <summary>
        /// Method provided to add a new custom artifact type, this
        /// method must be override by the sub forms
        /// </summary>
        protected virtual void OnAddCustomArtifactType()
        {
        }

        /// <summary>
        /// Method provided to add a new diagram into the project, this
        /// method bust be override by the sub forms
        /// </summary>
        /// <param name="showSelected"></param>
        protected virtual void OnAddDiagram(bool showSelected)
        {
        }

        protected virtual void OnAlignShapes(EAlignType alignType)
        {
        }

        protected virtual void OnAlignToGridChange(bool alignToGrid)
        {
        }

        protected virtual void OnApplyProperties()
        {
        }

        protected virtual void OnBeginElementDrag(ElementDescriptor elementType)
        {
        }

        protected virtual void OnPrireNorSuite()
        {
        }

        protected virtual void OnChangeFont( Formatting format, FormattingAttribute attribute )
        {
        }

        protected virtual void OnChangeColor(Color color)
        {
        }

        protected virtual void OnChangeColorBlackWhite(bool active)
        {
        }

        /// <summary>
        /// Both mode hooks default to the same ShowMode call; overrides can tell one diagram apart
        /// from all diagrams.
        /// </summary>
        protected virtual void OnChangeMode(ViewMode mode, bool showPresentationActions)
        {
            ShowMode(mode, showPresentationActions);
        }

        protected virtual void OnChangeModeAllDiagrams(ViewMode mode, bool showPresentationActions)
        {
            ShowMode(mode, showPresentationActions);
        }

        protected virtual void OnChangeSpellDictionary()
        {
        }

        protected virtual void OnCheckForUpdates()
        {
        }

        protected virtual void OnCheckSpell()
        {
        }

        protected virtual void OnClearFormatting()
        {
        }

        protected virtual void OnClearComments()
        {
        }

        protected virtual void OnCreateModel()
        {
            // The parameterless overload creates a model outside collaboration.
            OnCreateModel(false);
        }

        protected virtual void OnCreateModel(bool createInCollaboration)
        {
        }

        /// <summary>
        /// Manages the event when the user switchs to the Diagram Browser tab
        /// </summary>
        protected virtual void OnDiagramBrowserTabShown()
        {
        }

        /// <summary>
        /// Manages the closing of a diagram
        /// </summary>
        /// <param name="diagram">The diagram being closed</param>
        protected virtual void OnDiagramClosed(DiagramFlowChart diagram)
        {
            // Clears the active diagram only when it is the one being closed, so closing a
            // background tab keeps the current one.
            if (_activeDiagram == diagram)
                _activeDiagram = null;
        }

        protected virtual void OnDiagramShown(DiagramFlowChart diagram)
        {
            if (diagram != null)
            {
                chkShowGrid.Checked = diagram.DrawGrid;
                chkAlignToGrid.Checked = diagram.AlignGrid;
                chkBlackWhite.Checked = _modelerRuntime.Preferences.UserPrefs.BlackAndWhite;
                chkSmartAlign.Checked = diagram.UseSmartAlign;

                SetZoomText(diagram.Zoom);
                SetZoomBar(diagram.Zoom);
            }

            // The assignment runs even when diagram is null, and the next line then dereferences
            // it, so callers must pass a non-null diagram.
            _activeDiagram = diagram;
            // The runtime's configured element font replaces the diagram's font each time it is
            // shown, so font changes made on one diagram do not carry over to the next.
            _activeDiagram.ElementsFont = _modelerRuntime.ElementConfiguration.ElementFont;
            // Keeps the overview window bound to whichever diagram is now active.
            Overview.Diagram = _activeDiagram;
        }

        protected virtual void OnDiagramMoved()
        {
        }

        protected virtual void OnDoCommand(string command)
        {
        }

        /// <summary>
        /// Manages the double click on a editable tab item, in order to activate name edition
        /// </summary>
        /// <param name="documentTab">EditableTabItem instance that was double clicked</param>
        protected virtual void OnDocumentTabDoubleClicked(SuperTabItem documentTab)
        {
        }

        protected virtual void OnEasyBPMN()
        {
        }

        protected virtual void OnEditCategories()
        {
        }

        /// <summary>
        /// Executes the edition of the company logo model
        /// </summary>
        protected virtual void OnEditCompanyLogo()
        {
        }

        protected virtual void OnEditCustomArtifactTypes()
        {
        }

        protected virtual void OnEditModelerOptions()
        {
        }

        protected virtual void OnEditParticipants()
        {
        }

        protected virtual void OnEditReleaseDiagram()
        {
        }

        protected virtual void OnEditUserProfile()
        {
        }

        /// <summary>
        /// Excutes the process in work
        /// </summary>
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.LinkDemand, Name = "FullTrust")]
        protected virtual void OnExecuteProcess()
        {
        }

        /// <summary>
        /// Export Model's Custom Properties (a ".xml" file will be produced)
        /// </summary>
        protected virtual void OnExportCustomProperties()
        {
        }

        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.LinkDemand, Name = "FullTrust")]
        protected virtual void OnExportToImage()
        {
        }

        /// <summary>
        /// Export Model in a .vsd file(Microsoft Visio 2007 file format)
        /// </summary>
        protected virtual void OnExportToVisio()
        {
        }

        /// <summary>
        /// Export Model in a .xpdl file(v2.1 file format)
        /// </summary>
        protected virtual void OnExportToXpdl()
        {
        }

        protected virtual void OnFeedback()
        {
        }

        protected virtual void OnFind(bool find)
        {
        }

        /// <summary>
        /// Execute the function to genearate docuemntation depending
        /// the format that was passed as a parameter
        /// </summary>
        /// <param name="format"></param>
        protected virtual void OnGenerateAllDocumentation(DocumentationGenerationType format)
        {
        }

        /// <summary>
        /// Execute the function to genearate docuemntation depending
        /// the format that was passed as a parameter
        /// </summary>
        /// <param name="format"></param>
        protected virtual void OnGenerateDocumentation(DocumentationGenerationType format)
        {
        }

        /// <summary>
        /// Execute the function to genearate quick docuemntation depending
        /// the format that was passed as a parameter
        /// </summary>
        /// <param name="format"></param>
        protected virtual void OnGenerateQuickDocumentation(DocumentationGenerationType format)
        {
        }

        protected virtual void OnGoToProcess(BaseElementEventArgs e)
        {
        }

        /// <summary>
        /// Import Custom Properties from a (Microsoft Visio 2007 file)
        /// </summary>
        protected virtual void OnImportCustomProperties()
        {
        }

        protected virtual void OnImportFromXpdl()
        {
        }

        protected virtual void OnImportFromVisio()
        {
        }

        protected virtual void OnOnlineLearning()
        {
        }

        /// <summary>
        /// Manage the action for opening and showing the diagram customs artifact, 
        /// depending the show selected added in the customer
        /// </summary>
        /// <param name="diagram"></param>
        /// <param name="showSelected"></param>
        protected virtual void OnOpenDiagram(Collaboration diagram, bool showSelected)
        {
        }

        /// <summary>
        /// Opens one of the .xpdl or .bpmn2 examples
        /// </summary>
        /// <param name="file">File to open</param>
        protected virtual void OnOpenExample(string file)
        {
        }

        protected virtual void OnOpenProject()
        {
        }

        protected virtual void OnOpenRecentProject(RecentProject recentProject)
        {
        }

        protected virtual void OnPageSetup()
        {
        }

        protected virtual void OnPrint()
        {
        }

        protected virtual void OnPrintPreview()
        {
        }

        protected virtual void OnQuickPrint()
        {
        }

        /// <summary>
        /// Execute the action performed and the diagram is changed
        /// </summary>
        protected virtual void OnRedo()
        {
        }

        protected virtual void OnRegister()
        {
        }

        protected virtual void OnReleaseNotes()
        {
        }

        /// <summary>
        /// Manage the remvoe docunet into the project, some models and sc need to override it
        /// </summary>
        protected virtual void OnRemoveDiagram(Collaboration diagram)
        {
        }

        protected virtual void OnRestoreColor()
        {
        }

        /// <summary>
        /// Saves active project
        /// </summary>
        protected virtual void OnSave()
        {
        }

        /// <summary>
        /// Save all the projects opened
        /// </summary>
        protected virtual void OnSaveAll()
        {
        }

        /// <summary>
        /// Actions triggered when clicking on save as on the menu
        /// </summary>
        /// <param name="saveModelFilterOption">Save model option</param>
        protected virtual void OnSaveAs(SaveModelFilterOptions saveModelFilterOption)
        {
        }

        protected virtual void OnSeeADemo()
        {
        }

        protected virtual void OnSendByMail(SendOptions sendOptions)
        {
        }

        protected virtual void OnSetLanguage(string language)
        {
            OnSetLanguage(language, false);
        }
        
        protected virtual void OnSetLanguage(string language, bool hideConfirmationMessage)
        {
            // The confirmation message is shown before the preference is stored; the culture is
            // saved and applied in both cases.
            if (!hideConfirmationMessage)
            {
                MessageBoxPrireNor.Show(null, Messages.ChangeLanguageCaption, Messages.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            _modelerRuntime.Preferences.UserPrefs.Culture = language;
            ShowLanguage(language);
        }

        protected virtual void OnSetMode(UserMode mode)
        {
            _modelerRuntime.Preferences.UserPrefs.UserMode = mode;
            ShowStencilMode(mode);
        }

        protected virtual void OnSetStyle(EVisualStyle style, Color color)
        {
            // The color is stored even for non-custom styles, where it may not be used.
            _modelerRuntime.Preferences.UserPrefs.StyleColor = color;
            _modelerRuntime.Preferences.UserPrefs.VisualStyle = style;
            ShowSytle(style);
        }

        protected virtual void OnShareModel()
        {
        }

        protected virtual void OnShowAboutForm()
        {
            using (var about = new AboutForm())
                about.ShowDialog();
        }

        /// <summary>
        /// Shows the attachments report
        /// </summary>
        protected virtual void OnShowAttachmentsReport()
        {
        }

        protected virtual void OnShowComments(bool forceVisible)
        {
        }

        /// <summary>
        /// Shows the counting elements report
        /// </summary>
        protected virtual void OnShowCountingElementsReport()
        {
        }

        protected virtual void OnShowDiagram(Collaboration diagram)
        {
        }

        /// <summary>
        /// Manage the action of showing the diagram information into the diagram himself
        /// </summary>
        protected virtual void OnShowDiagramInfo()
        {
        }

        protected virtual void OnShowGridChange(bool showGrid)
        {
        }

        protected virtual void OnShowOrDownloadHelp(bool download)
        {
            // The download flag chooses the PDF help link; otherwise the online help link is
            // opened.
            if (download)
                OS.OpenUrl(Links.PrirenorProcessModelerPDFHelpURL);
            else
                OS.OpenUrl(Links.PrirenorProcessModelerHelpURL);
        }

        protected virtual void OnShowHideElementsWithComments(bool showComments)
        {
        }


        protected virtual void OnShowSpellingMistakes(bool showSpellingMistakes)
        {
        }

        protected virtual void OnShowValidationMessage(ValidationMessage message)
        {
        }

        /// <summary>
        /// Manage the action for showing the owerview screen, it depends on the
        /// active diagram sent on the overview
        /// </summary>
        protected virtual void OnShowOverview()
        {
            FrmOverview overview = Overview;
            if (!overview.Visible)
            {
                overview.StartPosition = FormStartPosition.Manual;
                // Places the overview near the bottom right of the main window, 24 pixels from the
                // right and 72 from the bottom; for a 1000x700 form and 200x150 overview it lands
                // at (776, 478).
                overview.Location = new Point(Width - overview.Width - 24, Height - overview.Height - 72);
                // Owning the overview keeps it above the main window and minimized with it.
                overview.Owner = this;
                overview.Show(this);
                // The diagram is assigned after Show, and hiding clears it, so a hidden overview
                // holds no diagram reference.
                overview.Diagram = _activeDiagram;
            }
            else
            {
                overview.Visible = false;
                overview.Diagram = null;
            }
        }

        protected virtual void OnShowUserGuide()
        {
            OS.OpenUrl("http://www.process-modeler.example/sp/rdt/Redirect.aspx?mdlhlp=t&lang=en");
        }

        /// <summary>
        /// Method to show the welcome screen into the 
        /// </summary>
        protected virtual void OnShowWelcomeScreen()
        {
        }

        protected virtual void OnShowShadowForElements(bool showShadow)
        {
            // The check box is set along with the preference, so calls from code and from the
            // check box stay in sync.
            chkShadowForElements.Checked = showShadow;
            _modelerRuntime.Preferences.AppPrefs.ShowShadowForElements = showShadow;
        }

        protected virtual void OnShowGradientForElements(bool showGradient)
        {
            chkGradientForElements.Checked = showGradient;
            _modelerRuntime.Preferences.AppPrefs.ShowGradientForElements = showGradient;
        }

        protected virtual void OnSmartAlignChange(bool smartAlign)
        {
        }

        protected virtual void OnSupport()
        {
        }

        protected virtual void OnTellAFriend()
        {
        }

        protected virtual void OnTemplates()
        {
        }

        protected virtual void OnToogleSimulationView(bool simulationModeOn)
        {
        }

        /// <summary>
        /// Execute the function for the undo, this method has to be overwrite
        /// in the sub classes, to work in the active diagram
        /// </summary>
        protected virtual void OnUndo()
        {
        }

        protected virtual void OnValidateDiagram()
        {
        }

        protected virtual void OnValidateAll()
        {
        }

        protected virtual void OnWarningControlLinkClick(MarkupLinkClickEventArgs e)
        {
        }

        protected virtual void OnZoom(bool zoomIn)
        {
        }

        protected virtual void OnZoom(string sZoom)
        {
        }

        protected virtual void OnZoomAllCharts(Dictionary<Guid, float> zoomDictionary, string sZoom)
        {
        }

        #region Global Functions

        /// <summary>
        /// Execute the disposing the objects for the forms base
        /// </summary>
        protected void DisposeForm()
        {
            // Disposing diagrams FlowCharts

            _activeDiagram = null;


            // References are cleared before the owned objects are disposed; each disposed object
            // is nulled so a second call skips it.
            _zoom = null;

            // Executing Dispose Functions

            if (_historyManager != null)
            {
                _historyManager.Dispose();
                _historyManager = null;
            }

            if (_overview != null)
            {
                _overview.Dispose();
                _overview = null;
            }

            if (_modelerRuntime != null)
            {
                // The runtime is disposed last, after the history manager and overview.
                _modelerRuntime.Dispose();
                _modelerRuntime = null;
            }


        }

        #endregion

        #endregion

        #region Disposed Pattern

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on an explicit Dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
