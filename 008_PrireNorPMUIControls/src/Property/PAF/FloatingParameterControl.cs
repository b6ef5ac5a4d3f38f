/*
 * Edits a floating-point parameter in a nullable numeric editor. The instance given to
 * SetParameterValue is kept and updated in place by GetParameterValue, and Clean drops it.
 */
using System;
using System.Windows.Forms;
using Prirenor.PM.BusinessEntities.PAF;

namespace PrireNor.PM.UI.Controls.Property.PAF
{
    public partial class FloatingParameterControl : ParameterValueUserControl
    {
        private FloatingParameter _floatingParameter;

        public FloatingParameterControl()
        {
            InitializeComponent();
        }

        #region Public methods

        public override void Clean()
        {
            uneValue.Text = null;
            _floatingParameter = null;
        }

        public override ParameterValue GetParameterValue()
        {
            // An empty editor, as left by Clean, returns null.
            if ( uneValue.Value == null )
                return null;
            
            //get the value from the text box
            double floatingParameterValue = Convert.ToDouble(uneValue.Text);
            // Reuses the caller's instance when one was set, so that object gets the new value.
            if (_floatingParameter == null)
                _floatingParameter = new FloatingParameter();
            _floatingParameter.Value = floatingParameterValue;
            _floatingParameter.ValueSpecified = true;
            return  _floatingParameter; 
        }

        public override void SetParameterValue(ParameterValue parameterValue)
        {
            _floatingParameter = parameterValue as FloatingParameter;
            // Null or non-floating input clears the field but leaves the editor's text unchanged.
            if (_floatingParameter != null)
                uneValue.Text = _floatingParameter.Value.ToString();
        }
        #endregion
    }
}
