/*
 * Search page that renders through a CJSDialogMagicForm instead of the base magic form. It also
 * turns off help balloons: both Ballon overrides are empty, so calls to them write nothing.
 */
using PrireNor.Render;
using PrireNor.UI.WFBase;
using System;

namespace PrireNor.UI.WFBiz
{
    /// <summary>
    /// Summary description for CJoinSearch.
    /// </summary>
    public class CJoinSearch : CSite
    {
        #region Constructors

        public CJoinSearch()
        {
        }
        #endregion Constructors
        #region Behaviors
        #region Web Form Designer generated code

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        public override object GetMagicFormInstance()
        {
            return new CJSDialogMagicForm(this);
        }

        public override void Ballon(string sHelpTitle, string sHelpText)
        {
        }

        public override void Ballon(string sHelpTitle, string sHelpText, string sImage, int iHelpType)
        {
        }
        #endregion
        #endregion
    }
}
