/*
 * A sequential wizard form that walks the user through sorting diagrams, selecting elements,
 * optionally choosing a Word template, and choosing a file path. It exposes those choices through
 * properties that read and write the step pages. Each constructor builds the designer layout and
 * then the pages. Only the constructor taking a DocumentationGenerationType can set the Word flag
 * before the pages are built, and that flag is what adds the template page. Because the properties
 * forward to the steps, the pages must exist before any property is used. Each time the user
 * leaves the first page, SetValues copies that page's selection and settings into the second page.
 */
using System.ComponentModel;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using System.Collections.Generic;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.UI.Controls.Property.Wizards.Html.Steps;
using PrireNor.PM.UI.Controls.Property.Wizards.Word.Steps;
using PrireNor.PM.UI.Controls.Property.Wizards.CommonSteps;
using System;
using PrireNor.PM.UI.Controls.Property.Logic;

namespace PrireNor.PM.UI.Controls.Property.Wizards
{
    public class FrmDocumentation : Vision.Forms.Wizard.SequentialWizard.HelpFormSequentialWizard
    {
        #region Fields

        /// <summary>
        /// _step1 and _step2 are protected so that derived forms overriding InitializaWizard or
        /// SetValues can reach them.
        /// </summary>
        protected Step1_SortDiagrams _step1;
        protected Step2_SelectElements _step2;
        private Step3_FilePath _step3;
        /// <summary>
        /// Created for every wizard, but added as a page only for Word exports.
        /// </summary>
        private Step4_WordTemplateSelection _step4;

        /// <summary>
        /// Kept for the getter. The setter also forwards the value to the sort page.
        /// </summary>
        private CollaborationCollection _diagramCollection;
        protected DiagramModel _model;
        /// <summary>
        /// Stays false unless InitializaWizard(DocumentationGenerationType) sets it. It decides
        /// whether step 4 is added and which step's buttons are reconfigured.
        /// </summary>
        private bool _isWordExport;
        #endregion Fields

        #region Windows Form Designer

        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmDocumentation));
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
            this.pnlDialogMoreInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDialogMoreInfo.Dock = System.Windows.Forms.DockStyle.None;
            this.pnlDialogMoreInfo.Location = new System.Drawing.Point(20, 0);
            this.pnlDialogMoreInfo.Size = new System.Drawing.Size(808, 10);
            // 
            // pboxHelp
            // 
            this.pboxHelp.Location = new System.Drawing.Point(5, 563);
            // 
            // FrmDocumentation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(842, 590);
            this.DoubleBuffered = true;
            this.EnabledFinish = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmDocumentation";
            ((System.ComponentModel.ISupportInitialize)(this.pboxHelp)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion Windows Form Designer

        #region Constructors

        /// <summary>
        /// With this constructor no DocumentationManager is set, and _isWordExport stays false, so
        /// there is no template page.
        /// </summary>
        public FrmDocumentation()
        {
            InitializeComponent();
            this.InitializaWizard();
        }

        public FrmDocumentation(IDocumentationManager documentationManager)
        {
            InitializeComponent();
            this.InitializaWizard();
            // Assigned after InitializaWizard because the property forwards to _step2, which does
            // not exist until then.
            this.DocumentationManager = documentationManager;
        }

        public FrmDocumentation(IDocumentationManager documentationManager, DocumentationGenerationType documentationType)
        {
            InitializeComponent();
            this.InitializaWizard(documentationType);
            this.DocumentationManager = documentationManager;
        }

        #endregion Constructors

        #region Properties

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CollaborationCollection DiagramCollection
        {
            get
            {
                return _diagramCollection;
            }
            set
            {
                _diagramCollection = value;
                // The sort page receives the same collection reference.
                _step1.DiagramCollection = _diagramCollection;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<string> SelectedDiagrams
        {
            get
            {
                return _step1.SelectedDiagrams;
            }
            set
            {
                _step1.SelectedDiagrams = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDocumentationManager DocumentationManager
        {
            get
            {
                return _step2.DocumentationManager;
            }
            set
            {
                _step2.DocumentationManager = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<string, DiagramDocumentationSettings> DocumentationSettings
        {
            // Read-only here. It returns the settings that SetValues copied from step 1 into step
            // 2.
            get
            {
                return _step2.DocumentationSettings;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DiagramModel DiagramModel
        {
            get
            {
                return _model;
            }
            set
            {
                // The sort page and the selection page both receive the same model.
                _model = value;
                _step1.DiagramModel = _model;
                _step2.DiagramModel = _model;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string FileName
        {
            get
            {
                return _step3.FilePath;
            }
            set
            {
                _step3.FilePath = value;
            }
        }

        /// <summary>
        /// Write-only, and forwarded to the path page.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string FileExtension
        {
            set
            {
                _step3.FileExtension = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string WordTemplatePath
        {
            // Reads from _step4 even when the page was never added, as it is in non-Word wizards.
            get
            {
                return _step4.WordTemplatePath;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedWordTemplate
        {
            get
            {
                return _step4.SelectedWordTemplate;
            }
            set
            {
                _step4.SelectedWordTemplate = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DiagramOrientation
        {
            get
            {
                return _step3.DiagramOrientation;
            }
            set
            {
                _step3.DiagramOrientation = value;
            }
        }

        #endregion Properties

        #region Methods

        public virtual void InitializaWizard(DocumentationGenerationType documentationType)
        {
            // Set before calling InitializaWizard() because that method reads the flag. Any type
            // other than WORD leaves it false.
            _isWordExport = documentationType == DocumentationGenerationType.WORD;
            InitializaWizard();
        }

        /// <summary>
        /// Each call creates fresh step instances and replaces those held in the fields.
        /// </summary>
        public virtual void InitializaWizard()
        {
            //Instance every step
            _step1 = new Step1_SortDiagrams();
            _step2 = new Step2_SelectElements();
            _step3 = new Step3_FilePath();
            _step4 = new Step4_WordTemplateSelection();

            //Configure steps
            if (!_isWordExport)
            {
                // In non-Word wizards step 2 cannot finish and must lead on to the path page.
                _step2.EnabledFinish = false;
                _step2.EnabledNext = true;
            }
            else
            {
                //Configure wizard-word steps
                _step4.EnabledFinish = false;
                // In Word wizards the template page cannot finish, so the user always goes on to
                // the path page.
                _step4.EnabledBack = true;
                _step4.EnabledNext = true;
                _step4.EnabledCancel = true;
            }


            _step3.Title = CaptionStrings.FrmDocumentation_SelectPath;

            //Add steps
            this.PagesContainer.AddPage(_step1);
            // The page order is step 1, step 2, then step 4 only for Word, then step 3. In a Word
            // export the template is therefore chosen before the path.
            this.PagesContainer.AddPage(_step2);
            if (_isWordExport)
                this.PagesContainer.AddPage(_step4);
            this.PagesContainer.AddPage(_step3);

            //Buttons
            this.PagesContainer.BackButtonText = CaptionStrings.Wizard_BacklButton;
            this.PagesContainer.CancelButtonText = CaptionStrings.Wizard_CancelButton;
            this.PagesContainer.NextButtonText = CaptionStrings.Wizard_NextButton;
            this.PagesContainer.FinishButtonText = CaptionStrings.Wizard_FinishButton;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The help picture and help icon are hidden once the base load has run.
            pboxHelp.Visible = false;
            IsHelpIconVisible = false;
        }

        protected override void OnPageChanged(Vision.Forms.Wizard.SequentialWizard.PageChangeEventArgs e)
        {
            base.OnPageChanged(e);

            // Runs only when the page being left is the sort page. Returning there and moving on
            // again refreshes step 2 with the new choices.
            if (e.OldPage is Step1_SortDiagrams)
            {
                SetValues();
            }
        }

        protected virtual void SetValues()
        {
            // ActualDiagram is cleared first so step 2 drops any diagram from an earlier selection
            // before it receives the new settings and collection.
            _step2.ActualDiagram = null;
            _step2.DocumentationSettings = _step1.GetDocumentationSettings();
            _step2.DiagramCollection = _step1.SelectedDiagramsCollection;
        }
        #endregion Methods
    }
}
