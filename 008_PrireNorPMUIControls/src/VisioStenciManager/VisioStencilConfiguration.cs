/*
 * A user control that shows one stencil's element mappings on two tabs, export and import, each as
 * a flowing row of labels, icons and arrows. Assigning CurrentStencil fills the header labels and
 * then builds both tabs from the stencil's ExportItems and ImportItems through CreateLabel and
 * CreateTemporalLabel. Every element name is resolved to an ElementType by GetElementType, and
 * then to a visual element whose display name and icon decorate the rows. The ControlAdded
 * handlers size each new label as it lands in a panel, and the designer's flow layout managers
 * place the controls in the order they are added. IsImport picks the visible tab, and StencilPath
 * exposes the file name held by the open-file dialog.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using PrireNor.PM.Resources;
using PrireNor.PM.BusinessEntities.Visio;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities;


namespace PrireNor.PM.UI.Controls.VisioStenciManager
{
    public partial class VisioStencilConfiguration : UserControl
    {
        
        #region Properties
       
        public Boolean IsNewStencil
        {
            // The assigned value is not read: any assignment, true or false, puts the
            // add-new-stencil caption in the header label.
            set
            {
                this.ultraLabel1.Text = Resources.UI.Controls.CaptionStrings.AddNewStencil;
            }
        }

        public StencilTemplate CurrentStencil
        {
            set
            {
                // A null stencil leaves every label and panel as it is.
                if (value != null)
                {
                    ultraLabel1.Text = value.Name;                
                    
                    ulTitle.Text = value.Name;
                    ultraLabel6.Text = value.Name;

                    // Rows are appended to the panels without removing earlier controls, so each
                    // further assignment adds another full set after the previous one.
                    GenerateExportValues(value);
                    GenerateImportValues(value);
				}
            }
        }

        public string StencilPath
        {
            get{
                // Returns the file name last accepted by the open-file dialog; it is read from the
                // dialog on every call, not cached.
                return this.openFileDialog.FileName;
            }
        }


        public bool IsImport
        {
            set 
            {
                // Index 1 is the import tab and index 0 the export tab, because
                // InitializeComponent adds tabItemExport before tabItemImport; reordering the tabs
                // there changes what this setter shows.
                if (value)
                {
                    this.tabControl.SelectedTabIndex = 1;
                }
                else
                {
                    this.tabControl.SelectedTabIndex = 0;                
                }
            }
        }



        #endregion Properties

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="VisioStencilConfiguration"/> class.
        /// </summary>
        public VisioStencilConfiguration()
        {
            // InitializeComponent must run first, because it creates the labels and the dialog
            // that the following lines write to.
            this.InitializeComponent();
            this.ulTitle.Text = String.Empty;
            this.ultraLabel5.Text = Resources.UI.Controls.CaptionStrings.VisioStencilConfiguration_To;
            this.ulTitleImport.Text = Resources.UI.Controls.CaptionStrings.VisioStencilConfiguration_To;
            this.openFileDialog.Filter = Resources.UI.Controls.Messages.VisioStencilConfiguration_Filter;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Generate the values to export.
        /// </summary>
        /// <param name="stencil">The stencil.</param>
        private void GenerateExportValues(StencilTemplate stencil)
        {
            // Each item yields a source group (label, icon, arrow) followed by a target label. The
            // flow layout manager lays them out in that order, so one mapping reads left to right
            // as source, arrow, target.
            foreach (ElementTemplate item in stencil.ExportItems)
            {
                this.CreateLabel(item.Source, panelExExport, false);
                this.CreateTemporalLabel(item.Target, panelExExport, false);
            }
            // Controls[0] is the first label added in InitializeComponent, not a generated row, so
            // this focus call works even when ExportItems is empty.
            panelExExport.Controls[0].Focus();
        }

        /// <summary>
        /// Generate the values to import.
        /// </summary>
        /// <param name="stencil">The stencil.</param>
        private void GenerateImportValues(StencilTemplate stencil)
        {
            foreach (ElementTemplate item in stencil.ImportItems)
            {
                // On the import side the raw source name is shown without an icon, and the target
                // is shown by its display name with an icon, the reverse of the export side.
                this.CreateLabel(item.Source, panelExImport, true);
                this.CreateTemporalLabel(item.Target, panelExImport, true);
            }
            panelExImport.Controls[0].Focus();
        }

        /// <summary>
        /// Handles the Click event of the btnOpenStencil control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnOpenStencil_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the ControlAdded event of the panelExExport control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.ControlEventArgs"/> instance containing the event data.</param>
        private void panelExExport_ControlAdded(object sender, ControlEventArgs e)
        {
            Control control = e.Control;
            if (control is UltraLabel || control is UltraComboEditor)
            {
                // Only labels and combo editors are resized; picture boxes keep their fixed sizes.
                // For a panel 600 pixels wide the width is 600 / 3 + 15 = 215, with integer
                // division dropping any remainder.
                control.Width = (this.panelExExport.Width / 3) + 15;
            }
        }

        /// <summary>
        /// Handles the ControlAdded event of the panelExImport control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.ControlEventArgs"/> instance containing the event data.</param>
        private void panelExImport_ControlAdded(object sender, ControlEventArgs e)
        {
            Control control = e.Control;
            if (control is UltraLabel || control is UltraComboEditor)
            {
                // Same sizing rule as the export handler, applied to labels and combo editors
                // added to the import panel.
                control.Width = (this.panelExExport.Width / 3) + 15;
            }
        }

        /// <summary>
        /// Creates the label for the mapping source.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="target">The target.</param>
        private void CreateLabel(string name, Control target, bool isImport)
        {
            // The lookup uses the raw name on both sides, so an unrecognised name still gets the
            // visual element for ElementType.Other.
            CVisualElem visualElem = CVisualElemManager.GetVisualElement(this.GetElementType(name));
            if (!isImport)
                name = visualElem.DisplayName;

            UltraLabel label = new UltraLabel();
            label.Appearance.TextHAlign = Infragistics.Win.HAlign.Right;
            label.Appearance.TextVAlign = Infragistics.Win.VAlign.Middle;
            // Control names are built from the shown text, so two items with the same text give
            // controls with the same name in one panel.
            label.Name = "lb" + name;            
            label.Text = name;
            target.Controls.Add(label);

            if (!isImport)
            {
                // Create image control
                UltraPictureBox image = new UltraPictureBox();
                // The icon is added after the label, so on the export side it sits between the
                // source text and the arrow.
                image.Size = new System.Drawing.Size(16, 16);                
                image.Name = "p" + name;
                image.Image = visualElem.DisplayIcon;
                target.Controls.Add(image);
            }   

            // Create arrow control
            UltraPictureBox arrow = new UltraPictureBox();
            // Every source group ends with this arrow, which separates it from the target that
            // CreateTemporalLabel adds next.
            arrow.Size = new System.Drawing.Size(27, 9);
            arrow.Name = "arrow" + name;
            arrow.Image = PrireNor.PM.Resources.UI.Controls.Images.arrow;
            target.Controls.Add(arrow);
        }

        /// <summary>
        /// Creates the temporal label.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="target">The target.</param>
        private void CreateTemporalLabel(string name, Control target, bool isImport)
        {
            CVisualElem visualElem = CVisualElemManager.GetVisualElement(this.GetElementType(name));
            UltraLabel label = new UltraLabel();
            label.Appearance.TextHAlign = Infragistics.Win.HAlign.Left;

            // For import targets the icon is added before the label, so it sits between the arrow
            // and the target text; export targets get plain text with no icon.
            if (isImport)
            {
                name = visualElem.DisplayName;
                // Create image control
                UltraPictureBox image = new UltraPictureBox();
                image.Size = new System.Drawing.Size(16, 16);                
                image.Name = "pt" + name;
                image.Image = visualElem.DisplayIcon;
                target.Controls.Add(image);                
            }   
            
            label.Appearance.TextVAlign = Infragistics.Win.VAlign.Middle;            
            // The name is set after the import branch, so for import targets it carries the
            // display name rather than the raw one.
            label.Name = "lbt" + name;
            label.Text = name;
            target.Controls.Add(label);
        }

        /// <summary>
        /// Creates the ComboBox.
        /// </summary>
        private UltraComboEditor CreateCombo(string name, ArrayList values, string selectedValue)
        {
            UltraComboEditor combo = new UltraComboEditor();
            combo.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            combo.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            combo.Name = "cmb" + name;
            combo.Items.Add(Resources.General.PropertiesStrings.None, Resources.General.PropertiesStrings.None + "...").Tag = string.Empty;
            combo.Items[0].Appearance.ForeColor = System.Drawing.Color.FromName("DodgerBlue");
            combo.ReadOnly = true;

            if (string.IsNullOrEmpty(selectedValue))
            {   
                combo.SelectedIndex = 0;
            }

            if (values != null)
            {              
                int index = 1;
                foreach (string value in values)
                {
                    combo.Items.Add(value, value).Tag = value;
                    if (selectedValue != string.Empty && value == selectedValue)
                    {
                        combo.SelectedItem = combo.Items[index];
                    }
                    index++;
                }
            }
            return combo;
        }

        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        private ElementType GetElementType(string name)
        {
            // Linear scan over the enum's members, comparing each member's name to the given name
            // with a case-sensitive, culture-aware CompareTo; the first equal name wins.
            foreach (ElementType type in Enum.GetValues(typeof(ElementType)))
            {
                if (type.ToString().CompareTo(name) == 0)
                    return type;
            }
            // Any name that matches no member falls back to Other, including a null name or one
            // that differs only in case.
            return ElementType.Other;
        }

        /// <summary>
        /// Gets the content import.
        /// </summary>
        /// <returns></returns>
        private ArrayList GetContentImport()
        {
            ArrayList list = new ArrayList();
            foreach (ElementType type in Enum.GetValues(typeof(ElementType)))
            {
                CVisualElem visualElem = CVisualElemManager.GetVisualElement(type);
                list.Add(visualElem.DisplayName);
            }
            return list;
        }

   
        #endregion Methods

        /// <summary>
        /// Wired to FileOk in InitializeComponent. Leaving Cancel untouched lets the dialog close
        /// with any selected file, which StencilPath then reports.
        /// </summary>
        private void openFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
           
        }
    }
}
