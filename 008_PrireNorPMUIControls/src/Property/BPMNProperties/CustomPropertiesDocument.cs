/*
 * Lists every attachment in a diagram model in a grid and lets the user open an attachment's file
 * or pick its owning element. Assigning DiagramModel builds one AttachmentRow per attachment from
 * DiagramModelHelper.GetAttachments and binds the list to the grid. Activating a row puts a
 * paperclip button on the display-name column, and clicking that button opens the stored path if
 * the file exists. Double-clicking a cell stores the row's element, sets the host form's result to
 * OK and closes it, so callers read SelectedElement after the dialog returns. Cell editing is
 * cancelled, so the grid is read-only.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using Infragistics.Win.UltraWinGrid;
using PrireNor.PM.Resources;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Documentation;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    public class AttachmentsList : UserControl
    {
        /// <summary>
        /// Must match both the AttachmentRow.DisplayName property and the designer column key,
        /// because cells are looked up by this name.
        /// </summary>
        private const string DisplayNameKey = "DisplayName";
        private const string PathKey = "Path";

        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx panMain;
        private DevComponents.DotNetBar.LabelX ulGates;
        private Infragistics.Win.UltraWinGrid.UltraGrid gatesGrid;

        private PrireNor.PM.BusinessEntities.DiagramModel _model;

        /// <summary>
        /// Stays null until a cell is double-clicked, so a dialog closed any other way leaves
        /// SelectedElement null.
        /// </summary>
        PrireNor.PM.BusinessEntities.BPMN20.GraphicalElementBase selectedElement;

        #region Methods

        #region Constructor
        public AttachmentsList()
        {
            InitializeComponent();
            PrireNor.PM.UI.Controls.Common.ControlHelper.Default.SetUltraGridColors(gatesGrid);
        }
        #endregion

        #region Create gate grid rows
        /// <summary>
        /// Flattens the model's element-to-attachments map into one row per attachment; an element
        /// with three attachments yields three rows that repeat its name. Elements whose attachment
        /// list is null add no rows.
        /// </summary>
        private List<AttachmentRow> createAttachmentsGridRows()
        {
            var rows = new List<AttachmentRow>();

            //Obtain all attachments from model
            var values = DiagramModelHelper.GetAttachments(_model);

            foreach (var kvp in values)
            {
                var item = kvp.Key;
                var attachments = kvp.Value;

                if (attachments == null)
                    continue;

                foreach (var attachment in attachments)
                {
                    rows.Add(new AttachmentRow(
                        item.DisplayName,
                        attachment.DisplayName,
                        attachment.Content,
                        (PrireNor.PM.BusinessEntities.BPMN20.GraphicalElementBase)(Object)item));
                }
            }

            return rows;
        }
        #endregion

        /// <summary>
        /// The button style is set on the whole DisplayName column, so once any row is activated
        /// every row shows the paperclip.
        /// </summary>
        private void onGatesGridAfterRowActivate(object sender, EventArgs e)
        {
            var cell = gatesGrid.ActiveRow.Cells[DisplayNameKey];
            this.setFileEditable(true);
            cell.CellDisplayStyle = CellDisplayStyle.PlainText;
        }

        #region gatesGrid Events
        #region ClickCellButton
        /// <summary>
        /// Shows an informational message instead of opening anything when the path does not exist
        /// on disk. Any exception from the check or the open call is reported in an error box
        /// rather than propagated to the grid.
        /// </summary>
        private void onGatesGridClickCellButton(object sender, CellEventArgs e)
        {
            //If the row has a valid file, show the file
            var attachmentRow = e.Cell.Row.ListObject as AttachmentRow;

            if (attachmentRow != null)
            {
                try
                {
                    if (File.Exists(attachmentRow.GetPath()))
                        OS.OpenUrl(attachmentRow.GetPath());
                    else
                        MessageBoxPrireNor.Show(this,
                            PrireNor.PM.Resources.CustomProperties.Messages.ErrorFile,
                            PrireNor.PM.Resources.UI.Messages.ApplicationTitle,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk);
                }
                catch (Exception ex)
                {
                    MessageBoxPrireNor.Show(this, ex.Message,
                       PrireNor.PM.Resources.UI.Messages.ApplicationTitle, MessageBoxButtons.OK,
                       MessageBoxIcon.Error);
                    return;
                }
            }
        }
        #endregion
        #endregion

        #region setFileEditable
        /// <summary>
        /// Only the true case does anything; passing false leaves the column style unchanged.
        /// </summary>
        private void setFileEditable(Boolean editable)
        {
            if (editable)
            {
                //set the button on display name cell
                gatesGrid.ActiveRow.Cells[DisplayNameKey].Column.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;

                //set the button style 
                gatesGrid.ActiveRow.Cells[DisplayNameKey].Column.CellButtonAppearance.Image = PrireNor.PM.Resources.UI.Controls.Images.paperclip;
            }
        }
        #endregion

        #region Load Attachments
        /// <summary>
        /// Captions are set by column index after binding, so columns 0 and 1 must stay the Flow
        /// and DisplayName columns.
        /// </summary>
        private void showAttachments()
        {
            gatesGrid.DataSource = createAttachmentsGridRows();

            //Set grid captions
            gatesGrid.DisplayLayout.Bands[0].Columns[0].Header.Caption = PrireNor.PM.Resources.UI.Controls.CaptionStrings.DefaultElementName;
            gatesGrid.DisplayLayout.Bands[0].Columns[1].Header.Caption = PrireNor.PM.Resources.UI.Controls.CaptionStrings.FileName;
        }
        #endregion

        /// <summary>
        /// Cancelling every edit keeps the ActivateOnly cells from changing the bound rows, while
        /// cell buttons and double-clicks still fire.
        /// </summary>
        private void gatesGrid_BeforeEnterEditMode(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// FindForm is called twice and expects the control to sit inside a form that treats OK as
        /// a finished selection.
        /// </summary>
        private void gatesGrid_DoubleClickCell(object sender, DoubleClickCellEventArgs e)
        {
            var attachmentRow = e.Cell.Row.ListObject as AttachmentRow;
            selectedElement = attachmentRow.GetElement();
            FindForm().DialogResult = DialogResult.OK;
            FindForm().Close();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Write-only; each assignment rebuilds and rebinds all rows.
        /// </summary>
        public PrireNor.PM.BusinessEntities.DiagramModel DiagramModel
        {
            set
            {
                _model = value;
                showAttachments();
            }
        }

        public PrireNor.PM.BusinessEntities.BPMN20.GraphicalElementBase SelectedElement
        {
            get
            {
                return selectedElement;
            }
        }


        #endregion

        #region Dispose
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the grid and panels are released
            // through the base control's child disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttachmentsList));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Flow");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("DisplayName");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ConditionExpression");
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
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
            this.panMain.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panMain.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.panMain.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.panMain.Style.GradientAngle = 90;
            // 
            // ulGates
            // 
            resources.ApplyResources(this.ulGates, "ulGates");
            this.ulGates.Name = "ulGates";
            // 
            // gatesGrid
            // 
            resources.ApplyResources(this.gatesGrid, "gatesGrid");
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.gatesGrid.DisplayLayout.Appearance = appearance1;
            this.gatesGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridColumn1.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
            ultraGridColumn1.Header.Caption = resources.GetString("resource.Caption");
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.Width = 101;
            ultraGridColumn2.ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle.OnCellActivate;
            ultraGridColumn2.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn2.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;
            ultraGridColumn2.Width = 241;
            ultraGridColumn4.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
            ultraGridColumn4.Header.Caption = resources.GetString("resource.Caption1");
            ultraGridColumn4.Header.VisiblePosition = 2;
            ultraGridColumn4.Hidden = true;
            ultraGridColumn4.Width = 90;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn4});
            this.gatesGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.gatesGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.gatesGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance5.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance5.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance5.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance5.BorderColor = System.Drawing.SystemColors.Window;
            this.gatesGrid.DisplayLayout.GroupByBox.Appearance = appearance5;
            appearance6.ForeColor = System.Drawing.SystemColors.GrayText;
            this.gatesGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance6;
            this.gatesGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Rounded4;
            appearance9.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance9.BackColor2 = System.Drawing.SystemColors.Control;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance9.ForeColor = System.Drawing.SystemColors.GrayText;
            this.gatesGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance9;
            this.gatesGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.gatesGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            appearance7.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gatesGrid.DisplayLayout.Override.ActiveCellAppearance = appearance7;
            appearance4.BackColor = System.Drawing.SystemColors.Highlight;
            appearance4.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.gatesGrid.DisplayLayout.Override.ActiveRowAppearance = appearance4;
            this.gatesGrid.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.WithinBand;
            this.gatesGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.gatesGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.gatesGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            this.gatesGrid.DisplayLayout.Override.CardAreaAppearance = appearance11;
            appearance21.BorderColor = System.Drawing.Color.Silver;
            appearance21.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.gatesGrid.DisplayLayout.Override.CellAppearance = appearance21;
            this.gatesGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.gatesGrid.DisplayLayout.Override.CellPadding = 0;
            appearance18.BackColor = System.Drawing.SystemColors.Control;
            appearance18.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance18.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance18.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance18.BorderColor = System.Drawing.SystemColors.Window;
            this.gatesGrid.DisplayLayout.Override.GroupByRowAppearance = appearance18;
            this.gatesGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.XPThemed;
            appearance17.BackColor = System.Drawing.SystemColors.Window;
            appearance17.BorderColor = System.Drawing.Color.Silver;
            this.gatesGrid.DisplayLayout.Override.RowAppearance = appearance17;
            this.gatesGrid.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.SeparateElement;
            this.gatesGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.gatesGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.AutoFixed;
            this.gatesGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.gatesGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            appearance19.BackColor = System.Drawing.SystemColors.ControlLight;
            this.gatesGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance19;
            this.gatesGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this.gatesGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.gatesGrid.Name = "gatesGrid";
            this.gatesGrid.ClickCellButton += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.onGatesGridClickCellButton);
            this.gatesGrid.BeforeEnterEditMode += new System.ComponentModel.CancelEventHandler(this.gatesGrid_BeforeEnterEditMode);
            this.gatesGrid.DoubleClickCell += new Infragistics.Win.UltraWinGrid.DoubleClickCellEventHandler(this.gatesGrid_DoubleClickCell);
            this.gatesGrid.AfterRowActivate += new System.EventHandler(this.onGatesGridAfterRowActivate);
            // 
            // AttachmentsList
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panMain);
            this.Name = "AttachmentsList";
            this.panMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gatesGrid)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }

    /// <summary>
    /// Holds one grid row; only the public properties Flow and DisplayName become bound columns,
    /// while the path and element are kept behind methods.
    /// </summary>
    internal class AttachmentRow
    {
        private string flow;
        private string displayName;
        private string path;
        private GraphicalElementBase element;

        public AttachmentRow(string name, string displayName, string path, GraphicalElementBase element)
        {
            // An empty or null element name falls back to the default caption, so "" is shown as
            // the DefaultElementName text.
            if (String.IsNullOrEmpty(name))
            {
                flow = PrireNor.PM.Resources.UI.Controls.CaptionStrings.DefaultElementName;
            }
            else
            {
                flow = name;
            }
            
            this.displayName = displayName;
            this.path = path;

            this.element = element;
        }

        public String Flow
        {
            get { return flow; }
            set { flow = value; }
        }

        public String DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        /// <summary>
        /// Being a method rather than a property, the path is not picked up as a grid column but is
        /// still available to the button handler.
        /// </summary>
        public String GetPath()
        {
            return path;
        }

        /// <summary>
        /// Returns the element passed to the constructor; the double-click handler passes it on as
        /// the selection.
        /// </summary>
        public GraphicalElementBase GetElement()
        {
            return element;
        }
    }
}
