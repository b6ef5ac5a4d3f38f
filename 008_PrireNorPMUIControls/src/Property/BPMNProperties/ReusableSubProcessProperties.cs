/*
 * Edits a reusable subprocess's references: the user picks a diagram in uceDiagrams and then a
 * process from that diagram's pools in uceProcess. CurrentDiagram is set first so the Diagrams
 * setter can leave it out of the list, and choosing a diagram raises SelectionChanged, which
 * rebuilds the process list. DiagramRef and ProcessRef read the selected item's Tag, and their
 * setters select the item whose Tag matches, so DiagramRef must be set before ProcessRef.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolTip;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.Resources;
using PrireNor.PM.Resources.General;
using PrireNor.PM.Resources.UI.Controls;
using DevComponents.DotNetBar;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
	/// <summary>
	/// Summary description for ReusableSubProcessProperties.
	/// </summary>
	public class ReusableSubProcessProperties : System.Windows.Forms.UserControl
	{
		private BusinessProcessDiagramCollection diagrams;
		private BusinessProcessDiagram currentDiagram;
		#region Windows Form Designer generated code
        
		public ReusableSubProcessProperties()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Write-only; it is read only while the Diagrams setter fills the list, so assigning it
        /// afterwards does not remove a diagram already listed.
        /// </summary>
        public BusinessProcessDiagram CurrentDiagram
		{
			set
			{
                currentDiagram = value;
			}
			
		}

        public BusinessProcessDiagramCollection Diagrams
		{
			set
			{
				diagrams = value;
                
                uceDiagrams.Items.Clear();
                // Index 0 is the none entry with a null Tag, so DiagramRef yields null when it is
                // chosen; the other diagrams follow in collection order.
                uceDiagrams.Items.Add ("(" + EnumerationStrings.ConditionType_None + ")");
                 uceDiagrams.Items[0].Tag = null;
                 uceDiagrams.SelectedIndex = 0;

				foreach (BusinessProcessDiagram bpd in diagrams)
				{
                    // Reference comparison: the diagram being edited is not offered; every other
                    // diagram is listed by Name with its Id as the value.
                    if (currentDiagram != bpd)
                        uceDiagrams.Items.Add(bpd.Id, bpd.Name).Tag = bpd;
				}
			}			
		}

        public BusinessProcessDiagram DiagramRef
		{
			get
			{
                // Returns null if nothing is selected, for example after the user clears the text,
                // because SelectedItem is then null.
                return uceDiagrams.SelectedItem == null ? null : (BusinessProcessDiagram)uceDiagrams.SelectedItem.Tag;
			}
			set
			{
				// Null is ignored rather than selecting the none entry, and a diagram not in the
				// list leaves the selection unchanged.
				if(value != null)
				{
					SelectDiagram (value);
				}
			}
		}

        public Process ProcessRef
        {
            get
            {
                // Returns null while nothing is selected in the process list; the "(none)" item has no
                // tag, so null comes back.
                return uceProcess.SelectedItem == null ? null : (Process)uceProcess.SelectedItem.Tag;
            }

			set
			{
				// Null, or a process that is not among the selected diagram's pools, leaves the
				// selection as it is.
				if (value != null)
				{
					SelectProcess (value);
				}
				
			}
        }

		private void ultraComboEditor1_SelectionChanged(object sender, System.EventArgs e)
		{
            // The list is rebuilt from scratch on every diagram change, so an earlier process
            // choice is lost and the selection resets to the none entry.
            uceProcess.Items.Clear();
            uceProcess.Items.Add("(none)");
            uceProcess.SelectedIndex = 0;
            
            BusinessProcessDiagram diagram = DiagramRef;
			
            if (diagram != null)
            {
                foreach (Pool pool in diagram.Pools)
                {
                    string poolName = pool.Name;
                    // Unnamed pools are listed under the main-pool label; each item's Tag is the
                    // pool's process, which ProcessRef returns.
                    if (poolName == null)
                        poolName = PropertiesStrings.MainPool;
                    uceProcess.Items.Add(pool.ProcessRef.Id, poolName).Tag = pool.ProcessRef;
                }
            }
        }



		private void SelectDiagram (BusinessProcessDiagram selectedDiagram)
		{
			// There is no break, so if several items match, the last one stays selected.
			foreach(ValueListItem item in uceDiagrams.Items)
			{
				if((PrireNor.PM.BusinessEntities.BPMN.BusinessProcessDiagram)item.Tag == selectedDiagram)
				{
					uceDiagrams.SelectedItem = item;
				}
			}
		}

		private void SelectProcess (Process selectedProcess)
		{
			foreach (ValueListItem item in uceProcess.Items)
            {
				if ((Process)item.Tag == selectedProcess)
				{
					uceProcess.SelectedItem = item;
				}
			}
		}

		/// <summary>
        /// Creates a new tooltip object
        /// </summary>
        private void CreateTooltip(Control control, string textTitle, string text)
        {
            ToolTipImage toolTipImage = ToolTipImage.Info;
            // The tooltip gradient uses the panel's own colors so it matches the background.
            Color startColor = panelEx.Style.BackColor1.Color;
            Color endColor = panelEx.Style.BackColor2.Color;

            HelpAttribute helpAttribute = new HelpAttribute(text , toolTipImage, textTitle , startColor, endColor);
            ultraToolTipManager1.SetUltraToolTip(control, helpAttribute);
        }
        
        

        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReusableSubProcessProperties));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.upbProcess = new System.Windows.Forms.PictureBox();
            this.upbDiagram = new System.Windows.Forms.PictureBox();
            this.uceProcess = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.uceDiagrams = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ulProcess = new DevComponents.DotNetBar.LabelX();
            this.ulDiagramRef = new DevComponents.DotNetBar.LabelX();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbProcess)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.upbDiagram)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceProcess)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceDiagrams)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            this.panelEx.AccessibleDescription = null;
            this.panelEx.AccessibleName = null;
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.upbProcess);
            this.panelEx.Controls.Add(this.upbDiagram);
            this.panelEx.Controls.Add(this.uceProcess);
            this.panelEx.Controls.Add(this.uceDiagrams);
            this.panelEx.Controls.Add(this.ulProcess);
            this.panelEx.Controls.Add(this.ulDiagramRef);
            this.panelEx.Font = null;
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // upbProcess
            // 
            this.upbProcess.AccessibleDescription = null;
            this.upbProcess.AccessibleName = null;
            resources.ApplyResources(this.upbProcess, "upbProcess");
            this.upbProcess.BackgroundImage = null;
            this.upbProcess.Cursor = System.Windows.Forms.Cursors.Hand;
            this.upbProcess.Font = null;
            this.upbProcess.ImageLocation = null;
            this.upbProcess.Name = "upbProcess";
            this.upbProcess.TabStop = false;
            this.upbProcess.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upbProcess_MouseClick);
            // 
            // upbDiagram
            // 
            this.upbDiagram.AccessibleDescription = null;
            this.upbDiagram.AccessibleName = null;
            resources.ApplyResources(this.upbDiagram, "upbDiagram");
            this.upbDiagram.BackgroundImage = null;
            this.upbDiagram.Cursor = System.Windows.Forms.Cursors.Hand;
            this.upbDiagram.Font = null;
            this.upbDiagram.ImageLocation = null;
            this.upbDiagram.Name = "upbDiagram";
            this.upbDiagram.TabStop = false;
            this.upbDiagram.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upbDiagram_MouseClick);
            // 
            // uceProcess
            // 
            this.uceProcess.AccessibleDescription = null;
            this.uceProcess.AccessibleName = null;
            resources.ApplyResources(this.uceProcess, "uceProcess");
            this.uceProcess.BackgroundImage = null;
            this.uceProcess.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.uceProcess.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.uceProcess.Font = null;
            this.uceProcess.Name = "uceProcess";
            // 
            // uceDiagrams
            // 
            this.uceDiagrams.AccessibleDescription = null;
            this.uceDiagrams.AccessibleName = null;
            resources.ApplyResources(this.uceDiagrams, "uceDiagrams");
            this.uceDiagrams.BackgroundImage = null;
            this.uceDiagrams.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.uceDiagrams.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.uceDiagrams.Font = null;
            this.uceDiagrams.Name = "uceDiagrams";
            this.uceDiagrams.SelectionChanged += new System.EventHandler(this.ultraComboEditor1_SelectionChanged);
            // 
            // ulProcess
            // 
            this.ulProcess.AccessibleDescription = null;
            this.ulProcess.AccessibleName = null;
            resources.ApplyResources(this.ulProcess, "ulProcess");
            this.ulProcess.BackgroundImage = null;
            this.ulProcess.CommandParameter = null;
            this.ulProcess.Font = null;
            this.ulProcess.Name = "ulProcess";
            this.ulProcess.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ulDiagramRef
            // 
            this.ulDiagramRef.AccessibleDescription = null;
            this.ulDiagramRef.AccessibleName = null;
            resources.ApplyResources(this.ulDiagramRef, "ulDiagramRef");
            this.ulDiagramRef.BackgroundImage = null;
            this.ulDiagramRef.CommandParameter = null;
            this.ulDiagramRef.Font = null;
            this.ulDiagramRef.Name = "ulDiagramRef";
            this.ulDiagramRef.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.ContainingControl = this;
            // 
            // ReusableSubProcessProperties
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.panelEx);
            this.Name = "ReusableSubProcessProperties";
            this.panelEx.ResumeLayout(false);
            this.panelEx.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbProcess)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.upbDiagram)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceProcess)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceDiagrams)).EndInit();
            this.ResumeLayout(false);
        }
        
		#endregion

        private void upbDiagram_MouseClick(object sender, MouseEventArgs e)
        {
            // Each click sets the tooltip on the clicked picture box again, replacing any earlier
            // one.
            CreateTooltip((Control)sender, PropertiesStrings.DiagramRef,
                HelpAttributes.DiagramRefDescription);
        }

        private void upbProcess_MouseClick(object sender, MouseEventArgs e)
        {
            CreateTooltip((Control)sender, PropertiesStrings.ProcessRef,
                HelpAttributes.ProcessRefDescription);
        }

        #region attributes
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx panelEx;
        private UltraComboEditor uceProcess;
        private UltraComboEditor uceDiagrams;
        private DevComponents.DotNetBar.LabelX ulProcess;
        private DevComponents.DotNetBar.LabelX ulDiagramRef;
        private System.Windows.Forms.PictureBox upbDiagram;
        private UltraToolTipManager ultraToolTipManager1;
        private System.Windows.Forms.PictureBox upbProcess;
        #endregion
    }
}
