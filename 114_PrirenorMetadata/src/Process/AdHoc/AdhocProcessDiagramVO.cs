using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// The diagram of a live process, as the modeler sends it.
    /// </summary>
    public class AdhocProcessDiagramVO
    {
        public Guid ProcessId { get; set; }

        public List<AdhocDiagramElement> Elements { get; set; }

        public AdhocCanvasDiagram Canvas { get; set; }
    }
}
