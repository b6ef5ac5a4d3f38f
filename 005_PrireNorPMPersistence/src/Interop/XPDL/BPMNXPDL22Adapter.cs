using System.Collections.Generic;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;
using Microsoft.Practices.Unity;

using Activity = PrireNor.PM.BusinessEntities.BPMN20.Activity;
using Artifact = PrireNor.PM.BusinessEntities.BPMN20.Artifact;
using ArtifactAssociation = PrireNor.PM.BusinessEntities.BPMN20.Association;
using Event = PrireNor.PM.BusinessEntities.BPMN20.Event;
using Gateway = PrireNor.PM.BusinessEntities.BPMN20.Gateway;
using SequenceFlow = PrireNor.PM.BusinessEntities.BPMN20.SequenceFlow;
using Task = PrireNor.PM.BusinessEntities.BPMN20.Task;
using ApplicationType = PrireNor.PM.BusinessEntities.ApplicationType;

namespace PrireNor.PM.Persistence.Interop.XPDL
{

    /// <summary>
    ///     Class that adapts a BPMN diagram to a XPDL package
    /// </summary>
    public class BPMNXPDL22Adapter {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="BPMNXPDL22Adapter"/> class.
        /// </summary>
        public BPMNXPDL22Adapter() : this(ApplicationType.Outsider) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BPMNXPDL22Adapter"/> class.
        /// </summary>
        /// <param name="applicationType">Type of the application.</param>
        public BPMNXPDL22Adapter(ApplicationType applicationType)
            : this(applicationType, null, null, null, null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BPMNXPDL22Adapter"/> class.
        /// </summary>
        /// <param name="applicationType">Type of the application.</param>
        /// <param name="resources">Process resources.</param>
        public BPMNXPDL22Adapter(ApplicationType applicationType, List<Resource> resources)
            : this(applicationType, null, null, null, resources) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BPMNXPDL22Adapter"/> class.
        /// </summary>
        /// <param name="applicationType">Type of the application.</param>
        /// <param name="extendedAttributesHolder">The extended attributes holder.</param>
        public BPMNXPDL22Adapter(ApplicationType applicationType, ExtendedAttributesHolder<ElementType> extendedAttributesHolder)
            : this(applicationType, null, extendedAttributesHolder, null, null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BPMNXPDL22Adapter"/> class.
        /// </summary>
        /// <param name="applicationType">Type of the application.</param>
        /// <param name="extendedAttributesHolder">The extended attributes holder.</param>
        /// <param name="resources">Process resources.</param>
        public BPMNXPDL22Adapter(ApplicationType applicationType, ExtendedAttributesHolder<ElementType> extendedAttributesHolder, List<Resource> resources)
            : this(applicationType, null, extendedAttributesHolder, null, resources) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BPMNXPDL22Adapter"/> class.
        /// </summary>
        /// <param name="applicationType">Type of the application.</param>
        /// <param name="extendedAttributesHolder">The extended attributes holder.</param>
        /// <param name="customArtifactTypesCollection">The custom artifact types collection.</param>
        public BPMNXPDL22Adapter(ApplicationType applicationType, ExtendedAttributesHolder<ElementType> extendedAttributesHolder, CustomArtifactTypeCollection customArtifactTypesCollection)
            : this(applicationType, null, extendedAttributesHolder, customArtifactTypesCollection, null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BPMNXPDL22Adapter"/> class.
        /// </summary>
        /// <param name="applicationType">Type of the application.</param>
        /// <param name="extendedAttributesHolder">The extended attributes holder.</param>
        /// <param name="customArtifactTypesCollection">The custom artifact types collection.</param>
        /// <param name="resources">Process resources.</param>
        public BPMNXPDL22Adapter(ApplicationType applicationType, ExtendedAttributesHolder<ElementType> extendedAttributesHolder, CustomArtifactTypeCollection customArtifactTypesCollection, List<Resource> resources)
            : this(applicationType, null, extendedAttributesHolder, customArtifactTypesCollection, resources) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BPMNXPDL22Adapter"/> class.
        /// </summary>
        /// <param name="applicationType">Type of the application.</param>
        /// <param name="xpdlCompliant">if set to <c>true</c> [XPDL compliant].</param>
        /// <param name="extendedAttributesHolder">The extended attributes holder.</param>
        public BPMNXPDL22Adapter(ApplicationType applicationType, bool? xpdlCompliant, ExtendedAttributesHolder<ElementType> extendedAttributesHolder)
            : this(applicationType, xpdlCompliant, extendedAttributesHolder, null, null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BPMNXPDL22Adapter"/> class.
        /// </summary>
        /// <param name="applicationType">Type of the application.</param>
        /// <param name="xpdlCompliant">if set to <c>true</c> [XPDL compliant].</param>
        /// <param name="extendedAttributesHolder">The extended attributes holder.</param>
        /// <param name="resources">Process resources.</param>
        public BPMNXPDL22Adapter(ApplicationType applicationType, bool? xpdlCompliant, ExtendedAttributesHolder<ElementType> extendedAttributesHolder, List<Resource> resources)
            : this(applicationType, xpdlCompliant, extendedAttributesHolder, null, resources) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BPMNXPDL22Adapter"/> class.
        /// </summary>
        /// <param name="applicationType">Type of the application.</param>
        /// <param name="xpdlCompliant">if set to <c>true</c> [XPDL compliant].</param>
        /// <param name="extendedAttributesHolder">The extended attributes holder.</param>
        /// <param name="customArtifactTypesCollection">The custom artifact types collection.</param>
        /// <param name="resources">Process resources.</param>
        public BPMNXPDL22Adapter(ApplicationType applicationType, bool? xpdlCompliant, ExtendedAttributesHolder<ElementType> extendedAttributesHolder, CustomArtifactTypeCollection customArtifactTypesCollection, List<Resource> resources) {
            _applicationType = applicationType;
            _extendedAttributesHolder = extendedAttributesHolder;
            // A null compliance flag counts as false.
            _xpdlCompliant = xpdlCompliant ?? false;
            _customArtifactTypesCollection = customArtifactTypesCollection;
            _resources = resources;

            // Runs last because the container registrations take the fields assigned above.
            InitializeAdapters();
        }

        /// <summary>
        /// Creates a private container per adapter instance. The constructor values are handed to
        /// the helper types through injection.
        /// </summary>
        private void InitializeAdapters() {
            _container = new UnityContainer();
            // These registrations must come before the Resolve below, since Unity uses them when
            // it builds the dependency graph of CollaborationAdapter.
            _container.Configure<InjectedMembers>().ConfigureInjectionFor<XpdlCompliantFlag>(new InjectionConstructor(_xpdlCompliant));
            _container.Configure<InjectedMembers>().ConfigureInjectionFor<ExtendedAttributesAdapter>(new InjectionConstructor(_applicationType, _extendedAttributesHolder));
            // DependencyInjectionContainer wraps this same container, so helpers can resolve
            // further adapters with the same configuration.
            _container.Configure<InjectedMembers>().ConfigureInjectionFor<DependencyInjectionContainer>(new InjectionConstructor(_container));
            _container.Configure<InjectedMembers>().ConfigureInjectionFor<CustomArtifactTypes>(new InjectionConstructor(_customArtifactTypesCollection));
            _container.Configure<InjectedMembers>().ConfigureInjectionFor<BPMNXPDL22Adapters.Util.Resources>(new InjectionConstructor(_resources));
            // A container-controlled lifetime makes ElementIdAdapter a single instance within this
            // container, so every helper shares one id mapping for a load or persist.
            _container.RegisterType<ElementIdAdapter>(new ContainerControlledLifetimeManager());
            // Resolved once and reused for every load and persist on this instance.
            _collaborationAdapter = _container.Resolve<CollaborationAdapter>();
        }
        #endregion

        #region Fields
        private bool _xpdlCompliant;
        private ApplicationType _applicationType;
        private ExtendedAttributesHolder<ElementType> _extendedAttributesHolder;
        private List<Resource> _resources;
        private CustomArtifactTypeCollection _customArtifactTypesCollection;
        private IUnityContainer _container;
        private CollaborationAdapter _collaborationAdapter;
        #endregion

        #region Properties
        /// <summary>
        /// Gets a value indicating whether [XPDL compliant].
        /// </summary>
        /// <value><c>true</c> if [XPDL compliant]; otherwise, <c>false</c>.</value>
        public bool XpdlCompliant {
            get {
                return _xpdlCompliant;
            }
        }

        /// <summary>
        /// Gets the BPMN extended attributes.
        /// </summary>
        /// <value>The extended attributes.</value>
        public ExtendedAttributesHolder<ElementType> ExtendedAttributes {
            get {
                return _extendedAttributesHolder;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Creates the BPMN diagram from XPDL package.
        /// </summary>
        /// <param name="packageType">Type of the package.</param>
        /// <returns></returns>
        public Collaboration CreateBPMNDiagramFromXPDLPackage(PackageType packageType)
        {
            // The resources given to the constructor are passed here too, and may be null.
            return _collaborationAdapter.Load(packageType, _resources);
        }

        /// <summary>
        /// Persists the XPDL package from BPMN diagram.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <returns></returns>
        public PackageType PersistXPDLPackageFromBPMNDiagram(Collaboration diagram)
        {
            return _collaborationAdapter.Persist(diagram, _resources);
        }
        #endregion
    }
}
