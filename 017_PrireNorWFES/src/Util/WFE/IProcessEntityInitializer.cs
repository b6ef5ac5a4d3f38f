/*
 * Creates a process entity instance at an xpath in the case scope.
 */
using PrireNor.PAL;

namespace PrireNor.WFES.Util.WFE
{
    public interface IProcessEntityInitializer
    {
        void CreateProcessEntityInstance(string processEntityXPath, int? processEnttiyId, IXPathable caseScope);
    }
}
