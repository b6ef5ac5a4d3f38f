/*
 * Describes the application's database tables as a tree of objects reached from one shared
 * AppTables.Instance. That instance holds four groups (Constant, Metadata, Data, Log), and the
 * Constant group holds one schema object per table. Each table object passes five values to its
 * AppTableWithSinglePk base: a number, an uppercase physical name, a display name, a content type
 * and the name of its single primary-key column. It also exposes a Columns object whose readonly
 * string fields give the column names. The whole tree is built by field initializers during
 * AppTables' static initialization, next to a static Factory of type
 * AppTablesSchema.AppTablesFactory.
 */
namespace Vision.DA 
{
    /// <summary>
    /// This class aggregates info for BD Application tables definition, used by AppTable
    /// to generate to SQL statements based on the type of BD existing in the server deployment.
    /// This class contains de BD table and column names.
    /// </summary>
    public partial class AppTables
    {
        /// <summary>
        /// Field initializers run before the empty private constructor body, so all four group
        /// objects already exist by the time Instance is assigned.
        /// </summary>
        public ConstantDbSchema Constant = new ConstantDbSchema();
        public MetadataDbSchema Metadata = new MetadataDbSchema();
        public DataDbSchema Data = new DataDbSchema();
        public LogDbSchema Log = new LogDbSchema();

        /// <summary>
        /// Private, so code outside AppTables cannot create another AppTables object; callers reach
        /// the groups through Instance.
        /// </summary>
        private AppTables()
        {
        }

        /// <summary>
        /// Static field initializers run in textual order, so Factory is assigned before Instance
        /// is constructed. Keeping this line above Instance means Factory is already non-null while
        /// the group and table objects are being built.
        /// </summary>
        public static readonly AppTablesSchema.AppTablesFactory Factory = new AppTablesSchema.AppTablesFactory();

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static readonly AppTables Instance = new AppTables();

        /// <summary>
        /// Groups table constants in this class.
        /// </summary>
        public partial class ConstantDbSchema : AppTablesSchema.ITableGroup
        {
            /// <summary>
            /// Reports the group's kind as Constant. Every table class declared in this group also
            /// passes TableContentType.Constant to its base, so the group and its tables report the
            /// same kind.
            /// </summary>
            public AppTablesSchema.TableContentType ContentType
            {
                get { return AppTablesSchema.TableContentType.Constant; }
            }

            /// <summary>
            /// Each field in this list is created once when ConstantDbSchema is constructed, which
            /// happens once for the singleton's Constant group. The table constructors are
            /// internal, so code outside this assembly cannot create more table objects.
            /// </summary>
            public AlarmLapseModeDbSchema AlarmLapseMode = new AlarmLapseModeDbSchema();
            public AlarmRecurModeDbSchema AlarmRecurMode = new AlarmRecurModeDbSchema();
            public AlarmSendModeDbSchema AlarmSendMode = new AlarmSendModeDbSchema();
            public AllocPrincipleDbSchema AllocPrinciple = new AllocPrincipleDbSchema();
            public AssignationMethodDbSchema AssignationMethod = new AssignationMethodDbSchema();
            /// <summary>
            /// The field and display name use this spelling, while the physical name passed in its
            /// constructor is a different word.
            /// </summary>
            public PrirenorInfoDbSchema PrirenorInfo = new PrirenorInfoDbSchema();
            public CaseStateDbSchema CaseState = new CaseStateDbSchema();
            public EntLogOpTypeDbSchema EntLogOpType = new EntLogOpTypeDbSchema();
            public FactRelationTypeDbSchema FactRelationType = new FactRelationTypeDbSchema();
            public JobSchFrequencyDbSchema JobSchFrequency = new JobSchFrequencyDbSchema();
            public MultiInstanceExitModeDbSchema MultiInstanceExitMode = new MultiInstanceExitModeDbSchema();
            public OnEndStepDbSchema OnEndStep = new OnEndStepDbSchema();
            public PhaseTypeDbSchema PhaseType = new PhaseTypeDbSchema();
            public SchTypeDbSchema SchType = new SchTypeDbSchema();
            public SubProcMappingTypeDbSchema SubProcMappingType = new SubProcMappingTypeDbSchema();
            public SubProcTypeDbSchema SubProcType = new SubProcTypeDbSchema();
            public TaskEventTypeDbSchema TaskEventType = new TaskEventTypeDbSchema();
            public TaskTypeDbSchema TaskType = new TaskTypeDbSchema();
            public WeekDayDbSchema WeekDay = new WeekDayDbSchema();
            public WfAccessTypeDbSchema WfAccessType = new WfAccessTypeDbSchema();
            public WorkItemStateDbSchema WorkItemState = new WorkItemStateDbSchema();
            /// <summary>
            /// Its constructor passes a mixed-case key, so lookups by key need the exact spelling
            /// held in Columns.IdPrireNorTables.
            /// </summary>
            public BAPrirenorTablesDbSchema BAPrirenorTables = new BAPrirenorTablesDbSchema();
            public RuleTypeDbSchema RuleType = new RuleTypeDbSchema();
            public RuleDataTypeDbSchema RuleDataType = new RuleDataTypeDbSchema();
            public BAStrongDependRelDbSchema BAStrongDependRel = new BAStrongDependRelDbSchema();
            public EnvironmentTypeDbSchema EnvironmentType = new EnvironmentTypeDbSchema();
            public JobTypeDbSchema JobType = new JobTypeDbSchema();
            public RuleOperatorDbSchema RuleOperator = new RuleOperatorDbSchema();
            public UserPropertyTypeDbSchema UserPropertyType = new UserPropertyTypeDbSchema();
            public BAWPfilePathDbSchema BAWPfilePath = new BAWPfilePathDbSchema();
            public AuthenticationTypeDbSchema AuthenticationType = new AuthenticationTypeDbSchema();
            public AuthEventSubTypeDbSchema AuthEventSubType = new AuthEventSubTypeDbSchema();
            public AuthEventTypeDbSchema AuthEventType = new AuthEventTypeDbSchema();
            public TransitionTypeDbSchema TransitionType = new TransitionTypeDbSchema();
            public BAAssignationLogTypeDbSchema BAAssignationLogType = new BAAssignationLogTypeDbSchema();
            public BATestAssertionTypeDbSchema BATestAssertionType = new BATestAssertionTypeDbSchema();
            public FormTypeDbSchema FormType = new FormTypeDbSchema();
            public ClassTypeDbSchema ClassType = new ClassTypeDbSchema();
            public DWEvaluationTypeDbSchema DWEvaluationType = new DWEvaluationTypeDbSchema();
            public BARuleCategoryDbSchema BARuleCategory = new BARuleCategoryDbSchema();
            public BADplEnvOptionDbSchema BADplEnvOption = new BADplEnvOptionDbSchema();
            public FactLogOpTypeDbSchema FactLogOpType = new FactLogOpTypeDbSchema();
            public BAInterfaceTypeDbSchema BAInterfaceType = new BAInterfaceTypeDbSchema();
            public TaskSubTypeDbSchema TaskSubType = new TaskSubTypeDbSchema();
            public SchedRunningStateDbSchema SchedRunningState = new SchedRunningStateDbSchema();
            public LgMetadataDbSchema LgMetadata = new LgMetadataDbSchema();
            public UserAuthHistoryDbSchema UserAuthHistory = new UserAuthHistoryDbSchema();
            public BAScheduleObjTypeDbSchema BAScheduleObjType = new BAScheduleObjTypeDbSchema();
            public GrReportSetDbSchema GrReportSet = new GrReportSetDbSchema();
            public GrDate_Offset_TypeDbSchema GrDate_Offset_Type = new GrDate_Offset_TypeDbSchema();
            public BAUnicodeExceptionDbSchema BAUnicodeException = new BAUnicodeExceptionDbSchema();
            public BACaseAccessTypeDbSchema BACaseAccessType = new BACaseAccessTypeDbSchema();
            public BAPrirenorTableLogTypeDbSchema BAPrirenorTableLogType = new BAPrirenorTableLogTypeDbSchema();
            public CommentCategoryDbSchema CommentCategory = new CommentCategoryDbSchema();

            /// <summary>
            /// Sets the pattern repeated by every table class below: a readonly Columns object,
            /// plus an internal constructor that hands a number, names, content type and key column
            /// to the base.
            /// </summary>
            public class AlarmLapseModeDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Readonly, so this reference cannot be reassigned after construction, and each
                /// table object owns its own TableColumns instance.
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Passes number 15, physical name ALARMLAPSEMODE (the display name uppercased) and
                /// key idLapseMode. That key is the same text as Columns.IdLapseMode, but the two
                /// are separate literals and must be edited together.
                /// </summary>
                internal AlarmLapseModeDbSchema()
                    : base(15, "ALARMLAPSEMODE", "AlarmLapseMode", AppTablesSchema.TableContentType.Constant, "idLapseMode")
                {
                }

                /// <summary>
                /// Column names are instance readonly fields rather than constants, so they are
                /// read through the object, as in Instance.Constant.AlarmLapseMode.Columns.LmName.
                /// </summary>
                public class TableColumns
                {
                    /// <summary>
                    /// Key column; its value repeats the fifth argument given to the base
                    /// constructor.
                    /// </summary>
                    public readonly string IdLapseMode = "idLapseMode";
                    public readonly string LmName = "lmName";
                }
            }

            public class AlarmRecurModeDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 16, one above the previous table. Across this file the numbers rise in
                /// declaration order and no two tables share one.
                /// </summary>
                internal AlarmRecurModeDbSchema()
                    : base(16, "ALARMRECURMODE", "AlarmRecurMode", AppTablesSchema.TableContentType.Constant, "idAlarmRecurMode")
                {
                }

                public class TableColumns
                {
                    public readonly string IdAlarmRecurMode = "idAlarmRecurMode";
                    public readonly string ArmName = "armName";
                }
            }

            public class AlarmSendModeDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 17; key idAlarmSendMode matches Columns.IdAlarmSendMode exactly,
                /// including case.
                /// </summary>
                internal AlarmSendModeDbSchema()
                    : base(17, "ALARMSENDMODE", "AlarmSendMode", AppTablesSchema.TableContentType.Constant, "idAlarmSendMode")
                {
                }

                public class TableColumns
                {
                    public readonly string IdAlarmSendMode = "idAlarmSendMode";
                    public readonly string AsmName = "asmName";
                }
            }

            public class AllocPrincipleDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 18. The next table jumps to 20, so the numbers are ascending but not
                /// consecutive.
                /// </summary>
                internal AllocPrincipleDbSchema()
                    : base(18, "ALLOCPRINCIPLE", "AllocPrinciple", AppTablesSchema.TableContentType.Constant, "idAllocPrinciple")
                {
                }

                public class TableColumns
                {
                    public readonly string IdAllocPrinciple = "idAllocPrinciple";
                    public readonly string AprinName = "aprinName";
                }
            }

            public class AssignationMethodDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 20. The key idAssigMethod is shorter than the display name, so it cannot
                /// be built from the display name and must be copied from Columns.IdAssigMethod.
                /// </summary>
                internal AssignationMethodDbSchema()
                    : base(20, "ASSIGNATIONMETHOD", "AssignationMethod", AppTablesSchema.TableContentType.Constant, "idAssigMethod")
                {
                }

                public class TableColumns
                {
                    public readonly string IdAssigMethod = "idAssigMethod";
                    public readonly string AssigMethodName = "assigMethodName";
                }
            }

            public class PrirenorInfoDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 21. Unlike most tables, the key BAInfo has no id prefix, and the physical
                /// name is not the display name uppercased, so neither string can be derived from
                /// the display name.
                /// </summary>
                internal PrirenorInfoDbSchema()
                    : base(21, "BIZAGIINFO", "PrirenorInfo", AppTablesSchema.TableContentType.Constant, "BAInfo")
                {
                }

                public class TableColumns
                {
                    /// <summary>
                    /// Key column; its text is the same as the key passed to the base constructor.
                    /// </summary>
                    public readonly string BAInfo = "BAInfo";
                    public readonly string BAValue = "BAValue";
                }
            }

            public class CaseStateDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 23 follows 21, skipping one number; key idCaseState matches
                /// Columns.IdCaseState.
                /// </summary>
                internal CaseStateDbSchema()
                    : base(23, "CASESTATE", "CaseState", AppTablesSchema.TableContentType.Constant, "idCaseState")
                {
                }

                public class TableColumns
                {
                    public readonly string IdCaseState = "idCaseState";
                    public readonly string CsName = "csName";
                }
            }

            public class EntLogOpTypeDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 24. The key starts with lowercase id, while the name column
                /// EntLogOpTypeName starts with an uppercase letter; the strings are passed exactly
                /// as written, so that case is kept.
                /// </summary>
                internal EntLogOpTypeDbSchema()
                    : base(24, "ENTLOGOPTYPE", "EntLogOpType", AppTablesSchema.TableContentType.Constant, "idEntLogOpType")
                {
                }

                public class TableColumns
                {
                    public readonly string IdEntLogOpType = "idEntLogOpType";
                    /// <summary>
                    /// Capitalised unlike most name columns in this group, such as csName above.
                    /// </summary>
                    public readonly string EntLogOpTypeName = "EntLogOpTypeName";
                }
            }

            public class FactRelationTypeDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 25; key idFactRelationType, with a name column that is also capitalised.
                /// </summary>
                internal FactRelationTypeDbSchema()
                    : base(25, "FACTRELATIONTYPE", "FactRelationType", AppTablesSchema.TableContentType.Constant, "idFactRelationType")
                {
                }

                public class TableColumns
                {
                    public readonly string IdFactRelationType = "idFactRelationType";
                    public readonly string FactRelationTypeName = "FactRelationTypeName";
                }
            }

            public class JobSchFrequencyDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 26; key idJobSchFrequency matches Columns.IdJobSchFrequency.
                /// </summary>
                internal JobSchFrequencyDbSchema()
                    : base(26, "JOBSCHFREQUENCY", "JobSchFrequency", AppTablesSchema.TableContentType.Constant, "idJobSchFrequency")
                {
                }

                public class TableColumns
                {
                    public readonly string IdJobSchFrequency = "idJobSchFrequency";
                    public readonly string JsfName = "jsfName";
                }
            }

            public class MultiInstanceExitModeDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 27. This is the longest physical name in the group and is passed whole as
                /// MULTIINSTANCEEXITMODE.
                /// </summary>
                internal MultiInstanceExitModeDbSchema()
                    : base(27, "MULTIINSTANCEEXITMODE", "MultiInstanceExitMode", AppTablesSchema.TableContentType.Constant, "idMultiInstanceExitMode")
                {
                }

                public class TableColumns
                {
                    public readonly string IdMultiInstanceExitMode = "idMultiInstanceExitMode";
                    /// <summary>
                    /// Field MiEmName maps to miEmName; the field name is the column text with its
                    /// first letter raised.
                    /// </summary>
                    public readonly string MiEmName = "miEmName";
                }
            }

            public class OnEndStepDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 28; key idOnEndStep.
                /// </summary>
                internal OnEndStepDbSchema()
                    : base(28, "ONENDSTEP", "OnEndStep", AppTablesSchema.TableContentType.Constant, "idOnEndStep")
                {
                }

                public class TableColumns
                {
                    public readonly string IdOnEndStep = "idOnEndStep";
                    public readonly string OesName = "oesName";
                }
            }

            public class PhaseTypeDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 29; the next table uses 31, skipping 30.
                /// </summary>
                internal PhaseTypeDbSchema()
                    : base(29, "PHASETYPE", "PhaseType", AppTablesSchema.TableContentType.Constant, "idPhaseType")
                {
                }

                public class TableColumns
                {
                    public readonly string IdPhaseType = "idPhaseType";
                    public readonly string PhaseTypeName = "phaseTypeName";
                }
            }

            public class SchTypeDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 31; key idSchType matches Columns.IdSchType.
                /// </summary>
                internal SchTypeDbSchema()
                    : base(31, "SCHTYPE", "SchType", AppTablesSchema.TableContentType.Constant, "idSchType")
                {
                }

                public class TableColumns
                {
                    public readonly string IdSchType = "idSchType";
                    public readonly string SchtName = "schtName";
                }
            }

            public class SubProcMappingTypeDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 32; key idSubProcMappingType.
                /// </summary>
                internal SubProcMappingTypeDbSchema()
                    : base(32, "SUBPROCMAPPINGTYPE", "SubProcMappingType", AppTablesSchema.TableContentType.Constant, "idSubProcMappingType")
                {
                }

                public class TableColumns
                {
                    public readonly string IdSubProcMappingType = "idSubProcMappingType";
                    public readonly string SpmtName = "spmtName";
                }
            }

            public class SubProcTypeDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 33; key idSubProcType.
                /// </summary>
                internal SubProcTypeDbSchema()
                    : base(33, "SUBPROCTYPE", "SubProcType", AppTablesSchema.TableContentType.Constant, "idSubProcType")
                {
                }

                public class TableColumns
                {
                    public readonly string IdSubProcType = "idSubProcType";
                    public readonly string SptName = "sptName";
                }
            }

            public class TaskEventTypeDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 34; key idTaskEventType.
                /// </summary>
                internal TaskEventTypeDbSchema()
                    : base(34, "TASKEVENTTYPE", "TaskEventType", AppTablesSchema.TableContentType.Constant, "idTaskEventType")
                {
                }

                public class TableColumns
                {
                    public readonly string IdTaskEventType = "idTaskEventType";
                    /// <summary>
                    /// The name column here does not end in Name, unlike most tables in this group.
                    /// </summary>
                    public readonly string TskEvType = "tskEvType";
                }
            }

            public class TaskTypeDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 35; key idTaskType.
                /// </summary>
                internal TaskTypeDbSchema()
                    : base(35, "TASKTYPE", "TaskType", AppTablesSchema.TableContentType.Constant, "idTaskType")
                {
                }

                public class TableColumns
                {
                    public readonly string IdTaskType = "idTaskType";
                    public readonly string TskTpName = "tskTpName";
                }
            }

            public class WeekDayDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 36; key idWeekDay, with a capitalised name column WeekDayName.
                /// </summary>
                internal WeekDayDbSchema()
                    : base(36, "WEEKDAY", "WeekDay", AppTablesSchema.TableContentType.Constant, "idWeekDay")
                {
                }

                public class TableColumns
                {
                    public readonly string IdWeekDay = "idWeekDay";
                    public readonly string WeekDayName = "WeekDayName";
                }
            }

            public class WfAccessTypeDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 37. The key idwfAccessType has a lowercase w, and Columns.IdwfAccessType
                /// keeps that case, so a match that depends on case needs that exact text.
                /// </summary>
                internal WfAccessTypeDbSchema()
                    : base(37, "WFACCESSTYPE", "WfAccessType", AppTablesSchema.TableContentType.Constant, "idwfAccessType")
                {
                }

                public class TableColumns
                {
                    public readonly string IdwfAccessType = "idwfAccessType";
                    public readonly string WfAccessTypeName = "wfAccessTypeName";
                }
            }

            public class WorkItemStateDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 39 follows 37, skipping 38; key idWorkItemState.
                /// </summary>
                internal WorkItemStateDbSchema()
                    : base(39, "WORKITEMSTATE", "WorkItemState", AppTablesSchema.TableContentType.Constant, "idWorkItemState")
                {
                }

                public class TableColumns
                {
                    public readonly string IdWorkItemState = "idWorkItemState";
                    public readonly string WiName = "wiName";
                }
            }

            public class BAPrirenorTablesDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// As with PrirenorInfo, the physical name differs from the display name. The key
                /// mixes case and must match Columns.IdPrireNorTables character for character.
                /// </summary>
                internal BAPrirenorTablesDbSchema()
                    : base(129, "BABIZAGITABLES", "BAPrirenorTables", AppTablesSchema.TableContentType.Constant, "idPrireNorTables")
                {
                }

                /// <summary>
                /// Fifteen columns, more than most tables here. Their case is mixed:
                /// IsDeploymentTable and IsRoot start uppercase while the rest start lowercase, and
                /// each string is used exactly as written.
                /// </summary>
                public class TableColumns
                {
                    public readonly string IdPrireNorTables = "idPrireNorTables";
                    public readonly string TableName = "tableName";
                    public readonly string GenerateNewVersion = "generateNewVersion";
                    public readonly string CopyWfClass = "copyWfClass";
                    public readonly string CopyWfClassGenGUID = "copyWfClassGenGUID";
                    public readonly string PrireNorType = "prireNorType";
                    public readonly string GuidColumnName = "guidColumnName";
                    public readonly string IsUserTable = "isUserTable";
                    public readonly string DisplayNameTable = "displayNameTable";
                    public readonly string HasIdentity = "hasIdentity";
                    public readonly string IsDeploymentTable = "IsDeploymentTable";
                    public readonly string IsRoot = "IsRoot";
                    /// <summary>
                    /// pkColumnName and pkname below are two distinct columns with separate fields;
                    /// they are not aliases of each other.
                    /// </summary>
                    public readonly string PkColumnName = "pkColumnName";
                    public readonly string Ordinal = "ordinal";
                    public readonly string Pkname = "pkname";
                }
            }

            public class RuleTypeDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 132 follows 129, so the numbers here are far from the earlier run that
                /// ends at 39.
                /// </summary>
                internal RuleTypeDbSchema()
                    : base(132, "RULETYPE", "RuleType", AppTablesSchema.TableContentType.Constant, "idRuleType")
                {
                }

                public class TableColumns
                {
                    public readonly string IdRuleType = "idRuleType";
                    public readonly string RuleTypeName = "ruleTypeName";
                }
            }

            public class RuleDataTypeDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 133; key idRuleDataType, with a short name column rdtName.
                /// </summary>
                internal RuleDataTypeDbSchema()
                    : base(133, "RULEDATATYPE", "RuleDataType", AppTablesSchema.TableContentType.Constant, "idRuleDataType")
                {
                }

                public class TableColumns
                {
                    public readonly string IdRuleDataType = "idRuleDataType";
                    public readonly string RdtName = "rdtName";
                }
            }

            public class BAStrongDependRelDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 138. Only idBAStrongDependRel is passed as the key. Columns whose names
                /// mention primary or foreign keys are ordinary data columns of this table, not its
                /// own key.
                /// </summary>
                internal BAStrongDependRelDbSchema()
                    : base(138, "BASTRONGDEPENDREL", "BAStrongDependRel", AppTablesSchema.TableContentType.Constant, "idBAStrongDependRel")
                {
                }

                /// <summary>
                /// Twelve columns. Pairs such as TablePrimaryKey and ColumnPrimaryKey, or
                /// TableForeignKey and ColumnForeignKey, are separate fields with their own
                /// strings.
                /// </summary>
                public class TableColumns
                {
                    public readonly string IdBAStrongDependRel = "idBAStrongDependRel";
                    public readonly string StartTable = "startTable";
                    public readonly string IncludeDependency = "includeDependency";
                    public readonly string DeleteDependency = "deleteDependency";
                    public readonly string IgnoreIncludeDependency = "ignoreIncludeDependency";
                    public readonly string IgnoreDeleteDependency = "ignoreDeleteDependency";
                    public readonly string TablePrimaryKey = "tablePrimaryKey";
                    public readonly string ColumnPrimaryKey = "columnPrimaryKey";
                    public readonly string TableForeignKey = "tableForeignKey";
                    public readonly string ColumnForeignKey = "columnForeignKey";
                    public readonly string NameForeignKey = "nameForeignKey";
                    public readonly string NamePrimaryKey = "namePrimaryKey";
                }
            }

            public class EnvironmentTypeDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 139. The key idEnvType is abbreviated relative to the display name, and
                /// it matches Columns.IdEnvType.
                /// </summary>
                internal EnvironmentTypeDbSchema()
                    : base(139, "ENVIRONMENTTYPE", "EnvironmentType", AppTablesSchema.TableContentType.Constant, "idEnvType")
                {
                }

                public class TableColumns
                {
                    public readonly string IdEnvType = "idEnvType";
                    public readonly string EnvTypeName = "envTypeName";
                }
            }

            public class JobTypeDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 140; key idJobType.
                /// </summary>
                internal JobTypeDbSchema()
                    : base(140, "JOBTYPE", "JobType", AppTablesSchema.TableContentType.Constant, "idJobType")
                {
                }

                public class TableColumns
                {
                    public readonly string IdJobType = "idJobType";
                    public readonly string JobTypeName = "jobTypeName";
                    /// <summary>
                    /// A third column besides the key and the name, so this table is one of the few
                    /// constant tables here with more than two columns.
                    /// </summary>
                    public readonly string JobTypeEnabled = "jobTypeEnabled";
                }
            }

            public class RuleOperatorDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 141; key idRuleOperator.
                /// </summary>
                internal RuleOperatorDbSchema()
                    : base(141, "RULEOPERATOR", "RuleOperator", AppTablesSchema.TableContentType.Constant, "idRuleOperator")
                {
                }

                public class TableColumns
                {
                    public readonly string IdRuleOperator = "idRuleOperator";
                    public readonly string RuleOperatorName = "ruleOperatorName";
                }
            }

            public class UserPropertyTypeDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 142. The key idUserPropertyType is the full name, while the name column
                /// uses the shorter userPropTypeName.
                /// </summary>
                internal UserPropertyTypeDbSchema()
                    : base(142, "USERPROPERTYTYPE", "UserPropertyType", AppTablesSchema.TableContentType.Constant, "idUserPropertyType")
                {
                }

                public class TableColumns
                {
                    public readonly string IdUserPropertyType = "idUserPropertyType";
                    public readonly string UserPropTypeName = "userPropTypeName";
                }
            }

            public partial class BAWPfilePathDbSchema : AppTablesSchema.AppTableWithSinglePk
            {
                /// <summary>
                /// Same readonly Columns pattern as the other tables; the TableColumns type it uses
                /// is not nested in this class body.
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Number 230, the highest in this group. The key idFilePath is not derived from
                /// the display name BAWPfilePath.
                /// </summary>
                internal BAWPfilePathDbSchema()
                    : base(230, "BAWPFILEPATH", "BAWPfilePath", AppTablesSchema.TableContentType.Constant, "idFilePath")
                {
                }
            }
        }

        /// <summary>
        /// Groups table metadata in this class.
        /// </summary>
        public partial class MetadataDbSchema 
        {
        }

        /// <summary>
        /// Groups commom-data part of workflow in this class.
        /// </summary>
        public partial class DataDbSchema
        {
        }

        /// <summary>
        /// Groups table log in this class.
        /// </summary>
        public partial class LogDbSchema
        {
        }
    }
}
