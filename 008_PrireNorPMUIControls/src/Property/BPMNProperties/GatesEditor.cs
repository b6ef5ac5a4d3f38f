/*
 * Edits the outgoing sequence flows of an inclusive, exclusive or complex gateway in a grid, with
 * one row per flow. Each row has a condition type, either Expression or Default, and its
 * expression can be edited in a dialog. Setting BpmnElement swaps the gateway's outgoing flows for
 * clones and binds GateRow wrappers of those clones to the grid. Grid events then push user edits
 * into the rows, and GetProperties writes every row back and records the Default row as the
 * gateway's default flow. GetProperties does nothing until BpmnElement has been set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinEditors;

using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;

using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    /// <summary>
    /// Class that allows manage three kind of elements; Exclusive, Inclusive and Complex Gateways
    /// </summary>
    public class GatesEditor : UserControl
    {
        #region Constants for grid columns and button key

        /// <summary>
        /// These keys must match the column names built in InitializeComponent, because cells and
        /// columns are looked up by them.
        /// </summary>
        private const string ConditionTypeKey = "ConditionType";
        private const string ExpressionKey = "Expression";
        private const string ConditionExpressionKey = "ConditionExpression";

        #endregion Constants for grid columns and button key

        #region Fields

        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx panMain;
        private Infragistics.Win.UltraWinGrid.UltraGrid gatesGrid;
        private DevComponents.DotNetBar.LabelX ulGates;
        /// <summary>
        /// Stays null until BpmnElement is assigned, and GetProperties returns early while it is
        /// null.
        /// </summary>
        private GraphicalElementBase bpmnElement;
        /// <summary>
        /// Holds the cloned flows that are also put back into the gateway's outgoing list, so the
        /// gateway and the grid rows share the same instances.
        /// </summary>
        private ElementCollection<SequenceFlow> gatesList;
        /// <summary>
        /// A single editor serves every cell of the ConditionType column, and its items are rebuilt
        /// on each showGates call.
        /// </summary>
        private UltraComboEditor conditionTypes = new UltraComboEditor();

        #endregion Fields

        #region Properties

        /// <summary>
        /// Set the BPM.Net Graphical element to manage its sequence flow gates
        /// </summary>
        public GraphicalElementBase BpmnElement
        {
            // Write-only: every assignment, including null, rebuilds the grid at once. A null or
            // non-gateway element leaves the grid with no rows.
            set
            {
                this.bpmnElement = value;
                this.showGates();
            }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// The combo style is set here because conditionTypes is created in code rather than by the
        /// designer.
        /// </summary>
        public GatesEditor()
        {
            // Control initialization
            InitializeComponent();

            // Set combo editor style
            conditionTypes.DisplayStyle = EmbeddableElementDisplayStyle.Office2007;

            // Set color scheme
            ControlHelper.Default.SetUltraGridColors(this.gatesGrid);
        }

        #endregion Constructor

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, not from the
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GatesEditor));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Flow");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ConditionType");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Expression");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ConditionExpression");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            this.panMain = new DevComponents.DotNetBar.PanelEx();
            this.ulGates = new DevComponents.DotNetBar.LabelX();
            this.gatesGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.panMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gatesGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // panMain
            // 
            this.panMain.CanvasColor = System.Drawing.SystemColors.Control;
            this.panMain.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panMain.Controls.Add(this.ulGates);
            this.panMain.Controls.Add(this.gatesGrid);
            resources.ApplyResources(this.panMain, "panMain");
            this.panMain.Name = "panMain";
            this.panMain.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panMain.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panMain.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panMain.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panMain.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panMain.Style.GradientAngle = 90;
            // 
            // ulGates
            // 
            resources.ApplyResources(this.ulGates, "ulGates");
            this.ulGates.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ulGates.Name = "ulGates";
            // 
            // gatesGrid
            // 
            resources.ApplyResources(this.gatesGrid, "gatesGrid");
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.gatesGrid.DisplayLayout.Appearance = appearance1;
            this.gatesGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridColumn1.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn1.Header.Caption = resources.GetString("resource.Caption");
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.Width = 61;
            ultraGridColumn2.CellDisplayStyle = Infragistics.Win.UltraWinGrid.CellDisplayStyle.PlainText;
            ultraGridColumn2.Header.Caption = resources.GetString("resource.Caption1");
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn2.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
            ultraGridColumn2.Width = 171;
            ultraGridColumn3.ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle.OnRowActivate;
            ultraGridColumn3.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn3.Header.VisiblePosition = 2;
            ultraGridColumn3.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;
            ultraGridColumn3.Width = 110;
            ultraGridColumn4.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn4.Header.VisiblePosition = 3;
            ultraGridColumn4.Hidden = true;
            ultraGridColumn4.Width = 90;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4});
            this.gatesGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.gatesGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.gatesGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.gatesGrid.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.gatesGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.gatesGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.gatesGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.gatesGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.gatesGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gatesGrid.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.gatesGrid.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.gatesGrid.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
            this.gatesGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.gatesGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this.gatesGrid.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.gatesGrid.DisplayLayout.Override.CellAppearance = appearance8;
            this.gatesGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.gatesGrid.DisplayLayout.Override.CellPadding = 0;
            appearance9.BackColor = System.Drawing.SystemColors.Control;
            appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance9.BorderColor = System.Drawing.SystemColors.Window;
            this.gatesGrid.DisplayLayout.Override.GroupByRowAppearance = appearance9;
            this.gatesGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance10.BackColor = System.Drawing.SystemColors.Window;
            appearance10.BorderColor = System.Drawing.Color.Silver;
            this.gatesGrid.DisplayLayout.Override.RowAppearance = appearance10;
            this.gatesGrid.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.ExtendFirstColumn;
            this.gatesGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.gatesGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.AutoFixed;
            this.gatesGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.gatesGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            appearance11.BackColor = System.Drawing.SystemColors.ControlLight;
            this.gatesGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance11;
            this.gatesGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.gatesGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.gatesGrid.Name = "gatesGrid";
            this.gatesGrid.AfterCellUpdate += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.onGatesGridAfterCellUpdate);
            this.gatesGrid.AfterRowActivate += new System.EventHandler(this.onGatesGridAfterRowActivate);
            this.gatesGrid.CellListSelect += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.onGatesGridCellListSelect);
            this.gatesGrid.ClickCellButton += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.onGatesGridClickCellButton);
            // 
            // GatesEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panMain);
            this.Name = "GatesEditor";
            this.panMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gatesGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code

        #region Public Methods

        /// <summary>
        /// Gets the bpm element with new changes
        /// </summary>
        public void GetProperties()
        {
            // Nothing has been loaded yet, so there is nothing to write back.
            if (this.bpmnElement == null)
                return;

            // Search for default gates
            if (this.bpmnElement is InclusiveGateway)
                ((InclusiveGateway)this.bpmnElement).DefaultSequenceFlow = null;
            else if (this.bpmnElement is ExclusiveGateway)
                ((ExclusiveGateway)this.bpmnElement).DefaultSequenceFlow = null;
            else if (this.bpmnElement is ComplexGateway)
                ((ComplexGateway)this.bpmnElement).DefaultSequenceFlow = null;

            // The default flow was cleared just above, so if no row is Default the gateway ends
            // with no default. If several rows were Default, the last one in grid order wins.
            foreach (UltraGridRow row in this.gatesGrid.Rows)
            {
                // Rows whose list object is not a GateRow are skipped.
                GateRow gate = row.ListObject as GateRow;
                if (gate != null)
                {
                    // Get the updated sequence flow
                    SequenceFlow sequenceFlow = gate.GetUpdatedGate();

                    // Search for default gates
                    if (sequenceFlow.ConditionType == ConditionType.Default)
                    {
                        if (this.bpmnElement is InclusiveGateway)
                            ((InclusiveGateway)this.bpmnElement).DefaultSequenceFlow = sequenceFlow;
                        else if (this.bpmnElement is ExclusiveGateway)
                            ((ExclusiveGateway)this.bpmnElement).DefaultSequenceFlow = sequenceFlow;
                        else if (this.bpmnElement is ComplexGateway)
                            ((ComplexGateway)this.bpmnElement).DefaultSequenceFlow = sequenceFlow;
                    }
                }
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Shows the gates for a sequence flow.
        /// </summary>
        private void showGates()
        {
            // Items must exist before the grid binds, so the ConditionType cells can show their
            // text.
            createConditionTypeItems();
            this.gatesGrid.DataSource = this.createGatesGridRows();

            // Nullable.Nothing makes an emptied cell hold a null reference, which the null checks
            // in UpdateGateRow and the row-activation handler test for.
            foreach (UltraGridRow row in this.gatesGrid.Rows)
            {
                foreach (UltraGridColumn column in row.Band.Columns)
                {
                    column.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Nothing;
                }
            }

            // These settings are applied after DataSource is assigned so they act on the bound
            // columns. The Expression header uses the localized Expression caption.
            this.gatesGrid.Rows.Band.Columns[ConditionTypeKey].EditorControl = conditionTypes;
            this.gatesGrid.Rows.Band.Columns[ConditionTypeKey].CellActivation = Activation.AllowEdit;
            this.gatesGrid.Rows.Band.Columns[ConditionTypeKey].Style = ColumnStyle.DropDownList;
            this.gatesGrid.Rows.Band.Columns[ExpressionKey].Header.Caption = Resources.General.EnumerationStrings.ConditionType_Expression;
        }

        /// <summary>
        /// Create the combo box sources of the ConditionType field in grid
        /// </summary>
        private void createConditionTypeItems()
        {
            // Clearing first keeps repeated showGates calls from duplicating the two items.
            this.conditionTypes.Items.Clear();
            // Each item's data value is the ConditionType enum itself, so the cell Value can be
            // cast straight to ConditionType in UpdateGateRow.
            this.conditionTypes.Items.Add(
                new ValueListItem(
                    ConditionType.Expression,
                    Resources.General.EnumerationStrings.ConditionType_Expression));

            this.conditionTypes.Items.Add(
                new ValueListItem(
                    ConditionType.Default,
                    Resources.General.EnumerationStrings.ConditionType_Default));
        }

        /// <summary>
        /// Creates the gates rows.
        /// </summary>
        private List<GateRow> createGatesGridRows()
        {
            List<GateRow> gateRows = new List<GateRow>();
            // For a null element or any other element type, an empty list is returned and bound.
            if (this.bpmnElement != null)
            {
                if (this.bpmnElement.ElementType == ElementType.InclusiveGateway || this.bpmnElement.ElementType == ElementType.ExclusiveGateway
                    || this.bpmnElement.ElementType == ElementType.ComplexGateway)
                {
                    // The cast assumes these three gateway types derive from FlowNode.
                    FlowNode gateway = (FlowNode)this.bpmnElement;

                    this.gatesList = new ElementCollection<SequenceFlow>();

                    // The gateway's flows are cloned, then its outgoing list is cleared and
                    // refilled with those clones. For flows A and B, gatesList becomes [A', B'],
                    // the gateway holds [A', B'], and the rows wrap A' and B'.
                    gateway.OutgoingSequenceFlows.ForEach(sequenceFlow => gatesList.Add(sequenceFlow.Clone() as SequenceFlow));

                    gateway.OutgoingSequenceFlows.Clear();
                    gateway.OutgoingSequenceFlows.AddRange(this.gatesList);

                    foreach (SequenceFlow sequenceFlow in this.gatesList)
                    {
                        gateRows.Add(new GateRow(sequenceFlow));
                    }
                }
            }

            return gateRows;
        }

        /// <summary>
        /// Enables or disables expression cell based on ConditionType value
        /// </summary>
        /// <param name="editable">Logic value</param>
        private void setExpressionEditable(bool editable)
        {
            // Style is set on the column, so it changes the Expression cell of every row, not just
            // the active one.
            if (editable)
            {
                this.gatesGrid.ActiveRow.Cells[ExpressionKey].Column.Style = ColumnStyle.EditButton;
            }
            else
            {
                this.gatesGrid.ActiveRow.Cells[ExpressionKey].Column.Style = ColumnStyle.TextBox;
            }
        }

        /// <summary>
        /// Updates the gate row.
        /// </summary>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.CellEventArgs"/> instance containing the event data.</param>
        private void UpdateGateRow(CellEventArgs e)
        {
            // The row's bound GateRow receives the edit; only the two keys below are handled and
            // other columns are ignored.
            GateRow currentGate = e.Cell.Row.ListObject as GateRow;

            switch (e.Cell.Column.Key)
            {
                // A new condition type is stored in the GateRow, and the visible Expression cell
                // is refreshed from the GateRow's Expression.
                case ConditionTypeKey:
                    // Set condition type cell value
                    if (e.Cell.Value != null)
                    {
                        currentGate.ConditionType = (ConditionType)e.Cell.Value;
                        e.Cell.Row.Cells[ExpressionKey].Value = currentGate.Expression;

                        if (currentGate.ConditionType == ConditionType.Default)
                        {
                            // Keeps at most one Default row. For example, if row 1 is Default and
                            // the user makes row 3 Default, row 1 is set back to Expression. That
                            // assignment fires AfterCellUpdate for row 1, which takes this case
                            // with Expression and does not loop again.
                            foreach (UltraGridRow row in this.gatesGrid.Rows)
                            {
                                if (row != e.Cell.Row && row.Cells[ConditionTypeKey].Value != null && ((ConditionType)row.Cells[ConditionTypeKey].Value == ConditionType.Default))
                                {
                                    row.Cells[ConditionTypeKey].Value = ConditionType.Expression;
                                }
                            }
                        }
                    }
                    break;

                // The hidden ConditionExpression column is written by the cell-button handler. Its
                // value goes into the GateRow, and the visible Expression text is refreshed.
                case ConditionExpressionKey:
                    // Set condition expression cell value
                    if (e.Cell.Value != null)
                    {
                        currentGate.ConditionExpression = (Expression)e.Cell.Value;
                        e.Cell.Row.Cells[ExpressionKey].Value = currentGate.Expression;
                    }
                    break;
            }
        }

        #endregion Private Methods

        #region Events manager

        /// <summary>
        /// Handles the AfterCellUpdate event of the gatesGrid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.CellEventArgs"/> instance containing the event data.</param>
        private void onGatesGridAfterCellUpdate(object sender, CellEventArgs e)
        {
            // Every committed cell change, whether by the user or by code, is routed here.
            this.UpdateGateRow(e);
        }
       
        /// <summary>
        /// Handles the AfterRowActivate event of the gatesGrid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void onGatesGridAfterRowActivate(object sender, EventArgs e)
        {
            // This assumes a row is active, which holds while AfterRowActivate is being raised.
            UltraGridCell conditionTypeCell = this.gatesGrid.ActiveRow.Cells[ConditionTypeKey];

            // The edit button appears only when the type is Expression; a Default or empty type
            // shows a plain text box.
            this.setExpressionEditable(conditionTypeCell.Value != null && (ConditionType)conditionTypeCell.Value == ConditionType.Expression);
            conditionTypeCell.CellDisplayStyle = CellDisplayStyle.PlainText;
        }

        /// <summary>
        /// Handles the CellListSelect event of the gatesGrid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.CellEventArgs"/> instance containing the event data.</param>
        private void onGatesGridCellListSelect(object sender, CellEventArgs e)
        {
            // If ConditionType is being modified, expression cell will be modifed about type condition
            if (this.gatesGrid.ActiveRow.Cells[ConditionTypeKey].IsInEditMode)
            {
                // While in edit mode the cell value is not committed yet, so the displayed text is
                // compared with the localized Expression caption. Update then commits the row,
                // which raises AfterCellUpdate.
                this.setExpressionEditable(this.gatesGrid.ActiveRow.Cells[ConditionTypeKey].Text == Resources.General.EnumerationStrings.ConditionType_Expression);
                this.gatesGrid.ActiveRow.Update();
                this.gatesGrid.ActiveRow.Selected = true;
            }
        }

        /// <summary>
        /// Handles the ClickCellButton event of the gatesGrid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.CellEventArgs"/> instance containing the event data.</param>
        private void onGatesGridClickCellButton(object sender, CellEventArgs e)
        {
            // The editor is disposed when this block ends, after the dialog is closed.
            using (ExpressionEditor editor = new ExpressionEditor())
            {
                GateRow currentGate = e.Cell.Row.ListObject as GateRow;
                if (currentGate != null)
                {
                    // A fresh Expression is edited when the row has none yet.
                    Expression initialExpression = currentGate.ConditionExpression == null ? new Expression() : currentGate.ConditionExpression;

                    editor.setExpression(initialExpression);
                    using (ControlDialog formDialog = new ControlDialog())
                    {
                        formDialog.Text = Resources.UI.Controls.CaptionStrings.ElementProperties_EditExpression;
                        formDialog.Control = editor;
                        formDialog.MaximizeBox = false;
                        formDialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                        if (formDialog.ShowDialog() == DialogResult.OK)
                        {
                            // getExpression fills the same instance that was passed in. Assigning
                            // it to the hidden cell raises AfterCellUpdate, which stores it in the
                            // GateRow and refreshes the Expression text. On cancel nothing is
                            // written to the cell.
                            editor.getExpression(initialExpression);
                            e.Cell.Row.Cells[ConditionExpressionKey].Value = initialExpression;
                        }
                    }
                }
            }
        }

        #endregion Events manager
    }
}
