/*
 * A wizard page that hosts one Documentation control and exposes that control's inputs as its own
 * properties. Callers set DiagramModel, DiagramCollection, DocumentationSettings and the other
 * properties on this page. Each setter hands the value to the embedded control, so the control
 * holds nearly all the state. When the wizard leaves the page by Back, Next or Finish, the page
 * first runs the base validation and then asks the control to update its actual diagram. Finish
 * also clears the control's elements afterwards.
 */
using System.ComponentModel;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.UI.Controls.Property.Controls;
using Vision.Forms.Wizard.SequentialWizard;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using WizardStrings = PrireNor.PM.Resources.UI.Controls.Messages;
using System.Collections.Generic;
using PrireNor.PM.UI.Controls.Property.Logic;

namespace PrireNor.PM.UI.Controls.Property.Wizards.CommonSteps
{
    /// <summary>
    /// The page adds no controls of its own beyond the docked documentation control, so its
    /// behaviour comes from forwarding to that control.
    /// </summary>
    public class Step2_SelectElements : CtrlSequentialWizardPage
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Child components are released only on an explicit Dispose, not from the finalizer
            // path where disposing is false.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the documentation control, docks it to fill pnlPageContents and sets its data
        /// properties to null. Real values arrive later through this page's properties.
        /// </summary>
        private void InitializeComponent()
        {
            this.documentation = new PrireNor.PM.UI.Controls.Property.Controls.Documentation();
            this.pnlPageContents.SuspendLayout();
            this.tpPageContents.SuspendLayout();
            this.tpMoreInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProviderInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlPageContents
            // 
            this.pnlPageContents.AutoScroll = true;
            this.pnlPageContents.Controls.Add(this.documentation);
            this.pnlPageContents.Style.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlPageContents.Style.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlPageContents.Style.BackColorGradientAngle = 90;
            this.pnlPageContents.Style.BorderBottomWidth = 1;
            this.pnlPageContents.Style.BorderLeftWidth = 1;
            this.pnlPageContents.Style.BorderRightWidth = 1;
            this.pnlPageContents.Style.BorderTopWidth = 1;
            this.pnlPageContents.Style.CornerDiameter = 4;
            this.pnlPageContents.Style.CornerType = DevComponents.DotNetBar.eCornerType.Diagonal;
            this.pnlPageContents.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.pnlPageContents.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlPageContents.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            // 
            // 
            // 
            this.pnlMoreInfo.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlMoreInfo.Style.BackColor1.Alpha = ((byte)(0));
            this.pnlMoreInfo.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            this.pnlMoreInfo.Style.BackColor2.Alpha = ((byte)(0));
            this.pnlMoreInfo.Style.BackColor2.Color = System.Drawing.Color.Transparent;
            this.pnlMoreInfo.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.MiddleRight;
            this.pnlMoreInfo.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.pnlMoreInfo.Style.CornerType = DevComponents.DotNetBar.eCornerType.Diagonal;
            this.pnlMoreInfo.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlMoreInfo.Style.GradientAngle = 90;
            // 
            // documentation
            // 
            this.documentation.ActualDiagram = null;
            this.documentation.DiagramCollection = null;
            this.documentation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.documentation.DocumentationSettings = null;
            this.documentation.Location = new System.Drawing.Point(0, 0);
            this.documentation.Name = "documentation";
            this.documentation.DiagramModel = null;
            this.documentation.Size = new System.Drawing.Size(631, 493);
            this.documentation.TabIndex = 0;
            // 
            // Step2_SelectElements
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.EnabledBack = true;
            this.EnabledCancel = true;
            this.EnabledNext = true;
            this.Name = "Step2_SelectElements";
            this.Title = "Select Elements";
            this.TitleInSteps = "Select Elements";
            this.pnlPageContents.ResumeLayout(false);
            this.tpPageContents.ResumeLayout(false);
            this.tpMoreInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProviderInfo)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Fields

        /// <summary>
        /// Diagram task definition.
        /// </summary>
        private DiagramModel project;
        /// <summary>
        /// Every forwarding property reads or writes this control, so it must exist before any
        /// property is set. The constructor ensures this by running InitializeComponent first.
        /// </summary>
        protected PrireNor.PM.UI.Controls.Property.Controls.Documentation documentation;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Step2_SelectElements"/> class.
        /// </summary>
        public Step2_SelectElements()
        {
            InitializeComponent();
            // Replaces the literal titles set in InitializeComponent with the resource text at run
            // time.
            this.Title = WizardStrings.Wizard_SelectElements;
            this.TitleInSteps = WizardStrings.Wizard_SelectElements;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the project.
        /// </summary>
        /// <value>The project.</value>
        [
        Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public DiagramModel DiagramModel
        {
            get
            {
                return project;
            }
            set
            {
                // The model is kept in project for the getter and also handed to the control. A
                // null value is forwarded as null.
                project = value;
                documentation.DiagramModel = project;
            }
        }

        /// <summary>
        /// Has no backing field, so reading returns whatever the control currently holds rather
        /// than the last value written here.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PrireNor.PM.BusinessEntities.BPMN20.Collaboration ActualDiagram
        {
            set
            {
                documentation.ActualDiagram = value;
            }
            get
            {
                return documentation.ActualDiagram;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDocumentationManager DocumentationManager
        {
            set
            {
                documentation.DocumentationManager = value;
            }
            get
            {
                return documentation.DocumentationManager;
            }
        }

        /// <summary>
        /// Keyed by string, and passed by reference to the control unchanged.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<string, DiagramDocumentationSettings> DocumentationSettings
        {
            get
            {
                return documentation.DocumentationSettings;
            }
            set
            {
                documentation.DocumentationSettings = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CollaborationCollection DiagramCollection
        {
            get
            {
                return documentation.DiagramCollection;
            }
            set
            {
                documentation.DiagramCollection = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool WithSubProcess
        {
            get
            {
                return documentation.WithSubProcess;
            }
            set
            {
                documentation.WithSubProcess = value;
            }
        }

        #endregion Properties

        #region Methods


        /// <summary>
        /// Only forwards to the control; the page keeps no record that diagrams were hidden.
        /// </summary>
        public void HideDiagrams()
        {
            documentation.HideDiagrams();
        }

        #endregion Methods

        #region Events

        #region Wizard Events

        /// <summary>
        /// Raises the ValidatingBack event, indicating wizard page change is required.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Parameters.</param>
        public override void OnValidateBack(object sender, CancelEventArgs e)
        {
            // Base validation runs first. The update below runs even if the base call set
            // e.Cancel, because the flag is not checked here.
            base.OnValidateBack(sender, e);            
            documentation.UpdateActualDiagram();
        }

        /// <summary>
        /// Raises the Validating Next event, indicating the current form is being left.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Parameters.</param>
        public override void OnValidateNext(object sender, CancelEventArgs e)
        {
            base.OnValidateNext(sender, e);
            documentation.UpdateActualDiagram();
        }

        /// <summary>
        /// Raises the Validating Finish event, indicating the current form is being left.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Parameters.</param>
        public override void OnValidateFinish(object sender, CancelEventArgs e)
        {
            base.OnValidateFinish(sender, e);

            // The actual diagram is updated before ClearElements, so the update still sees the
            // control's elements before they are removed.
            documentation.UpdateActualDiagram();
            documentation.ClearElements();
        }

        #endregion Wizard Events
        #endregion Events
    }
}
