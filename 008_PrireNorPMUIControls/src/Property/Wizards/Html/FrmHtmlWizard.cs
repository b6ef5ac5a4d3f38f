/*
 * Builds a three-page wizard for publishing diagrams to web output, with Step1_SortDiagrams,
 * Step2_SelectElements and Step3_Path as its pages. Apart from the diagram collection and model,
 * the public properties keep no state of their own; they read and write the page objects directly.
 * They are therefore usable only after a constructor has run InitializeWizard. Whenever the user
 * moves away from the first page, that page's current selection and settings are copied into the
 * second page, so the second page always works on the latest choice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Vision.Forms.Wizard.SequentialWizard;


using PrireNor.PM.UI.Controls.Property.Wizards.CommonSteps;
using PrireNor.PM.UI.Controls.Property.Wizards.Html.Steps;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.UI.Controls.Property.Logic;
using PrireNor.PM.Resources.UI.Controls;

namespace PrireNor.PM.UI.Controls.Property.Wizards.Html
{
    public class FrmHtmlWizard : HelpFormSequentialWizard
    {
        #region Member variables

        /// <summary>
        /// Designer component container; Dispose releases it only when it has been assigned.
        /// </summary>
        private System.ComponentModel.IContainer components;

        // Wizard pages
        protected Step1_SortDiagrams m_step1;
        /// <summary>
        /// The pages are held as fields so that the properties below can forward values to them;
        /// all three stay null until InitializeWizard creates them.
        /// </summary>
        protected Step2_SelectElements m_step2;
        private Step3_Path m_step3;

        #endregion

        #region Properties

        #region DiagramCollection
        /// <summary>
        /// Sets collection of diagrams
        /// </summary>
        private PrireNor.PM.BusinessEntities.BPMN20.CollaborationCollection diagramCollection;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public PrireNor.PM.BusinessEntities.BPMN20.CollaborationCollection DiagramCollection
        {
            get { return diagramCollection; }
            set
            {
                diagramCollection = value;
                // Forwarded at once, so m_step1 must already exist; both constructors ensure this
                // by calling InitializeWizard.
                m_step1.DiagramCollection = diagramCollection;
            }
        }
        #endregion

        #region SelectedDiagrams
        /// <summary>
        /// A list of diagrams
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            Browsable(false)]
        public List<string> SelectedDiagrams
        {
            // There is no backing field: the list lives on the first page, so a read after the
            // user has reordered or selected diagrams returns the page's current list.
            get { return m_step1.SelectedDiagrams; }
            set { m_step1.SelectedDiagrams = value; }
        }
        #endregion

        #region DocumentationManager
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDocumentationManager DocumentationManager
        {
            // Only the second page receives the manager; the other pages never see it.
            get { return m_step2.DocumentationManager; }
            set { m_step2.DocumentationManager = value; }
        }
        #endregion

        #region DocumentationSettings
        /// <summary>
        /// Gets an internal DocumentationSettings
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public Dictionary<string, BusinessEntities.Documentation.DiagramDocumentationSettings> DocumentationSettings
        {
            // Read-only view of the second page's settings, which SetValues replaces with the
            // first page's settings each time the user leaves that page.
            get { return m_step2.DocumentationSettings; }
        }
        #endregion

        #region DiagramModel
        /// <summary>
        /// Model shared by reference with the first two pages through the DiagramModel setter.
        /// </summary>
        protected PrireNor.PM.BusinessEntities.DiagramModel project;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public PrireNor.PM.BusinessEntities.DiagramModel DiagramModel
        {
            get { return project; }
            set
            {
                project = value;
                m_step1.DiagramModel = project;
                // The third page does not receive the model in this wizard.
                m_step2.DiagramModel = project;
            }
        }
        #endregion

        #region ExportPath
        /// <summary>
        /// Gets/Sets the Export Path
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public string ExportPath
        {
            // Reads the third page live, so after the wizard closes this returns the folder the
            // user entered, not only the value set beforehand.
            get { return m_step3.DirectoryPath; }
            set { m_step3.DirectoryPath = value; }
        }
        #endregion

        #endregion

        #region Constructors

        #region FrmHTMLWizard
        public FrmHtmlWizard()
            : base()
        {
            // InitializeComponent must come first: it sets the designer caption, which
            // InitializeWizard then replaces with the localized one.
            InitializeComponent();
            InitializeWizard();
        }
        #endregion

        #region FrmHtmlWizard
        public FrmHtmlWizard(IDocumentationManager documentationManager)
        {
            InitializeComponent();
            InitializeWizard();
            // This assignment goes through m_step2, so it must follow InitializeWizard.
            DocumentationManager = documentationManager;
        }
        #endregion

        #region InitializeWizard
        /// <summary>
        /// Virtual and called from the constructors, so an override runs before the body of any
        /// derived constructor has executed.
        /// </summary>
        public virtual void InitializeWizard()
        {
            this.Text = CaptionStrings.PublishToWeb;

            // Disable maximize button, resize method
            this.MaximizeBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;

            m_step1 = new Step1_SortDiagrams();
            m_step2 = new Step2_SelectElements();
            m_step3 = new Step3_Path();

            PagesContainer.AddPage(m_step1);
            PagesContainer.AddPage(m_step2);
            PagesContainer.AddPage(m_step3);

            // All four navigation captions come from the localized resource strings rather than
            // the wizard's defaults.
            PagesContainer.BackButtonText = CaptionStrings.Wizard_BacklButton;
            PagesContainer.CancelButtonText = CaptionStrings.Wizard_CancelButton;
            PagesContainer.NextButtonText = CaptionStrings.Wizard_NextButton;
            PagesContainer.FinishButtonText = CaptionStrings.Wizard_FinishButton;
        }
        #endregion

        #endregion

        #region Events

        #region OnLoad
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Hide the help button of the vistual wizard (The wizard component has has a dawn help button)
            this.pboxHelp.Visible = false;
            // Set after base.OnLoad, so these are the last visibility settings applied while
            // loading.
            this.IsHelpIconVisible = false;
        }
        #endregion

        #region OnPageChanged
        /// <summary>
        /// 
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPageChanged(PageChangeEventArgs e)
        {
            // Base handling runs first; the page copy below happens only when the page being left
            // is the first one, whether the user moves forward or back.
            base.OnPageChanged(e);

            // Test if the previous page is the step 1
            if (e.OldPage is Step1_SortDiagrams)
                // Depending on the project's state, is assigned values to second step
                SetValues();
        }
        #endregion

        #region OnFinish
        /// <summary>
        /// Adds nothing to the base finish handling; callers read the outcome afterwards through
        /// ExportPath, DocumentationSettings and SelectedDiagrams.
        /// </summary>
        protected override void OnFinish()
        {
            base.OnFinish();
        }
        #endregion

        #region SetValues
        /// <summary>
        /// Sets the selected and documentation settings for second step
        /// </summary>
        protected virtual void SetValues()
        {
            // Clears the second page's current diagram before the new settings and collection
            // arrive, so it cannot keep pointing at a diagram from an earlier selection.
            m_step2.ActualDiagram = null;
            m_step2.DocumentationSettings = m_step1.GetDocumentationSettings();
            m_step2.DiagramCollection = m_step1.SelectedDiagramsCollection;
        }
        #endregion

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The wizard control and client area are both 842 by 590; the help picture box sits at x
        /// 5, y 563 near the bottom left, and the caption set here is later overwritten by
        /// InitializeWizard.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmHtmlWizard));
            ((System.ComponentModel.ISupportInitialize)(this.pboxHelp)).BeginInit();
            this.SuspendLayout();
            // 
            // ctrlWizard
            // 
            this.ctrlWizard.BackgroundImageWizard = ((System.Drawing.Image)(resources.GetObject("ctrlWizard.BackgroundImageWizard")));
            this.ctrlWizard.EnabledFinish = true;
            this.ctrlWizard.Location = new System.Drawing.Point(0, 0);
            this.ctrlWizard.Size = new System.Drawing.Size(842, 590);
            // 
            // pnlDialogMoreInfo
            // 
            this.pnlDialogMoreInfo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.pnlDialogMoreInfo.Dock = System.Windows.Forms.DockStyle.None;
            this.pnlDialogMoreInfo.Location = new System.Drawing.Point(20, 0);
            this.pnlDialogMoreInfo.Size = new System.Drawing.Size(808, 10);
            // 
            // pboxHelp
            // 
            this.pboxHelp.Location = new System.Drawing.Point(5, 563);
            // 
            // FrmHtmlWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(842, 590);
            this.DoubleBuffered = true;
            this.EnabledFinish = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmHtmlWizard";
            this.Text = "FrmHtmlWizard";
            ((System.ComponentModel.ISupportInitialize)(this.pboxHelp)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
