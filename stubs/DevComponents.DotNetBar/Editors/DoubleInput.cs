// Stand-in for DotNetBar's DevComponents.Editors.DoubleInput (DevComponents DotNetBar is not served by
// any registry): a WinForms NumericUpDown holding a double.
using System;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace DevComponents.Editors
{
    public class DoubleInput : NumericUpDown
    {
        private readonly ElementStyle _backgroundStyle = new ElementStyle();

        public DoubleInput()
        {
            DecimalPlaces = 2;
            Minimum = decimal.MinValue;
            Maximum = decimal.MaxValue;
        }

        public ElementStyle BackgroundStyle { get { return _backgroundStyle; } }
        public new double Increment { get { return (double)base.Increment; } set { base.Increment = (decimal)value; } }
        public double MinValue { get { return (double)Minimum; } set { Minimum = (decimal)value; } }
        public double MaxValue { get { return (double)Maximum; } set { Maximum = (decimal)value; } }
        public new double Value { get { return (double)base.Value; } set { base.Value = (decimal)value; } }
        /// <summary>
        /// Only stored; the arrows always show, unlike DotNetBar, which shows them only when this
        /// is true.
        /// </summary>
        public bool ShowUpDown { get; set; }
    }
}
