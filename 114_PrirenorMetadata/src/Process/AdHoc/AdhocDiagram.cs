using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// The diagram of a live (ad hoc) process (a child of the process): its elements and its canvas.
    /// </summary>
    public class AdhocDiagram : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.AdhocDiagram; }
        }

        public List<AdhocDiagramElement> Elements { get; set; }

        public AdhocCanvasDiagram Canvas { get; set; }
    }
}
