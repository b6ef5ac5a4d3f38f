/*
 * Fills a drop-down with the tasks a reference may point to and returns the chosen one through
 * TaskRef. The constructor adds a "(none)" entry, then each task that is not a ReferenceTask, and
 * preselects the entry whose Id matches the given task. Clicking the picture box attaches a help
 * tooltip to it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.Resources.UI.Controls;
using PropertyStrings = PrireNor.PM.Resources.General.PropertiesStrings;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    public class ReferenceProperties : UserControl
    {
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx panelEx;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor uceTaskRef;
        private DevComponents.DotNetBar.LabelX ulTaskRef;
        private PictureBox upbReferencedTask;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;

        /// <summary>
        /// Leaves the list unfilled with nothing selected.
        /// </summary>
        public ReferenceProperties()
        {
            InitializeComponent();
        }

        public ReferenceProperties(
            Task taskRef,
            List<Task> tasks,
            bool existSubprocess
            )
        {
            InitializeComponent();

            // List index of the next task entry. It starts at 1 because "(none)" holds index 0,
            // and it only advances for tasks that are added, so it stays in step with the list.
            // For example, tasks [A, ReferenceTask R, B] put A at 1 and B at 2.
            int cont = 1;

            //< Fill the combo
            this.uceTaskRef.Items.Add("(none)");
            // Stays selected when taskRef is null or matches no listed task.
            this.uceTaskRef.SelectedIndex = 0;

            if (existSubprocess)
            {
                foreach (Task t in tasks)
                {                    
                    if (t.GetType() != typeof(ReferenceTask))
                    {
                        string name = t.Name;
                        // Only in this branch do unnamed tasks get a bracketed placeholder label.
                        // The other branch adds names as they are.
                        if (name == null || name == "")
                        {
                            name = "<" + PropertyStrings.TaskRef + ">";
                        }
                        
                        this.uceTaskRef.Items.Add(t.Id, name).Tag = t;

                        // Matches by Id, not by reference. If several tasks share that Id, the
                        // last one stays selected.
                        if (taskRef != null && t.Id == taskRef.Id)
                        {
                            uceTaskRef.SelectedItem = this.uceTaskRef.Items.GetItem(cont) as
                                                      Infragistics.Win.ValueListItem;
                        }

                        ++cont;
                    }
                }
            }
            else
            {
                foreach (Task t in tasks)
                {                    
                    if (t.GetType() != typeof(ReferenceTask))
                    {
                        this.uceTaskRef.Items.Add(t.Id, t.Name).Tag = t;

                        if (taskRef != null && t.Id == taskRef.Id)
                        {
                            this.uceTaskRef.SelectedItem = this.uceTaskRef.Items.GetItem(cont)
                                                           as Infragistics.Win.ValueListItem;
                        }

                        ++cont;
                    }
                }
            }
        }

        public Task TaskRef
        {
            get
            {
                // Each task entry carries its Task in Tag. The "(none)" entry is given no Tag.
                return (Task) this.uceTaskRef.SelectedItem.Tag;
            }
        }

        private void CreateTooltip(Control control, string textTitle, string text)
        {
            // The tooltip colours are taken from the panel's two background colours.
            HelpAttribute attribute = new HelpAttribute(text,
                                                        Infragistics.Win.ToolTipImage.Info,
                                                        textTitle,
                                                        this.panelEx.Style.BackColor1.Color,
                                                        this.panelEx.Style.BackColor2.Color);
            this.ultraToolTipManager1.SetUltraToolTip(control, attribute);
        }

        /// <summary>
        /// Before the first click no tooltip is set on the picture box. Each later click sets it
        /// again.
        /// </summary>
        private void upbReferencedTask_MouseClick(object sender, MouseEventArgs e)
        {
            CreateTooltip((Control) sender,
                          PropertyStrings.TaskRef,
                          HelpAttributes.ReferencedTaskDescription);
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip manager created with it in InitializeComponent.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReferenceProperties));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.upbReferencedTask = new PictureBox();
            this.uceTaskRef = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ulTaskRef = new DevComponents.DotNetBar.LabelX();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbReferencedTask)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceTaskRef)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.upbReferencedTask);
            this.panelEx.Controls.Add(this.uceTaskRef);
            this.panelEx.Controls.Add(this.ulTaskRef);
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // upbReferencedTask
            // 
            this.upbReferencedTask.Cursor = Cursors.Hand;
            resources.ApplyResources(this.upbReferencedTask, "upbReferencedTask");
            this.upbReferencedTask.Name = "upbReferencedTask";
            this.upbReferencedTask.TabStop = false;
            this.upbReferencedTask.MouseClick += new MouseEventHandler(this.upbReferencedTask_MouseClick);
            // 
            // uceTaskRef
            // 
            this.uceTaskRef.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.uceTaskRef.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            resources.ApplyResources(this.uceTaskRef, "uceTaskRef");
            this.uceTaskRef.Name = "uceTaskRef";
            // 
            // ulTaskRef
            // 
            resources.ApplyResources(this.ulTaskRef, "ulTaskRef");
            this.ulTaskRef.Name = "ulTaskRef";
            this.ulTaskRef.TextAlignment = StringAlignment.Far;
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.ContainingControl = this;
            // 
            // ReferenceProperties
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.Name = "ReferenceProperties";
            this.panelEx.ResumeLayout(false);
            this.panelEx.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbReferencedTask)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceTaskRef)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
