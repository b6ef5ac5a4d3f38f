using System.Windows.Forms;

namespace PrireNor.PM.UI.Controls.Common
{
    /// <summary>
    /// Control to edit a labeled string
    /// </summary>
    public partial class StringControl : UserControl
    {
        /// <summary>
        /// Name of the Label
        /// </summary>
        public string LabelName
        {
            get { return lblLabelName.Text; }
            set { lblLabelName.Text = value; }
        }

        /// <summary>
        ///Text Property
        /// </summary>
        public override string Text
        {
            // Text is the editor's content, not the control's own caption. Setting it changes what
            // the user edits.
            get { return uteString.Text; }
            set { uteString.Text = value; }
        }

        /// <summary>
        /// Contructor of the Control
        /// </summary>
        public StringControl()
        {
            //initialize the components
            InitializeComponent();
        }

    }
}
