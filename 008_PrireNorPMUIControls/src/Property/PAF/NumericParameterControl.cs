/*
 * Edits one integer parameter value in a nullable numeric editor and maps it to and from a
 * NumericParameter entity. SetParameterValue shows an entity's value, and GetParameterValue writes
 * the editor text back into that same entity object, or a new one, and returns it.
 */
using Prirenor.PM.BusinessEntities.PAF;


namespace PrireNor.PM.UI.Controls.Property.PAF
{
    public partial class NumericParameterControl : ParameterValueUserControl
    {
        private NumericParameter _numericParameter;

        public NumericParameterControl()
        {
            InitializeComponent();
        }

        public override void Clean()
        {
            this.uneValue.Text = "0";
            _numericParameter = null;
        }

        public override ParameterValue GetParameterValue()
        {
            if (this.uneValue.Value == null)
                return null;

            if (!string.IsNullOrEmpty(this.uneValue.Text))
            {
                if (_numericParameter == null)
                    _numericParameter = new NumericParameter();

                _numericParameter.ValueSpecified = true;
                // Convert.ToInt64 throws FormatException if the text is not a whole number.
                _numericParameter.Value = System.Convert.ToInt64(this.uneValue.Text);

                return _numericParameter;
            }

            return null;
        }

        public override void SetParameterValue(ParameterValue parameterValue)
        {
            // Clean runs first, so a value that is not a NumericParameter leaves the editor at 0
            // with no entity held.
            Clean();

            //Get value if parameter is Numeric
            _numericParameter = parameterValue as NumericParameter;

            if (_numericParameter != null)
                this.uneValue.Text = _numericParameter.Value.ToString();
        }

    }
}
