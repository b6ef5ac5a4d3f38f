using System;
using PrireNor.Defs;
using Prirenor.Metadata.Process.AdHoc;
using PrireNor.Web.Interfaces.AdhocProcesses.Model;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses
{
    /// <summary>Defines operations associated with live processes diagrams</summary>
    public interface ILiveProcessDiagramService
    {
        /// <summary>Returns the process diagram corresponding to the process</summary>
        /// <param name="processId">Process identifier where the diagram is required</param>
        /// <returns>A diagram</returns>
        AdhocDiagram GetProcessDiagram(Guid processId);

        /// <summary>Creates a new diagram to the process</summary>
        /// <param name="credential">Prirenor credential associated with the authenticated user</param>
        /// <param name="diagramVO">Diagram to create</param>
        void CreateOrUpdateDiagram(ICredential credential, AdhocProcessDiagramVO diagramVO);
    }
}
