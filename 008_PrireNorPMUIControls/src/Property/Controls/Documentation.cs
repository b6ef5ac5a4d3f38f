/*
 * Drives the three panes of the documentation element selection. Assigning DiagramCollection fills
 * the diagram list and selects the first diagram. That sets ActualDiagram, and ShowProcesses lists
 * the diagram's processes from settings the documentation manager generates for the whole
 * collection. Selecting a process hands that process's full element list and its documented
 * settings to SelectElements, which edits the settings in place. Before another diagram or process
 * is shown, UpdateActualDiagram files the shown settings into DocumentationSettings.
 * _updatingLists silences the selection handlers while a list is refilled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.UI.Controls.Property.Logic;

namespace PrireNor.PM.UI.Controls.Property.Controls
{
    using Collaboration = PrireNor.PM.BusinessEntities.BPMN20.Collaboration;

    /// <summary>
    /// Element selection of the documentation wizards: the diagrams to document, the processes
    /// (participants and subprocesses) of the diagram shown, and, for the process chosen, its
    /// elements (all of them, from the documentation manager) against those documented (the
    /// diagram's documentation settings, which the selection edits in place).
    /// </summary>
    public class Documentation : UserControl
    {
        private ListBox lstDiagrams;
        private ListBox lstProcesses;
        private SelectElements selectElements;
        private SplitContainer splitLists;
        private SplitContainer splitMain;

        private CollaborationCollection _diagramCollection;
        /// <summary>
        /// The diagram whose processes are listed. Null leaves the process and element panes empty.
        /// </summary>
        private Collaboration _actualDiagram;
        /// <summary>
        /// Holds every element of every diagram, keyed by diagram id string, as the documentation
        /// manager generates it. It is built lazily on the first ShowProcesses and dropped whenever
        /// DiagramCollection changes.
        /// </summary>
        private Dictionary<string, DiagramDocumentationSettings> _allSettings;
        /// <summary>
        /// True while a list is cleared or refilled, so the SelectedIndexChanged handlers ignore
        /// those changes.
        /// </summary>
        private bool _updatingLists;

        public Documentation()
        {
            InitializeComponent();
        }

        #region Properties

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DiagramModel DiagramModel { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDocumentationManager DocumentationManager { get; set; }

        /// <summary>
        /// The documented elements of each diagram, by diagram id.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<string, DiagramDocumentationSettings> DocumentationSettings { get; set; }

        /// <summary>
        /// Whether the subprocesses of a diagram are listed with its participants.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool WithSubProcess { get; set; } = true;

        /// <summary>
        /// The diagrams to choose from; the first is shown.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CollaborationCollection DiagramCollection
        {
            get { return _diagramCollection; }
            set
            {
                _diagramCollection = value;
                // The cache was built from the previous collection, so it must not survive a new
                // one.
                _allSettings = null;
                _updatingLists = true;
                lstDiagrams.Items.Clear();
                if (value != null)
                {
                    foreach (Collaboration diagram in value)
                    {
                        lstDiagrams.Items.Add(diagram);
                    }
                }
                _updatingLists = false;
                // The first diagram is auto-selected only when none is shown yet. Setting
                // SelectedIndex fires the list handler, which files the current selection and then
                // sets ActualDiagram. If a diagram was already shown, it stays shown with no list
                // selection.
                if (lstDiagrams.Items.Count > 0 && _actualDiagram == null)
                {
                    lstDiagrams.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// The diagram shown.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Collaboration ActualDiagram
        {
            get { return _actualDiagram; }
            set
            {
                _actualDiagram = value;
                ShowProcesses();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Hides the diagram list, leaving the processes and elements of the diagram shown.
        /// </summary>
        public void HideDiagrams()
        {
            splitLists.Panel1Collapsed = true;
        }

        /// <summary>
        /// Keeps the selection of the process shown in the diagram's documentation settings.
        /// </summary>
        public void UpdateActualDiagram()
        {
            // This is the same ProcessDocSettings object that ShowProcess handed to
            // SelectElements, so edits made there are already in it. A new one is stored only if
            // the diagram has an entry in DocumentationSettings and the object is not already
            // listed.
            ProcessDocSettings shown = selectElements.Settings;
            DiagramDocumentationSettings diagramSettings = GetDiagramSettings(DocumentationSettings, _actualDiagram);
            if (shown != null && diagramSettings != null && !diagramSettings.Settings.Contains(shown))
            {
                diagramSettings.Settings.Add(shown);
            }
        }

        /// <summary>
        /// Empties the element lists.
        /// </summary>
        public void ClearElements()
        {
            selectElements.ClearListElements();
            selectElements.ClearSelectedElements();
        }

        private static DiagramDocumentationSettings GetDiagramSettings(Dictionary<string, DiagramDocumentationSettings> settings, Collaboration diagram)
        {
            DiagramDocumentationSettings result = null;
            if (settings != null && diagram != null)
            {
                // Keys are the diagram id as a string. A null dictionary, a null diagram or a
                // missing key all give null.
                settings.TryGetValue(diagram.Id.ToString(), out result);
            }
            return result;
        }

        private void ShowProcesses()
        {
            // The element panes and the process list are emptied first, so a null diagram or
            // missing settings leave nothing from the previous diagram.
            ClearElements();
            _updatingLists = true;
            lstProcesses.Items.Clear();
            _updatingLists = false;
            if (_actualDiagram == null)
            {
                return;
            }

            // The settings are generated at most once per collection. Without a documentation
            // manager or a collection, no processes are listed.
            if (_allSettings == null && DocumentationManager != null && _diagramCollection != null)
            {
                _allSettings = DocumentationManager.GenerateAllSettings(_diagramCollection, DiagramModel);
            }

            DiagramDocumentationSettings all = GetDiagramSettings(_allSettings, _actualDiagram);
            if (all == null)
            {
                return;
            }
            foreach (ProcessDocSettings process in all.Settings)
            {
                // When WithSubProcess is false, only entries whose process is not a SubProcess are
                // listed.
                if (WithSubProcess || !(process.Process is SubProcess))
                {
                    lstProcesses.Items.Add(process);
                }
            }
            if (lstProcesses.Items.Count > 0)
            {
                // Selecting the first process fires its handler, which calls ShowProcess for it.
                lstProcesses.SelectedIndex = 0;
            }
        }

        private void ShowProcess(ProcessDocSettings all)
        {
            ClearElements();
            // The documented entry is looked up by ProcessId. If none exists, a fresh entry for
            // the process is used, and it is kept only when UpdateActualDiagram later adds it.
            DiagramDocumentationSettings documented = GetDiagramSettings(DocumentationSettings, _actualDiagram);
            ProcessDocSettings selected = null;
            if (documented != null)
            {
                selected = documented.Settings.Find(s => s.ProcessId == all.ProcessId);
            }
            if (selected == null)
            {
                selected = new ProcessDocSettings { Process = all.Process };
            }

            List<GraphicalElementBase> elements = new List<GraphicalElementBase>();
            foreach (IGraphicalElement element in all.Elements)
            {
                // Every element from the generated settings must be a GraphicalElementBase; any
                // other type throws InvalidCastException here.
                elements.Add((GraphicalElementBase)element);
            }
            // AllElements before Settings: the settings filter the elements already listed.
            selectElements.AllElements = elements;
            selectElements.Settings = selected;
        }

        private void LstDiagrams_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_updatingLists) return;
            // The current selection must be filed while _actualDiagram still points at the old
            // diagram. Swapping these two lines would file it under the newly chosen one.
            UpdateActualDiagram();
            ActualDiagram = lstDiagrams.SelectedItem as Collaboration;
        }

        private void LstProcesses_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_updatingLists) return;
            ProcessDocSettings process = lstProcesses.SelectedItem as ProcessDocSettings;
            if (process != null)
            {
                // The shown process's selection is filed before ShowProcess replaces
                // SelectElements.Settings.
                UpdateActualDiagram();
                ShowProcess(process);
            }
        }

        /// <summary>
        /// Diagrams are listed by DisplayName. Processes are formatted as the DisplayName of their
        /// Process when it is a BaseElement, and otherwise as their own ToString. The left pane
        /// stacks the diagram list over the process list, and the right pane holds SelectElements.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitMain = new SplitContainer();
            this.splitLists = new SplitContainer();
            this.lstDiagrams = new ListBox();
            this.lstProcesses = new ListBox();
            this.selectElements = new SelectElements();
            this.SuspendLayout();
            this.lstDiagrams.Dock = DockStyle.Fill;
            this.lstDiagrams.DisplayMember = "DisplayName";
            this.lstDiagrams.Name = "lstDiagrams";
            this.lstDiagrams.SelectedIndexChanged += this.LstDiagrams_SelectedIndexChanged;
            this.lstProcesses.Dock = DockStyle.Fill;
            this.lstProcesses.Name = "lstProcesses";
            this.lstProcesses.FormattingEnabled = true;
            this.lstProcesses.Format += (s, e) =>
            {
                ProcessDocSettings process = e.ListItem as ProcessDocSettings;
                BaseElement element = process == null ? null : process.Process as BaseElement;
                if (element != null) e.Value = element.DisplayName;
            };
            this.lstProcesses.SelectedIndexChanged += this.LstProcesses_SelectedIndexChanged;
            this.selectElements.Dock = DockStyle.Fill;
            this.selectElements.Name = "selectElements";
            this.splitLists.Dock = DockStyle.Fill;
            this.splitLists.Orientation = Orientation.Horizontal;
            this.splitLists.Panel1.Controls.Add(this.lstDiagrams);
            this.splitLists.Panel2.Controls.Add(this.lstProcesses);
            this.splitMain.Dock = DockStyle.Fill;
            this.splitMain.Panel1.Controls.Add(this.splitLists);
            this.splitMain.Panel2.Controls.Add(this.selectElements);
            this.Controls.Add(this.splitMain);
            this.Name = "Documentation";
            this.Size = new System.Drawing.Size(631, 493);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
