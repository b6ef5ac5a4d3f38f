/*
 * Exposes a list-search page that hands its form handling to a CSimpleListMagicForm built around
 * this page. It overrides both Ballon overloads with empty bodies, so calls to them write nothing
 * here.
 */
using System;
using PrireNor.Defs;
using PrireNor.Render;

namespace PrireNor.UI.WFBiz
{
    public class CSimpleListSearch : CSite
    {
        /// <summary>
        /// Event Handler for the Page Init
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnInit(System.EventArgs e)
        {

            base.OnInit(e);
        }

        /// <summary>
        /// A new CSimpleListMagicForm bound to this page is created on every call; no instance is
        /// cached.
        /// </summary>
        public override object GetMagicFormInstance()
        {
            return new CSimpleListMagicForm(this);
        }

        /// <summary>
        /// An empty override, so help titles and texts passed on this page produce no output.
        /// </summary>
        public override void Ballon(string sHelpTitle, string sHelpText)
        {
            //Nothigng is to be done here...
        }

        public override void Ballon(string sHelpTitle, string sHelpText, string sImage, int iHelpType)
        {
            //Nothigng is to be done here...
        }

    }
}
