using System;
using System.Windows.Forms;

namespace PrireNor.PM.UI.Controls.Property.PAF
{
    public partial class PropertyParametersControl : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyParametersControl"/> class.
        /// </summary>
        public PropertyParametersControl() 
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Cleans this instance.
        /// </summary>
        public void Clean() 
        {
            // Only the parameter control is cleared. Subscribers of EditName and DeleteParameter
            // stay attached.
            this.genericParameterControl.Clean();
        }        
        #endregion

        #region Events

        #region Private Events

        /// <summary>
        /// Handles the Click event of the btnEdit control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            // The click is forwarded with this control as sender, so a handler can tell which
            // instance raised it.
            this.OnEditName(e);
        }

        /// <summary>
        /// Handles the Click event of the btnDelete control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            this.OnDeleteParameter(e);
        }

        void genericParameterControl_SizeChanged(object sender, EventArgs e)
        {
            // Only the height follows the parameter control, so this control grows and shrinks
            // with its content. The width is left as laid out.
            this.Height = genericParameterControl.Height;
        }
        #endregion

        #region Custom Events

        /// <summary>
        /// Occurs when the edit button is clicked.
        /// </summary>
        public event EventHandler EditName;

        /// <summary>
        /// Occurs when the delete button is clicked.
        /// </summary>
        public event EventHandler DeleteParameter;

        #endregion

        #region Event Invocators

        /// <summary>
        /// Raises the <see cref="EditName"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected virtual void OnEditName(EventArgs e)
        {
            // The event is null while nothing is subscribed, so a click with no handler does
            // nothing.
            if (EditName != null)
                EditName(this, e);
        }

        /// <summary>
        /// Raises the <see cref="DeleteParameter"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected virtual void OnDeleteParameter(EventArgs e)
        {
            if (DeleteParameter != null)
                DeleteParameter(this, e);
        }

        #endregion


        #endregion
    }
}
