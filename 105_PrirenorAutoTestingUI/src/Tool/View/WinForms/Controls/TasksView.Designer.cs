namespace Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls
{
    partial class TasksView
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
            this.TasksGrid = new System.Windows.Forms.DataGridView();
            this.IdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TaskNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UserNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DomainColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.TasksGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // TasksGrid
            // 
            this.TasksGrid.AllowUserToAddRows = false;
            this.TasksGrid.AllowUserToDeleteRows = false;
            this.TasksGrid.AutoGenerateColumns = false;
            this.TasksGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.TasksGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.IdColumn,
            this.TaskNameColumn,
            this.UserNameColumn,
            this.DomainColumn});
            this.TasksGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TasksGrid.Location = new System.Drawing.Point(0, 0);
            this.TasksGrid.Name = "TasksGrid";
            this.TasksGrid.RowHeadersVisible = false;
            this.TasksGrid.Size = new System.Drawing.Size(640, 280);
            this.TasksGrid.TabIndex = 0;
            // 
            // IdColumn
            // 
            this.IdColumn.DataPropertyName = "Id";
            this.IdColumn.HeaderText = "Request";
            this.IdColumn.Name = "IdColumn";
            this.IdColumn.ReadOnly = true;
            // 
            // TaskNameColumn
            // 
            this.TaskNameColumn.DataPropertyName = "TaskName";
            this.TaskNameColumn.HeaderText = "Task";
            this.TaskNameColumn.Name = "TaskNameColumn";
            this.TaskNameColumn.ReadOnly = true;
            // 
            // UserNameColumn
            // 
            this.UserNameColumn.DataPropertyName = "UserName";
            this.UserNameColumn.HeaderText = "User";
            this.UserNameColumn.Name = "UserNameColumn";
            // 
            // DomainColumn
            // 
            this.DomainColumn.DataPropertyName = "Domain";
            this.DomainColumn.HeaderText = "Domain";
            this.DomainColumn.Name = "DomainColumn";
            // 
            // TasksView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TasksGrid);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Name = "TasksView";
            this.Size = new System.Drawing.Size(640, 280);
            ((System.ComponentModel.ISupportInitialize)(this.TasksGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.DataGridView TasksGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn IdColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn TaskNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn UserNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn DomainColumn;
    }
}
