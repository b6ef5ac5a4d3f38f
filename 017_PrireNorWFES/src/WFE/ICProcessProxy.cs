/*
 * Loads the Process definition for a workflow class id using the caller's credential.
 */
using PrireNor.WFES.ProcessEngine.Entities;
using Prirenor.DA;
using PrireNor.Defs;
using Prirenor.Metadata.ProcessEngine;
using PrireNor.PALII;

namespace PrireNor.WFES.WFE
{
    internal interface ICProcessProxy
    {
        Process GetProcess(int idWfClass, ICredential credential);
    }
}
