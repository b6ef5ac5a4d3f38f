/*
 * Maps each catalog object type to the serializer that converts it, and returns that serializer on
 * request. The constructor creates one instance of each serializer kind and registers these shared
 * instances for many types. Every type mapped to the JSON string serializer therefore uses the
 * same object. A type with no registration falls back to the XML default serializer, which runs
 * the schema-driven parser chain.
 */
namespace Prirenor.MD.PersistenceServices.Catalog.Serialization
{
    #region Usings

    using Prirenor.Catalog;
    using Prirenor.Catalog.BackwardCompatibility.Interfaces;
    using Prirenor.Injection.Attributes;
    using Prirenor.MD.Catalog.Serialization;
    using Prirenor.MD.Persistence;
    using Prirenor.MD.PersistenceServices.Catalog.Serialization.Json;
    using System;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// Registered as the default implementation with singleton lifetime, so the registrations made
    /// in the constructor are built once and then reused.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class SerializerServicesManager : ISerializerServices
    {
        /// <summary>
        /// Keyed by the Objects value, with at most one serializer per type. It is created lazily
        /// through the Serializers property.
        /// </summary>
        private SortedList<Objects, ISerializer> _serializers;
        private IRepository _repository;

        private ISerializer _defaultSerializer;
        private ILocalizationManager _localizationManager;

        /// <summary>
        /// Initialize a new Instance of the <see cref="SerializerServicesManager"/> class
        /// </summary>
        /// <param name="repository">The repository object</param>
        public SerializerServicesManager(IRepository repository, IGlobalXPathParser globalXPathParser,ILocalizationManager localizationManager)
        {
            _repository = repository;
            _localizationManager = localizationManager;
            // Serves every type that has no entry in the map; GetSerializer returns it instead of
            // failing.
            _defaultSerializer = new XMLDefaultSerializer(_repository, globalXPathParser);
            JsonStringContentSerializer jsonStringContentSerializer = new JsonStringContentSerializer(_repository, globalXPathParser,_localizationManager);
            // The JSON string serializer and the default content serializer also take the
            // localization manager; the XML default serializer does not.
            DefaultContentSerializer defaultContentSerializer = new DefaultContentSerializer(_repository, globalXPathParser,_localizationManager);
            // The binary serializer is the only one built without the repository or the XPath
            // parser.
            BinarySerializer binarySerializer = new BinarySerializer();

            #region Register serializers

            // If a type is registered twice, it keeps whichever serializer was registered last.
            Register(Objects.Project, jsonStringContentSerializer);
            Register(Objects.Diagram, jsonStringContentSerializer);
            Register(Objects.SystemPrintableHtmlReport, jsonStringContentSerializer);
            Register(Objects.ProcessModel, jsonStringContentSerializer);

            // Presentation, Expression and Rule go to the default content serializer rather than
            // the JSON string one.
            Register(Objects.Presentation, defaultContentSerializer);
            Register(Objects.Expression, defaultContentSerializer);
            Register(Objects.Rule, defaultContentSerializer);

            // Image is the only type handled by the binary serializer.
            Register(Objects.Image, binarySerializer);

            Register(Objects.PublicForm, jsonStringContentSerializer);

            Register(Objects.Web, jsonStringContentSerializer);

            Register(Objects.Xslt, jsonStringContentSerializer);
            Register(Objects.Ws, jsonStringContentSerializer);
            Register(Objects.Json, jsonStringContentSerializer);

            Register(Objects.SystemMobileDevice, jsonStringContentSerializer);
            Register(Objects.SystemMobileArea, jsonStringContentSerializer);
            Register(Objects.SystemMobileAction, jsonStringContentSerializer);
            Register(Objects.ActionForm, jsonStringContentSerializer);
            Register(Objects.Connector, jsonStringContentSerializer);
            Register(Objects.ConnectorVersion, jsonStringContentSerializer);
            Register(Objects.SystemMobileMenu, jsonStringContentSerializer);

            Register(Objects.HumanWorkflow, jsonStringContentSerializer);
            Register(Objects.HumanWorkflowConfiguration, jsonStringContentSerializer);
            Register(Objects.HumanWorkflowImportation, jsonStringContentSerializer);
            Register(Objects.HumanWorkflowIncomingInformation, jsonStringContentSerializer);
            Register(Objects.HumanWorkflowMaskDefinition, jsonStringContentSerializer);
            Register(Objects.HumanWorkflowOutgoingInformation, jsonStringContentSerializer);

            Register(Objects.ApplicationEvent, jsonStringContentSerializer);
            Register(Objects.StatisticsReport, jsonStringContentSerializer);
            Register(Objects.ListTemplate, jsonStringContentSerializer);
            Register(Objects.KpiIndicator, jsonStringContentSerializer);
            Register(Objects.KpiTemplate, jsonStringContentSerializer);

            // HumanWorkflow is already registered above with the same instance, so this call
            // replaces the entry with an identical one.
            Register(Objects.HumanWorkflow, jsonStringContentSerializer);

            Register(Objects.Catalog, jsonStringContentSerializer);
            Register(Objects.WidgetToken, jsonStringContentSerializer);
            Register(Objects.WidgetExtension, jsonStringContentSerializer);
            Register(Objects.WidgetLibrary, jsonStringContentSerializer);
            Register(Objects.WidgetLibraryVersion, jsonStringContentSerializer);
            Register(Objects.WorkdayServices, jsonStringContentSerializer);
            Register(Objects.WorkdayServicesConfiguration, jsonStringContentSerializer);
            Register(Objects.Colorbar, jsonStringContentSerializer);
            Register(Objects.SchedulerTemplate, jsonStringContentSerializer);
            Register(Objects.Dashboard, jsonStringContentSerializer);

            Register(Objects.Nav, jsonStringContentSerializer);
            Register(Objects.Business, jsonStringContentSerializer);
            Register(Objects.NodUndo, jsonStringContentSerializer);
            Register(Objects.SystemWizard, jsonStringContentSerializer);
            Register(Objects.Theme, jsonStringContentSerializer);
            Register(Objects.Stakeholder, jsonStringContentSerializer);
            Register(Objects.StakeholderConfiguration, jsonStringContentSerializer);
            Register(Objects.Portal, jsonStringContentSerializer);
            Register(Objects.Template, jsonStringContentSerializer);
            Register(Objects.Entity, jsonStringContentSerializer);
            Register(Objects.Library, jsonStringContentSerializer);
            Register(Objects.Attribute, jsonStringContentSerializer);
            Register(Objects.Process, jsonStringContentSerializer);
            #endregion
        }

        /// <summary>
        /// Creates the list on first access, so the Register calls in the constructor never find a
        /// null field.
        /// </summary>
        private SortedList<Objects, ISerializer> Serializers
        {
            get
            {
                if (_serializers == null)
                    _serializers = new SortedList<Objects, ISerializer>();

                return _serializers;
            }
        }

        /// <summary>
        /// Registra un serializador en para un tipo especifico.
        /// </summary>
        /// <param name="type">El tipo del objeto a serializar por el serializador enviado</param>
        /// <param name="serializer">El serializador</param>
        public void Register(Objects type, ISerializer serializer)
        {
            // A null serializer is refused with an exception before the map is touched, so
            // GetSerializer never returns null for a registered entry.
            if (serializer == null)
                throw new NullReferenceException("type");

            // SortedList.Add throws on a key that already exists, so an existing key is
            // overwritten through the indexer instead.
            if (!Serializers.ContainsKey(type))
            {
                Serializers.Add(type, serializer);
            }
            else
            {
                Serializers[type] = serializer;
            }
        }

        /// <summary>
        /// Método que devuelve el serializador dado el tipo del catalogo.
        /// </summary>
        /// <param name="type">El tipo solicitado</param>
        /// <returns></returns>
        public ISerializer GetSerializer(Objects type)
        {
            // For example, a type that was never passed to Register gets the XMLDefaultSerializer
            // built in the constructor.
            if (!Serializers.ContainsKey(type))
                return _defaultSerializer;

            // The key is known to exist here, so the indexer cannot throw KeyNotFoundException.
            return Serializers[type];
        }
    }
}
