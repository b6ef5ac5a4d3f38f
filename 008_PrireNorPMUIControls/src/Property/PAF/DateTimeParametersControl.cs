/*
 * Edits a date-time parameter through a DateProperty field, with empty text meaning no value; it
 * keeps no parameter instance and builds a new one on each read.
 */
using System;
using System.Windows.Forms;
using Prirenor.PM.BusinessEntities.PAF;

namespace PrireNor.PM.UI.Controls.Property.PAF
{
    public partial class DateTimeParametersControl : ParameterValueUserControl
    {
        public DateTimeParametersControl()
        {
            InitializeComponent();
        }

        #region Public methods

        public override void Clean()
        {
            dateProperty.Text = string.Empty;
        }

        public override ParameterValue GetParameterValue()
        {
            DateTimeParameter dateTimeParameter = null;

            // Empty text, as left by Clean, yields null rather than a parameter.
            if (!string.IsNullOrEmpty(dateProperty.Text))
            {
                dateTimeParameter = new DateTimeParameter();
                dateTimeParameter.Value = dateProperty.DateTime;
                dateTimeParameter.ValueSpecified = true;
            }

            return dateTimeParameter;
        }

        public override void SetParameterValue(ParameterValue parameterValue)
        {
            DateTimeParameter dateTimeParameter = parameterValue as DateTimeParameter;

            // A null or non-date-time value leaves the field's current date untouched.
            if (dateTimeParameter != null)
            {
               dateProperty.DateTime = dateTimeParameter.Value;
            }
        }
        #endregion
    }
}
