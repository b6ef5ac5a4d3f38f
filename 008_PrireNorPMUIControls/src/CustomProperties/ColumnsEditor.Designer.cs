namespace PrireNor.PM.UI.Controls.CustomProperties
{
    partial class ColumnsEditor
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.lblColumns = new DevComponents.DotNetBar.LabelX();
            this.columnListEditor = new ColumnListEditor();
            this.customPropertyEditor1 = new PrireNor.PM.UI.Controls.CustomProperties.CustomPropertyEditor();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx1.Controls.Add(this.lblColumns);
            this.panelEx1.Controls.Add(this.columnListEditor);
            this.panelEx1.Controls.Add(this.customPropertyEditor1);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(616, 205);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 3;
            // 
            // lblColumns
            // 
            // 
            // 
            // 
            this.lblColumns.BackgroundStyle.Class = "";
            this.lblColumns.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblColumns.Location = new System.Drawing.Point(3, 3);
            this.lblColumns.Name = "lblColumns";
            this.lblColumns.Size = new System.Drawing.Size(227, 16);
            this.lblColumns.TabIndex = 2;
            this.lblColumns.Text = "Columns";
            // 
            // columnListEditor
            // 
            this.columnListEditor.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.columnListEditor.BackColor = System.Drawing.Color.Transparent;
            this.columnListEditor.Location = new System.Drawing.Point(1, 23);
            this.columnListEditor.Name = "columnListEditor";
            this.columnListEditor.NameItem = "Item";
            this.columnListEditor.Size = new System.Drawing.Size(237, 182);
            this.columnListEditor.TabIndex = 0;
            this.columnListEditor.Tittle = "";
            // 
            // customPropertyEditor1
            // 
            this.customPropertyEditor1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.customPropertyEditor1.AutoScroll = true;
            this.customPropertyEditor1.AutoSize = true;
            this.customPropertyEditor1.BackColor = System.Drawing.SystemColors.Control;
            this.customPropertyEditor1.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.customPropertyEditor1.Location = new System.Drawing.Point(237, 0);
            this.customPropertyEditor1.Name = "customPropertyEditor1";
            this.customPropertyEditor1.Size = new System.Drawing.Size(379, 205);
            this.customPropertyEditor1.TabIndex = 1;
            // 
            // ColumnsEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx1);
            this.Name = "ColumnsEditor";
            this.Size = new System.Drawing.Size(616, 205);
            this.panelEx1.ResumeLayout(false);
            this.panelEx1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private ColumnListEditor columnListEditor;
        private CustomPropertyEditor customPropertyEditor1;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.LabelX lblColumns;

    }
}
