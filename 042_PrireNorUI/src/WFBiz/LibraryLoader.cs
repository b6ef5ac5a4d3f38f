/*
 * A startup task whose execute call has the rule context create its library loader. The business
 * environment service passed to the private constructor is stored in a field.
 */
namespace PrireNor.UI.WFBiz
{
    using System.Web.SessionState;
    using PrireNor.ComponentLibrary;
    using PrireNor.Defs.BAEnvironment;
    using PrireNor.UI.WFBiz.WorkPortal;
    
    internal class LibraryLoader: IStartTask
    {
        private PrireNor.Defs.BAEnvironment.IBusinessEnvironmentService _businessEnvironmentService;

        private LibraryLoader(IBusinessEnvironmentService businessEnvironmentService)
        {
            _businessEnvironmentService = businessEnvironmentService;
        }

        public void execute()
        {
            //load the library.
            CRuleContext.createLibraryLoader();
        }
    }
}
