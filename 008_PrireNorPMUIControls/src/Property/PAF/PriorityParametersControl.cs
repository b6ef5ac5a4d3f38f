/*
 * A Windows Forms user control for editing priority settings: a boolean editor for the
 * interruptible flag and a generic editor for the priority value, both built in
 * InitializeComponent and labelled from ParameterFields text. SetPriorityParameters keeps the
 * given object and pushes the first item of each field into its editor. GetPriorityParameters
 * writes each non-null editor value back into that same object, creating the object and its fields
 * when missing. Clean drops the object and empties both editors. The control grows and shrinks
 * with the generic editor, so its height follows that editor's content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using Prirenor.PM.BusinessEntities.PAF;
using PrireNor.PM.Resources.PAF;

namespace PrireNor.PM.UI.Controls.Property.PAF
{
    /// <summary>
    /// Summary description for PriorityParametersControl.
    /// </summary>
    public class PriorityParametersControl : System.Windows.Forms.UserControl
    {
        #region Variables

        private BooleanParametersControl booleanParametersControl;
        private GenericParameterControl genericParameterControl;
        private DevComponents.DotNetBar.LabelX lbInterruptible;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Priority parameters
        /// </summary>
        private PriorityParameters _priorityParameters;

        /// <summary>
        /// Fixed height in pixels, added to the generic editor's height whenever that editor
        /// resizes.
        /// </summary>
        private int _height;

        #endregion Variables

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PriorityParametersControl"/> class.
        /// </summary>
        public PriorityParametersControl()
        {
            this.InitializeComponent();

            // Set after InitializeComponent, so a SizeChanged raised while layout resources are
            // applied would still add 0 here.
            this._height = 50;

            //Set text fields
            lbInterruptible.Text = ParameterFields.PriorityParameters_Interruptible;
            genericParameterControl.ParameterName = ParameterFields.PriorityParameters_Priority;
            // Flags are OR-ed, so the priority editor accepts any of these five value kinds.
            this.genericParameterControl.ParameterValueType = ParameterValueType.Integer |
                                                              ParameterValueType.Function |
                                                              ParameterValueType.DataField |
                                                              ParameterValueType.K2FormField |
                                                              ParameterValueType.BinaryCombinationParameter;

        }

        #endregion Constructors

        #region Class implementation

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected override void Dispose(bool disposing)
        {
            // Only child components held in the container are released here; the rest is left to
            // the base UserControl.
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
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PriorityParametersControl));
            this.lbInterruptible = new DevComponents.DotNetBar.LabelX();
            this.genericParameterControl = new GenericParameterControl();
            this.booleanParametersControl = new BooleanParametersControl();
            this.SuspendLayout();
            // 
            // lbInterruptible
            // 
            // 
            // 
            // 
            this.lbInterruptible.BackgroundStyle.Class = "";
            this.lbInterruptible.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.lbInterruptible, "lbInterruptible");
            this.lbInterruptible.Name = "lbInterruptible";
            this.lbInterruptible.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // genericParameterControl
            // 
            resources.ApplyResources(this.genericParameterControl, "genericParameterControl");
            this.genericParameterControl.Name = "genericParameterControl";
            this.genericParameterControl.SizeChanged += new System.EventHandler(this.genericParameterControl_SizeChanged);
            // 
            // booleanParametersControl
            // 
            resources.ApplyResources(this.booleanParametersControl, "booleanParametersControl");
            this.booleanParametersControl.Name = "booleanParametersControl";
            // 
            // PriorityParametersControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbInterruptible);
            this.Controls.Add(this.genericParameterControl);
            this.Controls.Add(this.booleanParametersControl);
            this.Name = "PriorityParametersControl";
            this.ResumeLayout(false);
        }
        #endregion Class implementation

        #region Public methods

        /// <summary>
        /// Cleans the parameters.
        /// </summary>
        public void Clean()
        {
            // With the cached object gone, the next GetPriorityParameters builds a fresh
            // PriorityParameters instead of changing the one passed to SetPriorityParameters.
            this._priorityParameters = null;
            this.booleanParametersControl.Clean();
            this.genericParameterControl.Clean();
        }

        /// <summary>
        /// Gets Priority parameters.
        /// </summary>
        /// <returns>Priority parameters</returns>
        public PriorityParameters GetPriorityParameters()
        {
            // The object is created lazily. It may be the caller's own instance from
            // SetPriorityParameters, which is then changed in place.
            if (_priorityParameters == null)
            {
                _priorityParameters = new PriorityParameters();
            }

            // A null value leaves Interruptible exactly as it was, so a value set earlier survives
            // an empty editor.
            ParameterValue parameterValue = booleanParametersControl.GetParameterValue();
            if (parameterValue != null)
            {
                if (_priorityParameters.Interruptible == null)
                {
                    _priorityParameters.Interruptible = new Parameter();
                }
                // The existing Parameter is reused, but its Items are replaced by a new
                // one-element list holding only the editor's value.
                _priorityParameters.Interruptible.Items = new System.Collections.Generic.List<ParameterValue>(new ParameterValue[] { parameterValue });
            }
            ParameterValue priorityValue = genericParameterControl.GetParameterValue();
            if (priorityValue != null)
            {
                if (_priorityParameters.Priority == null)
                {
                    _priorityParameters.Priority = new Parameter();
                }
                _priorityParameters.Priority.Items = new System.Collections.Generic.List<ParameterValue>(new ParameterValue[] { priorityValue });
            }

            // When neither editor has a value, null is returned even if an object existed before.
            // For example, after Clean with both editors empty, the result is null rather than an
            // empty PriorityParameters.
            if (parameterValue == null && priorityValue == null)
            {
                _priorityParameters = null;
            }

            return _priorityParameters;

        }

        /// <summary>
        /// Sets the Priority parameters.
        /// </summary>
        /// <param name="priorityParameters">The Priority parameters.</param>
        public void SetPriorityParameters(PriorityParameters priorityParameters)
        {
            // The editors are not cleaned first, so a field that is missing or has no items keeps
            // whatever its editor last showed.
            this._priorityParameters = priorityParameters;

            if (_priorityParameters != null)
            {
                if (_priorityParameters.Interruptible != null &&
                    _priorityParameters.Interruptible.Items != null &&
                    _priorityParameters.Interruptible.Items.Count > 0)
                {

                    // Only the first item is shown; any further items are ignored by the editor
                    // but stay in the stored object.
                    this.booleanParametersControl.SetParameterValue(_priorityParameters.Interruptible.Items[0]);
                }

                if (_priorityParameters.Priority != null &&
                    _priorityParameters.Priority.Items != null &&
                    _priorityParameters.Priority.Items.Count > 0)
                {
                    this.genericParameterControl.SetParameterValue(_priorityParameters.Priority.Items[0]);
                }
            }
        }

        #endregion Public methods

        #region Event handlers

        private void genericParameterControl_SizeChanged(object sender, EventArgs e)
        {
            // For example, a generic editor that grows to 80 pixels makes this control 50 + 80 =
            // 130 pixels tall.
            this.Height = this._height + this.genericParameterControl.Height;
        }
        #endregion Event handlers
    };
}
