/*
 * Adds nothing to CSite except a public m_sAppName field, which is never set here, and an empty
 * Load handler attached in the constructor.
 */
using PrireNor.Authorization;
using PrireNor.UI.WFBase;
using System;

namespace PrireNor.UI.WFBiz
{
    /// <summary>
    /// Summary description for CDefaultPage.
    /// </summary>
    public class CDefaultPage : CSite
    {
        #region Variables
        #endregion

        public string m_sAppName;

        public CDefaultPage()
            : base()
        {
            Load += Page_Load;
        }

        #region Page Load
        private void Page_Load(object sender, EventArgs e)
        {
        }
        #endregion Page Load
    }
}
