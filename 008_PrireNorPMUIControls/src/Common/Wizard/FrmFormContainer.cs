/*
 * A form that holds a single CtrlFormContainer filling its client area, with size, text and layout
 * read from the form's resources. CFormContainerManager and CFormContainerManager2 create these
 * forms, set their icon from the incoming form and add forms through CtrlTabContainer.
 */
#region

using System.ComponentModel;
using PrireNor.PM.UI.Controls;
using DevComponents.DotNetBar;

#endregion

namespace PrireNor.PM.UI.Controls.Common.Wizard
{
    /// <summary>
    /// Summary description for FrmFormContainer.
    /// </summary>
    internal class FrmFormContainer : Office2007Form
    {
        /// <summary>
        /// Public so callers can add forms directly; CloseParentForm is set to true, so the tab
        /// control may close this form.
        /// </summary>
        public CtrlFormContainer CtrlTabContainer;

        #region Windows Form Designer


        public FrmFormContainer()
        {
            InitializeComponent();
        }

        #endregion

        #region Designer

        private Container components ;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmFormContainer));
            this.CtrlTabContainer = new CtrlFormContainer();
            this.SuspendLayout();
            // 
            // CtrlTabContainer
            // 
            resources.ApplyResources(this.CtrlTabContainer, "CtrlTabContainer");
            this.CtrlTabContainer.CloseParentForm = true;
            this.CtrlTabContainer.Name = "CtrlTabContainer";
            // 
            // FrmFormContainer
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.CtrlTabContainer);
            this.Name = "FrmFormContainer";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
