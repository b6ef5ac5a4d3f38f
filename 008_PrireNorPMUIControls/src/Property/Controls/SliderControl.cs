/*
 * Turns the slider's position, whose maximum is set to 400, into a percentage shown as its text.
 * Positions below 200 count two per percent, with 10% as the floor. Positions from 200 up count
 * two per three percent, so 200 shows 100% and 400 shows 400%. Each value change computes and
 * stores the percentage, writes it as text and raises ChangeValue. ConvertValue maps a percentage
 * back to a position.
 */
using System;
using DevComponents.DotNetBar.Controls;
namespace PrireNor.PM.UI.Controls.Property.Controls
{
    /// <summary>
    /// Summary description for SliderControl.
    /// </summary>
    public class SliderControl : Slider
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the percentage from the previous value change, not the track position;
        /// OnValueChanged reads it to choose the rounding before overwriting it.
        /// </summary>
        private int value;
        private bool up;
        public SliderControl()
        {
            this.InitializeComponent();
            this.Maximum = Convert.ToInt32(400);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            // A previous percentage of 200 or more makes the next lower-range result round up
            // instead of down.
            if (this.value >= 200)
                this.up = true;
            else
                this.up = false;
            int newValue = this.ChangeDisplayValue(this.Value, up);
            this.value = newValue;
            this.Text = newValue + "%";

            EventArgs e1 = new EventArgs();
            this.OnChangeValue(e1);
        }

        public int ChangeDisplayValue(int value, bool zoomOut)
        {
            double newValue = 0;
            if (value < 200)
            {
                newValue = Convert.ToDouble(value);
                // The lower range halves the position: 51 gives 25.5, which is floored to 25, or
                // raised to 26 when zoomOut is set.
                newValue = (newValue / Convert.ToDouble(2));
                if (zoomOut)
                    newValue = Math.Ceiling(newValue);
                else
                    newValue = Math.Floor(newValue);
                if (newValue < 10)
                    newValue = 10;
            }
            else
            {
                // The upper range gives three percent per two positions: 300 gives 100 / (2/3) +
                // 100 = 250.
                newValue = (double)(value - 200) / (double)(2.0 / 3.0) + 100;
            }
            if (newValue > 400)
                newValue = 400;
            else if (newValue < 10)
                newValue = 10;

            return Convert.ToInt32(newValue);
        }

        public int ConvertValue(int value)
        {
            double newValue = 0;
            if (value >= 100)
            {
                // This inverts ChangeDisplayValue: 250% gives 150 * 2/3 + 200 = 300, and 40% gives
                // 80.
                newValue = (double)(value - 100) * (double)(2.0 / 3.0) + 200;
            }
            else
                newValue = (double)(value)*2;
            return Convert.ToInt32(newValue);
        }

        public event EventHandler ChangeValue;

        protected virtual void OnChangeValue(EventArgs e)
        {
            if (ChangeValue != null)
                ChangeValue(this, e);
        }



    }
}
