using System;
using PrireNor.PM.BusinessEntities.Visio;
using PrireNor.PM.BusinessLogic.Visio.Export;
using PrireNor.PM.BusinessLogic.Visio.Import;

namespace PrireNor.PM.BusinessLogic.Visio
{
    /// <summary>
    /// Picks the exporter for the running Visio version and the importer for a stencil. The stencil's
    /// importer is told by the stencil name (the stencil family it names: basic flowchart, Frapu, ITP,
    /// Tomislav or iServer BPMN shapes); its mapping template comes from the stencil mapping resource.
    /// </summary>
    public class VisioFactory
    {
        private static readonly VisioFactory _instance = new VisioFactory();

        private VisioFactory()
        {
        }

        public static VisioFactory Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Visio 2010 gets its own exporter; 2002 to 2007 share one. Any other version is refused.
        /// </summary>
        public Exporter CreateExporter(VisioVersion visioVersion)
        {
            switch (visioVersion)
            {
                case VisioVersion.v2010:
                    return new Visio2010();
                case VisioVersion.v2002:
                case VisioVersion.v2003:
                case VisioVersion.v2007:
                    return new Visio20072003();
                default:
                    throw new VisioException(VisioExceptionType.VisioVersionNotSupported, visioVersion);
            }
        }

        /// <summary>
        /// The importer of the named stencil, with its mapping template. A stencil of no known family
        /// is refused before anything is loaded.
        /// </summary>
        public Importer CreateImporter(string stencilName)
        {
            Importer importer = CreateImporterFor(stencilName);
            if (importer == null)
            {
                throw new VisioException(VisioExceptionType.VisioStencilFileNotLoaded, stencilName);
            }

            StencilTemplate stencil = VisioManager.GetAllStencils().GetStencilTemplate(stencilName);
            if (stencil == null)
            {
                throw new VisioException(VisioExceptionType.VisioStencilFileNotLoaded, stencilName);
            }

            importer.Stencil = stencil;
            return importer;
        }

        private static Importer CreateImporterFor(string stencilName)
        {
            string name = (stencilName ?? string.Empty).ToLowerInvariant();
            if (name.Contains("flowchart")) return new BasicFlowChart();
            if (name.Contains("frapu")) return new FrapuBPMN();
            if (name.Contains("itp")) return new ITPProcessModeler();
            if (name.Contains("tomislav")) return new TomislavBPMN();
            if (name.Contains("iserver")) return new iServerBPMN();
            return null;
        }
    }
}
