/*
 * Edits a boolean parameter as a pair of radio buttons, where neither being checked means no
 * value. The instance handed to SetParameterValue is kept and later written to by
 * GetParameterValue, while Clean drops it.
 */
using System.Windows.Forms;
using Prirenor.PM.BusinessEntities.PAF;

namespace PrireNor.PM.UI.Controls.Property.PAF
{
    public partial class BooleanParametersControl : ParameterValueUserControl
    {
        private BooleanParameter _booleanParameter;

        public BooleanParametersControl()
        {
            InitializeComponent();
        }

        #region Public methods

        public override void Clean()
        {
            _booleanParameter = null;
            rbFalse.Checked = false;
            rbTrue.Checked = false;
        }

        public override ParameterValue GetParameterValue()
        {
            // After Clean, or before any value is set, both buttons are unchecked, so no parameter
            // is returned.
            if (!rbFalse.Checked && !rbTrue.Checked)
                return null;

            // Reuses the object passed to SetParameterValue, so the caller's instance is updated
            // in place.
            if (_booleanParameter == null)
                _booleanParameter = new BooleanParameter();

            _booleanParameter.Value = rbTrue.Checked;
            _booleanParameter.ValueSpecified = true;
            return _booleanParameter;
        }

        public override void SetParameterValue(ParameterValue parameterValue)
        {
            this._booleanParameter = parameterValue as BooleanParameter;
            if (this._booleanParameter != null)
            {
                rbTrue.Checked = this._booleanParameter.Value;
                rbFalse.Checked = !this._booleanParameter.Value;
            }
        }
        #endregion
    }
}
