/*
 * Describes metadata tables as objects. MetadataDbSchema is an ITableGroup that holds one public
 * field per table. Each table class derives from AppTableWithIdentity and passes its base
 * constructor a number, an upper-case name, a mixed-case name, TableContentType.Metadata and the
 * name of its identifier column. Each table also exposes a Columns object whose readonly string
 * fields hold the column names, reached as, for example, group.Assignee.Columns.IdRole. All
 * compiler warnings stay off from this line to the matching restore at the end.
 */
#pragma warning disable


using Vision.DA.AppTablesSchema;



namespace Vision.DA
{
    public partial class AppTables
    {
        public partial class MetadataDbSchema : ITableGroup
        {
             /// <summary>
             /// Every field here has an initializer, so constructing one MetadataDbSchema builds
             /// all of its table descriptors at once and none of these fields starts out null.
             /// Initializers within this class body run in textual order. The fields are public and
             /// not readonly, so code holding a group instance can assign a different descriptor to
             /// one of them, and only that instance sees the change.
             /// </summary>
             public AssignationRuleDbSchema AssignationRule = new AssignationRuleDbSchema();
             public AssigneeDbSchema Assignee = new AssigneeDbSchema();
             public FunctionalAreaPositionDbSchema FunctionalAreaPosition = new FunctionalAreaPositionDbSchema();
             public PhaseDbSchema Phase = new PhaseDbSchema();
             public SubProcMappingDbSchema SubProcMapping = new SubProcMappingDbSchema();
             public TaskDbSchema Task = new TaskDbSchema();
             public TaskEventDbSchema TaskEvent = new TaskEventDbSchema();
             public TransitionDbSchema Transition = new TransitionDbSchema();
             public TransitionConditionDbSchema TransitionCondition = new TransitionConditionDbSchema();
             public TransitionDiagramDbSchema TransitionDiagram = new TransitionDiagramDbSchema();
             public WorkflowDbSchema Workflow = new WorkflowDbSchema();
             public WorkFlowDefinitionDbSchema WorkFlowDefinition = new WorkFlowDefinitionDbSchema();
             public RenderTypeDbSchema RenderType = new RenderTypeDbSchema();
             public ApplicationDbSchema Application = new ApplicationDbSchema();
             public AreaDbSchema Area = new AreaDbSchema();
             public AttribDbSchema Attrib = new AttribDbSchema();
             public BizLetterDbSchema BizLetter = new BizLetterDbSchema();
             public BizRuleDbSchema BizRule = new BizRuleDbSchema();
             public CategoryDbSchema Category = new CategoryDbSchema();
             public EntityDbSchema Entity = new EntityDbSchema();
             public FactDbSchema Fact = new FactDbSchema();
             public FormDbSchema Form = new FormDbSchema();
             public FunctionalAreaDbSchema FunctionalArea = new FunctionalAreaDbSchema();
             public GlobalSettingsDbSchema GlobalSettings = new GlobalSettingsDbSchema();
             public HolidaySchemaDbSchema HolidaySchema = new HolidaySchemaDbSchema();
             public HolidaySchemaLocationDbSchema HolidaySchemaLocation = new HolidaySchemaLocationDbSchema();
             public HolidaySetDbSchema HolidaySet = new HolidaySetDbSchema();
             public LocationDbSchema Location = new LocationDbSchema();
             public MessageTemplateDbSchema MessageTemplate = new MessageTemplateDbSchema();
             public OrgDbSchema Org = new OrgDbSchema();
             public OrgPositionDbSchema OrgPosition = new OrgPositionDbSchema();
             public QueryFormDbSchema QueryForm = new QueryFormDbSchema();
             public RenderDbSchema Render = new RenderDbSchema();
             public RenderExDbSchema RenderEx = new RenderExDbSchema();
             public RenderGroupDbSchema RenderGroup = new RenderGroupDbSchema();
             public RenderTabDbSchema RenderTab = new RenderTabDbSchema();
             public RoleDbSchema Role = new RoleDbSchema();
             public RuleFamilyDbSchema RuleFamily = new RuleFamilyDbSchema();
             public SkillDbSchema Skill = new SkillDbSchema();
             public WfClassDbSchema WfClass = new WfClassDbSchema();
             public WfClassAccessDbSchema WfClassAccess = new WfClassAccessDbSchema();
             public WfConfigDbSchema WfConfig = new WfConfigDbSchema();
             public WfManagerRuleDbSchema WfManagerRule = new WfManagerRuleDbSchema();
             public WorkingTimeSchemaDbSchema WorkingTimeSchema = new WorkingTimeSchemaDbSchema();
             public WorkingTimeDataDbSchema WorkingTimeData = new WorkingTimeDataDbSchema();
             public WorkflowDependencyDbSchema WorkflowDependency = new WorkflowDependencyDbSchema();
             public EntityKeyDbSchema EntityKey = new EntityKeyDbSchema();
             public RuleParamDbSchema RuleParam = new RuleParamDbSchema();
             public AssemblyDbSchema Assembly = new AssemblyDbSchema();
             public AssemblyClassDbSchema AssemblyClass = new AssemblyClassDbSchema();
             public EntityExDbSchema EntityEx = new EntityExDbSchema();
             public AssigneeOperationDbSchema AssigneeOperation = new AssigneeOperationDbSchema();
             public AssigneeRuleDbSchema AssigneeRule = new AssigneeRuleDbSchema();
             public ComponentLibraryDbSchema ComponentLibrary = new ComponentLibraryDbSchema();
             public ERDiagramDbSchema ERDiagram = new ERDiagramDbSchema();
             public FormClassDbSchema FormClass = new FormClassDbSchema();
             public RenderActionDbSchema RenderAction = new RenderActionDbSchema();
             public RenderActionTargetDbSchema RenderActionTarget = new RenderActionTargetDbSchema();
             public RenderBehaviourDbSchema RenderBehaviour = new RenderBehaviourDbSchema();
             public RenderValidationDbSchema RenderValidation = new RenderValidationDbSchema();
             public RuleClassDbSchema RuleClass = new RuleClassDbSchema();
             public UserPropertyDbSchema UserProperty = new UserPropertyDbSchema();
             public CustomizedResultDbSchema CustomizedResult = new CustomizedResultDbSchema();
             public CustomizedResultColumnDbSchema CustomizedResultColumn = new CustomizedResultColumnDbSchema();
             public CasePathDbSchema CasePath = new CasePathDbSchema();
             public UserFieldDbSchema UserField = new UserFieldDbSchema();
             public BAUserGroupDbSchema BAUserGroup = new BAUserGroupDbSchema();
             public BAUserGroupFilterDbSchema BAUserGroupFilter = new BAUserGroupFilterDbSchema();
             public BAUserGroupConditionDbSchema BAUserGroupCondition = new BAUserGroupConditionDbSchema();
             public UserFieldAttributeTypeDbSchema UserFieldAttributeType = new UserFieldAttributeTypeDbSchema();
             public UserFieldParametersDbSchema UserFieldParameters = new UserFieldParametersDbSchema();
             public WfeScheduledRangeDbSchema WfeScheduledRange = new WfeScheduledRangeDbSchema();
             public WfeScheduledTimeRangeDbSchema WfeScheduledTimeRange = new WfeScheduledTimeRangeDbSchema();
             public WfeScheduledJobsDbSchema WfeScheduledJobs = new WfeScheduledJobsDbSchema();
             public CustomJobDbSchema CustomJob = new CustomJobDbSchema();
             public CustomJobStepDbSchema CustomJobStep = new CustomJobStepDbSchema();
             public CustomJobScheduleDbSchema CustomJobSchedule = new CustomJobScheduleDbSchema();
             public BAImplementationJSDbSchema BAImplementationJS = new BAImplementationJSDbSchema();
             public BAWPFileThemeDbSchema BAWPFileTheme = new BAWPFileThemeDbSchema();
             public AuthOptionDbSchema AuthOption = new AuthOptionDbSchema();
             public BizSequenceDbSchema BizSequence = new BizSequenceDbSchema();
             public RadicationNumberDbSchema RadicationNumber = new RadicationNumberDbSchema();
             public ExceptionTransitionDbSchema ExceptionTransition = new ExceptionTransitionDbSchema();
             public TaskPreconditionDbSchema TaskPrecondition = new TaskPreconditionDbSchema();
             public EntitySchemaDbSchema EntitySchema = new EntitySchemaDbSchema();
             public EntitySchemaXslDbSchema EntitySchemaXsl = new EntitySchemaXslDbSchema();
             public LDAPConfDbSchema LDAPConf = new LDAPConfDbSchema();
             public BAEnvParameterDbSchema BAEnvParameter = new BAEnvParameterDbSchema();
             public BasUserDbSchema BasUser = new BasUserDbSchema();
             public BATestCaseDbSchema BATestCase = new BATestCaseDbSchema();
             public BATestAssertionDbSchema BATestAssertion = new BATestAssertionDbSchema();
             public BATestAssertionDetailDbSchema BATestAssertionDetail = new BATestAssertionDetailDbSchema();
             public BaTestCaseTaskDbSchema BaTestCaseTask = new BaTestCaseTaskDbSchema();
             public BATestCaseTaskXMLDbSchema BATestCaseTaskXML = new BATestCaseTaskXMLDbSchema();
             public BATestPathDbSchema BATestPath = new BATestPathDbSchema();
             public BAEnvironmentDbSchema BAEnvironment = new BAEnvironmentDbSchema();
             /// <summary>
             /// Inside MetadataDbSchema the unqualified name System now binds to this field, not to
             /// the System namespace. Code added to this class that needs the namespace must write
             /// global::System.
             /// </summary>
             public SystemDbSchema System = new SystemDbSchema();
             public BABusinessParamValueDbSchema BABusinessParamValue = new BABusinessParamValueDbSchema();
             public BAEnvParameterValueDbSchema BAEnvParameterValue = new BAEnvParameterValueDbSchema();
             public DWMeasureDbSchema DWMeasure = new DWMeasureDbSchema();
             public DWReportDbSchema DWReport = new DWReportDbSchema();
             public DWMeasureQualifierDbSchema DWMeasureQualifier = new DWMeasureQualifierDbSchema();
             public BAScopeDefDbSchema BAScopeDef = new BAScopeDefDbSchema();
             public BAScopeItemDefDbSchema BAScopeItemDef = new BAScopeItemDefDbSchema();
             public BARepConfigurationDbSchema BARepConfiguration = new BARepConfigurationDbSchema();
             public BARepScheduleDbSchema BARepSchedule = new BARepScheduleDbSchema();
             public BAWPThemeDbSchema BAWPTheme = new BAWPThemeDbSchema();
             public BATestCaseExecutionDbSchema BATestCaseExecution = new BATestCaseExecutionDbSchema();
             public BADplProdBaselineDbSchema BADplProdBaseline = new BADplProdBaselineDbSchema();
             public BADplDevBaselineDbSchema BADplDevBaseline = new BADplDevBaselineDbSchema();
             public BADplProdToDevRebaseDbSchema BADplProdToDevRebase = new BADplProdToDevRebaseDbSchema();
             public BADplProdToDevMergeDbSchema BADplProdToDevMerge = new BADplProdToDevMergeDbSchema();
             public BADplyPackageDbSchema BADplyPackage = new BADplyPackageDbSchema();
             public BADplDevToProdDeliverDbSchema BADplDevToProdDeliver = new BADplDevToProdDeliverDbSchema();
             public BaDplyConfigDbSchema BaDplyConfig = new BaDplyConfigDbSchema();
             public BAEnvParamEntityExDbSchema BAEnvParamEntityEx = new BAEnvParamEntityExDbSchema();
             public BAEnvParamValueEntityExDbSchema BAEnvParamValueEntityEx = new BAEnvParamValueEntityExDbSchema();
             public EntityBizKeyDbSchema EntityBizKey = new EntityBizKeyDbSchema();
             public BAErrorCodeDbSchema BAErrorCode = new BAErrorCodeDbSchema();
             public BAPoolDbSchema BAPool = new BAPoolDbSchema();
             public BAInterfaceDbSchema BAInterface = new BAInterfaceDbSchema();
             public BAEnvParamIntDbSchema BAEnvParamInt = new BAEnvParamIntDbSchema();
             public BAEnvParamValueIntDbSchema BAEnvParamValueInt = new BAEnvParamValueIntDbSchema();
             public BAInterfaceInstanceDbSchema BAInterfaceInstance = new BAInterfaceInstanceDbSchema();
             public ProviderDbSchema Provider = new ProviderDbSchema();
             public BAEnvParamProviderDbSchema BAEnvParamProvider = new BAEnvParamProviderDbSchema();
             public BAEnvParamValueProviderDbSchema BAEnvParamValueProvider = new BAEnvParamValueProviderDbSchema();
             public DWDimensionDbSchema DWDimension = new DWDimensionDbSchema();
             public DWDimensionContextDbSchema DWDimensionContext = new DWDimensionContextDbSchema();
             public BATimeZoneDbSchema BATimeZone = new BATimeZoneDbSchema();
             public BAEnvParamIntFlagsDbSchema BAEnvParamIntFlags = new BAEnvParamIntFlagsDbSchema();
             public DWReportMeasureDbSchema DWReportMeasure = new DWReportMeasureDbSchema();
             public DWReportTabDbSchema DWReportTab = new DWReportTabDbSchema();
             public DWTabSlicerDbSchema DWTabSlicer = new DWTabSlicerDbSchema();
             public BAEnvParamProviderFlagsDbSchema BAEnvParamProviderFlags = new BAEnvParamProviderFlagsDbSchema();
             public BAEnvParamEntityExFlagsDbSchema BAEnvParamEntityExFlags = new BAEnvParamEntityExFlagsDbSchema();
             public LgEntityDataDbSchema LgEntityData = new LgEntityDataDbSchema();
             public LgEntityMetadataDbSchema LgEntityMetadata = new LgEntityMetadataDbSchema();
             public LgLanguageDbSchema LgLanguage = new LgLanguageDbSchema();
             public LgMdDataDbSchema LgMdData = new LgMdDataDbSchema();
             public LgResourceDbSchema LgResource = new LgResourceDbSchema();
             public LgResourceDataDbSchema LgResourceData = new LgResourceDataDbSchema();
             public BizLetterBindingDbSchema BizLetterBinding = new BizLetterBindingDbSchema();
             public BizLetterConditionDbSchema BizLetterCondition = new BizLetterConditionDbSchema();
             public MessageTemplateBindingDbSchema MessageTemplateBinding = new MessageTemplateBindingDbSchema();
             public MessageTemplateConditionDbSchema MessageTemplateCondition = new MessageTemplateConditionDbSchema();
             public GrDimensionDbSchema GrDimension = new GrDimensionDbSchema();
             public BAScheduleDbSchema BASchedule = new BAScheduleDbSchema();
             public BAInterfaceParamsDbSchema BAInterfaceParams = new BAInterfaceParamsDbSchema();
             public BAInterfaceErrorDbSchema BAInterfaceError = new BAInterfaceErrorDbSchema();
             public BAWfClass_EntityDbSchema BAWfClass_Entity = new BAWfClass_EntityDbSchema();
             public BACaseNoteDbSchema BACaseNote = new BACaseNoteDbSchema();
             public BACollabFolderDbSchema BACollabFolder = new BACollabFolderDbSchema();
             public BACollabProcessDbSchema BACollabProcess = new BACollabProcessDbSchema();
             public BACollabDiagramDbSchema BACollabDiagram = new BACollabDiagramDbSchema();
             public BAWfClassQueryFormDbSchema BAWfClassQueryForm = new BAWfClassQueryFormDbSchema();
             public BAPresActionDbSchema BAPresAction = new BAPresActionDbSchema();
             public BAExtAttValueDbSchema BAExtAttValue = new BAExtAttValueDbSchema();
             public BAProjectDbSchema BAProject = new BAProjectDbSchema();
             public BAECMRepParameterDbSchema BAECMRepParameter = new BAECMRepParameterDbSchema();
             public BAECMFolderParameterDbSchema BAECMFolderParameter = new BAECMFolderParameterDbSchema();
             public BAECMRepositoryDbSchema BAECMRepository = new BAECMRepositoryDbSchema();
             public BAECMFolderDbSchema BAECMFolder = new BAECMFolderDbSchema();
             public BAECMRepParameterValueDbSchema BAECMRepParameterValue = new BAECMRepParameterValueDbSchema();
             public BAECMFolderParameterValueDbSchema BAECMFolderParameterValue = new BAECMFolderParameterValueDbSchema();
             public BAECMMetadataDbSchema BAECMMetadata = new BAECMMetadataDbSchema();
             public BAECMAttribDbSchema BAECMAttrib = new BAECMAttribDbSchema();
             public BAMultiInstancePropertyDbSchema BAMultiInstanceProperty = new BAMultiInstancePropertyDbSchema();
             public BAMultiInstanceGroupDbSchema BAMultiInstanceGroup = new BAMultiInstanceGroupDbSchema();
             public BADplTemplateImportLogDbSchema BADplTemplateImportLog = new BADplTemplateImportLogDbSchema();
             public BABusinessParamDbSchema BABusinessParam = new BABusinessParamDbSchema();
             /// <summary>
             /// Each field in this list pairs a table name with a descriptor type of the same name
             /// plus the DbSchema suffix. Adding a table means adding both the descriptor class and
             /// a field here, or the group never creates it.
             /// </summary>
             public AuthenticationSubTypeDbSchema AuthenticationSubType = new AuthenticationSubTypeDbSchema();


            /// <summary>
            /// Descriptor for the AssignationRule table. Its shape is repeated by each table class
            /// that follows: a Columns instance, an internal constructor that forwards fixed values
            /// to AppTableWithIdentity, and a nested TableColumns holding the column names.
            /// </summary>
            public class AssignationRuleDbSchema : AppTableWithIdentity
            {
                /// <summary>
                /// Built together with the descriptor, so each table instance owns one TableColumns
                /// object. Its column names are readonly instance fields rather than const, so
                /// reading one needs an instance, and this field supplies it. Being readonly, the
                /// reference cannot be replaced after construction.
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Being internal, only code in this assembly can call this constructor, such as
                /// the field initializer above. It passes 3, "ASSIGNATIONRULE", "AssignationRule",
                /// TableContentType.Metadata and "idAssigRule". The last argument repeats the value
                /// of Columns.IdAssigRule, so changing one string without the other makes the base
                /// class and the column list disagree.
                /// </summary>
                internal AssignationRuleDbSchema() : base(3, "ASSIGNATIONRULE", "AssignationRule", TableContentType.Metadata, "idAssigRule")
                {
                }

                /// <summary>
                /// Each field holds the exact spelling of a column name, case included. Callers get
                /// these strings unchanged, so altering a value changes every name built from it.
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Same string that the constructor passes to the base class as the identifier
                    /// column.
                    /// </summary>
                    public readonly string IdAssigRule = "idAssigRule";
                    public readonly string IdTask = "idTask";
                    public readonly string IdAssigMethod = "idAssigMethod";
                    /// <summary>
                    /// The value "idRule" also appears as IdRule in Assignee's columns, so both
                    /// tables expose a column of that name.
                    /// </summary>
                    public readonly string IdRule = "idRule";
                    /// <summary>
                    /// This table, Assignee and FunctionalAreaPosition each carry one guid-prefixed
                    /// and one dply-prefixed column named after the table. Here those are
                    /// guidAssigRule and dplyAssigRule.
                    /// </summary>
                    public readonly string GuidAssigRule = "guidAssigRule";
                    public readonly string DplyAssigRule = "dplyAssigRule";
                    /// <summary>
                    /// The only column of this table whose name has none of the id, guid or dply
                    /// prefixes.
                    /// </summary>
                    public readonly string AssigRuleEnabled = "assigRuleEnabled";
                }
            }

            /// <summary>
            /// Descriptor for the Assignee table, built like AssignationRuleDbSchema with its own
            /// number, names and columns.
            /// </summary>
            public class AssigneeDbSchema : AppTableWithIdentity
            {
                /// <summary>
                /// One TableColumns object per Assignee descriptor, created with it and not
                /// reassignable.
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Passes 4, "ASSIGNEE", "Assignee", TableContentType.Metadata and "idAssignee".
                /// The identifier value matches Columns.IdAssignee below.
                /// </summary>
                internal AssigneeDbSchema() : base(4, "ASSIGNEE", "Assignee", TableContentType.Metadata, "idAssignee")
                {
                }

                /// <summary>
                /// Eleven column names. All but Include start with an id, guid or dply prefix.
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Matches the identifier column given to the base constructor.
                    /// </summary>
                    public readonly string IdAssignee = "idAssignee";
                    /// <summary>
                    /// Holds "idAssigRule", the same string as AssignationRule's identifier column
                    /// and its Columns.IdAssigRule. Code comparing the two gets equal values.
                    /// </summary>
                    public readonly string IdAssigRule = "idAssigRule";
                    /// <summary>
                    /// IdRole through IdLocation each hold a lower-case id prefix followed by the
                    /// same word as the field name. For example, IdPosition is "idPosition".
                    /// </summary>
                    public readonly string IdRole = "idRole";
                    public readonly string IdSkill = "idSkill";
                    public readonly string IdPosition = "idPosition";
                    public readonly string IdArea = "idArea";
                    public readonly string IdLocation = "idLocation";
                    /// <summary>
                    /// Same value, "idRule", as AssignationRule's IdRule column.
                    /// </summary>
                    public readonly string IdRule = "idRule";
                    /// <summary>
                    /// The only name in this list without an id, guid or dply prefix. Its value is
                    /// all lower case: "include".
                    /// </summary>
                    public readonly string Include = "include";
                    /// <summary>
                    /// Follows the guid-plus-table-name pattern, here "guidAssignee". DplyAssignee
                    /// below follows the dply form.
                    /// </summary>
                    public readonly string GuidAssignee = "guidAssignee";
                    public readonly string DplyAssignee = "dplyAssignee";
                }
            }

            /// <summary>
            /// Descriptor for the FunctionalAreaPosition table, built in the same way as the two
            /// table classes above.
            /// </summary>
            public class FunctionalAreaPositionDbSchema : AppTableWithIdentity
            {
                /// <summary>
                /// One TableColumns object per FunctionalAreaPosition descriptor, set once at
                /// construction.
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Passes 5, "FUNCTIONALAREAPOSITION", "FunctionalAreaPosition",
                /// TableContentType.Metadata and "idFunctionalAreaPosition". The identifier value
                /// equals Columns.IdFunctionalAreaPosition.
                /// </summary>
                internal FunctionalAreaPositionDbSchema() : base(5, "FUNCTIONALAREAPOSITION", "FunctionalAreaPosition", TableContentType.Metadata, "idFunctionalAreaPosition")
                {
                }

                /// <summary>
                /// Six column names. Two are id columns besides the identifier, one holds a diagram
                /// position, and two are the guid and dply columns.
                /// </summary>
                public class TableColumns
                {
                    public readonly string IdFunctionalAreaPosition = "idFunctionalAreaPosition";
                    /// <summary>
                    /// Holds "idFunctionalArea". The group also has a FunctionalArea field, and
                    /// this string follows the same id-plus-name spelling used for the identifier
                    /// columns here.
                    /// </summary>
                    public readonly string IdFunctionalArea = "idFunctionalArea";
                    /// <summary>
                    /// Holds "idWorkflow", spelled with a lower-case f, while WorkFlowDefinition
                    /// elsewhere in the group uses a capital F. The value must be used exactly as
                    /// written.
                    /// </summary>
                    public readonly string IdWorkflow = "idWorkflow";
                    /// <summary>
                    /// Unlike every other value in these lists, this one begins with a capital
                    /// letter: "DiagramYPos". Code that builds or compares names by case must use
                    /// it as written.
                    /// </summary>
                    public readonly string DiagramYPos = "DiagramYPos";
                    /// <summary>
                    /// Guid and dply columns for this table follow the same pattern as in
                    /// AssignationRule and Assignee.
                    /// </summary>
                    public readonly string GuidFunctionalAreaPosition = "guidFunctionalAreaPosition";
                    public readonly string DplyFunctionalAreaPosition = "dplyFunctionalAreaPosition";
                }
            }

            public partial class PhaseDbSchema : AppTableWithIdentity
            {
                /// <summary>
                /// As in the other table classes, Columns is created with each Phase descriptor and
                /// cannot be reassigned afterwards.
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Passes 6, "PHASE", "Phase", TableContentType.Metadata and "idPhase". This
                /// continues the run of 3, 4 and 5 used by the three table classes above, in their
                /// order of declaration.
                /// </summary>
                internal PhaseDbSchema() : base(6, "PHASE", "Phase", TableContentType.Metadata, "idPhase")
                {
                }
            }



        }



    }


}

#pragma warning restore
