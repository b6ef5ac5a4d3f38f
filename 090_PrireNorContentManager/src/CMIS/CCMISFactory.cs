/*
 * Returns a new CCMISServices built from the given repository configuration.
 */
namespace PrireNor.ContentManager.CMIS
{
    class CCMISFactory
    {
        public static ICMISServices GetCMISService(CECMConfiguration Repository)
        {
            return new CCMISServices(Repository);
        }
    }
}
