/*
 * Enumerates the catalog's object kinds as int values. Explicit numbers are mixed with implicit
 * runs, where each unassigned member is one more than the member above it. Within a run, order
 * therefore fixes the numbers, and inserting a member renumbers everything after it. Zero and the
 * two negative values go to NONE, All and DBBuild. Values fall into separate numeric blocks, and
 * declaration order often differs from numeric order.
 */
namespace Prirenor.Cloud.Catalog.RepositoryDefinition
{
    using System;

    public enum Objects
    {
        NONE = 0,

        /// <summary>
        /// DBBuild and All are below zero, so no positive run can reach them.
        /// </summary>
        DBBuild = -2,

        All = -1,

        /// <summary>
        /// Any reference to QueryForm raises a build warning with this message. Its value of 17
        /// directly follows Process at 16.
        /// </summary>
        [Obsolete("QueryForm is deprecated, please use Query instead.")]
        QueryForm = 17,

        /// <summary>
        /// Resource is the only member carrying the three hint attributes. Its value of 69 directly
        /// follows SubModule at 68.
        /// </summary>
        [DoesNotRequireMultilanguageParsersHint]
        [DoesNotRequireIndexParsersHint]
        [DoesNotRequireReferenceParsersHint]
        Resource = 69,

        /// <summary>
        /// UserField and UserGroup are declared early but valued 206 and 207, above TaskActions at
        /// 200.
        /// </summary>
        UserField = 206,

        UserGroup = 207,

        /// <summary>
        /// Starts an implicit run: ApplicationContainer is 2 and Authorization 3, up to Process at
        /// 16.
        /// </summary>
        Application = 1,

        ApplicationContainer,

        Authorization,

        MetadataAuthorization,

        MetadataAuthorizationConfiguration,

        MetadataAuthorizationUser,

        MetadataAuthorizationGroup,

        Entity,

        EntityContainer,

        Organization,

        Position,

        Role,

        Skill,

        WebPage,

        Policy,

        Process,

        /// <summary>
        /// Resumes at 19 after QueryForm's 17, leaving 18 unused; the run ends with Rule at 33.
        /// </summary>
        CaseNote = 19,

        ProcessClass,

        Vocabulary,

        PolicyDocumentation,

        PolicyVersion,

        BooleanExpression,

        Definition,

        Function,

        Context,

        Precondition,

        PolicyRule,

        RuleTable,

        DecisionTable,

        InternalFunction,

        Rule,

        /// <summary>
        /// Runs from 48 to SubModule at 68. Inserting a member here would push SubModule onto 69,
        /// the value of Resource.
        /// </summary>
        SoaService = 48,

        ActiveForm,

        Device,

        Fact,

        Form,

        FormClass,

        RenderDefinition,

        FormModelerMetadata,

        LayoutDefinition,

        UserfieldDescriptor,

        UserfieldRenderDefinition,

        UserfieldFile,

        UserfieldImageFile,

        Transition,

        System,

        Mapping,

        MappingResource,

        CollaborationControlObject,

        Language,

        Module,

        SubModule,

        /// <summary>
        /// Continues from 70 to PrirenorLocalization at 76, then CustomizedColumn at 77 and
        /// Location at 78.
        /// </summary>
        GlobalLanguageDefinition = 70,

        Connector,

        ConnectorConfiguration,

        ConnectorInstance,

        Globalization,

        Area,

        PrirenorLocalization,

        CustomizedColumn = 77,

        Location,

        /// <summary>
        /// Runs from 81 to ProcessQueryForm at 92.
        /// </summary>
        ScopeAttributes = 81,

        UserProperty,

        Query,

        QueryFormDefinition,

        Culture,

        XpathNodeDefinition,

        EntityForm,

        StartForm,

        Provider,

        Category,

        ProcessEntityRelation,

        ProcessQueryForm,

        /// <summary>
        /// SearchForm at 1000 and OfflineForm at 1001 stay below the block that starts at
        /// AuthorizationJson, 1003.
        /// </summary>
        SearchForm = 1000,

        OfflineForm,

        /// <summary>
        /// A three-member run from 100 to PropertiesDefinition at 102.
        /// </summary>
        Task = 100,

        ScopeItemDefinition,

        PropertiesDefinition,



        /// <summary>
        /// Takes 111 to 114. The two JSON members below are set explicitly to 5040 and 5041.
        /// </summary>
        DocumentTemplateBinding = 111,

        DocumentTemplate,

        DocumentTemplateMapping,

        DocumentTemplateBindingConfiguration,

        DocumentTemplatesBindingJson = 5040,

        DocumentTemplateJson = 5041,



        /// <summary>
        /// Takes 115 to 118, ending just below ProcessProperties at 119.
        /// </summary>
        Interface = 115,

        InterfaceResource,

        InterfaceEnvironment,

        InterfaceInstance,



        /// <summary>
        /// Runs from 119 to AssemblyClass at 136; 137 is left unused.
        /// </summary>
        ProcessProperties = 119,

        EntityAction,

        Workspace,

        CollaborationClass,

        Collaboration,

        ProcessOverridableProperties,

        FlowElement,

        FlowElementOverridableProperties,

        LockInfo,

        DiagramGraphicsInfo,

        ElementGraphicsInfo,

        Artifact,

        Lane,

        Milestone,

        MessageFlow,

        SimulationData,

        Assembly,

        AssemblyClass,

        /// <summary>
        /// Runs from 138 to Dimension at 159; 160 is skipped.
        /// </summary>
        SimulationScenario = 138,

        SimulationParameters,

        File,

        ExtendedAttribute,

        ExtendedAttributeOrder,

        ElementAttributeValues,

        PresentationAction,

        ProcessDocSettings,

        CustomArtifactType,

        ModelResource,

        ModelUser,

        PrintSettings,

        UserDocSettings,

        ModelUserPreferences,

        UserComment,

        CommentCategory,

        ProcessShortcut,

        ShortcutsClassification,

        MySearch,

        Template,

        ProcessTrigger,

        Dimension,

        /// <summary>
        /// Runs from 161 to DeploymentPackageSummary at 177.
        /// </summary>
        EntityConstructor = 161,

        DiagramModification,

        Icon,

        StakeholderSentence,

        StakeholderSentenceContext,

        UserToStakeholderRelation,

        ValueChainDiagramClass,

        ValueChainDiagram,

        ValueChainGroup,

        ValueChainProcess,

        ValueChainThumbnail,

        ObjectHistory,

        ValueChainOrder,

        FeatureConfiguration,

        ODataTemplate,

        WorkflowDependencies,

        DeploymentPackageSummary,

        TaskActions = 200,

        Authentication = 232,

        OAuth2ServerApplication = 234,

        BusinessConfiguration = 254,

        EnvironmentConfiguration = 255,

        /// <summary>
        /// Takes 260 to 264, and the RPA members then take 270 to 278.
        /// </summary>
        InterfaceConnector = 260,

        InterfaceConnectorSystem,

        InterfaceActionInstance,

        InterfaceConnectorSystemEnvironments,

        InterfaceConnectorPackage,

        InterfaceRpaConnection = 270,

        InterfaceRpaUiPathProcess,

        InterfaceRpaUiPathProcessInstance,

        InterfaceBluePrismConnection,

        InterfaceBluePrismProcess,

        InterfaceBluePrismProcessInstance,

        InterfaceRpaAAConnection,

        InterfaceRpaAAQueue,

        InterfaceRpaAAQueueInstance,

        Theme = 300,

        JobScheduler = 406,

        /// <summary>
        /// Runs from 483 to ReplicatedEntityValue at 494.
        /// </summary>
        DataTrigger = 483,

        WorkCalendar,

        Holidays,

        VirtualCollection,

        Attribute,

        EntityValue,

        EntitySchema,

        EntitySchemaXsl,

        ERDiagram,

        Hint,

        DefaultFilter,

        ReplicatedEntityValue,

        Assignations = 3000,

        ActivityActions = 3100,

        CaseNumber = 3200,

        Sequence = 3210,

        /// <summary>
        /// Takes 4000 to ComponentLibraryTypes at 4003.
        /// </summary>
        BR_ComponentLibrary = 4000,

        BR_Rule,

        BR_RuleFamily,

        ComponentLibraryTypes,

        MessageTemplate = 5000,

        ExternalSystem,

        /// <summary>
        /// Resumes at 5003 after ExternalSystem at 5001, leaving 5002 unused.
        /// </summary>
        ECMRepository = 5003,

        ECMFolder,

        ECMContentType,

        DoNextOnWfCase = 5020,

        /// <summary>
        /// Declared here but valued 253, just below BusinessConfiguration at 254.
        /// </summary>
        LDAPConfiguration = 253,

        RecognitionTemplate = 5030,

        RecognitionImage,

        /// <summary>
        /// The Adhoc members take 500 to 507.
        /// </summary>
        AdhocProcess = 500,

        AdhocTask,

        AdhocDiagram,

        AdhocDataSchema,

        AdhocEntity,

        AdhocAuthorization,

        AdhocCollaboration,

        AdhocEmailDefinition,

        CloudDefaultEnvironment = 601,

        /// <summary>
        /// Several JSON members equal their plain counterpart plus 1000; for example,
        /// AuthorizationJson is 1003 against Authorization at 3, and PolicyJson is 1015 against
        /// Policy at 15.
        /// </summary>
        AuthorizationJson = 1003,

        StudioSecurity = 1004,

        MetadataAuthorizationJson = 1005,

        MetadataAuthorizationUserJson = 1006,

        MetadataAuthorizationGroupJson = 1007,

        PolicyJson = 1015,

        PolicyDocumentationJson = 1022,

        PolicyVersionJson = 1023,

        PreconditionJson = 1028,

        PolicyRuleJson = 1029,

        RuleTableJson = 1030,

        DecisionTableJson = 1031,

        /// <summary>
        /// VocabularyJson at 1021 lines up with Vocabulary at 21, and DefinitionJson at 1025 with
        /// Definition at 25. They are declared out of numeric order.
        /// </summary>
        VocabularyJson = 1021,

        DefinitionJson = 1025,

        ContextJson = 1027,

        MetadataUserPreferences = 1032,

        MetadataDeviceSpecificForms = 1033,

        AutoLoginManagementConsoleWeb = 7001,

        MaintenanceWindow,

        /// <summary>
        /// CollectorThresholds at 9001 is declared before the Site block, which starts at 8001.
        /// </summary>
        CollectorThresholds = 9001,

        /// <summary>
        /// Site starts a run from 8001 to SiteResource at 8009.
        /// </summary>
        Site = 8001,

        Page,

        PageMapping,

        Image,

        Publication,

        PublishedSite,

        PrirenorSitesProject,

        User,

        SiteResource
    }
}
