/*
 * Contract that lists the embedded processes for a credential, or returns the single one selected
 * by a process parameter.
 */
using System.Collections.Generic;
using PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses;
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal interface ICaseIdentifierService
    {
        List<EmbeddedProcessesItem> GetEmbeddedProcesses(ICredential credential);
        EmbeddedProcessesItem GetEmbeddedProcess(ICredential credential, ProcessParameter parameter);
    }
}
