/*
 * Edits the control parameters of a diagram element: inter-trigger duration, maximum trigger count
 * and probability. SetModel stores the element and its ControlParameters, clears the three editors
 * and calls UpdateView. UpdateView shows only the sections that apply to the element's type, loads
 * the first stored value of each into its editor and sizes the control to fit.
 * GetControlParameters runs UpdateModel, which writes the editors back into the same
 * ControlParameters object, creating one if none was given, and nulls the parameter of every
 * hidden section. UpdateModel decides what to keep from the visibility that UpdateView set, so the
 * two work as a pair around one element.
 */
using System;
using System.Collections.Generic;
using DevComponents.DotNetBar;
using Prirenor.PM.BusinessEntities.PAF;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Controls.Property.PAF
{
    public partial class ControlParametersControl : System.Windows.Forms.UserControl
    {
        #region members

        /// <summary>
        /// Element whose runtime type decides which sections are shown; when it is null, every
        /// CanShow check returns false.
        /// </summary>
        private GraphicalElementBase _element;
        /// <summary>
        /// Model being edited; UpdateModel changes this instance in place and replaces it only when
        /// it is null.
        /// </summary>
        private ControlParameters _controlParameters;

        #endregion members

        #region constructor

        public ControlParametersControl()
        {
            this.InitializeComponent();
            // Set after InitializeComponent because the editor only exists from then on;
            // probability values are edited as doubles.
            _probabilityEditor.ParameterValueType = ParameterValueType.Double;
        }

        #endregion

        #region methods

        public void Clean()
        {
            // Empties all three editors without touching the model or the visibility of the
            // sections.
            _interTriggerDuration.Clean();
            _maxTriggerEditor.Clean();
            _probabilityEditor.Clean();
        }

        public ControlParameters GetControlParameters()
        {
            // Pulls the current editor values into the model first, so the caller gets what the
            // user sees rather than what SetModel was given.
            this.UpdateModel();
            return _controlParameters;
        }

        public void SetModel(GraphicalElementBase element, ControlParameters controlParameters)
        {
            _element = element;
            _controlParameters = controlParameters;
            // Cleaning before UpdateView keeps values from a previously shown element out of
            // editors that UpdateView does not reload, such as those of hidden sections.
            this.Clean();
            this.UpdateView();
        }

        private bool CanShowInterTrigger()
        {
            // Inter-trigger timing applies to start events, catch events, activities and gateways;
            // any other element, or null, hides the section.
            StartEvent startEvent = _element as StartEvent;
            if (startEvent != null)
            {
                return true;
            }

            CatchEvent catchEvent = _element as CatchEvent;
            if (catchEvent != null)
            {
                return true;
            }

            Activity activity = _element as Activity;
            if (activity != null)
            {
                return true;
            }

            Gateway gateway = _element as Gateway;
            if (gateway != null)
            {
                return true;
            }

            return false;
        }

        private bool CanShowMaxTrigger()
        {
            // Same element types as the inter-trigger check, except catch events.
            StartEvent startEvent = _element as StartEvent;
            if (startEvent != null)
            {
                return true;
            }

            Activity activity = _element as Activity;
            if (activity != null)
            {
                return true;
            }

            Gateway gateway = _element as Gateway;
            if (gateway != null)
            {
                return true;
            }
            return false;
        }

        private bool CanShowProbability()
        {
            // Probability applies to start events, boundary events, sequence flows and
            // event-triggered subprocesses; a subprocess whose TriggeredByEvent is false hides it.
            StartEvent startEvent = _element as StartEvent;
            if (startEvent != null)
            {
                return true;
            }

            BoundaryEvent boundaryEvent = _element as BoundaryEvent;
            if (boundaryEvent != null)
            {
                return true;
            }

            SubProcess subProcess = _element as SubProcess;
            if (subProcess != null)
            {
                return subProcess.TriggeredByEvent;
            }

            SequenceFlow sequenceFlow = _element as SequenceFlow;
            if (sequenceFlow != null)
            {
                return true;
            }

            return false;
        }

        private void UpdateModel()
        {
            // Covers SetModel called with null parameters, so GetControlParameters never returns
            // null.
            if (_controlParameters == null)
            {
                _controlParameters = new ControlParameters();
            }

            // Each section is written only if UpdateView made it visible; a hidden section clears
            // its parameter, so values that do not apply to the element type are dropped.
            if (_panInterTrigger.Visible)
            {
                var durationParameter = (DurationParameter) _interTriggerDuration.GetParameterValue();
                    
                // An editor with no value, or a duration without a Value, removes the timer
                // instead of storing an empty entry.
                if (durationParameter != null && durationParameter.Value != null)
                {
                    if (_controlParameters.InterTriggerTimer == null)
                    {
                        _controlParameters.InterTriggerTimer = new Parameter();
                    }

                    // Items is replaced by a one-element list, so any further values the parameter
                    // held are discarded; UpdateView likewise reads only Items[0].
                    _controlParameters.InterTriggerTimer.Items = new List<ParameterValue>(new ParameterValue[]{
                        _interTriggerDuration.GetParameterValue()   
                    });
                }
                else
                {
                    _controlParameters.InterTriggerTimer = null;
                }
            }
            else
            {
                _controlParameters.InterTriggerTimer = null;
            }

            if (_panMaxTrigger.Visible)
            {
                // Unlike the timer, the count and the probability are stored whatever their
                // editors return.
                if (_controlParameters.MaxTriggerCount == null)
                {
                    _controlParameters.MaxTriggerCount = new Parameter();
                }

                _controlParameters.MaxTriggerCount.Items = new List<ParameterValue>(new ParameterValue[]{
                    _maxTriggerEditor.GetParameterValue()    
                });
            }
            else
            {
                _controlParameters.MaxTriggerCount = null;
            }

            if (_probabilityEditor.Visible)
            {
                if (_controlParameters.Probability == null)
                {
                    _controlParameters.Probability = new Parameter();
                }

                _controlParameters.Probability.Items = new List<ParameterValue>(new ParameterValue[]{
                    _probabilityEditor.GetParameterValue()   
                });
            }
            else
            {
                _controlParameters.Probability = null;
            }
        }

        private void UpdateView()
        {
            this.SuspendLayout();

            // Each section follows the same pattern: set its visibility, then load Items[0] when
            // the model has a value, or reset the editor.
            bool canShowInterTrigger = this.CanShowInterTrigger();
            _panInterTrigger.Visible = canShowInterTrigger;
            if (canShowInterTrigger)
            {
                if (_controlParameters != null && _controlParameters.InterTriggerTimer != null && _controlParameters.InterTriggerTimer.Items.Count > 0)
                {
                    _interTriggerDuration.SetParameterValue(_controlParameters.InterTriggerTimer.Items[0]);
                }
                else
                {
                    // A fresh DurationParameter gives the duration editor an empty value rather
                    // than leaving it in its cleaned state.
                    _interTriggerDuration.SetParameterValue(new DurationParameter());
                }
            }

            bool canShowMaxTrigger = this.CanShowMaxTrigger();
            _panMaxTrigger.Visible = canShowMaxTrigger;
            if (canShowMaxTrigger)
            {
                if (_controlParameters != null && _controlParameters.MaxTriggerCount != null && _controlParameters.MaxTriggerCount.Items.Count>0)
                {
                    _maxTriggerEditor.SetParameterValue(_controlParameters.MaxTriggerCount.Items[0]);
                }
                else
                {
                    _maxTriggerEditor.Clean();
                }
            }

            bool canShowProbability = this.CanShowProbability();
            _probabilityEditor.Visible = canShowProbability;
            if (canShowProbability)
            {
                if (_controlParameters != null && _controlParameters.Probability != null && _controlParameters.Probability.Items.Count > 0)
                {
                    _probabilityEditor.SetParameterValue(_controlParameters.Probability.Items[0]);
                }
                else
                {
                    _probabilityEditor.Clean();
                }
            }

            // Height is 25 plus the height of every shown section; for example, sections 32 and 35
            // high with probability hidden give 25 + 32 + 35 = 92.
            int height = 25;
            height += (canShowInterTrigger?_panInterTrigger.Height:0);
            height += (canShowMaxTrigger?_panMaxTrigger.Height:0);
            height += (canShowProbability?_probabilityEditor.Height:0);
            this.Height = height;
            this.ResumeLayout();
        }

        #endregion

        /// <summary>
        /// The probability editor can change its own height, so the control height is recomputed
        /// with the same formula as UpdateView; it re-runs the type checks instead of reading
        /// Visible.
        /// </summary>
        private void _probabilityEditor_SizeChanged(object sender, EventArgs e)
        {
            this.SuspendLayout();

            bool canShowInterTrigger = this.CanShowInterTrigger();
            bool canShowMaxTrigger = this.CanShowMaxTrigger();
            bool canShowProbability = this.CanShowProbability();

            int height = 25;
            height += (canShowInterTrigger ? _panInterTrigger.Height : 0);
            height += (canShowMaxTrigger ? _panMaxTrigger.Height : 0);
            height += (canShowProbability ? _probabilityEditor.Height : 0);
            this.Height = height;
            this.ResumeLayout();
        }
    }
}
