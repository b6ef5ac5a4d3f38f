using System;
using System.Windows.Forms;

namespace PrireNor.PM.UI.Controls.WelcomeScreen
{
    public partial class Links : UserControl
    {
        
		/// <summary>
		/// Raised by both the picture and the link of a tile, so handlers should not assume the
		/// type of sender or e.
		/// </summary>
		public event EventHandler Support;
		public event EventHandler SeeDemo;
		public event EventHandler LearnBpmn;

        #region Constructors

        /// <summary>
        /// Control default constructor
        /// </summary>
        public Links()
        {
			
			
			
            //Initialize component
			
            this.InitializeComponent();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Support link clicking handler
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void llSupport_LinkClicked(
            object sender,
            LinkLabelLinkClickedEventArgs e)
        {
			// Passes on the link label and its link-click args unchanged.
			OnSupport(sender, e);
            
        }

        /// <summary>
        /// See Demo link clicking handler
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void llDemo_LinkClicked(
            object sender,
            LinkLabelLinkClickedEventArgs e)
        {
			OnSeeDemo(sender, e);
            
        }

        /// <summary>
        /// Learn BPMN link clicking handler
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void llLearnBpmn_LinkClicked(
            object sender,
            LinkLabelLinkClickedEventArgs e)
        {            
			OnLearnBpmn(sender, e);
        }

        #endregion

        #region Event Triggers

		/// <summary>
		/// Also attached directly to the picture box Click in the designer, so the signature must
		/// stay compatible with EventHandler. Sender is the picture box or the link label.
		/// </summary>
		protected virtual void OnSupport(object sender, EventArgs e) 
		{
			// With no subscribers, a click does nothing.
			if(this.Support != null)
			    Support(sender, e);
		}

		protected virtual void OnSeeDemo(object sender, EventArgs e) 
		{
			if(this.SeeDemo != null)
			    SeeDemo(sender, e);
		}
		
		
		protected virtual void OnLearnBpmn(object sender, EventArgs e) 
		{
			if(this.LearnBpmn != null)
			    LearnBpmn(sender, e);
		}
		#endregion
    }
}
