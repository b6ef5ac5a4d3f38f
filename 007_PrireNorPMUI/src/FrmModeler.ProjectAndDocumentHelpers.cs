/*
 * Opens project files and keeps the main modeler window in step with the loaded model. OpenProject
 * loads the file through the persistence manager. For collaboration models on an older persistence
 * version it first runs CanUpgradeModel's lock check and asks for confirmation, then spell-checks
 * if enabled and passes the model to ShowLoadedModel. The two GetFlowChart overloads reuse or
 * create flowcharts through the flowchart manager, and GetDiagramTab wraps a flowchart in a
 * document tab. Most helpers read the shared _elementManager.DiagramModel and ActiveDiagram, and
 * GetPrintDocument reuses one cached _printDocument across calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Crainiate.ERM4;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.UI.Logic;
using PrireNor.PM.UI.Shapes20;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Exceptions;
using PrireNor.PM.UI.Controls.Property;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;
using DevComponents.Editors;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.Persistence.Providers;
using PrireNor.PM.Persistence;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.Resources;
using PrireNor.PM.UI.Controls.Collaboration.Comments;
using System.Runtime.InteropServices;
using System.ComponentModel;
using PrireNor.PM.Resources.UI;
using PrireNor.PM.BusinessLogic.CollaborationMode;
using PrireNor.PM.UI.Controls.Editing;
using PrireNor.PM.UI.Controls.Common;
using System.IO.Compression;
using DevComponents.DotNetBar;
using Messages = PrireNor.PM.Resources.UI.Messages;

namespace PrireNor.PM.UI
{
    /// <summary>
    /// the Main Form of the application to display the flow chart controls
    /// </summary>
    public partial class FrmModeler : FrmModelerBase, IView, IMainView, IMenuListener
    {
        #region Methods

        /// <summary>
        /// Updates the Application form text with the processmodel's name
        /// </summary>
        protected virtual void UpdateFormText()
        {
            // With a model loaded, the caption is "<model name> - <title>". A null name is
            // formatted as empty text, giving " - <title>".
            if (_elementManager.DiagramModel != null)
            {
                string name = _elementManager.DiagramModel.Name;
                if (name != null && name.Contains("&"))
                {
                    // Each ampersand is doubled, so "R&D" becomes "R&&D". GetDocumentTabText
                    // applies the same escaping to tab text.
                    name = name.Replace("&", "&&");
                }
                this.Text = string.Format("{0} - {1}", name, CaptionStrings.PrireNorProcessModeler_Title);
            }
            else
            {
                this.Text = CaptionStrings.PrireNorProcessModeler_Title;
            }
        }

        /// <summary>
        /// Updates the elementProperties control
        /// </summary>
        protected virtual void UpdateElementPropertiesControl2(BaseElement element, bool forceVisible)
        {
            // The properties panel is given a clone rather than the live element. The cast assumes
            // every element passed here derives from GraphicalElementBase; any other type throws
            // InvalidCastException.
            GraphicalElementBase clone = (GraphicalElementBase)element.Clone();
            #region Restore Values
            SubProcess originalSP = element as SubProcess;
            if (originalSP != null && originalSP.FlowElements.Count > 0)
            {
                // Only sub-processes that have children take this path. The clone's flow element
                // list is emptied and refilled with the original's element objects, so clone and
                // original hold the same child instances.
                SubProcess clonedSP = (SubProcess)clone;
                clonedSP.FlowElements.Clear();
                clonedSP.FlowElements.AddRange(originalSP.FlowElements);
            }
            //Keep the info of the ResourceRoles of the Process, otherwise it is lost !!!
            if ((element is Participant)
                 && (((Participant)clone).Process != null)
                 && (((Participant)element).Process != null))
            {
                ((Participant)clone).Process.ResourceRoles = ((Participant)element).Process.ResourceRoles;
            }
            #endregion

            // Suffice to have an active flowchart to make sure properties in Formatting tab have a value
            if (ActiveDiagram != null && clone != null)
            {
                // If the diagram context says this element type must not show properties, the
                // basic properties control is disabled. The method then returns before the title,
                // dock item or element are updated.
                ElementDescriptor descriptor = ElementFactory.GetElementFactory().GetElementType(clone);
                if (!ActiveDiagram.DiagramContext.MustShowProperties(descriptor))
                {
                    _elementProperties.DisableBasicPropertiesControl();
                    return;
                }
            }

            // A Collaboration, which is the diagram itself, gets the fixed diagram-properties
            // caption. Every other element gets a title built by UpdateElementPropertiesTitle.
            if (clone is BusinessEntities.BPMN20.Collaboration)
                this.dciElementProperties.Text = PrireNor.PM.Resources.UI.Messages.DiagramPropertiesCaption;
            else
                this.UpdateElementPropertiesTitle(clone);

            this.ShowDockContainerItem(this.dciElementProperties, forceVisible);

            // The panel is enabled and receives the diagram context and the model before the clone
            // is set on it.
            _elementProperties.EnableBasicPropertiesControl();
            _elementProperties.Context = ActiveDiagram.DiagramContext;
            _elementProperties.DiagramModel = _elementManager.DiagramModel;
            _elementProperties.SetElement(clone);

            if (ActiveDiagram != null)
            {
                // In a collaboration model, properties are editable only while the edited
                // diagram's lock belongs to the current user. Outside collaboration they are
                // always editable.
                if (_elementManager.DiagramModel.ModelInfo.IsInCollaboration)
                    _elementProperties.EnableDisableElementProperties(ActiveDiagram.EditedDiagram.LockInfo.IsLockedToMe());
                else
                    _elementProperties.EnableDisableElementProperties(true);
            }
        }

        private void AddToHistory(DiagramFlowChart flowChart)
        {
            // A history entry is recorded only in full-screen mode and only when the flowchart is
            // showing a diagram.
            if ((FullScreenMode) && (flowChart.EditedDiagram != null))
            {
                GraphicalElementEventArgs entry = new GraphicalElementEventArgs(string.Empty, flowChart.EditedDiagram.Id);
                if (flowChart.EditedSubProcess != null)
                {
                    // When a sub-process is open, its id is stored next to the diagram id, so the
                    // entry identifies that exact sub-process view rather than just the diagram.
                    entry.SubProcessId = flowChart.EditedSubProcess.Id;
                }
                this.HistoryManager.Add(entry);
            }
        }

        /// <summary>
        /// Returns false if any diagram is locked by a user other than the current one. It also
        /// warns once, listing every such diagram. For example, two diagrams locked by others
        /// produce two lines of the form "Name" edited-by display-name under the header, and one
        /// message box.
        /// </summary>
        private bool CanUpgradeModel(DiagramModel openedProject)
        {
            bool canUpgrade = true;
            StringBuilder canNotUpgradePatterns = new StringBuilder();

            canNotUpgradePatterns.AppendLine(Messages.UpgradeModelMessage);
            canNotUpgradePatterns.AppendLine();
            String editedByString = Messages.UpgradeModelEditedBy;

            foreach (Collaboration diagram in openedProject.Diagrams)
            {
                if (diagram.LockInfo.IsLocked && !diagram.LockInfo.IsLockedToMe())
                {
                    // The lock's user name is used as the key into the model's Users collection to
                    // get a readable display name.
                    String userName = openedProject.Users[diagram.LockInfo.UserName].DisplayName;
                    canNotUpgradePatterns.AppendLine(
                        "\"" + diagram.DisplayName + "\" " + editedByString + " " + userName);

                    canUpgrade = false;

                }
            }

            if (!canUpgrade)
            {
                MessageBoxPrireNor.Show(this, canNotUpgradePatterns.ToString(),
                    Messages.UpgradeModelCaption,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }

            return canUpgrade;
        }

        private void EnableOrDisableFormatBar(DiagramFlowChart flowChart)
        {
            // In a collaboration model, formatting stays off while the diagram is unlocked.
            // Otherwise it is on only when something is selected or an element is active. Both
            // formatting ribbon groups always share one state.
            if (_elementManager.DiagramModel.ModelInfo.IsInCollaboration && !flowChart.EditedDiagram.LockInfo.IsLocked)
            {
                rbFormatting.Enabled = rbFormatting2.Enabled = false;
            }
            else if (flowChart.GetSelectedElements().Count > 0 || flowChart.ActiveElement != null)
            {
                rbFormatting.Enabled = rbFormatting2.Enabled = true;
            }
            else
            { 
                rbFormatting.Enabled = rbFormatting2.Enabled = false;
            }
        }

        /// <summary>
        /// Performs a process model save but without verifying the modified parts
        /// </summary>
        private void FastSave()
        {
            // An unsaved model has no path. It gets one under DiagramModel.TEMP_PATH built from
            // the model name, e.g. a model named "Order" is persisted to TEMP_PATH + "Order.bpm".
            if (_elementManager.DiagramModel.Path == null
                  || string.IsNullOrEmpty(_elementManager.DiagramModel.Path))
            {
                //if the model was not saved yet, we use a default temp path
                //based on the current model name.
                string defaultPath = DiagramModel.TEMP_PATH +  _elementManager.DiagramModel.Name + ".bpm";
                // The default path is stored on the model itself, so later saves reuse it instead
                // of building it again.
                _elementManager.DiagramModel.Path = defaultPath;
            }

            this._persistenceManager.Persist(_elementManager.DiagramModel);
        }

        private EditableTabItem GetDiagramTab(DiagramFlowChart flowChart, string name, string text)
        {
            // The flowchart and the tab control are suspended while the tab is built and attached.
            // Both are resumed only after the tab is inserted.
            flowChart.Suspend();

            this.TabControlDocuments.SuspendLayout();
            EditableTabItem superTabItem = new EditableTabItem();
            superTabItem.AttachedControl = flowChart;
            superTabItem.Name = name;
            superTabItem.Text = text;
            superTabItem.RealText = text;
            // The mouse-up handler and the rename (TextChanging) handler are attached per tab, so
            // each new document tab needs them here.
            superTabItem.MouseUp += new MouseEventHandler(OnDocumentTabMouseUp);
            superTabItem.TextChanging += new EventHandler<TextChangingEventArgs>(OnDocumentTabTextChanging);

            // The flowchart fills the tab control's area minus the height of the tab strip.
            flowChart.Size = new Size(TabControlDocuments.Width, TabControlDocuments.Height - TabControlDocuments.TabStrip.Height);
            TabControlDocuments.Controls.Add(flowChart);

            // Inserting at Count - 1 places the new document just before the last tab, which
            // therefore always stays at the end of the strip.
            TabControlDocuments.Tabs.Insert(TabControlDocuments.Tabs.Count - 1, superTabItem);
            TabControlDocuments.ResumeLayout(true);
            flowChart.Resume();

            return superTabItem;
        }

        private string GetDocumentTabText(string name, string defaultText)
        {
            string text = string.Empty;

            // A non-empty name is escaped, so "A&B" becomes "A&&B". A null or empty name falls
            // back to the default in angle brackets, e.g. "<Diagram>".
            if (name != null && name.Length > 0)
            {
                text = name.Replace("&", "&&");
            }
            else
                text = string.Format("<{0}>", defaultText);

            return text;
        }

        private DiagramFlowChart GetFlowChart(Collaboration diagram)
        {
            // An existing flowchart for the diagram is returned as is. Only a newly created one is
            // registered through AddFlowChart and gets the black-and-white preference.
            DiagramFlowChart flowChart = _flowchartManager.GetFlowChart(diagram);
            if (flowChart == null)
            {
                flowChart = _flowchartManager.CreateFlowChart(diagram);
                AddFlowChart(flowChart);

                if (_modelerRuntime.Preferences.UserPrefs.BlackAndWhite)
                {
                    flowChart.SetOneColorView(Color.Black);
                }
            }
            return flowChart;
        }

        private DiagramFlowChart GetFlowChart(Collaboration diagram, SubProcess subProcess)
        {
            // Same as the diagram overload, but the lookup and creation are keyed by both the
            // diagram and the sub-process. This gives each sub-process its own flowchart.
            DiagramFlowChart flowChart = _flowchartManager.GetFlowChart(diagram, subProcess);
            if (flowChart == null)
            {
                flowChart = _flowchartManager.CreateFlowChart(diagram, subProcess);

                AddFlowChart(flowChart);
                if (_modelerRuntime.Preferences.UserPrefs.BlackAndWhite)
                {
                    flowChart.SetOneColorView(Color.Black);
                }
            }
            return flowChart;
        }

        private static ImageFormat GetFormat(string ext)
        {
            // Matching ignores case, so ".PNG" maps to PNG. Any other extension, including ".jpeg"
            // or ".tif", falls back to JPEG.
            ext = ext.ToLower();
            switch (ext)
            {
                case ".bmp":
                    return ImageFormat.Bmp;
                case ".jpg":
                    return ImageFormat.Jpeg;
                case ".gif":
                    return ImageFormat.Gif;
                case ".png":
                    return ImageFormat.Png;
                default:
                    return ImageFormat.Jpeg;
            }
        }

        private PrireNor.PM.UI.Controls.Printing.PrintDocument GetPrintDocument(DiagramFlowChart diagram)
        {
            // Selection and the pie menu's shape are cleared first so that neither is rendered
            // into the printout.
            diagram.SelectElements(false);
            diagram.PieMenu.Shape = null;

            // The print document is created once and then reused. Its page setup and BeginPrint
            // subscription are set up only at creation, so the handler is attached a single time.
            if (_printDocument == null)
            {
                _printDocument = new PrireNor.PM.UI.Controls.Printing.PrintDocument(diagram);
                _printDocument.DrawBackground = true;
                _printDocument.DrawShadows = true;
                _printDocument.DefaultPageSettings = new PageSettings();
                // PageSettings margins are in hundredths of an inch, so 50 on every side gives
                // half-inch margins, with landscape orientation.
                _printDocument.DefaultPageSettings.Margins.Top = 50;
                _printDocument.DefaultPageSettings.Margins.Left = 50;
                _printDocument.DefaultPageSettings.Margins.Right = 50;
                _printDocument.DefaultPageSettings.Margins.Bottom = 50;
                _printDocument.DefaultPageSettings.Landscape = true;
                _printDocument.Clip = true;

                _printDocument.BeginPrint += new PrintEventHandler(OnPrintDocumentBeginPrint);
            }
            // On every call the cached document is rebound to the requested flowchart. Its render
            // list is re-sorted with RenderListComparer, and it is named after the diagram's
            // display name.
            _printDocument.Diagram = diagram;
            _printDocument.Render.Elements.Sort(RenderListComparer.Instance);
            _printDocument.DocumentName = diagram.EditedDiagram.DisplayName;

            return _printDocument;
        }

        /// <summary>
        /// Returns true when every element that maps to a BPMN element has the same formatting.
        /// Elements that map to none are skipped. An empty list, or one with no mapped elements,
        /// returns true.
        /// </summary>
        private static bool IsEqualFormattingInfo(List<Element> elements)
        {
            // These defaults from a new Formatting are only placeholders. The first mapped element
            // overwrites all of them before any comparison is made.
            Formatting formattingInfo = new Formatting();
            StringAlignment alignment = formattingInfo.Alignment;
            string typedFont = formattingInfo.FontName;
            float sizeFont = formattingInfo.SizeFont;
            bool isBold = formattingInfo.Bold;
            bool isItalic = formattingInfo.Italic;
            bool isStrikeout = formattingInfo.Strikeout;
            bool isUnderline = formattingInfo.Underline;
            Color colorFont = formattingInfo.ColorFont;
            int count = 0;

            GraphicalElementBase bpmnElement;
            BaseShape shape;
            ConnectingShape connShape;
            IConnectingObject connObj;
            SwimlaneShape swimlane;
            foreach (Element element in elements)
            {
                bpmnElement = null;
                shape = element as BaseShape;
                if (shape != null)
                {
                    bpmnElement = shape.BpmnElement;
                }
                else
                {
                    connShape = element as ConnectingShape;
                    if (connShape != null)
                    {
                        // A connecting shape's BPMN object is cast to IConnectingObject and then
                        // to GraphicalElementBase. Either cast throws if the object is of another
                        // type.
                        connObj = (IConnectingObject)connShape.BpmnConnectingObject;
                        bpmnElement = (GraphicalElementBase)connObj;
                    }
                    else
                    {
                        swimlane = element as SwimlaneShape;
                        if (swimlane != null)
                        {
                            bpmnElement = swimlane.BpmnElement;
                        }
                    }
                }

                if (bpmnElement != null)
                {
                    // The first mapped element sets the baseline, and each later one must match it
                    // on all eight fields. For example, Arial 10 followed by Arial 12 returns
                    // false at the size check. Font size is compared as an exact float.
                    if (count == 0)
                    {
                        alignment = bpmnElement.GraphicalProperties.Formatting.Alignment;
                        typedFont = bpmnElement.GraphicalProperties.Formatting.FontName;
                        sizeFont = bpmnElement.GraphicalProperties.Formatting.SizeFont;
                        isBold = bpmnElement.GraphicalProperties.Formatting.Bold;
                        isItalic = bpmnElement.GraphicalProperties.Formatting.Italic;
                        isStrikeout = bpmnElement.GraphicalProperties.Formatting.Strikeout;
                        isUnderline = bpmnElement.GraphicalProperties.Formatting.Underline;
                        colorFont = bpmnElement.GraphicalProperties.Formatting.ColorFont;
                    }
                    else
                    {
                        if (alignment != bpmnElement.GraphicalProperties.Formatting.Alignment) return false;
                        if (typedFont != bpmnElement.GraphicalProperties.Formatting.FontName) return false;
                        if (sizeFont != bpmnElement.GraphicalProperties.Formatting.SizeFont) return false;
                        if (isBold != bpmnElement.GraphicalProperties.Formatting.Bold) return false;
                        if (isItalic != bpmnElement.GraphicalProperties.Formatting.Italic) return false;
                        if (isStrikeout != bpmnElement.GraphicalProperties.Formatting.Strikeout) return false;
                        if (isUnderline != bpmnElement.GraphicalProperties.Formatting.Underline) return false;
                        if (colorFont != bpmnElement.GraphicalProperties.Formatting.ColorFont) return false;
                    }
                    count++;
                }
            }
            return true;
        }

        private void LoadCustomArtifactTypes()
        {
            // The types are loaded first. The same collection is then handed to the properties
            // panel and the stencil, so both show the freshly loaded set.
            this._modelerRuntime.CustomArtifactTypes.LoadCustomArtifactTypes();
            this._elementProperties.CustomArtifactTypeCollection = this._modelerRuntime.CustomArtifactTypes.CustomArtifactTypes;
            this.bpmnStencil.ResetCustomArtifactButtons(this._modelerRuntime.CustomArtifactTypes.CustomArtifactTypes);
        }

        private void LoadLayout()
        {
            // Nothing happens unless a docking layout was saved in the application preferences.
            if (!string.IsNullOrEmpty(_modelerRuntime.Preferences.AppPrefs.DockingLayout))
            {
                this.SuspendLayout();
                this.barManager.SuspendLayout = true;

                // The current layout is kept so it can be restored if the saved one hides needed
                // bars.
                string defaultLayout = this.barManager.LayoutDefinition;
                this.barManager.LayoutDefinition = _modelerRuntime.Preferences.AppPrefs.DockingLayout;

                // Because && binds tighter than ||, the saved layout is rejected if the documents
                // bar is hidden. It is also rejected if the stencil bar is neither visible nor set
                // to auto-hide.
                if (!barDocuments.Visible || !barStencil.Visible && !barStencil.AutoHide)
                {
                    this.barManager.LayoutDefinition = defaultLayout;
                }

                // Z-order is fixed after the layout change. The documents dock site and then the
                // backstage menu are moved to index 0, which leaves the backstage menu in front.
                // The ribbon goes to the second-to-last index.
                this.Controls.SetChildIndex(this.Controls["dockSiteDocuments"], 0);
                this.Controls.SetChildIndex(this.stcBackStageMenu, 0);
                this.Controls.SetChildIndex(this.RibbonControl, this.Controls.Count - 2);

                foreach (Bar bar in this.barManager.Bars)
                {
                    // Only bars docked in a DockSite have their site's minimum size reset.
                    DockSite dockSite = bar.DockedSite as DockSite;
                    if (dockSite != null)
                        ResetDockSiteMinimumSize(dockSite);
                }

                this.barManager.SuspendLayout = false;
                this.ResumeLayout();
            }
        }

        private void LoadOpenedElements()
        {
            bool isNewModel = string.IsNullOrEmpty(_elementManager.DiagramModel.Path);
            if (isNewModel || (new Version(_elementManager.DiagramModel.ModelInfo.ModifiedVersion) <= new Version("1.6.0.2")))
            {
                //if there are no opened elements information
                // or this file is an old file without open elements
                // open first three diagrams
                int i = 0;
                foreach (Collaboration diagram in _elementManager.DiagramModel.Diagrams)
                {
                    // At most the first three diagrams are opened. Only the first one of a new
                    // model is selected. For example, a new model with five diagrams opens
                    // diagrams 1–3 with diagram 1 active, while an old file opens 1–3 with none
                    // selected.
                    this.ShowDiagram(diagram, isNewModel && i == 0);
                    i++;
                    if (i == 3)
                        break;
                }
            }
            else
            {
                foreach (ModelItem item in _elementManager.DiagramModel.UserPreferences.OpenedItems)
                {
                    // Each saved item is resolved by diagram id. The first item whose diagram no
                    // longer exists ends the loop, so any items after it are not reopened.
                    Collaboration diagram = _elementManager.DiagramModel.Diagrams[item.DiagramId];
                    if (diagram == null)
                        break;

                    if (item.ItemType == ModelItemType.Diagram)
                    {
                        this.ShowDiagram(diagram, item.IsSelected);
                    }
                    else if (item.SubProcessId != null)
                    {
                        // A sub-process item is reopened only if it has a sub-process id and that
                        // sub-process can still be found in the diagram.
                        SubProcess subProcess = BPMN20ModelUtil.GetSubProcess(diagram, item.SubProcessId.Value);
                        if (subProcess != null)
                        {
                            this.ShowDiagram(diagram, subProcess, item.IsSelected);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the file was loaded and shown. Every failure path shows its own
        /// message, except a null result from Load. Refused upgrades and locked models also return
        /// false.
        /// </summary>
        private bool OpenProject(string fileFullPath)
        {
            try
            {
                // The wait cursor and loading label are reset in the finally block, whichever way
                // the method exits.
                this.Cursor = Cursors.WaitCursor;
                this.lblInfo.Text = PrireNor.PM.Resources.UI.Controls.CaptionStrings.LoadingInfo;

                this._commentController.ClearRelatedElements();

                DiagramModel openedProject = new DiagramModel();
                openedProject.Path = fileFullPath;
                // The project name defaults to the file name without extension before loading,
                // e.g. "C:\Models\Order.bpm" gives "Order".
                openedProject.Name = Path.GetFileNameWithoutExtension(fileFullPath);

                openedProject = _persistenceManager.Load(openedProject);

                if (openedProject != null)
                {
                    this._simulationModeUIManager.ColaborationModeOn = openedProject.ModelInfo.IsInCollaboration;

                    if (openedProject.ModelInfo.IsInCollaboration)
                    {
                        // Only collaboration models saved with a persistence version older than
                        // the supported one go through the upgrade gate.
                        if (openedProject.ModelInfo.FilePersistenceVersion < _persistenceManager.SupportedPersistenceVersion)
                        {
                            if (!CanUpgradeModel(openedProject))
                            {
                                // Each path that abandons the open deletes the temp files Load
                                // created for this model. These paths are a lock held by another
                                // user, a refused upgrade and a failed upgrade.
                                _persistenceManager.DeleteTempFiles(openedProject);
                                return false;
                            }

                            ModelUpgrader modelUpgrader = new ModelUpgrader();

                            DialogResult dialogResult = MessageBoxPrireNor.Show(this,
                                Messages.UpgradeModelToRecentVersion,
                                Messages.UpgradeModelCaption,
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Asterisk);

                            if (dialogResult == DialogResult.Yes)
                            {
                                try
                                {
                                    modelUpgrader.UpgradeModel(openedProject, this._persistenceManager);
                                }
                                catch
                                {
                                    // The failure message includes the upgrader's backup file
                                    // name.
                                    MessageBoxPrireNor.Show(this,
                                        String.Format(Messages.UpgradeModelToRecentVersionException, modelUpgrader.BackupFileName),
                                        Messages.UpgradeModelCaption,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Hand);

                                    _persistenceManager.DeleteTempFiles(openedProject);
                                    return false;
                                }
                            }
                            else
                            {
                                _persistenceManager.DeleteTempFiles(openedProject);
                                return false;
                            }

                        }
                        // Collaboration models get their notifications file from the model's
                        // notifications special folder.
                        this._notificationManager.NotificationsFileName =
                            PersistenceUtil.GetFolderPath(openedProject, ModelerSpecialFolder.Notifications);
                    }

                    // chequea y marca los errores que pueda tener el corrector ortografico
                    if (this._modelerRuntime.Preferences.AppPrefs.ShowSpellingMistakes)
                    {
                        this._modelerRuntime.Speller.Spell(openedProject);
                    }
                    ShowLoadedModel(openedProject);

                    return true;
                }
            }
            catch (NewerVersionFileException)
            {
                // A file from a newer version offers to open the product update link when the user
                // answers Yes.
                DialogResult dialogResult = MessageBoxPrireNor.Show(this,
                    Messages.OldVersionFile,
                    Messages.ApplicationTitle,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Error);

                if (dialogResult == DialogResult.Yes)
                {
                    OS.OpenUrl(Links.UpdatePrirenorProcessModeler);
                }
            }
            catch (FileNotFoundException)
            {
                // FileNotFoundException must be caught before IOException because it derives from
                // it. Otherwise the generic IO message would be shown instead.
                MessageBoxPrireNor.Show(this, Messages.FileNotFound, Messages.ApplicationTitle, 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (IOException ioException)
            {
                _modelerRuntime.Log.LogException(ioException);
                MessageBoxPrireNor.Show(this, String.Format(Messages.ErrorOpenProject, Messages.PrireNor_Project), Messages.ApplicationTitle, 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception loadException)
            {
                // Any other exception is logged, and its message is shown in the error text.
                _modelerRuntime.Log.LogException(loadException);
                MessageBoxPrireNor.Show(this, String.Format(Messages.ErrorLoadingProject, Messages.PrireNor_Project, loadException.Message), Messages.ApplicationTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.Cursor = Cursors.Default;
                lblInfo.Text = string.Empty;
            }

            return false;
        }

        private void RefreshCustomArtifacts()
        {
            CustomArtifactShape customArtifactShape;

            // Every shape in every open flowchart is checked. Only custom artifact shapes refresh
            // their background image.
            foreach (DiagramFlowChart flowchart in this._flowchartManager.FlowCharts)
            {
                foreach (BaseEditableShape shape in flowchart.Shapes.Values)
                {
                    customArtifactShape = shape as CustomArtifactShape;
                    if (customArtifactShape != null)
                        customArtifactShape.UpdateBackgroundImage();
                }
            }
        }

        private void RefreshDiagramFlowCharts(Collaboration diagram)
        {
            // Tabs are copied into a list first, so the loop does not enumerate
            // TabControlDocuments.Tabs itself while CloseDocument is called inside it.
            List<SuperTabItem> superTabItems = new List<SuperTabItem>();
            

            foreach (SuperTabItem superTabItem in this.TabControlDocuments.Tabs)
            {
                superTabItems.Add(superTabItem);
            }

            DiagramFlowChart flowChart;
            SubProcess newSubProcess;

            foreach (SuperTabItem superTabItem in superTabItems)
            {
                flowChart = superTabItem.AttachedControl as DiagramFlowChart;
                if (flowChart != null)
                {
                    Guid tabId = flowChart.EditedDiagram.Id;
                    // Only tabs whose flowchart edits the given diagram, matched by id, are
                    // refreshed.
                    if (tabId.CompareTo(diagram.Id) == 0)
                    {
                        #region Updates Diagram FlowChart
                        if (flowChart.EditedSubProcess == null)
                        {
                            // A main diagram tab is retitled from the diagram's display name,
                            // falling back to "<Diagram>", and then reloaded.
                            superTabItem.Text = this.GetDocumentTabText(diagram.DisplayName, PrireNor.PM.Resources.UI.Messages.Diagram);
                            flowChart.LoadDiagram(diagram);
                        }
                        else
                        {
                            // A sub-process tab looks its sub-process up again by id in the
                            // updated diagram. If it is no longer found, the tab is closed by that
                            // id.
                            newSubProcess = BPMN20ModelUtil.GetSubProcess(diagram, flowChart.EditedSubProcess.Id);

                            if (newSubProcess == null)
                            {
                                this.CloseDocument(flowChart.EditedSubProcess.Id.ToString());
                            }
                            else
                            {
                                flowChart.LoadDiagram(diagram, newSubProcess);
                                superTabItem.Text = this.GetDocumentTabText(newSubProcess.DisplayName, PrireNor.PM.Resources.UI.Messages.SubProcess);
                            }
                        }
                        #endregion Diagram Flow Chart
                        // The current comments checkbox setting is applied to every refreshed
                        // flowchart before it is redrawn.
                        flowChart.ShowElementsWithComments = this.chkComments.Checked;
                        flowChart.Refresh();
                    }
                }
            }

            if (diagram != null && this.ActiveDiagram != null
                && this.ActiveDiagram.EditedDiagram != null)
            {
                // The properties panel is refreshed only when the changed diagram is the one in
                // the active tab.
                if (diagram.Id.Equals(this.ActiveDiagram.EditedDiagram.Id))
                {
                    UpdateElementPropertiesControl(false);
                }
            }

            superTabItems.Clear();
        }

        private void RemoveDiagram(Collaboration diagram)
        {
            // Nothing is removed directly. On Yes, a RemoveDiagram command carrying the diagram is
            // passed to OnExecutingCommand, and on No nothing happens.
            if (MessageBoxPrireNor.Show(this, Messages.DeleteDiagramConfirm, Messages.ApplicationTitle,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                DiagramEventArgs args = new DiagramEventArgs(BusinessLogic.Command.CommandType.RemoveDiagram.ToString(),
                    diagram);
                this.OnExecutingCommand(args);
            }
        }

        #endregion

    }
}
