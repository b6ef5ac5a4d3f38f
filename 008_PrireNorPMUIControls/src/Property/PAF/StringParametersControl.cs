/*
 * Edits a string parameter as plain text, creating a fresh StringParameter on each read, with
 * empty text meaning no value.
 */
using System.Windows.Forms;
using Prirenor.PM.BusinessEntities.PAF;

namespace PrireNor.PM.UI.Controls.Property.PAF
{
    public partial class StringParametersControl : ParameterValueUserControl
    {
        public StringParametersControl()
        {
            InitializeComponent();
        }

        #region Public methods

        public override void Clean()
        {
            uteString.Text = string.Empty;
        }

        public override ParameterValue GetParameterValue()
        {
            StringParameter stringParameter = null;
            string valueParameter = uteString.Text;
            // Empty text, as after Clean, returns null, so an empty string is never returned as a
            // value.
            if (!string.IsNullOrEmpty(valueParameter))
            {
                stringParameter = new StringParameter();
                stringParameter.Value = valueParameter;
            }

            return stringParameter;
        }

        public override void SetParameterValue(ParameterValue parameterValue)
        {
            StringParameter stringParameter = parameterValue as StringParameter;

            // A null or non-string value keeps the previous text.
            if (stringParameter != null)
            {
                uteString.Text = stringParameter.Value;
            }
        }
        #endregion
    }
}
