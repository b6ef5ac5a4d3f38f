namespace Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls
{
    partial class DataAssertView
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.DataAssertsGrid = new System.Windows.Forms.DataGridView();
            this.IgnoreColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ExpressionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.DataAssertsGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // DataAssertsGrid
            // 
            this.DataAssertsGrid.AllowUserToAddRows = false;
            this.DataAssertsGrid.AllowUserToDeleteRows = false;
            this.DataAssertsGrid.AutoGenerateColumns = false;
            this.DataAssertsGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.DataAssertsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.IgnoreColumn,
            this.ExpressionColumn});
            this.DataAssertsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DataAssertsGrid.Location = new System.Drawing.Point(0, 0);
            this.DataAssertsGrid.Name = "DataAssertsGrid";
            this.DataAssertsGrid.RowHeadersVisible = false;
            this.DataAssertsGrid.Size = new System.Drawing.Size(640, 280);
            this.DataAssertsGrid.TabIndex = 0;
            // 
            // IgnoreColumn
            // 
            this.IgnoreColumn.DataPropertyName = "Ignore";
            this.IgnoreColumn.FillWeight = 20F;
            this.IgnoreColumn.HeaderText = "Ignore";
            this.IgnoreColumn.Name = "IgnoreColumn";
            // 
            // ExpressionColumn
            // 
            this.ExpressionColumn.DataPropertyName = "Expression";
            this.ExpressionColumn.HeaderText = "Expression";
            this.ExpressionColumn.Name = "ExpressionColumn";
            this.ExpressionColumn.ReadOnly = true;
            // 
            // DataAssertView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.DataAssertsGrid);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Name = "DataAssertView";
            this.Size = new System.Drawing.Size(640, 280);
            ((System.ComponentModel.ISupportInitialize)(this.DataAssertsGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.DataGridView DataAssertsGrid;
        private System.Windows.Forms.DataGridViewCheckBoxColumn IgnoreColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExpressionColumn;
    }
}
