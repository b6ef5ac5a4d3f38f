/*
 * A wizard page that hosts a SelectDiagrams control, passes it the diagrams to choose from and
 * converts its selection to and from lists of Guid strings. The SelectedDiagrams setter looks each
 * id up in DiagramModel, so DiagramModel must be assigned before the setter is used.
 * GetDocumentationSettings builds one documentation-settings entry per selected diagram, keyed by
 * its id string. OnValidateNext keeps the wizard on this page while nothing is selected.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;



using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessLogic.Documentation;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Property.Controls;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;


#endregion

namespace PrireNor.PM.UI.Controls.Property.Wizards.CommonSteps
{
    /// <summary>
    /// Panel de la página del wizard, que permite seleccionar
    /// los diagramas del modelo
    /// </summary>
    public class Step1_SelectedDiagrams : Vision.Forms.Wizard.SequentialWizard.CtrlSequentialWizardPage
    {
        #region Controls
        private System.ComponentModel.IContainer components;
        SelectDiagrams selectDiagrams;
        #endregion

        #region Constructor

        public Step1_SelectedDiagrams()
        {
            // This creates selectDiagrams, which every property below delegates to, so it must run
            // before any of them.
            InitializeComponent();

            // These lines come after InitializeComponent so the localized text replaces the
            // "Select Diagrams" titles set by the designer code.
            Title = Messages.Wizard_SelectDiagram;
            TitleInSteps = Messages.Wizard_SelectDiagram;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the collection of the selected diagrams.
        /// </summary>
        /// <value>The selected diagrams.</value>
        public List<string> SelectedDiagrams
        {
            get
            {
                List<string> ret = new List<string>();

                // The getter builds a new list on each call, holding each selected diagram's Guid
                // in its default ToString form.
                foreach (PrireNor.PM.BusinessEntities.BPMN20.Collaboration collab in selectDiagrams.SelectedDiagrams)
                {
                    ret.Add(collab.Id.ToString());
                }
                return ret;
            }
            set
            {
                // When value or DiagramModel is null, the assignment is ignored and the control
                // keeps its current selection.
                if ((value != null) && (DiagramModel != null))
                {
                    CollaborationCollection selectedDiagrams = new CollaborationCollection();
                    foreach (string selectedD in value)
                    {
                        // A string that is not in a Guid format makes the Guid constructor throw
                        // FormatException.
                        PrireNor.PM.BusinessEntities.BPMN20.Collaboration collab = DiagramModel.Diagrams[new Guid(selectedD)];
                        // Ids that resolve to null are skipped. The ones that resolve are added as
                        // clones, so the control holds copies rather than the model's own
                        // instances.
                        if (collab != null)
                            selectedDiagrams.Add((PrireNor.PM.BusinessEntities.BPMN20.Collaboration)collab.Clone());
                    }

                    // This replaces the control's whole selection instead of adding to it.
                    selectDiagrams.SelectedDiagrams = selectedDiagrams;
                }
            }
        }

        CollaborationCollection diagramCollection;
        public CollaborationCollection DiagramCollection
        {
            get { return diagramCollection; }
            set
            {
                diagramCollection = value;
                // The same collection reference is handed to the control, which offers it as the
                // diagrams to choose from.
                selectDiagrams.DiagramCollection = diagramCollection;
            }
        }

        /// <summary>
        /// Gets or sets the selected diagrams collection.
        /// </summary>
        /// <value>The selected diagrams collection.</value>
        public CollaborationCollection SelectedDiagramsCollection
        {
            get
            {
                // This returns the control's collection objects, whereas SelectedDiagrams returns
                // only their id strings.
                return selectDiagrams.SelectedDiagrams;
            }
            set
            {
                selectDiagrams.SelectedDiagrams = value;
            }
        }


        DiagramModel _model;
        /// <summary>
        /// Gets or sets the diagram model.
        /// </summary>
        /// <value>The diagram model.</value>
        public DiagramModel DiagramModel
        {
            get { return _model; }
            set { _model = value; }
        }
        #endregion Properties

        /// <summary>
        /// One dictionary instance is reused and returned by every call, so callers holding it see
        /// later rebuilds.
        /// </summary>
        Dictionary<string, DiagramDocumentationSettings> documentationSettings = new Dictionary<string, DiagramDocumentationSettings>();
        public Dictionary<string, DiagramDocumentationSettings> GetDocumentationSettings()
        {
            // With no selection or no model, the previous contents are returned unchanged, which
            // is empty on the first call.
            if (SelectedDiagrams.Count > 0 && DiagramModel != null)
            {
                documentationSettings.Clear();
                foreach (PrireNor.PM.BusinessEntities.BPMN20.Collaboration item in SelectedDiagramsCollection)
                {
                    // The result is cloned, so Element is set on the copy rather than on the
                    // object DocumentationUtil returned.
                    DiagramDocumentationSettings diagramDocumentation = (DiagramDocumentationSettings)DocumentationUtil.GetDocumentationSettings(DiagramModel,
                        item.Id.ToString(), DiagramModel.DocumentationSettings).Clone();

                    diagramDocumentation.Element = item;
                    // If the same diagram id appears twice in the selection, the first entry is
                    // kept.
                    if (!documentationSettings.ContainsKey(item.Id.ToString()))
                        documentationSettings.Add(item.Id.ToString(), diagramDocumentation);
                }
            }

            return documentationSettings;
        }


        #region Overrides

        public override void OnValidateNext(object sender, CancelEventArgs e)
        {
            base.OnValidateNext(sender, e);
            // The check runs after the base validation, and setting e.Cancel keeps the wizard on
            // this page.
            if (SelectedDiagrams.Count == 0)
            {
                FrmMessageBox messageBox = new FrmMessageBox(this,
                    Messages.Wizard_DiagramList,
                    Messages.Wizard_SelectDiagram,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                // The dialog is modal, so Cancel is set only after the user closes it.
                messageBox.ShowDialog();
                e.Cancel = true;
            }
            
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer components are disposed only on an explicit Dispose, not from the
            // finalizer path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Components Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.selectDiagrams = new PrireNor.PM.UI.Controls.Property.Controls.SelectDiagrams();
            this.pnlPageContents.SuspendLayout();
            this.tpPageContents.SuspendLayout();
            this.tpMoreInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProviderInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlPageContents
            // 
            this.pnlPageContents.AutoScroll = true;
            this.pnlPageContents.Controls.Add(this.selectDiagrams);
            this.pnlPageContents.Style.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlPageContents.Style.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlPageContents.Style.BackColorGradientAngle = 90;
            this.pnlPageContents.Style.BorderBottomWidth = 1;
            this.pnlPageContents.Style.BorderLeftWidth = 1;
            this.pnlPageContents.Style.BorderRightWidth = 1;
            this.pnlPageContents.Style.BorderTopWidth = 1;
            this.pnlPageContents.Style.CornerDiameter = 4;
            this.pnlPageContents.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnlPageContents.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.pnlPageContents.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ButtonText;
            this.pnlPageContents.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            // 
            // pnlMoreInfo
            // 
            this.pnlMoreInfo.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlMoreInfo.Style.BackColor1.Alpha = ((byte)(0));
            this.pnlMoreInfo.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            this.pnlMoreInfo.Style.BackColor2.Alpha = ((byte)(0));
            this.pnlMoreInfo.Style.BackColor2.Color = System.Drawing.Color.Transparent;
            this.pnlMoreInfo.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Left;
            this.pnlMoreInfo.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.pnlMoreInfo.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnlMoreInfo.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ButtonText;
            this.pnlMoreInfo.Style.GradientAngle = 90;
            // 
            // selectDiagrams
            // 
            this.selectDiagrams.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selectDiagrams.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.selectDiagrams.Location = new System.Drawing.Point(0, 0);
            this.selectDiagrams.Name = "selectDiagrams";
            this.selectDiagrams.Size = new System.Drawing.Size(631, 493);
            this.selectDiagrams.TabIndex = 0;
            // 
            // Step1_SelectedDiagrams
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.EnabledCancel = true;
            this.EnabledNext = true;
            this.Name = "Step1_SelectedDiagrams";
            this.Title = "Select Diagrams";
            this.TitleInSteps = "Select Diagrams";
            this.pnlPageContents.ResumeLayout(false);
            this.tpPageContents.ResumeLayout(false);
            this.tpMoreInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProviderInfo)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion Components Designer generated code
    }
}
