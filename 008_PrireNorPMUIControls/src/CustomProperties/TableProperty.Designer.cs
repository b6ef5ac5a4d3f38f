using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.UI.Controls.Common;

namespace PrireNor.PM.UI.Controls.CustomProperties
{
    /// <summary>
    /// Class Custom Property Grid
    /// </summary>
    public partial class TableProperty : System.Windows.Forms.UserControl
    {
        #region Fields
        private IContainer components;

        private Infragistics.Win.UltraWinDataSource.UltraDataSource ultraDataSource1;

        private Infragistics.Win.UltraWinGrid.UltraGrid ugTable;

        private ToolBar toolBar1;

        private DataTable dt;

        private Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1;
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand2 = new Infragistics.Win.UltraWinGrid.UltraGridBand("", -1);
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
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinScrollBar.ScrollBarLook scrollBarLook1 = new Infragistics.Win.UltraWinScrollBar.ScrollBarLook();
            this.ugTable = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.ultraDataSource1 = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.toolBar1 = new ToolBar();
            ((System.ComponentModel.ISupportInitialize)(this.ugTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDataSource1)).BeginInit();
            this.SuspendLayout();
            // 
            // ugTable
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugTable.DisplayLayout.Appearance = appearance1;
            this.ugTable.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridBand2.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
            ultraGridBand2.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            ultraGridBand2.Override.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            ultraGridBand2.Override.AllowGroupSwapping = Infragistics.Win.UltraWinGrid.AllowGroupSwapping.NotAllowed;
            ultraGridBand2.Override.AllowMultiCellOperations = Infragistics.Win.UltraWinGrid.AllowMultiCellOperation.None;
            ultraGridBand2.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            ultraGridBand2.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.Select;
            this.ugTable.DisplayLayout.BandsSerializer.Add(ultraGridBand2);
            this.ugTable.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.ugTable.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.True;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.ugTable.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugTable.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.ugTable.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.InsetSoft;
            this.ugTable.DisplayLayout.GroupByBox.Hidden = true;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugTable.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.ugTable.DisplayLayout.MaxColScrollRegions = 1;
            this.ugTable.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugTable.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugTable.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.ugTable.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
            this.ugTable.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugTable.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this.ugTable.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugTable.DisplayLayout.Override.CellAppearance = appearance8;
            this.ugTable.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.ugTable.DisplayLayout.Override.CellPadding = 0;
            appearance9.BackColor = System.Drawing.SystemColors.Control;
            appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance9.BorderColor = System.Drawing.SystemColors.Window;
            this.ugTable.DisplayLayout.Override.GroupByRowAppearance = appearance9;
            appearance10.TextHAlignAsString = "Left";
            this.ugTable.DisplayLayout.Override.HeaderAppearance = appearance10;
            this.ugTable.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugTable.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            this.ugTable.DisplayLayout.Override.MergedCellStyle = Infragistics.Win.UltraWinGrid.MergedCellStyle.Always;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            appearance11.BorderColor = System.Drawing.Color.Silver;
            this.ugTable.DisplayLayout.Override.RowAppearance = appearance11;
            this.ugTable.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.SeparateElement;
            this.ugTable.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.ugTable.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.AutoFixed;
            this.ugTable.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugTable.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugTable.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            scrollBarLook1.ViewStyle = Infragistics.Win.UltraWinScrollBar.ScrollBarViewStyle.Office2007;
            this.ugTable.DisplayLayout.ScrollBarLook = scrollBarLook1;
            this.ugTable.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this.ugTable.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugTable.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.ugTable.Dock = System.Windows.Forms.DockStyle.Top;
            this.ugTable.Location = new System.Drawing.Point(0, 0);
            this.ugTable.MaximumSize = new System.Drawing.Size(0, 147);
            this.ugTable.MinimumSize = new System.Drawing.Size(0, 147);
            this.ugTable.Name = "ugTable";
            this.ugTable.Size = new System.Drawing.Size(404, 147);
            this.ugTable.TabIndex = 0;
            this.ugTable.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ugTable_AfterSelectChange);
            // 
            // toolBar1
            // 
            this.toolBar1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.toolBar1.BackColor = System.Drawing.Color.Transparent;
            this.toolBar1.Location = new System.Drawing.Point(22, 148);
            this.toolBar1.MinimumSize = new System.Drawing.Size(0, 26);
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.Size = new System.Drawing.Size(404, 26);
            this.toolBar1.TabIndex = 1;
            // 
            // TableProperty
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolBar1);
            this.Controls.Add(this.ugTable);
            this.Name = "TableProperty";
            this.Size = new System.Drawing.Size(404, 177);
            ((System.ComponentModel.ISupportInitialize)(this.ugTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDataSource1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region Properties
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExtendedAttributeCollection<ElementType> Columns
        {
            set
            {
                ugTable.DataSource = null;
                dt.Columns.Clear();
                if (columnsValue == null)
                {
                    columnsValue = new List<TableRowValues>();
                }
                columnsValue.Clear();

                if (value != null && value != null)
                {
                    this._extendedAttributes = value;

                    dt = new DataTable("TableProperty");

                    //Create the columns
                    foreach (ExtendedAttribute<ElementType> attrib in this._extendedAttributes)
                    {
                        dt.Columns.Add(new DataColumn(attrib.Name));
                    }

                    //Databind
                    ugTable.DataSource = dt;
                    ugTable.DataBind();
                    ugTable.DisplayLayout.Bands[0].Override.HeaderAppearance.TextHAlign = Infragistics.Win.HAlign.Center;
                }
            }
        }

        private List<TableRowValues> columnsValue;
        /// <summary>
        /// Setea el valor de la tabla
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<TableRowValues> Values
        {
            set
            {
                for (int i = dt.Rows.Count - 1; i >= 0; i--)
                {
                    dt.Rows.RemoveAt(i);
                }

                ugTable.Refresh();

                if (value != null && value != null)
                {

                    columnsValue = new List<TableRowValues>(value);
                    this.LoadColumns();
                }
            }
            get
            {
                return columnsValue;
            }
        }

        private ExtendedAttributeCollection<ElementType> _extendedAttributes;

        
        /// <summary>
        /// Setea el elemento
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public BaseElement Element
        {
            set
            {
                this._element = value;
            }
        }

        private Infragistics.Win.UltraWinGrid.UltraGridRow activeRow;
        private BaseElement _element;
        private CustomArtifactTypeCollection _customArtifactTypeCollection;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CustomArtifactTypeCollection CustomArtifactTypeCollection
        {
            get { return _customArtifactTypeCollection; }
            set { _customArtifactTypeCollection = value; }
        }

        private PrireNor.PM.BusinessEntities.DiagramModel _model;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public PrireNor.PM.BusinessEntities.DiagramModel Model
        {
            get { return _model; }
            set { _model = value; }
        }

        private PrireNor.PM.BusinessEntities.BPMN20.Collaboration _diagram;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public PrireNor.PM.BusinessEntities.BPMN20.Collaboration Diagram
        {
            set { _diagram = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a instance and initialize this
        /// </summary>
        public TableProperty()
        {
            dt = new DataTable("TableProperty");
            ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            InitializeComponent();
            //Initialize control
            this.toolBar1.IsVisibleShareButton = false;
            this.toolBar1.IsVisibleAddButton = true;
            this.toolBar1.HideBar = false;
            this.toolBar1.AddButtonImage = PrireNor.PM.Resources.UI.Controls.Images.Time_Sheet_New;
            this.toolBar1.EditButtonImage = PrireNor.PM.Resources.UI.Controls.Images.Time_Sheet_Edit;
            this.toolBar1.RemoveButtonImage = PrireNor.PM.Resources.UI.Controls.Images.Time_Sheet_Delete;
            this.toolBar1.AddControl += AddRow;
            this.toolBar1.EditControl += EditRow;
            this.toolBar1.DeleteControl += RemoveRow;
            this.toolBar1.UpControl += UpRow;
            this.toolBar1.DownControl += DownRow;

            this.ugTable.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            ultraGridBand1.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Removes all rows and values from the control
        /// </summary>
        public void CleanControl()
        {
            for (int i = dt.Rows.Count - 1; i >= 0; i--)
            {
                dt.Rows.RemoveAt(i);
            }

            ugTable.Refresh();

            if (this.columnsValue != null)
                this.columnsValue.Clear();
        }

        /// <summary>
        /// Loads the columns into the control
        /// </summary>
        private void LoadColumns()
        {

            if (this.columnsValue != null && this.columnsValue.Count > 0)
            {
                int lastRowFrom = 0;
                if (dt.Rows.Count > 0)
                {
                    lastRowFrom = dt.Rows.Count - 1;
                }

                for (int j = lastRowFrom; j >= 0; j--)
                {
                    if (dt.Rows.Count > j)
                        dt.Rows.RemoveAt(j);
                }

                foreach (TableRowValues row in this.columnsValue)
                {
                    DataRow r = dt.NewRow();

                    foreach (ExtendedAttributeValue cpValue in row)
                    {
                        ExtendedAttribute<ElementType> prop = this.GetExtendedAttribute(cpValue.ExtendedAttributeId);

                        if (prop != null)
                        {
                            string propName = prop.Name;

                            if (!string.IsNullOrEmpty(propName))
                            {
                                string propValue = cpValue.Content;

                                if (prop.AttributeType == ExtendedAttributeType.Selection ||
                                        prop.AttributeType == ExtendedAttributeType.SelectionUserDefined)
                                {
                                    if (propValue.Contains("|"))
                                    {
                                        propValue = propValue.Replace("|", ";");
                                    }
                                }

                                if (propValue.EndsWith("|") || propValue.EndsWith(";"))
                                {
                                    propValue = propValue.Remove(propValue.Length - 1, 1);
                                }

                                cpValue.Content = propValue;

                                if (cpValue is AttachmentAttributeValue)
                                {
                                    propValue = ((AttachmentAttributeValue)cpValue).DisplayName;
                                }
                                else if (prop.AttributeType == ExtendedAttributeType.Text)
                                {
                                    propValue = PrireNor.PM.BusinessEntities.Util.XHTMLUtil.GetDecodedPlainText(cpValue.Content);
                                    if (propValue.StartsWith("\r") || propValue.StartsWith("\n") || propValue.StartsWith("\t"))
                                    {
                                        propValue = propValue.Trim();

                                    }
                                }

                                r[propName] = propValue;
                            }
                        }
                    }

                    dt.Rows.Add(r);
                }

                this.CleanSelection();
                if (ugTable.Rows.Count > 0)
                {
                    this.SelectRow(ugTable.Rows.Count - 1);
                }
            }
        }


        /// <summary>
        /// Updates the custom property values from the popup windows executed
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="index">The index from the active row.</param>
        private void UpdateCustomPropertyValues(List<ExtendedAttributeValue> values, int index)
        {
            if (this.columnsValue == null)
            {
                this.columnsValue = new List<TableRowValues>();
            }

            if (values != null && values.Count > 0)
            {
                TableRowValues row = new TableRowValues();
                if (index >= 0)
                {//edit row
                    bool find = false;
                    row = this.columnsValue[index];
                    foreach (ExtendedAttributeValue value1 in row)
                    {
                        find = false;
                        foreach (ExtendedAttributeValue value2 in values)
                        {
                            if (value1.ExtendedAttributeId.CompareTo(value2.ExtendedAttributeId) == 0)
                            {
                                if (value1 is AttachmentAttributeValue && value2 is AttachmentAttributeValue)
                                {
                                    ((AttachmentAttributeValue)value1).DisplayName = ((AttachmentAttributeValue)value2).DisplayName;
                                }

                                value1.Content = value2.Content;

                                find = true;
                                break;
                            }
                        }
                        if (!find)
                        {
                            value1.Content = string.Empty;

                            if (value1 is AttachmentAttributeValue)
                            {
                                ((AttachmentAttributeValue)value1).DisplayName = string.Empty;
                            }
                        }
                    }

                    foreach (ExtendedAttributeValue value2 in values)
                    {

                        if (!this.ExistValueInColumn(value2, row))
                        {
                            row.Add(value2);
                        }
                    }

                }
                else
                {//new row
                    foreach (ExtendedAttributeValue value in values)
                    {
                        row.Add(value);
                    }
                    this.columnsValue.Add(row);
                }
            }
        }


        /// <summary>
        /// Determines whether [is exist value in column] [the specified cpvalue].
        /// </summary>
        /// <param name="cpValue">The cpvalue.</param>
        /// <param name="column">The column.</param>
        /// <returns>
        /// 	<c>true</c> if [is exist value in column] [the specified cpvalue]; otherwise, <c>false</c>.
        /// </returns>
        private bool ExistValueInColumn(ExtendedAttributeValue cpValue, TableRowValues column)
        {
            foreach (ExtendedAttributeValue attrib in column)
            {
                if (attrib.ExtendedAttributeId.CompareTo(cpValue.ExtendedAttributeId) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private void AddEditRow(ExtendedAttributeValueCollection cpValues, int index)
        {
            using (ControlDialog dialog = new ControlDialog())
            {
                dialog.Text = CaptionStrings.TableProperty_EditColumns;
                dialog.MaximizeBox = true;
                dialog.FormBorderStyle = FormBorderStyle.Sizable;
                dialog.AcceptButton = null;

                GenerateCustomProperties gcp = new GenerateCustomProperties();
                gcp.Dock = DockStyle.Fill;
                gcp.AutoScroll = true;
                gcp.IsVisibleAddLink = false;
                gcp.IsEnabledButtons = false;
                gcp.Model = this._model;
                gcp.Diagram = this._diagram;
                gcp.Element = this._element;
                gcp.CustomArtifactTypeCollection = this._customArtifactTypeCollection;
                gcp.ExtendedAttributeDefinitions = this._extendedAttributes;
                gcp.ExtendedAttributeValues = cpValues;
                dialog.Control = gcp;
                dialog.Size = new Size(380, 350);
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    List<ExtendedAttributeValue> values = gcp.ExtendedAttributeValues;
                    if (values.Count > 0)
                    {
                        this.UpdateCustomPropertyValues(values, index);
                        this.LoadDataRow(values, index);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the data row.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="index">The index.</param>
        private void LoadDataRow(List<ExtendedAttributeValue> values, int index)
        {
            if (this.columnsValue != null)
            {

                DataRow dr = null;
                #region Iniciar columna
                if (index >= 0 && index < dt.Rows.Count)
                {
                    dr = dt.Rows[index];
                }
                else
                {
                    dr = dt.NewRow();
                }
                #endregion

                this.CleanRow(dr);

                foreach (ExtendedAttributeValue cpValue in values)
                {
                    ExtendedAttribute<ElementType> prop = this.GetExtendedAttribute(cpValue.ExtendedAttributeId);

                    if (prop != null)
                    {
                        string propName = prop.Name;
                        if (!string.IsNullOrEmpty(propName))
                        {
                            string propValue = cpValue.Content;

                            if (cpValue is AttachmentAttributeValue)
                            {
                                propValue = ((AttachmentAttributeValue)cpValue).DisplayName;
                            }
                            else if (prop.AttributeType == ExtendedAttributeType.Text)
                            {
                                propValue = PrireNor.PM.BusinessEntities.Util.XHTMLUtil.GetDecodedPlainText(cpValue.Content);
                                if (propValue.StartsWith("\r") || propValue.StartsWith("\n") || propValue.StartsWith("\t"))
                                {
                                    propValue = propValue.Trim();

                                }
                            }

                            dr[propName] = propValue;
                        }
                    }
                }

                if (index == -1)
                {
                    dt.Rows.Add(dr);
                }
                dt.AcceptChanges();

                this.SelectRow(index);
            }
        }

        /// <summary>
        /// Selects the row.
        /// </summary>
        /// <param name="selectedIndex">Index of the selected.</param>
        private void SelectRow(int selectedIndex)
        {
            if (selectedIndex != -1 && selectedIndex <= ugTable.Rows.Count)
            {
                CleanSelection();
                ugTable.Rows[selectedIndex].Selected = true;
                activeRow = ugTable.Rows[selectedIndex];
                ugTable.ActiveRow = activeRow;
                ugTable.Refresh();
            }
        }

        /// <summary>
        /// Cleans the selection.
        /// </summary>
        private void CleanSelection()
        {
            ugTable.DisplayLayout.Override.ActiveCellAppearance.Reset();
            ugTable.DisplayLayout.Override.ActiveRowAppearance.Reset();
            ugTable.ActiveRow = null;
            foreach (Infragistics.Win.UltraWinGrid.UltraGridRow row in ugTable.Rows)
            {
                row.Selected = false;
            }
            ugTable.Refresh();
        }
        /// <summary>
        /// Changes the position row.
        /// </summary>
        /// <param name="oldPosition">The old position.</param>
        /// <param name="newPosition">The new position.</param>
        private void ChangePositionRow(int oldPosition, int newPosition)
        {
            TableRowValues row = columnsValue[oldPosition];
            columnsValue.RemoveAt(oldPosition);
            columnsValue.Insert(newPosition, row);
        }

        private ExtendedAttribute<ElementType> GetExtendedAttribute(Guid id)
        {
            if (this._extendedAttributes != null)
            {
                foreach (ExtendedAttribute<ElementType> attrib in this._extendedAttributes)
                {
                    if (attrib.Id.CompareTo(id) == 0)
                    {
                        return attrib;
                    }
                }
            }
            return null;
        }

        private void CleanRow(DataRow row)
        {
            if (row != null && columnsValue != null)
            {
                foreach (ExtendedAttribute<ElementType> attrib in this._extendedAttributes)
                {
                    row[attrib.Name] = string.Empty;
                }
            }
        }
        #endregion

        #region Events
        private void AddRow(object sender, EventArgs e)
        {
            AddEditRow(null, -1);
            CleanSelection();
            SelectRow(ugTable.Rows.Count - 1);
        }

        private void EditRow(object sender, EventArgs e)
        {
            if (this.activeRow != null)
            {
                int selectedIndex = activeRow.Index;
                if (selectedIndex >= 0)
                {
                    ExtendedAttributeValueCollection oldValues = new ExtendedAttributeValueCollection();
                    if (columnsValue.Count > selectedIndex)
                    {
                        foreach (ExtendedAttributeValue value in columnsValue[selectedIndex])
                        {
                            oldValues.Add(value);
                        }
                    }
                    AddEditRow(oldValues, selectedIndex);
                }
            }
        }

        private void RemoveRow(object sender, EventArgs e)
        {
            if (this.activeRow != null)
            {
                int selectedIndex = activeRow.Index;
                if (selectedIndex >= 0)
                {
                    if (columnsValue.Count > selectedIndex)
                    {
                        columnsValue.RemoveAt(selectedIndex);
                    }
                    dt.Rows.RemoveAt(selectedIndex);
                }
            }
        }

        private void UpRow(object sender, EventArgs e)
        {
            if (this.activeRow != null)
            {
                int selectedIndex = activeRow.Index;
                if (selectedIndex > 0)
                {
                    ChangePositionRow(selectedIndex, selectedIndex - 1);
                    LoadColumns();
                    SelectRow(selectedIndex - 1);
                }
            }
        }

        private void DownRow(object sender, EventArgs e)
        {
            if (this.activeRow != null)
            {
                int selectedIndex = activeRow.Index;
                if (selectedIndex >= 0 && selectedIndex != dt.Rows.Count - 1)
                {
                    ChangePositionRow(selectedIndex, selectedIndex + 1);
                    LoadColumns();
                    SelectRow(selectedIndex + 1);
                }
            }
        }


        private void ugTable_AfterSelectChange(object sender, Infragistics.Win.UltraWinGrid.AfterSelectChangeEventArgs e)
        {
            if (ugTable != null && ugTable.Rows != null)
            {
                foreach (Infragistics.Win.UltraWinGrid.UltraGridRow row in ugTable.Rows)
                {
                    if (row.Selected)
                    {
                        this.ugTable.ActiveRow = row;
                        this.activeRow = row;
                        break;
                    }
                }
            }
        }
        #endregion
    }
}
