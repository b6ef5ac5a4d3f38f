/*
 * Error page whose message fills the localized InvalidSessionError_Message template with the
 * loggedUserName value as {0} and the currentUserName value as {1}.
 */
using PrireNor.UI.WFBase;
using System;

namespace PrireNor.UI.WFBiz
{
    public class CInvalidSessionError : CSite
    {
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
        }

        public virtual string GetErrorMessage()
        {
            return String.Format(CResourceManager.RM.GetString("InvalidSessionError_Message"), A.ReadQFString("loggedUserName"), A.ReadQFString("currentUserName"));
        }
    }
}
