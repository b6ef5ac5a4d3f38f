/*
 * Builds a three-page wizard for publishing diagrams to a wiki: Step1_SortDiagrams,
 * Step2_SelectElements, and Step3_Authentication, which takes the server, user, password,
 * namespace and category. Except for the diagram collection and model, every public property is a
 * pass-through to a page, so values set before the wizard is shown prefill those pages, and values
 * read afterwards return what the user entered. The pages exist only after InitializaWizard, which
 * both constructors call. Leaving the first page always re-seeds the second page with the first
 * page's current settings and selected diagrams.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Vision.Forms.Wizard.SequentialWizard;

using PrireNor.PM.UI.Controls.Property.Wizards.CommonSteps;
using PrireNor.PM.UI.Controls.Property.Wizards.Wiki.Steps;
using PrireNor.PM.UI.Controls.Property.Logic;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.Resources.UI.Controls;

namespace PrireNor.PM.UI.Controls.Property.Wizards.Wiki
{
    public class FrmWikiWizard : HelpFormSequentialWizard
    {
        #region Member variables

        // Wizard pages
        protected Step1_SortDiagrams m_step1;
        /// <summary>
        /// Pages are created in InitializaWizard; until then these fields are null and every
        /// forwarding property would fail.
        /// </summary>
        protected Step2_SelectElements m_step2;
        private Step3_Authentication m_step3;

        /// <summary>
        /// Designer container; Dispose only releases it when it has been set.
        /// </summary>
        private System.ComponentModel.IContainer components;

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
                // Keeps a local copy for the getter and hands the same reference to the first
                // page.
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
            // Backed by the first page, so this reflects the page's list at the moment of the
            // call.
            get { return m_step1.SelectedDiagrams; }
            set { m_step1.SelectedDiagrams = value; }
        }
        #endregion

        #region DocumentationManager
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDocumentationManager DocumentationManager
        {
            // The manager is stored on the second page only.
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
            // Returns the second page's dictionary, which SetValues replaces on every exit from
            // the first page.
            get { return m_step2.DocumentationSettings; }
        }
        #endregion

        #region DiagramModel
        /// <summary>
        /// Model reference shared with all three pages through the DiagramModel setter.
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
                m_step2.DiagramModel = project;
                // Unlike the HTML wizard, the third page also receives the model here.
                m_step3.DiagramModel = project;
            }
        }
        #endregion

        #region Server
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Server
        {
            // Server, User, Password, Namespace and Category have no backing fields; each one
            // lives on the authentication page, so reads after the wizard closes return the user's
            // edits.
            set { m_step3.Server = value; }
            get { return m_step3.Server; }
        }
        #endregion

        #region User
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string User
        {
            set { m_step3.User = value; }
            get { return m_step3.User; }
        }
        #endregion

        #region Password
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Password
        {
            set { m_step3.Password = value; }
            get { return m_step3.Password; }
        }
        #endregion

        #region Namespace
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Namespace
        {
            set { m_step3.Namespace = value; }
            get { return m_step3.Namespace; }
        }
        #endregion

        #region Category
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Category
        {
            set { m_step3.Category = value; }
            get { return m_step3.Category; }
        }
        #endregion

        #endregion

        #region Constructors

        #region OpenWikiWizard
        public FrmWikiWizard()
            : base()
        {
            // InitializeComponent runs first so that the designer caption is later replaced by the
            // localized one set in InitializaWizard.
            InitializeComponent();
            InitializaWizard();
        }
        #endregion

        #region OpenWikiWizard
        public FrmWikiWizard(IDocumentationManager documentationManager)
        {
            InitializeComponent();
            InitializaWizard();
            // Must follow InitializaWizard because the setter writes to m_step2.
            DocumentationManager = documentationManager;
        }
        #endregion

        #region InitializaWizard
        /// <summary>
        /// Public and virtual; because it is called from the constructors, an override executes
        /// before the derived class's constructor body.
        /// </summary>
        public virtual void InitializaWizard()
        {
            this.Text = CaptionStrings.PublishToWiki;

            // Disable maximize button, resize method
            this.MaximizeBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;

            m_step1 = new Step1_SortDiagrams();
            m_step2 = new Step2_SelectElements();
            m_step3 = new Step3_Authentication();

            PagesContainer.AddPage(m_step1);
            PagesContainer.AddPage(m_step2);
            // The third page differs from the HTML wizard: it collects connection and target
            // details instead of a folder path.
            PagesContainer.AddPage(m_step3);

            // Navigation captions are taken from the localized resources.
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
            // Applied after base.OnLoad, so the help icon stays hidden whatever the base load
            // sets.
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
            // After the base handling, the second page is refreshed only when the page just left
            // is Step1_SortDiagrams, in either direction.
            base.OnPageChanged(e);

            // Test if the previous page is the step 1
            if (e.OldPage is Step1_SortDiagrams)
                // Depending on the project's state, is assigned values to second step
                SetValues();
        }
        #endregion

        #region SetValues
        /// <summary>
        /// Sets the selected and documentation settings for second step
        /// </summary>
        protected virtual void SetValues()
        {
            // Resets the second page's current diagram first, so it does not refer to a diagram
            // outside the newly selected collection.
            m_step2.ActualDiagram = null;
            m_step2.DocumentationSettings = m_step1.GetDocumentationSettings();
            m_step2.DiagramCollection = m_step1.SelectedDiagramsCollection;
        }
        #endregion

        #endregion

        #region Designer

        /// <summary>
        /// Standard designer disposal: release the container if present, then let the base form
        /// dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout sets the form and wizard control to 842 by 590, puts the help box at (5, 563),
        /// and narrows the info panel to 808 pixels starting at x 20; the caption here is
        /// overwritten at runtime.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmWikiWizard));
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
            // FrmWikiWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(842, 590);
            this.DoubleBuffered = true;
            this.EnabledFinish = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmWikiWizard";
            this.Text = "FrmWikiWizard";
            ((System.ComponentModel.ISupportInitialize)(this.pboxHelp)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

    }
}
