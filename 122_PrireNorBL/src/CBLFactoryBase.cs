using PrireNor.BL.Item;
using PrireNor.BL.User;

namespace PrireNor.BL
{
    /// <summary>
    /// Creates the session's user and item objects for the web pages (042's CSite) and web
    /// services (072's CWebService).
    /// </summary>
    public class CBLFactoryBase
    {
        public static CBLFactoryBase getItemFactory()
        {
            return new CBLFactoryBase();
        }

        /// <summary>
        /// The user as the workflow pages use it; the kind of client and the connection name do
        /// not change it.
        /// </summary>
        public CUser CreateUser(EWFType wfType, string sADONET)
        {
            return new CUserWFBiz();
        }

        public CItem CreateItem(EWFType wfType, string sADONET)
        {
            return new CItemWFBiz();
        }
    }
}
