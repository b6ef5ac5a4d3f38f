/*
 * Returns the process list for a credential and a version string for that list.
 */
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    public interface IProcessListManager
    {
        string GetProcessListVersion(ICredential credential);
        string GetProcessList(ICredential credential);
    }
}
