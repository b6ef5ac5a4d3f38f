/*
 * Wizard page that hosts a SortDiagrams control where the user picks and orders diagrams. The
 * caller supplies the DiagramModel and the DiagramCollection, and selections travel through
 * SelectedDiagrams as id strings or through SelectedDiagramsCollection as a collection.
 * GetDocumentationSettings turns the current selection into a dictionary of per-diagram
 * documentation settings. OnValidateNext keeps the wizard on this page while nothing is selected.
 */
using System;
using System.Collections.Generic;
using Vision.Forms.Wizard.SequentialWizard;
using R = PrireNor.PM.Resources;
using W = PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessLogic.Documentation;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.UI.Controls.Property.Wizards.CommonSteps
{
    /// <summary>
    /// Diagram selection page
    /// </summary>
    public class Step1_SortDiagrams : CtrlSequentialWizardPage
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Kept between calls to GetDocumentationSettings and cleared only when a new selection is
        /// turned into settings.
        /// </summary>
        Dictionary<string, DiagramDocumentationSettings> documentationSettings = new Dictionary<string, DiagramDocumentationSettings>(); 
        PrireNor.PM.UI.Controls.Property.Controls.SortDiagrams sortDiagrams;
        PrireNor.PM.BusinessEntities.BPMN20.CollaborationCollection diagramCollection;
        /// <summary>
        /// Needed by the SelectedDiagrams setter and by GetDocumentationSettings; while it is null,
        /// both do no work.
        /// </summary>
        DiagramModel _model;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.sortDiagrams = new PrireNor.PM.UI.Controls.Property.Controls.SortDiagrams();
            this.pnlPageContents.SuspendLayout();
            this.tpPageContents.SuspendLayout();
            this.tpMoreInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProviderInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlPageContents
            // 
            this.pnlPageContents.Controls.Add(this.sortDiagrams);
            this.pnlPageContents.Style.BackColor = System.Drawing.Color.FromArgb(150, 255, 255, 255);
            this.pnlPageContents.Style.BackColor2 = System.Drawing.Color.FromArgb(150, 255, 255, 255);
            this.pnlPageContents.Style.BackColorGradientAngle = 90;
            this.pnlPageContents.Style.BorderBottomWidth = 1;
            this.pnlPageContents.Style.BorderLeftWidth = 1;
            this.pnlPageContents.Style.BorderRightWidth = 1;
            this.pnlPageContents.Style.BorderTopWidth = 1;
            this.pnlPageContents.Style.Class = "";
            this.pnlPageContents.Style.CornerDiameter = 4;
            this.pnlPageContents.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnlPageContents.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.pnlPageContents.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlPageContents.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.pnlPageContents.StyleMouseDown.Class = "";
            this.pnlPageContents.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.pnlPageContents.StyleMouseOver.Class = "";
            this.pnlPageContents.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // pnlMoreInfo
            // 
            this.pnlMoreInfo.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlMoreInfo.Style.BackColor1.Alpha = ((byte)(0));
            this.pnlMoreInfo.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            this.pnlMoreInfo.Style.BackColor2.Alpha = ((byte)(0));
            this.pnlMoreInfo.Style.BackColor2.Color = System.Drawing.Color.Transparent;
            this.pnlMoreInfo.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Tile;
            this.pnlMoreInfo.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlMoreInfo.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnlMoreInfo.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlMoreInfo.Style.GradientAngle = 90;
            // 
            // sortDiagrams
            // 
            this.sortDiagrams.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sortDiagrams.Location = new System.Drawing.Point(0, 0);
            this.sortDiagrams.Name = "sortDiagrams";
            this.sortDiagrams.Size = new System.Drawing.Size(631, 493);
            this.sortDiagrams.TabIndex = 0;
            // 
            // Step1_SortDiagrams
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.EnabledCancel = true;
            this.EnabledNext = true;
            this.Name = "Step1_SortDiagrams";
            this.Title = "Select Diagrams";
            this.TitleInSteps = "Select Diagrams";
            this.pnlPageContents.ResumeLayout(false);
            this.tpPageContents.ResumeLayout(false);
            this.tpMoreInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProviderInfo)).EndInit();
            this.ResumeLayout(false);
        }

		#region Contructors

		public Step1_SortDiagrams()
		{

            this.InitializeComponent();
            // Replaces the literal designer titles with localized text.
            this.Title = W.Messages.Wizard_SelectDiagram;
            this.TitleInSteps = W.Messages.Wizard_SelectDiagram;
		}
        #endregion

        #region Properties
        /// <summary>
        /// List of diagrams
        /// </summary>
        public List<string> SelectedDiagrams
        {
            get
            {
                // Builds a new list on every read, so changing the returned list does not change
                // the control's selection.
                List<string> lstReturn = new List<string>();
                foreach (var item in sortDiagrams.SelectedDiagrams)
                {
                    lstReturn.Add(item.Id.ToString());
                }

                return lstReturn;
            }
            set
            {
                // A null list or a missing model leaves the current selection as it is.
                if (value != null && _model != null)
                {
                    CollaborationCollection collected = new CollaborationCollection();

                    foreach (string item in value)
                    {
                        // Each string must parse as a Guid; new Guid throws a FormatException on a
                        // malformed string.
                        PrireNor.PM.BusinessEntities.BPMN20.Collaboration colItem = _model.Diagrams[new Guid(item)];
                        if (colItem != null)
                        {
                            // Adds the result of Clone() rather than the model's own instance; ids
                            // that return null are skipped.
                            collected.Add((PrireNor.PM.BusinessEntities.BPMN20.Collaboration)colItem.Clone());
                        }
                    }
                    // Replaces the control's whole selection with the rebuilt collection.
                    sortDiagrams.SelectedDiagrams = collected;
                }
            }
        }
        public CollaborationCollection DiagramCollection
        {
            get
            {
                return this.diagramCollection;
            }
            set
            {
                this.diagramCollection = value;
                // Forwards the collection to the control so it can list the diagrams available for
                // selection.
                sortDiagrams.DiagramCollection = this.diagramCollection;
            }
        }

        /// <summary>
        /// Gets or sets the selected diagrams collection.
        /// </summary>
        /// <value>
        /// The selected diagrams collection.
        /// </value>
        public PrireNor.PM.BusinessEntities.BPMN20.CollaborationCollection SelectedDiagramsCollection
        {
            // Passes the control's collection straight through, with no conversion to ids and no
            // model lookup.
            get { return this.sortDiagrams.SelectedDiagrams; }
            set { this.sortDiagrams.SelectedDiagrams = value; }
        }

        /// <summary>
        /// Gets or sets the diagram model.
        /// </summary>
        /// <value>
        /// The diagram model.
        /// </value>
        public DiagramModel DiagramModel
        {
            get { return _model; }
            set { _model = value; }
        }
        #endregion

        #region Methods

        public Dictionary<string, DiagramDocumentationSettings> GetDocumentationSettings()
        {
            // With no selection or no model, the dictionary is returned unchanged, so it may still
            // hold an earlier result or be empty.
            if (this.sortDiagrams.SelectedDiagrams.Count > 0 && _model != null )
            {
                documentationSettings.Clear();

                foreach (var selectedDiagram in this.SelectedDiagramsCollection)
                {
                    // Takes the settings stored for this diagram id in the model, clones them, and
                    // then binds the clone to the selected diagram.
                    DiagramDocumentationSettings docSettings = (DiagramDocumentationSettings)
                        DocumentationUtil.GetDocumentationSettings( _model, selectedDiagram.Id.ToString(), _model.DocumentationSettings ).Clone();
                    docSettings.Element = selectedDiagram;
                    // If the same id appears twice, only the first diagram's settings are kept.
                    if( !documentationSettings.ContainsKey( selectedDiagram.Id.ToString() ) )
                        documentationSettings.Add(selectedDiagram.Id.ToString(), docSettings);
                }
            }
            return documentationSettings;
        }
        #endregion

        #region Event Handlers
        #region Base Methods
		/// <summary>
		/// On validate next button.
		/// </summary>
        public override void OnValidateNext(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The base checks run first; this page then adds its own selection check.
			base.OnValidateNext(sender,e);

            // Validations
            if (this.SelectedDiagrams.Count <= 0)
            {
                FrmMessageBox frm = new FrmMessageBox(this, W.Messages.Wizard_DiagramList,
                    W.Messages.Wizard_SelectDiagram, System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Asterisk,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1,
                    System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);

                frm.ShowDialog();
				// Cancelling the event after the message keeps the wizard on this page.
				e.Cancel = true;
            }
        }
        #endregion
        #endregion
    }
}
