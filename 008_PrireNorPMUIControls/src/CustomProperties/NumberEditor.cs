using System;

namespace PrireNor.PM.UI.Controls.CustomProperties
{
	/// <summary>
	/// Editor for a numeric from-to range.
	/// </summary>
	public partial class NumberEditor : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Parsed with the current culture. A null string gives 0, and text that is not a number
        /// throws FormatException.
        /// </summary>
        public string FistValue
        {
            get
            {
                return uneFrom.Value.ToString();
            }
            set
            {
                // The designer sets MinValue to 0 on both inputs, so negative values are outside
                // the editor's range.
                this.uneFrom.Value = Convert.ToDouble(value);
            }
        }

        public string SecondValue
        {
            get
            {
                return uneTo.Value.ToString();
            }
            set
            {
                this.uneTo.Value = Convert.ToDouble(value);
            }
        }

		public NumberEditor()
		{
			InitializeComponent();
		}
    }
}
