/*
 * Switches the main modeler window between design mode and simulation mode by showing or hiding
 * the ribbon tabs, toolbar buttons, docked panels and the two document tab controls passed to the
 * constructor. Setting SimulationModeOn or ColaborationModeOn stores the flag and reruns
 * SwitchToSimulationMode. On entry, that method closes panels, remembering which optional ones
 * were open, hides the design controls and opens or reselects a simulation tab for the active
 * diagram. On exit, it reopens the remembered panels and disposes every simulation view. Each
 * simulation tab holds a SimulationDiagramView tagged with the id of the diagram or embedded
 * subprocess it shows, and zoom changes from every view are re-raised through ZoomChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PrireNor.Commons;
using DevComponents.DotNetBar;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.Resources;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Controls.Property;
using PrireNor.PM.UI.Simulation.Diagram.PresentationModel;
using PrireNor.PM.UI.Simulation.Diagram.View;
using PrireNor.PM.UI.Simulation.Diagram.Presenter;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.View;
using PrireNor.PM.UI.Controls.Common.MVP;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.PM.UI.Logic
{
    public class SimulationModeUIManager
    {
        private ButtonItem _btnNotifications;
        private ButtonItem _btnSaveAll;
        private ButtonItem _btnCloseSimulationMode;
        private ButtonItem _btnPresentation;
        private ButtonItem _btnDiagrams2;
        private ButtonItem _btnNew;
        private ButtonItem _btnOpen;
        private ButtonItem _btnQuickPrint;
        private ButtonItem _btnUndo;
        private ButtonItem _btnRedo;
        private ButtonItem _btnModeSC;
        private ButtonItem _btnStyleSC;
        private ButtonItem _btnLanguageSC;
        private ButtonItem _btnSimulationView;
        private DockContainerItem _dciStencil;
        private DockContainerItem _dciElementProperties;
        private DockContainerItem _dciComments;
        private DockContainerItem _dciNotifications;
        private DockContainerItem _dciValidations;
        private ElementProperties _elementProperties;
        private FrmModelerBase _frmModelerBase;
        private Office2007StartButton _startButton;
        private RibbonBar _rbSimulation;
        private RibbonTabItem _rtiSimulation;
        private RibbonTabItem _rtiHome;
        private RibbonTabItem _rtiFormat;
        private RibbonTabItem _rtiView;
        private RibbonTabItem _rtiPublish;
        private RibbonTabItem _rtiExportImport;
        private RibbonTabItem _rtiTools;
        private RibbonTabItem _rtiSupport;
        /// <summary>
        /// Read by SwitchToSimulationMode to pick the entry or exit branch, and by
        /// UpdateSimulationLevel.
        /// </summary>
        private bool _simulationModeOn;
        /// <summary>
        /// Decides whether IsDiagramEnabledForSimulation requires a lock held by the current user,
        /// and whether leaving simulation mode brings back the notifications and save-all buttons.
        /// </summary>
        private bool _colaborationModeOn;
        private SuperTabControl _tabControlDocuments;
        private SuperTabControl _tabControlSimulation;
        private ButtonItem _btnPan2;
        private ButtonItem _btnFit2;
        private ButtonItem _btnZoomToSelection;
        private RibbonPanel _panSimulation;
        private IModelerRuntime _modelerRuntime;
        private DiagramFlowChart _activeDiagram;
        /// <summary>
        /// The view created most recently by CreateSimulationTab; DoZoom forwards to it.
        /// Reselecting an existing tab does not change it.
        /// </summary>
        private SimulationDiagramView _activeSimulationFlowChart;
        private IElementParametersEditorViewFactory _elementParametersEditorViewFactory;
        // The docked panels simulation mode closed, shown again when it is left.
        private List<DockContainerItem> _closedDockContainerItems = new List<DockContainerItem>();

        public bool SimulationModeOn
        {
            get { return _simulationModeOn; }
            // Each assignment reruns the whole switch, even when the value is unchanged.
            set
            {
                _simulationModeOn = value;
                SwitchToSimulationMode();
            }
        }

        public bool ColaborationModeOn
        {
            // Write-only; it also reruns the switch, so changing it while in design mode runs the
            // exit branch, which reshows the stencil and closes any simulation tabs.
            set
            {
                _colaborationModeOn = value;
                SwitchToSimulationMode();
            }
        }

        public DiagramFlowChart ActiveDiagram
        {
            // Write-only. ShowSimulationTab, CreateSimulationTab and CreateSimulationFlowChart all
            // dereference it, so it must be set before simulation mode is turned on or a
            // subprocess is clicked.
            set { _activeDiagram = value; }
        }

        /// <summary>
        /// Only stores the references; nothing is shown, hidden or subscribed until a mode property
        /// is set.
        /// </summary>
        public SimulationModeUIManager(
            ButtonItem btnNotifications,
            ButtonItem btnSaveAll,
            ButtonItem btnCloseSimulationMode,
            ButtonItem btnPresentation,
            ButtonItem btnDiagrams2,
            ButtonItem btnNew,
            ButtonItem btnOpen,
            ButtonItem btnQuickPrint,
            ButtonItem btnUndo,
            ButtonItem btnRedo,
            ButtonItem btnModeSC,
            ButtonItem btnStyleSC,
            ButtonItem btnLanguageSC,
            ButtonItem btnSimulationView,
            DockContainerItem dciStencil,
            DockContainerItem dciElementProperties,
            DockContainerItem dciComments,
            DockContainerItem dciNotifications,
            DockContainerItem dciValidations,
            ElementProperties elementProperties,
            FrmModelerBase frmModelerBase,
            Office2007StartButton startButton,
            RibbonBar rbSimulation,
            RibbonTabItem rtiSimulation,
            RibbonTabItem rtiHome,
            RibbonTabItem rtiFormat,
            RibbonTabItem rtiView,
            RibbonTabItem rtiPublish,
            RibbonTabItem rtiExportImport,
            RibbonTabItem rtiTools,
            RibbonTabItem rtiSupport,
            SuperTabControl tabControlDocuments,
            SuperTabControl tabControlSimulation,
            RibbonPanel panSimulation,
            IModelerRuntime modelerRuntime,
            ButtonItem btnPan2,
            ButtonItem btnFit2,
            ButtonItem btnZoomToSelection,
            IElementParametersEditorViewFactory elementParametersEditorViewFactory
            )
        {
            this._btnNotifications = btnNotifications;
            this._btnSaveAll = btnSaveAll;
            this._btnCloseSimulationMode = btnCloseSimulationMode;
            this._btnPresentation = btnPresentation;
            this._btnDiagrams2 = btnDiagrams2;
            this._btnNew = btnNew;
            this._btnOpen = btnOpen;
            this._btnQuickPrint = btnQuickPrint;
            this._btnUndo = btnUndo;
            this._btnRedo = btnRedo;
            this._btnModeSC = btnModeSC;
            this._btnStyleSC = btnStyleSC;
            this._btnLanguageSC = btnLanguageSC;
            this._btnSimulationView = btnSimulationView;
            this._dciStencil = dciStencil;
            this._dciElementProperties = dciElementProperties;
            this._dciComments = dciComments;
            this._dciNotifications = dciNotifications;
            this._dciValidations = dciValidations;
            this._elementProperties = elementProperties;
            this._frmModelerBase = frmModelerBase;
            this._startButton = startButton;
            this._rbSimulation = rbSimulation;
            this._rtiSimulation = rtiSimulation;
            this._rtiHome = rtiHome;
            this._rtiFormat = rtiFormat;
            this._rtiView = rtiView;
            this._rtiPublish = rtiPublish;
            this._rtiExportImport = rtiExportImport;
            this._rtiTools = rtiTools;
            this._rtiSupport = rtiSupport;
            this._tabControlDocuments = tabControlDocuments;
            this._tabControlSimulation = tabControlSimulation;
            this._modelerRuntime = modelerRuntime;
            this._btnPan2 = btnPan2;
            this._btnFit2 = btnFit2;
            this._btnZoomToSelection = btnZoomToSelection;
            this._elementParametersEditorViewFactory = elementParametersEditorViewFactory;
            this._panSimulation = panSimulation;
        }

        public void EnableOrDisableSimulationButtons(DiagramFlowChart flowchart)
        {
            // The simulation button is enabled exactly when IsDiagramEnabledForSimulation returns
            // true for this diagram.
            _btnSimulationView.Enabled = IsDiagramEnabledForSimulation(flowchart);
        }

        /// <summary>
        /// A null flowchart gives false in both modes. In collaboration mode the edited diagram
        /// must also be locked to the current user; outside it, any non-null diagram qualifies.
        /// </summary>
        public bool IsDiagramEnabledForSimulation(DiagramFlowChart flowchart)
        {
            bool enabledForSimulation = false;

            if (_colaborationModeOn)
            {
                if (flowchart != null)
                {
                    Collaboration editedDiagram = flowchart.EditedDiagram;
                    if (editedDiagram.LockInfo.IsLockedToMe())
                    {
                        enabledForSimulation = true;
                    }
                }
            }
            else
            {
                if (flowchart != null)
                {
                    enabledForSimulation = true;
                }
            }
            return enabledForSimulation;
        }

        public void UpdateSimulationLevel()
        {
            // Does nothing in design mode. In simulation mode, it re-renders every open simulation
            // view, including those in tabs that are not selected.
            if (_simulationModeOn)
            {
                List<SimulationDiagramView> listSimulationFlowChart = GetSimulationFlowCharts();
                foreach (SimulationDiagramView simulationFlowChart in listSimulationFlowChart)
                {
                    simulationFlowChart.Presenter.Refresh();
                }
            }

        }

        public void DoZoom(string sZoom)
        {
            // The zoom string is passed unchanged, and the view decides how to read it.
            _activeSimulationFlowChart.DoZoom(sZoom);
        }

        /// <summary>
        /// Raised for zoom changes in any simulation view, because CreateSimulationFlowChart hooks
        /// each view to OnZoomChanged.
        /// </summary>
        public event System.EventHandler<System.EventArgs> ZoomChanged;

        protected void OnZoomChanged(object sender, System.EventArgs e)
        {
            if (ZoomChanged != null)
            {
                // Passes the view that raised the change through as the sender.
                ZoomChanged(sender, e);
            }
        }

        /// <summary>
        /// Switch to simulation mode or to design mode.
        /// </summary>
        private void SwitchToSimulationMode()
        {
            if (_simulationModeOn)
            {
                // The stencil is closed unconditionally and is not recorded, because the exit
                // branch always reshows it on its own.
                _frmModelerBase.CloseDockContainerItem(_dciStencil);
                // Only panels visible at entry are recorded, so exit reopens exactly those. For
                // example, if only Comments and Validations were open, the list holds those two.
                if (_frmModelerBase.IsDockContainerItemVisible(_dciElementProperties))
                {
                    _frmModelerBase.CloseDockContainerItem(_dciElementProperties);
                    _closedDockContainerItems.Add(_dciElementProperties);
                }
                if (_frmModelerBase.IsDockContainerItemVisible(_dciComments))
                {
                    _frmModelerBase.CloseDockContainerItem(_dciComments);
                    _closedDockContainerItems.Add(_dciComments);
                }
                if (_frmModelerBase.IsDockContainerItemVisible(_dciNotifications))
                {
                    _frmModelerBase.CloseDockContainerItem(_dciNotifications);
                    _closedDockContainerItems.Add(_dciNotifications);
                }
                if (_frmModelerBase.IsDockContainerItemVisible(_dciValidations))
                {
                    _frmModelerBase.CloseDockContainerItem(_dciValidations);
                    _closedDockContainerItems.Add(_dciValidations);
                }
                
                // Hidden here in both modes; the exit branch shows them again only in
                // collaboration mode.
                if (_btnNotifications.Visible)
                {
                    _btnNotifications.Visible = false;
                }
                if (_btnSaveAll.Visible)
                {
                    _btnSaveAll.Visible = false;
                }
    
                // The simulation ribbon tab's visibility is set after the branches, at the end of
                // this method.
                _rtiSimulation.Select();
                _btnCloseSimulationMode.Visible = _simulationModeOn;

                _tabControlDocuments.Visible = false;
                // Reuses the tab already showing the active diagram, or creates one; subprocess
                // tabs are not opened here.
                ShowSimulationTab();
                _tabControlSimulation.Visible = true;

                // Relayout is needed because the buttons on the simulation ribbon changed
                // visibility.
                _rbSimulation.RecalcLayout();
                _panSimulation.PerformLayout();

            }
            else
            {
                _frmModelerBase.ShowDockContainerItem(_dciStencil, true);
                foreach (DockContainerItem dockContainerItem in _closedDockContainerItems)
                {
                    // Recorded panels are reshown with false, and only the stencil with true.
                    _frmModelerBase.ShowDockContainerItem(dockContainerItem, false);
                }
                // Emptied so the next entry records a fresh set and reopens nothing twice.
                _closedDockContainerItems.Clear();
                if (_colaborationModeOn)
                {
                    _btnNotifications.Visible = true;
                    _btnSaveAll.Visible = true;
                }
                // Disposes all views and removes all tabs, so re-entering builds new views from
                // the current diagram.
                if (_tabControlSimulation.Tabs.Count > 0)
                {
                    CloseSimulationTabs();
                }
                _tabControlDocuments.Visible = true;
                _tabControlSimulation.Visible = false;
                _rtiHome.Select();
            }
            // Every design control is visible exactly when simulation mode is off; the simulation
            // ribbon tab is the reverse.
            _startButton.Visible = !_simulationModeOn;
            _rtiHome.Visible = !_simulationModeOn;
            _rtiFormat.Visible = !_simulationModeOn;
            _rtiView.Visible = !_simulationModeOn;
            _rtiPublish.Visible = !_simulationModeOn;
            _rtiExportImport.Visible = !_simulationModeOn;
            _rtiTools.Visible = !_simulationModeOn;
            _rtiSupport.Visible = !_simulationModeOn;
            _btnPresentation.Visible = !_simulationModeOn;
            _btnDiagrams2.Visible = !_simulationModeOn;
            _btnNew.Visible = !_simulationModeOn;
            _btnOpen.Visible = !_simulationModeOn;
            _btnQuickPrint.Visible = !_simulationModeOn;
            _btnUndo.Visible = !_simulationModeOn;
            _btnRedo.Visible = !_simulationModeOn;
            _btnModeSC.Visible = !_simulationModeOn;
            _btnStyleSC.Visible = !_simulationModeOn;
            _btnLanguageSC.Visible = !_simulationModeOn;
            this._btnFit2.Visible = !_simulationModeOn;
            this._btnPan2.Visible = !_simulationModeOn;
            this._btnZoomToSelection.Visible = !_simulationModeOn;

            _rtiSimulation.Visible = _simulationModeOn;

            _frmModelerBase.Refresh();
        }
        /// <summary>
        /// Close simulation tabs for simulation mode.
        /// </summary>
        void CloseSimulationTabs()
        {
            // Views are disposed first, which also unhooks their event handlers, and only then are
            // their tabs removed.
            List<SimulationDiagramView> listSimulationFlowChart = GetSimulationFlowCharts();
            foreach (SimulationDiagramView simulationFlowChart in listSimulationFlowChart)
            {
                DisposeSimulationFlowChart(simulationFlowChart);
            }
            // A snapshot is taken because tabs are removed from Tabs while iterating, which would
            // change the collection being enumerated.
            BaseItem[] arrayTabItems = new BaseItem[this._tabControlSimulation.Tabs.Count];
            this._tabControlSimulation.Tabs.CopyTo(arrayTabItems, 0);

            foreach (BaseItem tabItem in arrayTabItems)
            {
                // This is a direct cast, so an item of another type throws instead of being
                // skipped; the null check only skips null entries.
                SuperTabItem tabItem2 = (SuperTabItem)tabItem;
                if (tabItem2 != null)
                {
                    this._tabControlSimulation.Tabs.Remove(tabItem2);
                    // Removes the panel that CreateSimulationTab added to Controls alongside the
                    // tab.
                    this._tabControlSimulation.Controls.Remove(tabItem2.AttachedControl);
                    this._tabControlSimulation.Refresh();
                }
            }
        }
        /// <summary>
        /// Create new tab for simulation mode.
        /// </summary>
        private void CreateSimulationTab(SubProcess editedSubprocess)
        {
            //turn off TabControl redrawing while adding many Tabs
            this._tabControlSimulation.SuspendLayout();

            //Create new tab page
            SuperTabControlPanel superTabControlPanel = new SuperTabControlPanel();
            // The caption is the subprocess's display name when one is given, otherwise the active
            // diagram's.
            SuperTabItem superTabItem = CreateSimulationTabItem((editedSubprocess != null) ? editedSubprocess.DisplayName : this._activeDiagram.EditedDiagram.DisplayName);
            superTabItem.AttachedControl = superTabControlPanel;
            superTabControlPanel.TabItem = superTabItem;
            this._tabControlSimulation.Controls.Add(superTabControlPanel);
            // Inserting at Count appends the tab at the end.
            this._tabControlSimulation.Tabs.Insert(this._tabControlSimulation.Tabs.Count, superTabItem);
            // The new view becomes the DoZoom target.
            this._activeSimulationFlowChart = this.CreateSimulationFlowChart(editedSubprocess);
            superTabControlPanel.Controls.Add(this._activeSimulationFlowChart);
            this._tabControlSimulation.SelectedTab = superTabItem;

            // Passing true applies the layout that was held back since SuspendLayout.
            this._tabControlSimulation.ResumeLayout(true);
        }

        private SuperTabItem CreateSimulationTabItem(string tabName)
        {
            SuperTabItem superTabItem = new SuperTabItem();
            superTabItem.GlobalItem = false;
            // Every tab gets this same Name; tabs are found by the view's Tag, not by name.
            superTabItem.Name = "superTabItem1";
            superTabItem.Text = tabName;
            return superTabItem;
        }

        private SimulationDiagramView CreateSimulationFlowChart(SubProcess editedSubprocess)
        {
            // The cast assumes the factory returns a SimulationDiagramView.
            SimulationDiagramView simulationFlowChart = (SimulationDiagramView)ServiceLocator.GlobalLazyComponentForLegacyCode<ISimulationDiagramViewFactory>.Service.Create();
            // Initialize runs before the context and resources are set, and Refresh runs only
            // after both, so the first render sees a full model.
            simulationFlowChart.Presenter.Initialize();
            simulationFlowChart.Presenter.PresentationModel.DiagramContext = new DiagramContext(_activeDiagram.EditedDiagram, editedSubprocess);
            simulationFlowChart.Presenter.PresentationModel.Resources = this._activeDiagram.DiagramModel.Resources;
            simulationFlowChart.Presenter.Refresh();
            simulationFlowChart.Dock = DockStyle.Fill;
            // These two subscriptions must match the unsubscriptions in
            // DisposeSimulationFlowChart.
            simulationFlowChart.ZoomChanged += new System.EventHandler<System.EventArgs>(OnZoomChanged);
            simulationFlowChart.EmbeddedSubprocessClicked += FlowChart_EmbeddedSubprocessClicked;
            // The Guid key that GetSimulationTabItem matches on: the subprocess id for subprocess
            // tabs, otherwise the diagram id.
            simulationFlowChart.Tag = (editedSubprocess != null) ? editedSubprocess.Id : _activeDiagram.EditedDiagram.Id;
            return simulationFlowChart;
        }

        private void DisposeSimulationFlowChart(SimulationDiagramView simulationFlowChart)
        {
            if (simulationFlowChart == null) return;
            // Removing a new delegate instance works because delegate equality compares the target
            // and the method.
            simulationFlowChart.ZoomChanged -= new System.EventHandler<System.EventArgs>(OnZoomChanged);
            simulationFlowChart.EmbeddedSubprocessClicked -= FlowChart_EmbeddedSubprocessClicked;
            simulationFlowChart.Dispose();
        }

        /// <summary>
        /// Returns the first tab whose view Tag equals the subprocess id, or the diagram id when
        /// subProcess is null, and returns null when nothing matches. For example, clicking
        /// subprocess S twice creates a tab once and then returns it.
        /// </summary>
        private SuperTabItem GetSimulationTabItem(Collaboration diagram, SubProcess subProcess)
        {
            foreach (SuperTabItem tabItem in _tabControlSimulation.Tabs)
            {
                foreach (Control c in tabItem.AttachedControl.Controls)
                {
                    SimulationDiagramView simulationFlowChart = c as SimulationDiagramView;
                    if (simulationFlowChart == null) continue;

                    // Views whose Tag holds no Guid are skipped rather than compared.
                    Guid? simulationFlowChartId = simulationFlowChart.Tag as Guid?;
                    if (!simulationFlowChartId.HasValue) continue;

                    if (subProcess == null)
                    {
                        if (simulationFlowChartId.Value.CompareTo(diagram.Id) != 0) continue;
                        return tabItem;
                    }

                    if (simulationFlowChartId.Value.CompareTo(subProcess.Id) == 0)
                    {
                        return tabItem;
                    }
                }
            }
            return null;
        }

        List<SimulationDiagramView> GetSimulationFlowCharts()
        {
            var result = new List<SimulationDiagramView>();

            foreach (SuperTabItem tabItem in _tabControlSimulation.Tabs)
            {
                if (tabItem == null) continue;

                // Tabs whose attached control is not a SuperTabControlPanel contribute no views.
                var superTabControlPanel = tabItem.AttachedControl as SuperTabControlPanel;
                if (superTabControlPanel == null) continue;

                foreach (Control c in superTabControlPanel.Controls)
                {
                    SimulationDiagramView simulationFlowChart = c as SimulationDiagramView;
                    if (simulationFlowChart == null) continue;
                    result.Add(simulationFlowChart);
                }
            }

            return result;
        }

        /// <summary>
        /// Find tab corresponding to the diagram clicked and show it. If tab not exist, create new one.
        /// </summary>
        void ShowSimulationTab()
        {
            this.ShowSimulationTab(null);
        }

        void ShowSimulationTab(SubProcess editedSubprocess)
        {
            // The diagram argument is only compared when editedSubprocess is null.
            SuperTabItem TabItem = this.GetSimulationTabItem(_activeDiagram.EditedDiagram, editedSubprocess);
            if (TabItem != null)
            {
                _tabControlSimulation.SelectedTab = TabItem;
                return;
            }

            CreateSimulationTab(editedSubprocess);
        }

        private void FlowChart_EmbeddedSubprocessClicked(object sender, ItemEventArgs<SubProcess> args)
        {
            // A subprocess clicked in any simulation view opens or reselects its own tab, built
            // against the active diagram's edited diagram.
            ShowSimulationTab(args.Item);
        }
    }
}
