/*
 * A Windows Forms user control that edits seven durations: transfer, queue, wait, setup,
 * processing, validation and rework. Each duration has a label and a DurationParametersControl
 * inside one panel. SetTimeParameters stores the given TimeParameters, empties every editor and
 * then loads the first item of each field into its editor. GetTimeParameters rewrites every field
 * of the stored object from the editors. It returns null when all seven fields end up empty, so
 * callers must treat null as "no time parameters".
 */
using Prirenor.PM.BusinessEntities.PAF;

namespace PrireNor.PM.UI.Controls.Property.PAF
{
    /// <summary>
    /// Time parameters control
    /// </summary>
    public class TimeParametersControls : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Designer container for components; it stays null unless components are added to it, and
        /// Dispose checks for that.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.LabelX lblTransferTime;
        private DevComponents.DotNetBar.LabelX lblReworkTime;
        private DevComponents.DotNetBar.LabelX lblQueueTime;
        private DevComponents.DotNetBar.LabelX lblWaitTime;
        private DevComponents.DotNetBar.LabelX lblSetupTime;
        private DevComponents.DotNetBar.LabelX lblProcessingTime;
        private DevComponents.DotNetBar.LabelX lblValidationTime;
        private DevComponents.DotNetBar.PanelEx pnlTimeParameters;
        private DurationParametersControl dpcReworkTime;
        private DurationParametersControl dpcValidationTime;
        private DurationParametersControl dpcProcessingTime;
        private DurationParametersControl dpcSetupTime;
        private DurationParametersControl dpcWaitTime;
        private DurationParametersControl dpcQueueTime;
        /// <summary>
        /// The seven editors map one-to-one onto the TimeParameters fields. UpdateTimeParameters
        /// and UpdateView must both be changed when an editor is added or removed.
        /// </summary>
        private DurationParametersControl dpcTransferTime;
        /// <summary>
        /// TimeParameters object
        /// </summary>
        private TimeParameters _timeParameters;

        public TimeParametersControls()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Cleans all controls
        /// </summary>
        public void Clean()
        {
            // Only the editors are emptied; the stored TimeParameters is kept, so the next
            // GetTimeParameters still writes into the same object.
            this.dpcTransferTime.Clean();
            this.dpcQueueTime.Clean();
            this.dpcWaitTime.Clean();
            this.dpcSetupTime.Clean();
            this.dpcProcessingTime.Clean();
            this.dpcValidationTime.Clean();
            this.dpcReworkTime.Clean();
        }

        /// <summary>
        /// Gets the TimeParameters.
        /// </summary>
        /// <returns>The TimeParameters.</returns>
        public Prirenor.PM.BusinessEntities.PAF.TimeParameters GetTimeParameters()
        {
            // After this call _timeParameters is never null, and each field is either null or
            // holds exactly one item.
            this.UpdateTimeParameters();
            // For example, if only the queue editor has a value, QueueTime is set, the other six
            // are null, and the object is returned. If all seven editors are empty, the stored
            // reference is dropped and null is returned.
            if (_timeParameters.TransferTime == null &&
                _timeParameters.QueueTime == null &&
                _timeParameters.WaitTime == null &&
                _timeParameters.SetUpTime == null &&
                _timeParameters.ProcessingTime == null &&
                _timeParameters.ValidationTime == null &&
                _timeParameters.ReworkTime == null)
            {
                _timeParameters = null;
            }
            return _timeParameters;
        }

        /// <summary>
        /// Sets the TimeParameters.
        /// </summary>
        /// <param name="timeParameters">The TimeParameters.</param>
        public void SetTimeParameters(Prirenor.PM.BusinessEntities.PAF.TimeParameters timeParameters)
        {
            // Clean runs before UpdateView, so an editor whose field is missing or empty ends up
            // blank instead of showing the previous object's value. Passing null just blanks every
            // editor.
            this._timeParameters = timeParameters;
            this.Clean();
            this.UpdateView();
        }

        /// <summary>
        /// Updates the time parameters.
        /// </summary>
        private void UpdateTimeParameters()
        {
            // The object is created on demand so that a Get with no earlier Set still has
            // somewhere to write.
            if (_timeParameters == null)
            {
                _timeParameters = new Prirenor.PM.BusinessEntities.PAF.TimeParameters();
            }



            // One local is reused for all seven editors; each block reads and tests it before the
            // next assignment.
            ParameterValue parameterValue = dpcTransferTime.GetParameterValue();
            if (parameterValue != null)
            {
                if (_timeParameters.TransferTime == null)
                {
                    _timeParameters.TransferTime = new Parameter();
                }
                // The existing Parameter is reused, but its Items list is replaced, so any extra
                // items loaded by SetTimeParameters are lost.
                _timeParameters.TransferTime.Items = new System.Collections.Generic.List<ParameterValue>(new ParameterValue[] { parameterValue });
            }
            else
            {
                // An empty editor clears its field, so values that came from the stored object
                // never outlive what the editors show.
                _timeParameters.TransferTime = null;
            }

            parameterValue = dpcQueueTime.GetParameterValue();
            if (parameterValue != null)
            {
                if (_timeParameters.QueueTime == null)
                {
                    _timeParameters.QueueTime = new Parameter();
                }
                _timeParameters.QueueTime.Items = new System.Collections.Generic.List<ParameterValue>(new ParameterValue[] { parameterValue });
            }
            else
            {
                _timeParameters.QueueTime = null;
            }

            parameterValue = dpcWaitTime.GetParameterValue();
            if (parameterValue != null)
            {
                if (_timeParameters.WaitTime == null)
                {
                    _timeParameters.WaitTime = new Parameter();
                }
                _timeParameters.WaitTime.Items = new System.Collections.Generic.List<ParameterValue>(new ParameterValue[] { parameterValue });
            }
            else
            {
                _timeParameters.WaitTime = null;
            }

            parameterValue = dpcSetupTime.GetParameterValue();
            if (parameterValue != null)
            {
                if (_timeParameters.SetUpTime == null)
                {
                    _timeParameters.SetUpTime = new Parameter();
                }
                _timeParameters.SetUpTime.Items = new System.Collections.Generic.List<ParameterValue>(new ParameterValue[] { parameterValue });
            }
            else
            {
                _timeParameters.SetUpTime = null;
            }

            parameterValue = dpcProcessingTime.GetParameterValue();
            if (parameterValue != null)
            {
                if (_timeParameters.ProcessingTime == null)
                {
                    _timeParameters.ProcessingTime = new Parameter();
                }
                _timeParameters.ProcessingTime.Items = new System.Collections.Generic.List<ParameterValue>(new ParameterValue[] { parameterValue });
            }
            else
            {
                _timeParameters.ProcessingTime = null;
            }

            parameterValue = dpcValidationTime.GetParameterValue();
            if (parameterValue != null)
            {
                if (_timeParameters.ValidationTime == null)
                {
                    _timeParameters.ValidationTime = new Parameter();
                }
                _timeParameters.ValidationTime.Items = new System.Collections.Generic.List<ParameterValue>(new ParameterValue[] { parameterValue });
            }
            else
            {
                _timeParameters.ValidationTime = null;
            }

            parameterValue = dpcReworkTime.GetParameterValue();
            if (parameterValue != null)
            {
                if (_timeParameters.ReworkTime == null)
                {
                    _timeParameters.ReworkTime = new Parameter();
                }
                _timeParameters.ReworkTime.Items = new System.Collections.Generic.List<ParameterValue>(new ParameterValue[] { parameterValue });
            }
            else
            {
                _timeParameters.ReworkTime = null;
            }

        }

        /// <summary>
        /// Updates the view.
        /// </summary>
        private void UpdateView()
        {
            // With no stored object, the editors stay as Clean left them.
            if (_timeParameters == null)
            {
                return;
            }

            // Each field needs a non-null Parameter, a non-null Items list and at least one item
            // before its first value is shown; any further items are not displayed.
            if (_timeParameters.TransferTime != null &&
                _timeParameters.TransferTime.Items != null &&
                _timeParameters.TransferTime.Items.Count > 0)
            {
                this.dpcTransferTime.SetParameterValue(_timeParameters.TransferTime.Items[0]);
            }

            if (_timeParameters.QueueTime != null &&
                _timeParameters.QueueTime.Items != null &&
                _timeParameters.QueueTime.Items.Count > 0)
            {
                this.dpcQueueTime.SetParameterValue(_timeParameters.QueueTime.Items[0]);
            }

            if (_timeParameters.WaitTime != null &&
                _timeParameters.WaitTime.Items != null &&
                _timeParameters.WaitTime.Items.Count > 0)
            {
                this.dpcWaitTime.SetParameterValue(_timeParameters.WaitTime.Items[0]);
            }

            if (_timeParameters.SetUpTime != null &&
                _timeParameters.SetUpTime.Items != null &&
                _timeParameters.SetUpTime.Items.Count > 0)
            {
                this.dpcSetupTime.SetParameterValue(_timeParameters.SetUpTime.Items[0]);
            }

            if (_timeParameters.ProcessingTime != null &&
                _timeParameters.ProcessingTime.Items != null &&
                _timeParameters.ProcessingTime.Items.Count > 0)
            {
                this.dpcProcessingTime.SetParameterValue(_timeParameters.ProcessingTime.Items[0]);
            }

            if (_timeParameters.ValidationTime != null &&
                _timeParameters.ValidationTime.Items != null &&
                _timeParameters.ValidationTime.Items.Count > 0)
            {
                this.dpcValidationTime.SetParameterValue(_timeParameters.ValidationTime.Items[0]);
            }

            if (_timeParameters.ReworkTime != null &&
                _timeParameters.ReworkTime.Items != null &&
                _timeParameters.ReworkTime.Items.Count > 0)
            {
                this.dpcReworkTime.SetParameterValue(_timeParameters.ReworkTime.Items[0]);
            }


        }

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected override void Dispose(bool disposing)
        {
            // The container is released only on an explicit dispose; finalizer-driven calls go
            // straight to the base class.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimeParametersControls));
            this.lblTransferTime = new DevComponents.DotNetBar.LabelX();
            this.lblReworkTime = new DevComponents.DotNetBar.LabelX();
            this.lblQueueTime = new DevComponents.DotNetBar.LabelX();
            this.lblWaitTime = new DevComponents.DotNetBar.LabelX();
            this.lblSetupTime = new DevComponents.DotNetBar.LabelX();
            this.lblProcessingTime = new DevComponents.DotNetBar.LabelX();
            this.lblValidationTime = new DevComponents.DotNetBar.LabelX();
            this.pnlTimeParameters = new DevComponents.DotNetBar.PanelEx();
            this.dpcReworkTime = new DurationParametersControl();
            this.dpcValidationTime = new DurationParametersControl();
            this.dpcProcessingTime = new DurationParametersControl();
            this.dpcSetupTime = new DurationParametersControl();
            this.dpcWaitTime = new DurationParametersControl();
            this.dpcQueueTime = new DurationParametersControl();
            this.dpcTransferTime = new DurationParametersControl();
            this.pnlTimeParameters.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTransferTime
            // 
            this.lblTransferTime.BackgroundStyle.Class = "";
            this.lblTransferTime.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.lblTransferTime, "lblTransferTime");
            this.lblTransferTime.Name = "lblTransferTime";
            this.lblTransferTime.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // lblReworkTime
            // 
            this.lblReworkTime.BackgroundStyle.Class = "";
            this.lblReworkTime.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.lblReworkTime, "lblReworkTime");
            this.lblReworkTime.Name = "lblReworkTime";
            this.lblReworkTime.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // lblQueueTime
            // 
            this.lblQueueTime.BackgroundStyle.Class = "";
            this.lblQueueTime.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.lblQueueTime, "lblQueueTime");
            this.lblQueueTime.Name = "lblQueueTime";
            this.lblQueueTime.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // lblWaitTime
            // 
            this.lblWaitTime.BackgroundStyle.Class = "";
            this.lblWaitTime.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.lblWaitTime, "lblWaitTime");
            this.lblWaitTime.Name = "lblWaitTime";
            this.lblWaitTime.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // lblSetupTime
            // 
            this.lblSetupTime.BackgroundStyle.Class = "";
            this.lblSetupTime.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.lblSetupTime, "lblSetupTime");
            this.lblSetupTime.Name = "lblSetupTime";
            this.lblSetupTime.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // lblProcessingTime
            // 
            this.lblProcessingTime.BackgroundStyle.Class = "";
            this.lblProcessingTime.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.lblProcessingTime, "lblProcessingTime");
            this.lblProcessingTime.Name = "lblProcessingTime";
            this.lblProcessingTime.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // lblValidationTime
            // 
            this.lblValidationTime.BackgroundStyle.Class = "";
            this.lblValidationTime.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.lblValidationTime, "lblValidationTime");
            this.lblValidationTime.Name = "lblValidationTime";
            this.lblValidationTime.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // pnlTimeParameters
            // 
            this.pnlTimeParameters.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlTimeParameters.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlTimeParameters.Controls.Add(this.dpcReworkTime);
            this.pnlTimeParameters.Controls.Add(this.dpcValidationTime);
            this.pnlTimeParameters.Controls.Add(this.dpcProcessingTime);
            this.pnlTimeParameters.Controls.Add(this.dpcSetupTime);
            this.pnlTimeParameters.Controls.Add(this.dpcWaitTime);
            this.pnlTimeParameters.Controls.Add(this.dpcQueueTime);
            this.pnlTimeParameters.Controls.Add(this.dpcTransferTime);
            this.pnlTimeParameters.Controls.Add(this.lblTransferTime);
            this.pnlTimeParameters.Controls.Add(this.lblValidationTime);
            this.pnlTimeParameters.Controls.Add(this.lblReworkTime);
            this.pnlTimeParameters.Controls.Add(this.lblProcessingTime);
            this.pnlTimeParameters.Controls.Add(this.lblQueueTime);
            this.pnlTimeParameters.Controls.Add(this.lblSetupTime);
            this.pnlTimeParameters.Controls.Add(this.lblWaitTime);
            resources.ApplyResources(this.pnlTimeParameters, "pnlTimeParameters");
            this.pnlTimeParameters.Name = "pnlTimeParameters";
            this.pnlTimeParameters.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlTimeParameters.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlTimeParameters.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlTimeParameters.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlTimeParameters.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlTimeParameters.Style.GradientAngle = 90;
            // 
            // dpcReworkTime
            // 
            this.dpcReworkTime.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.dpcReworkTime, "dpcReworkTime");
            this.dpcReworkTime.Name = "dpcReworkTime";
            // 
            // dpcValidationTime
            // 
            this.dpcValidationTime.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.dpcValidationTime, "dpcValidationTime");
            this.dpcValidationTime.Name = "dpcValidationTime";
            // 
            // dpcProcessingTime
            // 
            this.dpcProcessingTime.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.dpcProcessingTime, "dpcProcessingTime");
            this.dpcProcessingTime.Name = "dpcProcessingTime";
            // 
            // dpcSetupTime
            // 
            this.dpcSetupTime.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.dpcSetupTime, "dpcSetupTime");
            this.dpcSetupTime.Name = "dpcSetupTime";
            // 
            // dpcWaitTime
            // 
            this.dpcWaitTime.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.dpcWaitTime, "dpcWaitTime");
            this.dpcWaitTime.Name = "dpcWaitTime";
            // 
            // dpcQueueTime
            // 
            this.dpcQueueTime.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.dpcQueueTime, "dpcQueueTime");
            this.dpcQueueTime.Name = "dpcQueueTime";
            // 
            // dpcTransferTime
            // 
            this.dpcTransferTime.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.dpcTransferTime, "dpcTransferTime");
            this.dpcTransferTime.Name = "dpcTransferTime";
            // 
            // TimeParametersControls
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlTimeParameters);
            this.Name = "TimeParametersControls";
            this.pnlTimeParameters.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
