/*
 * Maps metadata tables to the exact column-name strings the database uses, with one nested schema
 * class per table, so callers read a name such as Columns.IdTask instead of repeating the literal
 * "idTask". Every schema class derives from AppTablesSchema.AppTableWithIdentity. Most also hold
 * one TableColumns instance in a Columns field and have an internal constructor that passes five
 * values to the base: a number, an upper-case table name, the same name in mixed case,
 * TableContentType.Metadata and a column string. No state is shared between schema instances, and
 * every column string is a readonly field fixed when its TableColumns object is built.
 */
namespace Vision.DA
{
    public partial class AppTables
    {
        /// <summary>
        /// Class that represents the tables that stores meta data 
        /// </summary>
        public partial class MetadataDbSchema : AppTablesSchema.ITableGroup
        {
            public partial class PhaseDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                /// <summary>
                /// Holds the phase table's column names as readonly instance fields, not constants,
                /// so a TableColumns object must be created before any name can be read; each
                /// member name is its value with a capital first letter, as IdPhase holds
                /// "idPhase".
                /// </summary>
                public class TableColumns
                {
                    //BA System Fields
                    public readonly string IdPhase = "idPhase";
                    public readonly string PhaseName = "phaseName";
                    public readonly string PhaseDisplayName = "phaseDisplayName";
                    public readonly string PhaseDescription = "phaseDescription";
                    public readonly string PhaseHelpText = "phaseHelpText";
                    /// <summary>
                    /// IdPhaseType and IdWorkflow name columns of this table whose strings equal
                    /// other schemas' fields; IdWorkflow's "idWorkflow" is the same string
                    /// WorkflowDbSchema passes as its last base argument.
                    /// </summary>
                    public readonly string IdPhaseType = "idPhaseType";
                    public readonly string IdWorkflow = "idWorkflow";
                    public readonly string GuidPhase = "guidPhase";
                    /// <summary>
                    /// Unlike the camel-case names around it, this value starts with a capital D,
                    /// so code that matches column names case-sensitively must use the string
                    /// exactly as written here.
                    /// </summary>
                    public readonly string DiagramXPos = "DiagramXPos";
                    /// <summary>
                    /// Every TableColumns class in this group has one guid-prefixed and one
                    /// dply-prefixed column named after its table, here guidPhase and dplyPhase.
                    /// </summary>
                    public readonly string DplyPhase = "dplyPhase";
                }
            }
            /// <summary>
            /// Schema for the SUBPROCMAPPING table; its constructor is internal, so only code in
            /// the same assembly can create an instance, which holds for every schema class below
            /// as well.
            /// </summary>
            public class SubProcMappingDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                /// <summary>
                /// Column names for the subprocess-mapping table: Direction, Source and Target
                /// carry no prefix, while IdTask holds the same string as TaskDbSchema's first
                /// column.
                /// </summary>
                public class TableColumns
                {
                    //BA System Fields

                    public readonly string IdSubProcMapping = "idSubProcMapping";
                    public readonly string Direction = "direction";
                    public readonly string Source = "source";
                    public readonly string Target = "target";
                    /// <summary>
                    /// Its value "idTask" equals TaskDbSchema.TableColumns.IdTask and the last base
                    /// argument of TaskDbSchema, so either constant yields the same column name.
                    /// </summary>
                    public readonly string IdTask = "idTask";
                    /// <summary>
                    /// The value spells "Subproc" with a lower-case p, unlike the class name, so
                    /// build this column name from the constant and not from the class name.
                    /// </summary>
                    public readonly string GuidSubprocMapping = "guidSubprocMapping";
                    public readonly string DplySubprocMapping = "dplySubprocMapping";
                }
                /// <summary>
                /// C# runs instance field initializers before the base constructor call, so Columns
                /// already refers to a TableColumns object while the base constructor runs, and it
                /// is never null afterwards because the field is readonly.
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 7, "SUBPROCMAPPING", "SubProcMapping", Metadata and "idSubProcMapping";
                /// in each constructor here the last argument equals the first string in its
                /// TableColumns and the second is the third in upper case.
                /// </summary>
                internal SubProcMappingDbSchema() : base(7, "SUBPROCMAPPING", "SubProcMapping", AppTablesSchema.TableContentType.Metadata, "idSubProcMapping") { }
            }
            /// <summary>
            /// Schema for the TASK table, the widest one in this group; its column strings are
            /// reused by the subprocess-mapping, task-event and transition-condition schemas.
            /// </summary>
            public class TaskDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                /// <summary>
                /// Several of these columns hold the same strings as other schemas' first columns,
                /// such as idWorkflow, idForm and idFunctionalArea, and idPhase matches
                /// PhaseDbSchema's IdPhase.
                /// </summary>
                public class TableColumns
                {
                    //BA System Fields

                    public readonly string IdTask = "idTask";
                    public readonly string TskName = "tskName";
                    public readonly string TskDisplayName = "tskDisplayName";
                    public readonly string TskDescription = "tskDescription";
                    public readonly string TskHelpText = "tskHelpText";
                    public readonly string TskDuration = "tskDuration";
                    public readonly string AllowReassign = "allowReassign";
                    public readonly string IdWorkflow = "idWorkflow";
                    public readonly string IdForm = "idForm";
                    public readonly string IdPhase = "idPhase";
                    public readonly string GuidTask = "guidTask";
                    public readonly string IdTaskType = "idTaskType";
                    public readonly string IdFunctionalArea = "idFunctionalArea";
                    public readonly string IdSubWfClass = "idSubWfClass";
                    public readonly string IdSubProcType = "idSubProcType";
                    public readonly string SendNotification = "sendNotification";
                    public readonly string TskCost = "tskCost";
                    public readonly string TskPriority = "tskPriority";
                    public readonly string TskWaitDelay = "tskWaitDelay";
                    public readonly string IdSubProcMappingTypeI = "idSubProcMappingTypeI";
                    public readonly string IdSubProcMappingTypeO = "idSubProcMappingTypeO";
                    /// <summary>
                    /// The four Diagram columns start with a capital D, as in PhaseDbSchema and
                    /// TransitionDbSchema; TransitionDbSchema uses the same four strings, so a
                    /// shared helper can take them from either schema.
                    /// </summary>
                    public readonly string DiagramXPos = "DiagramXPos";
                    public readonly string DiagramYPos = "DiagramYPos";
                    public readonly string DiagramWidth = "DiagramWidth";
                    public readonly string DiagramHeight = "DiagramHeight";
                    public readonly string TskLowTolerance = "tskLowTolerance";
                    public readonly string TskHighTolerance = "tskHighTolerance";
                    /// <summary>
                    /// The four IdMultiInstance columns form one group by prefix;
                    /// MultiInstanceXPath further down also names a multi-instance column but
                    /// carries no id prefix and starts with a capital M.
                    /// </summary>
                    public readonly string IdMultiInstanceFact = "idMultiInstanceFact";
                    public readonly string IdMultiInstanceGroupByAttrib = "idMultiInstanceGroupByAttrib";
                    public readonly string IdMultiInstanceExitMode = "idMultiInstanceExitMode";
                    public readonly string IdMultiInstanceExitRule = "idMultiInstanceExitRule";
                    /// <summary>
                    /// IdTaskToSync, IdCompensationTargetTask, IdTaskLinkTo and IdTaskLinkFrom each
                    /// hold a string that differs from "idTask", so each names its own column of
                    /// this table.
                    /// </summary>
                    public readonly string IdTaskToSync = "idTaskToSync";
                    public readonly string IsRollbackPoint = "isRollbackPoint";
                    public readonly string IdSubWorkflow = "idSubWorkflow";
                    public readonly string TskExtDuration = "tskExtDuration";
                    public readonly string SendAlarms = "sendAlarms";
                    public readonly string TskIsAsynchTask = "tskIsAsynchTask";
                    public readonly string TskNumberOfRetries = "tskNumberOfRetries";
                    public readonly string TskRetryInterval = "tskRetryInterval";
                    public readonly string TskShowFeedBack = "tskShowFeedBack";
                    public readonly string TskAsynchTimeout = "tskAsynchTimeout";
                    public readonly string TskCompensation = "tskCompensation";
                    public readonly string TskTransactional = "tskTransactional";
                    public readonly string TskEmbedded = "tskEmbedded";
                    public readonly string TskScopeEnabled = "tskScopeEnabled";
                    public readonly string IdScopeDef = "idScopeDef";
                    public readonly string TskSingleton = "tskSingleton";
                    public readonly string TskMultiple = "tskMultiple";
                    public readonly string DplyTask = "dplyTask";
                    public readonly string TskTimerEventDuration = "tskTimerEventDuration";
                    public readonly string TskExpanded = "tskExpanded";
                    public readonly string TskExpandedWidth = "tskExpandedWidth";
                    public readonly string TskExpandedHeight = "tskExpandedHeight";
                    public readonly string IdCompensationTargetTask = "idCompensationTargetTask";
                    public readonly string IdErrorCode = "idErrorCode";
                    public readonly string TskURLHelp = "tskURLHelp";
                    public readonly string IdTaskSubType = "idTaskSubType";
                    public readonly string IdTaskLinkTo = "idTaskLinkTo";
                    public readonly string IdTaskLinkFrom = "idTaskLinkFrom";
                    /// <summary>
                    /// Starts with a capital M, unlike the camel-case names around it;
                    /// case-sensitive lookups must use this exact string.
                    /// </summary>
                    public readonly string MultiInstanceXPath = "MultiInstanceXPath";
                    public readonly string IsThrow = "isThrow";
                    public readonly string IdTaskMessage = "idTaskMessage";
                    public readonly string IdTransitionMessage = "idTransitionMessage";
                    public readonly string IdCaseXPath = "idCaseXPath";
                    public readonly string IdMultiInstanceProperty = "idMultiInstanceProperty";
                    /// <summary>
                    /// TskMobileAccess has a counterpart named wfMobileAccess in WorkflowDbSchema;
                    /// the two strings differ, so they are separate columns.
                    /// </summary>
                    public readonly string TskMobileAccess = "tskMobileAccess";
                    public readonly string TskMessageAfterProcess = "tskMessageAfterProcess";
                    public readonly string TskAllowReleaseActivity = "tskAllowReleaseActivity";
                }
                /// <summary>
                /// One TableColumns object per TaskDbSchema instance; because the fields are
                /// readonly instance strings, callers read them through this field, as
                /// schema.Columns.TskName gives "tskName".
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 8 and "idTask"; no two constructors in this group pass the same number.
                /// </summary>
                internal TaskDbSchema() : base(8, "TASK", "Task", AppTablesSchema.TableContentType.Metadata, "idTask") { }
            }
            /// <summary>
            /// Schema for the TASKEVENT table, whose columns reference a task, a rule and several
            /// binding ids.
            /// </summary>
            public class TaskEventDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public class TableColumns
                {
                    //BA System Fields

                    public readonly string IdTaskEvent = "idTaskEvent";
                    /// <summary>
                    /// IdTask and IdRule hold the same strings as TaskDbSchema's and
                    /// BizRuleDbSchema's first columns, "idTask" and "idRule".
                    /// </summary>
                    public readonly string IdTask = "idTask";
                    public readonly string IdRule = "idRule";
                    public readonly string TskEvTime = "tskEvTime";
                    public readonly string IdTaskEventType = "idTaskEventType";
                    public readonly string TskEvOrder = "tskEvOrder";
                    public readonly string GuidTaskEvent = "guidTaskEvent";
                    /// <summary>
                    /// IdBAPolicy and IdBAPolicyVersion are kept as a pair; their strings differ
                    /// only by the Version suffix.
                    /// </summary>
                    public readonly string IdBAPolicy = "idBAPolicy";
                    public readonly string IdBAPolicyVersion = "idBAPolicyVersion";
                    public readonly string DplyTaskEvent = "dplyTaskEvent";
                    public readonly string IdInterfaceInstance = "idInterfaceInstance";
                    public readonly string IdBizLetterBinding = "idBizLetterBinding";
                    public readonly string IdMessageTemplateBinding = "idMessageTemplateBinding";
                    public readonly string TskEvEnabled = "tskEvEnabled";
                    public readonly string IdDocumentTemplateBinding = "idDocumentTemplateBinding";
                }
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 9 and "idTaskEvent", the string held by the first field of its
                /// TableColumns.
                /// </summary>
                internal TaskEventDbSchema() : base(9, "TASKEVENT", "TaskEvent", AppTablesSchema.TableContentType.Metadata, "idTaskEvent") { }
            }
            /// <summary>
            /// Schema for the TRANSITION table, which carries two task columns and the same four
            /// diagram columns as TaskDbSchema.
            /// </summary>
            public class TransitionDbSchema : AppTablesSchema.AppTableWithIdentity
            {

                public class TableColumns
                {
                    //BA System Fields

                    public readonly string IdTransition = "idTransition";
                    public readonly string TrName = "trName";
                    public readonly string TrDisplayName = "trDisplayName";
                    public readonly string TrDescription = "trDescription";
                    /// <summary>
                    /// IdTaskFrom and IdTaskTo hold "idTaskFrom" and "idTaskTo", not "idTask", so
                    /// they are two distinct columns of this table.
                    /// </summary>
                    public readonly string IdTaskFrom = "idTaskFrom";
                    public readonly string IdTaskTo = "idTaskTo";
                    public readonly string IdWorkflow = "idWorkflow";
                    public readonly string GuidTransition = "guidTransition";
                    public readonly string DiagramXPos = "DiagramXPos";
                    public readonly string DiagramYPos = "DiagramYPos";
                    public readonly string DiagramWidth = "DiagramWidth";
                    public readonly string DiagramHeight = "DiagramHeight";
                    public readonly string TrDefaultOption = "trDefaultOption";
                    public readonly string IdTransitionType = "idTransitionType";
                    public readonly string DplyTransition = "dplyTransition";
                    /// <summary>
                    /// TrStartPort and TrEndPort are paired like IdTaskFrom and IdTaskTo; swapping
                    /// the members changes which column is read without any compile error.
                    /// </summary>
                    public readonly string TrStartPort = "trStartPort";
                    public readonly string TrEndPort = "trEndPort";
                    /// <summary>
                    /// Holds the same string as TaskDbSchema.TableColumns.IdErrorCode,
                    /// "idErrorCode".
                    /// </summary>
                    public readonly string IdErrorCode = "idErrorCode";
                }
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 10 and "idTransition"; TransitionConditionDbSchema and
                /// TransitionDiagramDbSchema each have a column with this same string.
                /// </summary>
                internal TransitionDbSchema() : base(10, "TRANSITION", "Transition", AppTablesSchema.TableContentType.Metadata, "idTransition") { }
            }
            /// <summary>
            /// Schema for the TRANSITIONCONDITION table, which joins a task, a transition and a
            /// rule by their id strings.
            /// </summary>
            public class TransitionConditionDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public class TableColumns
                {
                    //BA System Fields

                    public readonly string IdTransitionCondition = "idTransitionCondition";
                    /// <summary>
                    /// IdTask, IdTransition and IdRule equal the first column strings of
                    /// TaskDbSchema, TransitionDbSchema and BizRuleDbSchema.
                    /// </summary>
                    public readonly string IdTask = "idTask";
                    public readonly string IdTransition = "idTransition";
                    public readonly string IdRule = "idRule";
                    public readonly string TcName = "tcName";
                    public readonly string TcDisplayName = "tcDisplayName";
                    /// <summary>
                    /// Named IsElse with the value "isElse"; the member keeps the Is prefix of the
                    /// string.
                    /// </summary>
                    public readonly string IsElse = "isElse";
                    public readonly string GuidTransitionCondition = "guidTransitionCondition";
                    public readonly string DplyTransitionCondition = "dplyTransitionCondition";
                }
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 11 and "idTransitionCondition".
                /// </summary>
                internal TransitionConditionDbSchema() : base(11, "TRANSITIONCONDITION", "TransitionCondition", AppTablesSchema.TableContentType.Metadata, "idTransitionCondition") { }
            }
            /// <summary>
            /// Schema for the TRANSITIONDIAGRAM table, holding per-transition diagram rows with an
            /// X, a Y and an order column.
            /// </summary>
            public class TransitionDiagramDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public class TableColumns
                {
                    //BA System Fields

                    public readonly string IdTransitionDiagram = "idTransitionDiagram";
                    public readonly string IdTransition = "idTransition";
                    public readonly string DiagramXPos = "DiagramXPos";
                    public readonly string DiagramYPos = "DiagramYPos";
                    /// <summary>
                    /// DiagramOrder starts with a capital D like the other Diagram columns, and it
                    /// appears only in this table.
                    /// </summary>
                    public readonly string DiagramOrder = "DiagramOrder";
                    public readonly string GuidTransitionDiagram = "guidTransitionDiagram";
                    public readonly string DplyTransitionDiagram = "dplyTransitionDiagram";
                }
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 12 and "idTransitionDiagram".
                /// </summary>
                internal TransitionDiagramDbSchema() : base(12, "TRANSITIONDIAGRAM", "TransitionDiagram", AppTablesSchema.TableContentType.Metadata, "idTransitionDiagram") { }
            }
            /// <summary>
            /// Schema for the WORKFLOW table; its first column string "idWorkflow" is reused by the
            /// phase, task, transition, workflow-definition and business-rule schemas.
            /// </summary>
            public class WorkflowDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public class TableColumns
                {
                    //BA System Fields

                    public readonly string IdWorkflow = "idWorkflow";
                    public readonly string WfActive = "wfActive";
                    public readonly string WfVersion = "wfVersion";
                    public readonly string WfDocument = "wfDocument";
                    public readonly string WfCreationDate = "wfCreationDate";
                    public readonly string WfEstimatedDuration = "wfEstimatedDuration";
                    /// <summary>
                    /// The member IdWFClass holds "idWFClass" with an upper-case WF, so this string
                    /// differs in case from the wf prefix of the other workflow columns.
                    /// </summary>
                    public readonly string IdWFClass = "idWFClass";
                    public readonly string GuidWorkflow = "guidWorkflow";
                    public readonly string WfLowTolerance = "wfLowTolerance";
                    public readonly string WfHighTolerance = "wfHighTolerance";
                    public readonly string WfExtEstimatedDuration = "wfExtEstimatedDuration";
                    public readonly string WfEnvironment = "wfEnvironment";
                    public readonly string IdScopeDef = "idScopeDef";
                    public readonly string WfSupportsScopes = "wfSupportsScopes";
                    public readonly string DplyWorkflow = "dplyWorkflow";
                    public readonly string WfImage = "wfImage";
                    public readonly string IdPool = "idPool";
                    /// <summary>
                    /// WfXPDL holds "wfXPDL" with the letters after wf in upper case, as written;
                    /// case-sensitive matching must keep that form.
                    /// </summary>
                    public readonly string WfXPDL = "wfXPDL";
                    public readonly string WfModelerCreationVersion = "wfModelerCreationVersion";
                    public readonly string WfModelerVersion = "wfModelerVersion";
                    public readonly string WfDocumentationSettings = "wfDocumentationSettings";
                    public readonly string WfCaseAccessType = "wfCaseAccessType";
                    public readonly string WfRenderVersion = "wfRenderVersion";
                    /// <summary>
                    /// FormsVersion holds "formsVersion", the same string as
                    /// EntityDbSchema.TableColumns.FormsVersion.
                    /// </summary>
                    public readonly string FormsVersion = "formsVersion";
                    public readonly string IdGlobalForm = "idGlobalForm";
                    public readonly string IdSummaryForm = "idSummaryForm";
                    public readonly string WfMobileAccess = "wfMobileAccess";
                    public readonly string AtRiskTime = "atRiskTime";

                }
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 13 and "idWorkflow", the same value as IdWorkflow above.
                /// </summary>
                internal WorkflowDbSchema() : base(13, "WORKFLOW", "Workflow", AppTablesSchema.TableContentType.Metadata, "idWorkflow") { }
            }
            /// <summary>
            /// Schema for the WORKFLOWDEFINITION table, whose columns link a definition file to a
            /// workflow and record check-out details.
            /// </summary>
            public class WorkFlowDefinitionDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public class TableColumns
                {
                    //BA System Fields

                    public readonly string IdWorkFlowDefinition = "idWorkFlowDefinition";
                    public readonly string IdWorkflow = "idWorkflow";
                    public readonly string WfdFile = "wfdFile";
                    /// <summary>
                    /// The five WfdCheckOut columns share one prefix; WfdCheckOut holds
                    /// "wfdCheckOut" and the others add User, Date, Folder and Machine.
                    /// </summary>
                    public readonly string WfdCheckOut = "wfdCheckOut";
                    public readonly string WfdCheckOutUser = "wfdCheckOutUser";
                    public readonly string WfdCheckOutDate = "wfdCheckOutDate";
                    public readonly string WfdCheckOutFolder = "wfdCheckOutFolder";
                    public readonly string WfdCheckOutMachine = "wfdCheckOutMachine";
                    /// <summary>
                    /// The value writes "Workflow" with a lower-case f while the class and the last
                    /// base argument use "WorkFlow", so this guid column name cannot be derived
                    /// from the class name.
                    /// </summary>
                    public readonly string GuidWorkflowDefinition = "guidWorkflowDefinition";
                    public readonly string DplyWorkflowDefinition = "dplyWorkflowDefinition";
                }
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 14 and "idWorkFlowDefinition", with an upper-case F that matches the
                /// first column string above.
                /// </summary>
                internal WorkFlowDefinitionDbSchema() : base(14, "WORKFLOWDEFINITION", "WorkFlowDefinition", AppTablesSchema.TableContentType.Metadata, "idWorkFlowDefinition") { }
            }
            /// <summary>
            /// Schema for the RENDERTYPE table; its first column, "rdrType", has no id prefix,
            /// unlike every other first column in this group.
            /// </summary>
            public class RenderTypeDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public class TableColumns
                {
                    //BA System Fields

                    public readonly string RdrType = "rdrType";
                    public readonly string RdrTypeName = "rdrTypeName";
                    public readonly string GuidRenderType = "guidRenderType";
                    public readonly string DplyRenderType = "dplyRenderType";
                    public readonly string IdUserField = "idUserField";
                    public readonly string XmlDefinitionTemplate = "xmlDefinitionTemplate";

                }
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 30 and "rdrType"; the numbers in this group are not consecutive, going
                /// from 14 here to 30 and then to 42.
                /// </summary>
                internal RenderTypeDbSchema() : base(30, "RENDERTYPE", "RenderType", AppTablesSchema.TableContentType.Metadata, "rdrType") { }
            }
            /// <summary>
            /// Schema for the APPLICATION table; CategoryDbSchema has a column with its first
            /// column string, "idApplication".
            /// </summary>
            public class ApplicationDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public class TableColumns
                {
                    //BA System Fields

                    public readonly string IdApplication = "idApplication";
                    public readonly string AppName = "appName";
                    public readonly string AppDisplayName = "appDisplayName";
                    public readonly string AppCreationDate = "appCreationDate";
                    public readonly string IdOrg = "idOrg";
                    public readonly string IdAllocPrinciple = "idAllocPrinciple";
                    public readonly string GuidApplication = "guidApplication";
                    public readonly string IdCustomizedResult = "idCustomizedResult";
                    public readonly string AppDescription = "appDescription";
                    public readonly string AppIcon = "appIcon";
                    public readonly string DplyApplication = "dplyApplication";
                    /// <summary>
                    /// IdEntityPV holds "idEntityPV"; its string differs from EntityDbSchema's
                    /// "idEnt", so it names a separate column.
                    /// </summary>
                    public readonly string IdEntityPV = "idEntityPV";
                }
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 42 and "idApplication".
                /// </summary>
                internal ApplicationDbSchema() : base(42, "APPLICATION", "Application", AppTablesSchema.TableContentType.Metadata, "idApplication") { }
            }
            /// <summary>
            /// Schema for the AREA table, with name, display name, description and a cost column.
            /// </summary>
            public class AreaDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                public class TableColumns
                {
                    //BA System Fields

                    public readonly string IdArea = "idArea";
                    public readonly string AreaName = "areaName";
                    public readonly string GuidArea = "guidArea";
                    public readonly string AreaDisplayName = "areaDisplayName";
                    public readonly string AreaDescription = "areaDescription";
                    public readonly string CostArea = "costArea";
                    public readonly string DplyArea = "dplyArea";
                }
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 43 and "idArea".
                /// </summary>
                internal AreaDbSchema() : base(43, "AREA", "Area", AppTablesSchema.TableContentType.Metadata, "idArea") { }
            }
            /// <summary>
            /// Schema for the ATTRIB table; each row's IdEnt column holds "idEnt", the same string
            /// as EntityDbSchema's first column.
            /// </summary>
            public class AttribDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                /// <summary>
                /// Columns schema
                /// </summary>
                public class TableColumns
                {
                    //BA System Fields

                    public readonly string IdAttrib = "idAttrib";
                    public readonly string AttribName = "attribName";
                    public readonly string AttribDisplayName = "attribDisplayName";
                    public readonly string AttribDescription = "attribDescription";
                    public readonly string AttribHelpText = "attribHelpText";
                    public readonly string AttribType = "attribType";
                    public readonly string AttribAttributeType = "attribAttributeType";
                    public readonly string AttribSrc = "attribSrc";
                    public readonly string IdEnt = "idEnt";
                    /// <summary>
                    /// IdEntRelated holds "idEntRelated", a separate column from IdEnt, and
                    /// IdCalcRule and IdConstraintRule hold strings that differ from
                    /// BizRuleDbSchema's "idRule".
                    /// </summary>
                    public readonly string IdEntRelated = "idEntRelated";
                    public readonly string IdCalcRule = "idCalcRule";
                    public readonly string IdConstraintRule = "idConstraintRule";
                    public readonly string GuidAttrib = "guidAttrib";
                    public readonly string AttribExtSrc = "attribExtSrc";
                    public readonly string AttribExclExtSrc = "attribExclExtSrc";
                    public readonly string AttribAutoExtSrc = "attribAutoExtSrc";
                    public readonly string DplyAttrib = "dplyAttrib";
                    public readonly string AttribDisplayOrder = "attribDisplayOrder";

                    public readonly string AttribSize = "attribSize";

                    /// <summary>
                    /// These five columns use PascalCase strings, such as "HasDefaultValue", unlike
                    /// the camel-case names above them, so their exact case matters to any
                    /// case-sensitive lookup.
                    /// </summary>
                    public readonly string HasDefaultValue = "HasDefaultValue";
                    public readonly string DefaultValue = "DefaultValue";
                    public readonly string DataType = "DataType";
                    public readonly string NumericPrecision = "NumericPrecision";
                    public readonly string NumericScale = "NumericScale";
                }
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 44 and "idAttrib".
                /// </summary>
                internal AttribDbSchema() : base(44, "ATTRIB", "Attrib", AppTablesSchema.TableContentType.Metadata, "idAttrib") { }
            }
            /// <summary>
            /// Schema for the BIZLETTER table, holding a template name and file plus a
            /// context-entity column.
            /// </summary>
            public class BizLetterDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                /// <summary>
                /// Columns schema
                /// </summary>
                public class TableColumns
                {
                    //BA System Fields

                    public readonly string IdBizLetter = "idBizLetter";
                    public readonly string BlTemplateName = "blTemplateName";
                    public readonly string GuidBizLetter = "guidBizLetter";
                    public readonly string BlTemplateFile = "blTemplateFile";
                    /// <summary>
                    /// IdContextEnt holds "idContextEnt", the same string as
                    /// BizRuleDbSchema.TableColumns.IdContextEnt.
                    /// </summary>
                    public readonly string IdContextEnt = "idContextEnt";
                    public readonly string DplyBizLetter = "dplyBizLetter";
                }
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 46 and "idBizLetter"; no shown schema passes 45 or 49.
                /// </summary>
                internal BizLetterDbSchema() : base(46, "BIZLETTER", "BizLetter", AppTablesSchema.TableContentType.Metadata, "idBizLetter") { }
            }
            /// <summary>
            /// Schema for the BIZRULE table; its first column is "idRule", not built from the class
            /// name, and TaskEventDbSchema and TransitionConditionDbSchema use the same string.
            /// </summary>
            public class BizRuleDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                /// <summary>
                /// Columns schema
                /// </summary>
                public class TableColumns
                {
                    //BA System Fields

                    public readonly string IdRule = "idRule";
                    public readonly string RuleName = "ruleName";
                    public readonly string RuleDisplayName = "ruleDisplayName";
                    public readonly string RuleDescription = "ruleDescription";
                    public readonly string RuleFormula = "ruleFormula";
                    public readonly string IdRuleFamily = "idRuleFamily";
                    public readonly string GuidRule = "guidRule";
                    public readonly string IdRuleType = "idRuleType";
                    public readonly string IdRuleReturnType = "idRuleReturnType";
                    public readonly string IdContextEnt = "idContextEnt";
                    public readonly string RuleTimestamp = "ruleTimestamp";
                    public readonly string RuleVersion = "ruleVersion";
                    public readonly string IdRuleClass = "idRuleClass";
                    /// <summary>
                    /// IdRuleParentVersion pairs with RuleVersion, as IdFormParentVersion pairs
                    /// with FrmVersion in FormDbSchema.
                    /// </summary>
                    public readonly string IdRuleParentVersion = "idRuleParentVersion";
                    public readonly string IdRuleCategory = "idRuleCategory";
                    public readonly string DplyRule = "dplyRule";
                    public readonly string IdContextWfClass = "idContextWfClass";
                    public readonly string IdWorkflow = "idWorkflow";
                    public readonly string RuleGlobal = "ruleGlobal";
                    public readonly string ReuseBooleanExpression = "reuseBooleanExpression";
                }
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 47 and "idRule", which matches IdRule above and not the class name.
                /// </summary>
                internal BizRuleDbSchema() : base(47, "BIZRULE", "BizRule", AppTablesSchema.TableContentType.Metadata, "idRule") { }
            }
            /// <summary>
            /// Schema for the CATEGORY table, whose IdParentCategory column shares the idCategory
            /// stem of its first column.
            /// </summary>
            public class CategoryDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                /// <summary>
                /// Columns schema
                /// </summary>
                public class TableColumns
                {
                    //BA System Fields

                    public readonly string IdCategory = "idCategory";
                    public readonly string CatName = "catName";
                    public readonly string CatDisplayName = "catDisplayName";
                    public readonly string CatDescription = "catDescription";
                    public readonly string CatHelpText = "catHelpText";
                    public readonly string CatDisplayOrder = "catDisplayOrder";
                    public readonly string CatCreationDate = "catCreationDate";
                    public readonly string IdParentCategory = "idParentCategory";
                    /// <summary>
                    /// Holds "idApplication", the same string as ApplicationDbSchema's first
                    /// column.
                    /// </summary>
                    public readonly string IdApplication = "idApplication";
                    public readonly string GuidCategory = "guidCategory";
                    public readonly string DplyCategory = "dplyCategory";
                }
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 48 and "idCategory".
                /// </summary>
                internal CategoryDbSchema() : base(48, "CATEGORY", "Category", AppTablesSchema.TableContentType.Metadata, "idCategory") { }
            }
            /// <summary>
            /// Schema for the ENTITY table; its first column is the short "idEnt", which
            /// AttribDbSchema also uses.
            /// </summary>
            public class EntityDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                /// <summary>
                /// Columns schema
                /// </summary>
                public class TableColumns
                {
                    //BA System Fields

                    public readonly string IdEnt = "idEnt";
                    public readonly string EntName = "entName";
                    public readonly string EntDisplayName = "entDisplayName";
                    public readonly string EntType = "entType";
                    public readonly string EntSrc = "entSrc";
                    public readonly string EntSrcType = "entSrcType";
                    public readonly string EntSurrogateKey = "entSurrogateKey";
                    public readonly string EntDisplayAttrib = "entDisplayAttrib";
                    public readonly string GuidEnt = "guidEnt";
                    public readonly string IdParentEnt = "idParentEnt";
                    public readonly string IdDisplayForm = "idDisplayForm";
                    public readonly string IdEditForm = "idEditForm";
                    public readonly string IdAddForm = "idAddForm";
                    /// <summary>
                    /// AllowDelete holds "AllowDelete" with a capital A, unlike the ent-prefixed
                    /// camel-case names around it.
                    /// </summary>
                    public readonly string AllowDelete = "AllowDelete";
                    public readonly string EntSrcCacheTimeOut = "entSrcCacheTimeOut";
                    public readonly string IdSrcClass = "idSrcClass";
                    public readonly string IdSrcAssembly = "idSrcAssembly";
                    public readonly string EntDescription = "entDescription";
                    public readonly string EntAdministrable = "entAdministrable";
                    public readonly string EntSrcSystem = "entSrcSystem";
                    public readonly string EntContentType = "entContentType";
                    public readonly string EntExtSrc = "entExtSrc";
                    public readonly string EntSrcGlobalTimeOut = "entSrcGlobalTimeOut";
                    public readonly string EntLogged = "entLogged";
                    public readonly string IdSrcSystem = "idSrcSystem";
                    public readonly string EntReplicated = "entReplicated";
                    public readonly string IdSrcReplication = "idSrcReplication";
                    public readonly string DplyEnt = "dplyEnt";
                    public readonly string IdSrcProvider = "idSrcProvider";
                    public readonly string EntEKSrc = "entEKSrc";
                    public readonly string FormsVersion = "formsVersion";

                    /// <summary>
                    /// PkName and HasIdentity hold "pkName" and "hasIdentity" and carry no ent
                    /// prefix.
                    /// </summary>
                    public readonly string PkName = "pkName";
                    public readonly string HasIdentity = "hasIdentity";

                }
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 50 and "idEnt".
                /// </summary>
                internal EntityDbSchema() : base(50, "ENTITY", "Entity", AppTablesSchema.TableContentType.Metadata, "idEnt") { }
            }

            /// <summary>
            /// Schema for the FACT table, which pairs a left and a right entity column.
            /// </summary>
            public class FactDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                /// <summary>
                /// Columns schema
                /// </summary>
                public class TableColumns
                {
                    //BA System Fields

                    public readonly string IdFact = "idFact";
                    public readonly string FactName = "factName";
                    public readonly string FactDisplayName = "factDisplayName";
                    public readonly string IdFactRelationType = "idFactRelationType";
                    public readonly string FactSrc = "factSrc";
                    /// <summary>
                    /// IdLeftEntity and IdRightEntity hold "idLeftEntity" and "idRightEntity", not
                    /// "idEnt", so they are separate columns of this table.
                    /// </summary>
                    public readonly string IdLeftEntity = "idLeftEntity";
                    public readonly string IdRightEntity = "idRightEntity";
                    public readonly string GuidFact = "guidFact";
                    public readonly string DplyFact = "dplyFact";
                    public readonly string FactLogged = "factLogged";
                    public readonly string Bidirectional = "bidirectional";
                    public readonly string IdParentRelation = "idParentRelation";
                    public readonly string FactDisplayOrder = "factDisplayOrder";
                }
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 51 and "idFact".
                /// </summary>
                internal FactDbSchema() : base(51, "FACT", "Fact", AppTablesSchema.TableContentType.Metadata, "idFact") { }
            }


            /// <summary>
            /// Schema for the FORM table; TaskDbSchema has a column with its first column string,
            /// "idForm".
            /// </summary>
            public class FormDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                /// <summary>
                /// Columns schema
                /// </summary>
                public class TableColumns
                {
                    //BA System Fields

                    public readonly string IdForm = "idForm";
                    public readonly string FrmDisplayName = "frmDisplayName";
                    public readonly string FrmDescription = "frmDescription";
                    public readonly string FrmHelpText = "frmHelpText";
                    public readonly string FrmJS = "frmJS";
                    public readonly string GuidForm = "guidForm";
                    /// <summary>
                    /// IsWizard, IsAdministrable and IsReusable hold capitalised strings, while
                    /// IsQueryForm below holds the camel-case "isQueryForm", so the case of each
                    /// must be copied exactly.
                    /// </summary>
                    public readonly string IsWizard = "IsWizard";
                    public readonly string FrmPromptUsrConf = "frmPromptUsrConf";
                    public readonly string FrmTimestamp = "frmTimestamp";
                    public readonly string FrmVersion = "frmVersion";
                    public readonly string IdFormClass = "idFormClass";
                    public readonly string IdFormParentVersion = "idFormParentVersion";
                    public readonly string DplyForm = "dplyForm";
                    public readonly string IsAdministrable = "IsAdministrable";
                    public readonly string IsReusable = "IsReusable";
                    public readonly string QfSearchAllUsers = "qfSearchAllUsers";
                    public readonly string IsQueryForm = "isQueryForm";
                    /// <summary>
                    /// IdScopeDef holds "idScopeDef", the same string used in TaskDbSchema and
                    /// WorkflowDbSchema.
                    /// </summary>
                    public readonly string IdScopeDef = "idScopeDef";
                }
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 52 and "idForm".
                /// </summary>
                internal FormDbSchema() : base(52, "FORM", "Form", AppTablesSchema.TableContentType.Metadata, "idForm") { }
            }
            /// <summary>
            /// Schema for the FUNCTIONALAREA table; TaskDbSchema has a column with its first column
            /// string, "idFunctionalArea".
            /// </summary>
            public class FunctionalAreaDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                /// <summary>
                /// Columns schema
                /// </summary>
                public class TableColumns
                {
                    //BA System Fields

                    public readonly string IdFunctionalArea = "idFunctionalArea";
                    public readonly string FaName = "faName";
                    public readonly string FaDisplayName = "faDisplayName";
                    public readonly string FaDescription = "faDescription";
                    public readonly string GuidFunctionalArea = "guidFunctionalArea";
                    /// <summary>
                    /// This table has DiagramYPos with no matching X column, while the phase table
                    /// has DiagramXPos with no Y column.
                    /// </summary>
                    public readonly string DiagramYPos = "DiagramYPos";
                    public readonly string DplyFunctionalArea = "dplyFunctionalArea";
                    public readonly string IdParentFunctionalArea = "idParentFunctionalArea";
                }
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 53 and "idFunctionalArea".
                /// </summary>
                internal FunctionalAreaDbSchema() : base(53, "FUNCTIONALAREA", "FunctionalArea", AppTablesSchema.TableContentType.Metadata, "idFunctionalArea") { }
            }
            /// <summary>
            /// Schema for the GLOBALSETTINGS table, which stores rows as a gsName and gsValue pair.
            /// </summary>
            public class GlobalSettingsDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                /// <summary>
                /// Columns schema
                /// </summary>
                public class TableColumns
                {
                    //BA System Fields

                    public readonly string IdGlobalSettings = "idGlobalSettings";
                    public readonly string GsName = "gsName";
                    public readonly string GsValue = "gsValue";
                    public readonly string GuidGlobalSettings = "guidGlobalSettings";
                    public readonly string DplyGlobalSettings = "dplyGlobalSettings";
                }
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 54 and "idGlobalSettings".
                /// </summary>
                internal GlobalSettingsDbSchema() : base(54, "GLOBALSETTINGS", "GlobalSettings", AppTablesSchema.TableContentType.Metadata, "idGlobalSettings") { }
            }
            /// <summary>
            /// Schema for the HOLIDAYSCHEMA table, with a single name column besides its id, guid
            /// and dply columns.
            /// </summary>
            public class HolidaySchemaDbSchema : AppTablesSchema.AppTableWithIdentity
            {
                /// <summary>
                /// Columns schema
                /// </summary>
                public class TableColumns
                {
                    //BA System Fields

                    public readonly string IdHolidaySchema = "idHolidaySchema";
                    /// <summary>
                    /// HolidaySchemaName holds "HolidaySchemaName" with a capital H, unlike the
                    /// camel-case strings around it.
                    /// </summary>
                    public readonly string HolidaySchemaName = "HolidaySchemaName";
                    public readonly string GuidHolidaySchema = "guidHolidaySchema";
                    public readonly string DplyHolidaySchema = "dplyHolidaySchema";
                }
                public readonly TableColumns Columns = new TableColumns();
                /// <summary>
                /// Passes 55 and "idHolidaySchema", the highest number among the constructors in
                /// this group.
                /// </summary>
                internal HolidaySchemaDbSchema() : base(55, "HOLIDAYSCHEMA", "HolidaySchema", AppTablesSchema.TableContentType.Metadata, "idHolidaySchema") { }
            }
        }
    }
}
