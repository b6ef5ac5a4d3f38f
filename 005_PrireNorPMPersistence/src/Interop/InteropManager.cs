using System;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Interfaces;

namespace PrireNor.PM.Persistence.Interop
{
    /// <summary>
    /// Includes methods to import and export models to the desired format (BPMN, XPDL, etc)
    /// </summary>
    public class InteropManager
    {
        private InteropMode _interopMode;
        private InteropFactory _interopFactory;

        private ApplicationType _applicationType;
        private CustomArtifactTypeCollection _customArtifactTypeCollection;

        /// <summary>
        /// The factory is created lazily on first use of InteropFactory when none is given.
        /// </summary>
        public InteropManager(InteropMode interopMode)
        {
            _interopMode = interopMode;
        }

        public InteropManager(InteropMode interopMode, InteropFactory interopFactory)
        {
            _interopMode = interopMode;
            _interopFactory = interopFactory;
        }

        public InteropFactory InteropFactory
        {
            get
            {
                // Lazy creation means the factory set through the property, or passed to the
                // constructor, takes precedence over the default.
                if (_interopFactory == null)
                {
                    _interopFactory = new InteropFactory();
                }
                return _interopFactory;
            }
            set { _interopFactory = value; }
        }

        public InteropMode InteropMode
        {
            get { return _interopMode; }
            set { _interopMode = value; }
        }

        public ApplicationType ApplicationType
        {
            get { return _applicationType; }
            set { _applicationType = value; }
        }

        /// <summary>
        /// Write-only; import passes this value to the interop as is, including null when it was
        /// never set.
        /// </summary>
        public CustomArtifactTypeCollection CustomArtifactTypeCollection
        {
            set { _customArtifactTypeCollection = value; }
        }

        /// <summary>
        /// Import a diagram saved in the xpdl format
        /// </summary>
        /// <param name="importPath">The file path used as source to load the diagram</param>
        /// <param name="project">The diagram to fill with the xpdl information (Ex: the output diagram)</param>
        /// <returns>A collaboration with the imported information</returns>
        public Collaboration import(String importPath, DiagramModel project)
        {
            // A new interop is created for every call, so settings made on one import don't carry
            // over to the next.
            IInteropManager interop = InteropFactory.CreateInterop(_interopMode);
            interop.ApplicationType = _applicationType;
            interop.SetCustomArtifactTypes(_customArtifactTypeCollection);

            return interop.Import(importPath, project);
        }

        /// <summary>
        /// Method used to export the respective collaboration diagram to the specified output format.
        /// </summary>
        /// <param name="diagram">The input diagram to be exported</param>
        /// <param name="project">The system data to be exported (if any, else it is CAN be null)</param>
        /// <param name="exportPath"> The path that will be use to save the exported diagram</param>
        public void export(Collaboration diagram, DiagramModel project, String exportPath)
        {
            // Unlike import, export doesn't hand the application type or custom artifact types to
            // the interop.
            IInteropManager interop = InteropFactory.CreateInterop(_interopMode);
            interop.Export(project, exportPath, diagram);
        }

        /// <summary>
        /// Method used to export the respective collaboration diagram to the specified output format.
        /// </summary>
        /// <param name="project">The system data to be exported (if any, else it is CAN be null)</param>
        /// <param name="exportPath"> The path that will be use to save the exported diagram</param>
        public void export(DiagramModel project, String exportPath)
        {
            IInteropManager interop = InteropFactory.CreateInterop(_interopMode);
            interop.Export(project, exportPath);
        }
    }
}
