/*
 * Runs a two-step wizard. In the first step the user picks diagrams, and in the second step the
 * user edits documentation settings for each picked diagram. The current step is tracked only by
 * the Accept button's caption, and both the click handlers and OnClosing compare against it.
 * Pressing Next with at least one diagram selected adds a settings entry per diagram id to a
 * dictionary, hands that dictionary and the selection to the documentation control, and swaps it
 * into the main panel. Back swaps the selection control back in, and OnClosing runs validation
 * only while on the second step. DiagramModel must be set before Next, because the settings are
 * read from it.
 */
using DevComponents.DotNetBar;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.UI.Controls.Property.Controls;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevComponents.DotNetBar.Rendering;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessLogic.Documentation;
using PrireNor.PM.BusinessEntities;

namespace PrireNor.PM.UI.Controls.Common
{
    public class ControlDialogDocumentation : Office2007Form
    {
        #region Members

        private DevComponents.DotNetBar.PanelEx panMain;
        private DevComponents.DotNetBar.PanelEx panButtons;
        private DevComponents.DotNetBar.ButtonX btnAccept;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.ButtonX btnBack;
        /// <summary>
        /// The control currently hosted in panMain; only change it through the Control property,
        /// which also rebuilds the panel.
        /// </summary>
        private Control control;
        private bool clickButtonAuxiliary;
        private CollaborationCollection diagramCollection;
        private SelectDiagrams selectDiagrams = new SelectDiagrams();
        private PrireNor.PM.UI.Controls.Property.Controls.Documentation Documentation = new PrireNor.PM.UI.Controls.Property.Controls.Documentation();
        private DiagramModel _model;
        /// <summary>
        /// Keyed by diagram Id string. Entries survive Back and Next, and the same instance is
        /// given to the documentation control, so settings for each diagram persist across steps.
        /// </summary>
        private Dictionary<string, DiagramDocumentationSettings> documentationSettings = new Dictionary<string, DiagramDocumentationSettings>();

        #endregion

        #region Constructor

        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlDialogDocumentation));
            this.panMain = new DevComponents.DotNetBar.PanelEx();
            this.panButtons = new DevComponents.DotNetBar.PanelEx();
            this.btnBack = new DevComponents.DotNetBar.ButtonX();
            this.btnAccept = new DevComponents.DotNetBar.ButtonX();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.panButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // panMain
            // 
            this.panMain.CanvasColor = System.Drawing.SystemColors.Control;
            this.panMain.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            resources.ApplyResources(this.panMain, "panMain");
            this.panMain.Name = "panMain";
            this.panMain.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panMain.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panMain.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panMain.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panMain.Style.GradientAngle = 90;
            // 
            // panButtons
            // 
            this.panButtons.CanvasColor = System.Drawing.SystemColors.Control;
            this.panButtons.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panButtons.Controls.Add(this.btnBack);
            this.panButtons.Controls.Add(this.btnAccept);
            this.panButtons.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.panButtons, "panButtons");
            this.panButtons.Name = "panButtons";
            this.panButtons.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panButtons.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panButtons.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panButtons.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panButtons.Style.GradientAngle = 90;
            // 
            // btnBack
            // 
            this.btnBack.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnBack.Name = "btnBack";
            this.btnBack.Click += new EventHandler(btnBack_Click);
            // 
            // btnAccept
            // 
            this.btnAccept.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnAccept, "btnAccept");
            this.btnAccept.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnAccept.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnAccept.Name = "btnAccept";
            this.btnAccept.Click += new EventHandler(btnAccept_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.CausesValidation = false;
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.Office2007WithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // ControlDialogDocumentation
            // 
            this.AcceptButton = this.btnAccept;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.panMain);
            this.Controls.Add(this.panButtons);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimizeBox = false;
            this.Name = "ControlDialogDocumentation";
            this.panButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }


        /// <summary>
        /// Does not call InitializeComponent, so panels and buttons are never created; only the
        /// other constructor builds the form.
        /// </summary>
        public ControlDialogDocumentation()
        {
        }

        /// <summary>
        /// The collection is passed to the selection control, not stored in the DiagramCollection
        /// field.
        /// </summary>
        public ControlDialogDocumentation(CollaborationCollection diagramCollection)
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.UserPaint, true);

            this.DoubleBuffered = true;
            btnBack.Text = CaptionStrings.Documentation_Back;
            btnAccept.Text = CaptionStrings.Documentation_Next;
            btnBack.Visible = false;
            selectDiagrams.DiagramCollection = diagramCollection;
            // This must come after InitializeComponent, because the setter adds to panMain.
            this.Control = selectDiagrams;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Allows set the control
        /// </summary>
        public Control Control
        {
            get { return this.control; }
            set
            {
                this.control = value;

                // Clearing first keeps at most one hosted control. If null is assigned, the panel
                // is left empty and the size is unchanged.
                this.panMain.Controls.Clear();

                //Allows specialized changes
                if (this.control != null)
                {
                    // The form is resized to 475 by 500 on every switch, including Back, so any
                    // user resizing is undone.
                    this.Size = new Size(475, 500);
                    this.control.Dock = DockStyle.Fill;
                    this.panMain.Controls.Add(this.control);
                }
            }
        }

        /// <summary>
        /// Changes the text for Button Accept
        /// </summary>
        public string TextAcceptButton
        {
            set
            {
                this.btnAccept.Text = value;
            }
        }

        /// <summary>
        /// One button
        /// </summary>
        public void OneButton()
        {
            this.btnCancel.Visible = false;
            this.btnAccept.Location = this.btnCancel.Location;
            // The literal caption does not match any CaptionStrings value, so the step logic in
            // the click handler and OnClosing treats neither step as active.
            this.btnAccept.Text = "Ok";
        }

        public void ChangeWindow()
        {
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            // Hides the whole button row, so neither wizard step can be advanced through this
            // dialog's buttons.
            this.panButtons.Visible = false;
            this.StartPosition = FormStartPosition.CenterScreen;
        }

        public bool ClickButtonAuxiliary
        {
            get { return clickButtonAuxiliary; }
        }

        public CollaborationCollection DiagramCollection
        {
            get
            {
                return diagramCollection;
            }
            set
            {
                diagramCollection = value;
            }
        }

        public DiagramModel DiagramModel
        {
            get
            {
                return _model;
            }
            set
            {
                _model = value;
                // Forwarded so the documentation control reads the same model.
                this.Documentation.DiagramModel = _model;
            }
        }

        public Dictionary<string, DiagramDocumentationSettings> DocumentationSettings
        {
            get
            {
                return documentationSettings;
            }
        }

        public List<string> SelectedDiagrams
        {
            get
            {
                // Builds a new list of Id strings on each call, in selection order.
                var list = new List<string>();
                foreach (var diagram in this.selectDiagrams.SelectedDiagrams)
                {
                    list.Add(diagram.Id.ToString());
                }
                return list;
            }
            set
            {
                // The assignment is silently ignored while no model is set. Each id must parse as
                // a Guid, otherwise the Guid constructor throws.
                if (value != null && this._model != null)
                {
                    var list = new CollaborationCollection();
                    foreach (var id in value)
                    {
                        var diagram = this._model.Diagrams[new Guid(id)];
                        // Ids that the model's diagram lookup returns as null are skipped, not
                        // reported.
                        if (diagram != null)
                        {
                            list.Add(diagram);
                        }
                    }
                    this.selectDiagrams.SelectedDiagrams = list;
                }
            }
        }

        #endregion

        #region Methods

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Validation is only checked on the second step, where the Accept button's caption
            // equals the Accept string.
            base.OnClosing(e);
            //Allow validate the data before close
            if (this.btnAccept.Text.CompareTo(CaptionStrings.Documentation_Accept) == 0)
            {
                bool validation = true;
                // Cancel closes the dialog without validating. A false result from an IValidable
                // control cancels the close and keeps the dialog open.
                if (DialogResult == DialogResult.OK)
                {
                    if (this.control is IValidable)
                    {
                        //Validate specialized control
                        validation = ((IValidable)this.control).Validate();
                    }
                }

                if (!validation)
                    e.Cancel = true;
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            btnAccept.Text = CaptionStrings.Documentation_Next;
            btnBack.Visible = false;
            // The actual diagram is updated before its elements are cleared and the selection
            // control returns. The dictionary keeps every entry, so returning to Next reuses them.
            Documentation.UpdateActualDiagram();
            Documentation.ClearElements();
            Control = selectDiagrams;
        }

        private void btnAccept_Click(object sender, EventArgs e)
        {
            // The Accept button carries DialogResult OK, so step one resets the result to None to
            // keep the form open.
            if (btnAccept.Text.CompareTo(CaptionStrings.Documentation_Next) == 0)
            {
                if (this.selectDiagrams.SelectedDiagrams.Count > 0)
                {
                    btnAccept.Text = CaptionStrings.Documentation_Accept;
                    btnBack.Visible = true;
                    DialogResult = DialogResult.None;
                    DiagramDocumentationSettings documentationSetting = new DiagramDocumentationSettings();
                    foreach (PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram in this.selectDiagrams.SelectedDiagrams)
                    {
                        documentationSetting = new DiagramDocumentationSettings();
                        // Settings come from the model's stored documentation settings for this
                        // diagram id, and Element links them to the diagram object.
                        documentationSetting = DocumentationUtil.GetDocumentationSettings(this._model, diagram.Id.ToString(), this._model.DocumentationSettings);
                        documentationSetting.Element = diagram;
                        // A diagram already in the dictionary keeps its existing entry, and the
                        // freshly fetched one is discarded. Deselected diagrams are never removed.
                        if (!this.documentationSettings.ContainsKey(diagram.Id.ToString()))
                            this.documentationSettings.Add(diagram.Id.ToString(), documentationSetting);
                        
                    }
                    // The current diagram is cleared before the new settings and selection are
                    // given to the documentation control.
                    this.Documentation.ActualDiagram = null;
                    this.Documentation.DocumentationSettings = this.documentationSettings;
                    this.Documentation.DiagramCollection = this.selectDiagrams.SelectedDiagrams;
                    this.Control = this.Documentation;
                }
                else
                {
                    // With nothing selected, the dialog stays on step one.
                    DialogResult = DialogResult.None;
                }
            }
            else
            {
                // On step two the OK result is left as it is, so the dialog closes after the
                // current diagram is updated, subject to OnClosing's validation.
                this.Documentation.UpdateActualDiagram();
                this.Documentation.ClearElements();
            }
        }
    }
    #endregion

}
