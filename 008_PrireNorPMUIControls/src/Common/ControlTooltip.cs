using System.Windows.Forms;

namespace PrireNor.PM.UI.Controls.Common
{
    /// <summary>
    /// Tooltip of one control: once Control is set, the control shows Text when the mouse rests on it.
    /// </summary>
    public class ControlTooltip
    {
        private readonly ToolTip _toolTip = new ToolTip();
        private Control _control;
        private string _text;

        /// <summary>
        /// Appearance of the tip and of its title; kept for the callers, the WinForms tip draws
        /// with the system colours.
        /// </summary>
        public Infragistics.Win.Appearance Appearance { get; } = new Infragistics.Win.Appearance();

        public Infragistics.Win.Appearance ToolTipTitleAppearance { get; } = new Infragistics.Win.Appearance();

        public bool UseAppStyling { get; set; }

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                if (_control != null) _toolTip.SetToolTip(_control, _text);
            }
        }

        public Control Control
        {
            get { return _control; }
            set
            {
                if (_control != null) _toolTip.SetToolTip(_control, null);
                _control = value;
                if (_control != null) _toolTip.SetToolTip(_control, _text);
            }
        }
    }
}
