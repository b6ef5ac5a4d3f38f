namespace PrireNor.PM.UI.Controls.Property
{
    partial class ConditionEditor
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
                components.Dispose();

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConditionEditor));
            uteName = new DevComponents.DotNetBar.Controls.TextBoxX();
            expressionEditor = new PM.UI.Controls.Property.ExpressionEditor();
            ultraLabel = new DevComponents.DotNetBar.LabelX();
            panelEx = new DevComponents.DotNetBar.PanelEx();
            panelEx.SuspendLayout();
            SuspendLayout();
            // 
            // uteName
            // 
            resources.ApplyResources(uteName, "uteName");
            // 
            // 
            // 
            uteName.Border.Class = "TextBoxBorder";
            uteName.Name = "uteName";
            // 
            // expressionEditor
            // 
            resources.ApplyResources(expressionEditor, "expressionEditor");
            expressionEditor.Name = "expressionEditor";
            // 
            // ultraLabel
            // 
            resources.ApplyResources(ultraLabel, "ultraLabel");
            ultraLabel.Name = "ultraLabel";
            // 
            // panelEx
            // 
            panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            panelEx.Controls.Add(uteName);
            panelEx.Controls.Add(expressionEditor);
            panelEx.Controls.Add(ultraLabel);
            resources.ApplyResources(panelEx, "panelEx");
            panelEx.Name = "panelEx";
            panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            panelEx.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            panelEx.Style.GradientAngle = 90;
            // 
            // this
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(panelEx);
            Name = "ConditionEditor";
            panelEx.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private DevComponents.DotNetBar.Controls.TextBoxX uteName;
        private ExpressionEditor expressionEditor;
        private DevComponents.DotNetBar.LabelX ultraLabel;
        private DevComponents.DotNetBar.PanelEx panelEx;
    }
}
