#region Using directives

using System;
using System.Globalization;
using System.Windows.Forms;
using PrireNor.PM.UI.Controls.Common;

#endregion

namespace PrireNor.PM.UI.Controls.CustomProperties
{
	/// <summary>
	/// Number custom property: a numeric editor limited to the attribute's minimum and maximum
	/// (its options 0 and 1); Text gives the value as text in the current culture.
	/// </summary>
	public class NumberProperty : UserControl
	{
		private NumericUpDown nudNumber;

		public NumberProperty()
		{
			this.nudNumber = new NumericUpDown();
			this.nudNumber.Dock = DockStyle.Fill;
			this.nudNumber.DecimalPlaces = 2;
			this.nudNumber.Name = "nudNumber";
			this.Controls.Add(this.nudNumber);
			this.Height = this.nudNumber.Height;
		}

		public double MinValue
		{
			get { return (double)nudNumber.Minimum; }
			set { nudNumber.Minimum = (decimal)value; }
		}

		public double MaxValue
		{
			get { return (double)nudNumber.Maximum; }
			set { nudNumber.Maximum = (decimal)value; }
		}

		/// <summary>
		/// Sets the number editor's tooltip text.
		/// </summary>
		public string Message
		{
			set
			{
				if (value != null && value != string.Empty)
				{
					var controlTooltip = new ControlTooltip
					{
						Text = value,
						Control = nudNumber
					};
				}
			}
		}

		/// <summary>
		/// The value as text; text that is no number in the current culture leaves the value,
		/// and a number outside the range is brought to the nearest limit.
		/// </summary>
		public override string Text
		{
			get { return nudNumber.Value.ToString(CultureInfo.CurrentCulture); }
			set
			{
				decimal number;
				if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out number))
				{
					nudNumber.Value = Math.Max(nudNumber.Minimum, Math.Min(nudNumber.Maximum, number));
				}
			}
		}
	}
}
